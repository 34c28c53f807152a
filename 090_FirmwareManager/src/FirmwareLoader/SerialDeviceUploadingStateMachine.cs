/*
 * Tracks the phases of uploading firmware to a serial device with the Stateless library: not
 * started, uploading, verification, then success, failure or a failed drive reconnect. Initialize
 * builds the transition table and wires each state's entry hook to the caller's callbacks; Fire
 * then drives transitions. For example, Started then Succeeded twice goes NotStarted, Uploading,
 * Verification, Succeeded.
 */
using Core.Lib.Interface;
using Stateless;

namespace FirmwareManager.FirmwareLoader
{
    internal class SerialDeviceUploadingStateMachine : ISerialDeviceUploadingStateMachine
    {
        private readonly ICustomLogger _logger;
        /// <summary>
        /// Stays null until Initialize runs, so State and Fire must not be used before it.
        /// </summary>
        private StateMachine<SerialDeviceUploadingState, SerialDeviceUploadingTrigger> _stateMachine;

        public SerialDeviceUploadingState State => _stateMachine.State;

        public SerialDeviceUploadingStateMachine(ICustomLogger logger)
        {
            _logger = logger;
        }

        public void Fire(SerialDeviceUploadingTrigger trigger)
        {
            _stateMachine.Fire(trigger);
        }

        /// <summary>
        /// Calling this again replaces the machine and its configuration. Stateless does not run
        /// the initial state's entry callback here, only on later transitions.
        /// </summary>
        public void Initialize(SerialDeviceUploadingState initialState, ISerialDeviceUploadingStateMachineCallbacks callbacks)
        {
            _stateMachine = new StateMachine<SerialDeviceUploadingState, SerialDeviceUploadingTrigger>(initialState);

            _stateMachine.Configure(SerialDeviceUploadingState.NotStarted)
               .OnEntry(callbacks.OnEntryNotStartedState)
               .Permit(
                   SerialDeviceUploadingTrigger.Started,
                   SerialDeviceUploadingState.Uploading
               )
               .OnExit(callbacks.OnExitNotStartedState);

            // In this state the Succeeded trigger leads to Verification, not to the Succeeded
            // state.
            _stateMachine.Configure(SerialDeviceUploadingState.Uploading)
                .OnEntry(callbacks.OnEntryUploadingState)
                .Permit(
                    SerialDeviceUploadingTrigger.Failed,
                    SerialDeviceUploadingState.Failed
                 )
                .Permit(
                    SerialDeviceUploadingTrigger.Succeeded,
                    SerialDeviceUploadingState.Verification
                );

            _stateMachine.Configure(SerialDeviceUploadingState.Verification)
               .OnEntry(callbacks.OnEntryVerificationState)
               .Permit(SerialDeviceUploadingTrigger.Failed,
                        SerialDeviceUploadingState.Failed
               )
               .Permit(SerialDeviceUploadingTrigger.DriveReconnectFailed,
                        SerialDeviceUploadingState.DriveReconnectFailed)
               .Permit(
                        SerialDeviceUploadingTrigger.Succeeded,
                        SerialDeviceUploadingState.Succeeded);

            // No triggers are permitted here, so Succeeded is final.
            _stateMachine.Configure(SerialDeviceUploadingState.Succeeded)
                    .OnEntry(callbacks.OnEntrySucceededState);

            // Reset is the only way back to NotStarted after a failure.
            _stateMachine.Configure(SerialDeviceUploadingState.Failed)
                .OnEntry(callbacks.OnEntryFailedState)
                .Permit(SerialDeviceUploadingTrigger.Reset, SerialDeviceUploadingState.NotStarted);

            _stateMachine.Configure(SerialDeviceUploadingState.DriveReconnectFailed)
               .OnEntry(callbacks.OnEntryDriveReconnectFailedState)
               .Permit(SerialDeviceUploadingTrigger.Reset, SerialDeviceUploadingState.NotStarted);

            // Replaces Stateless's default exception for a trigger the current state does not
            // permit with a logged warning, so the state stays unchanged.
            _stateMachine.OnUnhandledTrigger((_, __) => _logger.Warn($"Unhandled trigger on state machine, state: {_}, trigger: {__}"));
        }
    }
}
