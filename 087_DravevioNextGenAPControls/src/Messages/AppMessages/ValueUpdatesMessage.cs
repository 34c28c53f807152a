using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    /// <summary>
    /// A message to request value updates
    /// </summary>
    public class ValueUpdatesMessage : BaseDriveConnectionMessage
    {
        public ValueUpdatesMessage(int channel, int driveNode, bool startBackgroundWorker) : base(channel, driveNode)
        {
            StartBackgroundWorker = startBackgroundWorker;
        }

        /// <summary>
        /// Gets or sets a value indicating if the background subscription should start or not
        /// </summary>
        public bool StartBackgroundWorker { get; set; }
    }
}
