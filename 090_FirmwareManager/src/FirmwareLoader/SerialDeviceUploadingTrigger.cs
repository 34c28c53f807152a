using FirmwareManager.Common.Models;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Contains the set of triggers that are available within the UploadStateMachine.
    /// </summary>
    public enum SerialDeviceUploadingTrigger
    {
        /// <summary>
        /// Triggers fired on the upload state machine to move between states.
        /// </summary>
        Started,

        Failed,

        DriveReconnectFailed,

        Succeeded,

        /// <summary>
        /// Returns the machine to its start so another upload can begin.
        /// </summary>
        Reset
    }
}
