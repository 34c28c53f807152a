using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    /// <summary>
    /// Represents a message for sending path calculation failure alerts
    /// </summary>
    public class PathCalculationFailedMessage : BaseDriveConnectionMessage
    {
        public PathCalculationFailedMessage(int channel, int driveNode, BaseHost host) : base(channel, driveNode)
        {
            Host = host;
        }

        /// <summary>The host whose connections could not all be routed.</summary>
        public BaseHost Host { get; }

    }
}
