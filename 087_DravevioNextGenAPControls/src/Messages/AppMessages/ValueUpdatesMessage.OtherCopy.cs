namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Dravevio.NextGenAP.Core.Messages;

    /// <summary>
    ///  Class which represents a message and is used for letting us know if we want to start Background worker
    /// </summary>
    public class ValueUpdatesMessage : BaseDriveConnectionMessage
    {
        /// <summary>
        /// Gets or sets a value indicating whether we want to startbackground worker//// </summary>
        public bool StartBackgroundWorker { get; set; }
    }
}
