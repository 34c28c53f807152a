/*
 * A drive-connection message that also carries the name of the input group whose expander should
 * open. The name is stored as given, without any check.
 */
using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.App.Messages
{
    public class ExpandInputExpanderMessage : BaseDriveConnectionMessage
    {
        public ExpandInputExpanderMessage(int channel, int driveNode, string inputGroupName) : base(channel, driveNode)
        {
            InputGroupName = inputGroupName;
        }

        public string InputGroupName
        {
            get;
            set;
        }
    }
}
