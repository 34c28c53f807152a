/*
 * Message carrying one flag telling receivers whether to start background work.
 */
namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Core.Messages;

    public class ValueUpdatesMessage : BaseDriveConnectionMessage
    {
        public bool StartBackgroundWorker { get; set; }
    }
}
