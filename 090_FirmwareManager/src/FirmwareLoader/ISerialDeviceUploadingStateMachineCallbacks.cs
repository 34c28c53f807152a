using System.Runtime.CompilerServices;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Provides the set of callbacks that can be registered within the serial device firmware uploading state machine
    /// </summary>
    public interface ISerialDeviceUploadingStateMachineCallbacks
    {
        /// <summary>
        /// Entry and exit hooks the upload state machine calls as the upload moves between states.
        /// </summary>
        void OnEntryDriveReconnectFailedState();

        void OnEntryFailedState();

        void OnEntryNotStartedState();

        void OnEntrySucceededState();

        void OnEntryUploadingState();

        void OnEntryVerificationState();

        void OnExitNotStartedState();
    }
}
