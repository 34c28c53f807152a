/*
 * Names the input group whose expander should be opened, via InputGroupName.
 */
using Dravevio.NextGenAP.Core.Drive;
using Dravevio.NextGenAP.Core.Messages;
namespace Dravevio.NextGenAP.App.Messages
{
    public class ExpandInputExpanderMessage : BaseDriveConnectionMessage
    {
        public string InputGroupName { get; set; }
    }
}
