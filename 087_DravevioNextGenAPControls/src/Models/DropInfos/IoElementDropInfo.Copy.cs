/*
 * Has no members of its own; its type marks the drop kind.
 */
namespace Dravevio.NextGenAP.Controls.Models.DropInfos
{
    using Core.Models;

    public class IoElementDropInfo : BaseElementDropInfo
    {
    }
}
