/*
 * Empty drop info subclass, told apart from the others solely by type.
 */
namespace Dravevio.NextGenAP.Controls.Models.DropInfos
{
    using Core.Models;

    public class ExtensionHandleDropInfo : BaseElementDropInfo
    {
    }
}
