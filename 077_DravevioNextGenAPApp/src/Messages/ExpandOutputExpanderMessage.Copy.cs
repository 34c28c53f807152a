/*
 * Names the output group whose expander should be opened, via OutputGroupName.
 */
using Dravevio.NextGenAP.Core.Drive;
using Dravevio.NextGenAP.Core.Messages;
namespace Dravevio.NextGenAP.App.Messages
{
    public class ExpandOutputExpanderMessage : BaseDriveConnectionMessage
    {
        public string OutputGroupName { get; set; }
    }
}
