/*
 * Bare BaseElementDropInfo subclass whose type alone identifies the dropped element kind.
 */
namespace Dravevio.NextGenAP.Controls.Models.DropInfos
{
    using Core.Models;

    public class SequenceStateElementDropInfo : BaseElementDropInfo
    {
    }
}
