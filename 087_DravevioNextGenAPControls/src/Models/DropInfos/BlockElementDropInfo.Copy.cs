/*
 * Adds nothing to BaseElementDropInfo; only the type distinguishes this kind.
 */
namespace Dravevio.NextGenAP.Controls.Models.DropInfos
{
    using Core.Models;

    public class BlockElementDropInfo : BaseElementDropInfo
    {
    }
}
