/*
 * A drive-connection message that also carries the name of the output group whose expander should
 * open. The name is stored as given, with no check.
 */
using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.App.Messages
{
    public class ExpandOutputExpanderMessage : BaseDriveConnectionMessage
    {
        public ExpandOutputExpanderMessage(int channel, int driveNode, string outputGroupName) : base(channel, driveNode)
        {
            OutputGroupName = outputGroupName;
        }

        public string OutputGroupName
        {
            get;
            set;
        }
    }
}
