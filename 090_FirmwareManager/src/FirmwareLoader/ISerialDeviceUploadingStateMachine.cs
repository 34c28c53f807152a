using System.Runtime.CompilerServices;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Encapsulates the state machine responsible for tracking the uploading state for a serial device's firmware uploading
    /// </summary>
    public interface ISerialDeviceUploadingStateMachine
    {
        /// <summary>
        /// Identifies the current state
        /// </summary>
        SerialDeviceUploadingState State { get; }

        /// <summary>
        /// Fires the specified trigger 
        /// </summary>
        /// <param name="trigger">Trigger to fire</param>
        void Fire(SerialDeviceUploadingTrigger trigger);

        /// <summary>
        /// Initializes the state machine
        /// </summary>
        /// <param name="initialState">Beginning state</param>
        /// <param name="callbacks">Callbacks to register for lifecycle events</param>
        void Initialize(SerialDeviceUploadingState initialState,
            ISerialDeviceUploadingStateMachineCallbacks callbacks);
    }
}
