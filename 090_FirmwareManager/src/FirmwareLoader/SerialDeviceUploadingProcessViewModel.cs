/*
 * Drives a serial device's firmware upload through a state machine that calls back into this view
 * model on each state's entry or exit. InitializeProcess prepares a new progress view model, and
 * OnStartProcedure fires Started. On entering Uploading, the progress view model's completion is
 * turned into a Succeeded or Failed trigger. On entering Verification, the drive reconnected on
 * the same COM port is looked up. Failure, reconnect-failure and success states each show a result
 * dialog, and closing that dialog publishes the finished event. The reconnected drive is kept in a
 * field between verification and the success dialog.
 */
using Core.Lib.Events.DriveEvents;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Core.Lib.UserControls.MessageWindowServices;
using FirmwareManager.Common;
using FirmwareManager.Common.Providers;
using Unity;
using Stateless;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Common;
using Core.Lib.Events;
using Core.Lib.Exceptions;
using FirmwareManager.Persistence.Models;
using FirmwareManager.Events;
using FirmwareManager.Common.Models;

namespace FirmwareManager.FirmwareLoader
{
    using FirmwareUploadingProcessStateMachine = StateMachine<SerialDeviceUploadingState, SerialDeviceUploadingTrigger>;

    public class SerialDeviceUploadingProcessViewModel : UploadingProcessViewModel, ISerialDeviceUploadingProcessViewModel, ISerialDeviceUploadingStateMachineCallbacks
    {
        #region Fields

        /// <summary>
        /// State machine whose entry and exit actions are the OnEntry and OnExit methods, since it
        /// is initialized with this instance as the callbacks object.
        /// </summary>
        private readonly ISerialDeviceUploadingStateMachine _deviceUploadingStateMachine;
        /// <summary>
        /// Drive found on DriveComPort during verification; it is reported after a successful
        /// upload and stays null when no matching drive was found.
        /// </summary>
        private IUiDrive _newConnectedDrive;

        #endregion Fields

        #region Properties

        /// <summary>
        /// True only while the machine is in Uploading, not during verification or while a result
        /// dialog is shown.
        /// </summary>
        public bool IsProcessRunning => _deviceUploadingStateMachine.State == SerialDeviceUploadingState.Uploading;

        /// <summary>
        /// Falls back to 0 when either the upload view model or its progress view model is null.
        /// </summary>
        protected internal override uint EstimatedTimeInMinutes => FirmwareUploadViewModel?.DeterminateProgressViewModel?.EstimatedTime ?? 0;

        #endregion Properties

        #region SerialDeviceUploadingProcessViewModel events handlers

        /// <summary>
        /// Clears the drive from any previous run first, so a stale drive cannot be reported for
        /// this upload.
        /// </summary>
        public void InitializeProcess(ISerialDeviceContainer deviceContainer, FirmwareUploadInput firmware)
        {
            _newConnectedDrive = null;

            // The progress view model is replaced only when the base initialization reports
            // success; otherwise the previous one is kept.
            if (base.InitializeProcess(deviceContainer, firmware))
            {
                // Disposes the old progress view model before replacing it.
                // FirmwareUploadViewModel itself must already exist here, as
                // ConfigFirmwareLoaderStateMachine creates it.
                FirmwareUploadViewModel.DeterminateProgressViewModel?.Dispose();
                FirmwareUploadViewModel.DeterminateProgressViewModel = DeterminateProgressViewModelProvider.GetFirmwareUploadProgressViewModel(
                    DriveComPort, ProcessedFirmwareInfo, UploadingProcessSharedConstants.FW_LP_UPLOAD_PROCESS_NAME,
                    UploadingProcessSharedConstants.FW_LP_UPLOAD_PROGRESS_TEXT, FirmwareUploadEstimatedTimeInMinutes);
                // Runs after the replacement, so EstimatedTimeInMinutes reads the estimate of the
                // new progress view model.
                UpdateEstimatedOperationTime();
            }
        }

        public void OnEntryNotStartedState()
        {
            ProcedureProgressVisible = false;
            FirmwareUploadViewModel.Visible = false;
        }

        public void OnExitNotStartedState()
        {
            ProcedureProgressVisible = true;
            FirmwareUploadViewModel.Visible = true;
        }

        public void OnEntryUploadingState()
        {
            // Starts the upload work, then listens for ProgressState changes, which turn into the
            // Succeeded or Failed trigger.
            FirmwareUploadViewModel.DeterminateProgressViewModel.StartWork();

            // Wait till the firmware loading process is over
            FirmwareUploadViewModel.DeterminateProgressViewModel.PropertyChanged += DeterminateProgressViewModelOnPropertyChanged;
        }

        public void OnEntryVerificationState()
        {
            // Picks the first connected drive whose serial port equals the port used for the
            // upload.
            _newConnectedDrive = DriveService.GetAllConnectedDrives().FirstOrDefault(d => SerialPortProvider.GetSerialPort(d).Equals(DriveComPort));

            // Only current drive is chosen
            if (_newConnectedDrive is not null)
            {
                _deviceUploadingStateMachine.Fire(SerialDeviceUploadingTrigger.Succeeded);
            }
            else
            {
                // We want to inform the user about the issue
                _deviceUploadingStateMachine.Fire(SerialDeviceUploadingTrigger.DriveReconnectFailed);
            }
        }

        /// <summary>
        /// Shows a single failed task result and passes DriveReconnectFailedOkButton_Clicked, which
        /// publishes the DriveReconnectFailed result when the dialog closes.
        /// </summary>
        public void OnEntryDriveReconnectFailedState()
        {
            var taskResults = new List<TaskResult>
            {
                new TaskResult((string)LocalizationProvider.GetTranslation(UploadingProcessSharedConstants.FW_LP_UPLOAD_PROCESS_FAILED_TEXT),
                    TaskResultState.Failed)
            };

            ShowOperationResultDialog(UploadingProcessSharedConstants.FW_LP_UPLOAD_PROCESS_NAME,
                UploadingProcessSharedConstants.FW_LP_UPLOAD_PROCESS_FAILED_TEXT,
                UploadingProcessSharedConstants.UPLOADING_PROCESS_CLOSE_BUTTON_TEXT, taskResults, SharedViewModelIdentifer, true, DriveReconnectFailedOkButton_Clicked);
        }

        public void OnEntryFailedState()
        {
            var taskResults = new List<TaskResult>
            {
                new TaskResult((string)LocalizationProvider.GetTranslation(UploadingProcessSharedConstants.FW_LP_UPLOAD_PROCESS_FILE_VERSION_TEXT),
                    TaskResultState.Failed)
            };

            // Uses the message with drive details only when the drive name and the processed
            // firmware version are both available; otherwise it uses the generic failure text.
            var text = IsDriveNameAndProcessedFirmareVersionAvailable() ? UploadingProcessSharedConstants.FW_LP_UPGRADE_PROCESS_FAILED_WITH_DRIVE_INFO_MESSAGE
                : UploadingProcessSharedConstants.FW_LP_UPLOAD_PROCESS_FAILED_TEXT;

            ShowOperationResultDialog(UploadingProcessSharedConstants.FW_LP_UPLOAD_PROCESS_NAME,
                text, UploadingProcessSharedConstants.UPLOADING_PROCESS_CLOSE_BUTTON_TEXT,
                taskResults, SharedViewModelIdentifer, false, OkButton_Clicked);
        }

        public void OnEntrySucceededState()
        {
            var taskResults = new List<TaskResult>
            {
                new TaskResult((string)LocalizationProvider.GetTranslation(UploadingProcessSharedConstants.FW_LP_UPLOAD_PROCESS_FILE_VERSION_TEXT),
                    TaskResultState.Passed)
            };

            // Chooses between the message with drive details and the generic success text, using
            // the same check as the failed state.
            var text = IsDriveNameAndProcessedFirmareVersionAvailable() ? UploadingProcessSharedConstants.FW_LP_UPGRADE_PROCESS_SUCCEEDED_WITH_DRIVE_INFO_MESSAGE
                : UploadingProcessSharedConstants.FW_LP_UPLOAD_PROCESS_SUCCESS_TEXT;

            ShowOperationResultDialog(UploadingProcessSharedConstants.FW_LP_UPLOAD_PROCESS_SUCCEEDED_HEADER_TEXT,
                text,
                UploadingProcessSharedConstants.UPLOADING_PROCESS_CLOSE_BUTTON_TEXT,
                taskResults, SharedViewModelIdentifer, true, SucceededOkButton_Clicked);
        }

        protected internal override void OnCancel()
        {
            // Only logs the abort and publishes the aborted event tagged with
            // SharedViewModelIdentifer; the state machine is not fired here.
            Logger.Info("User has aborted fw uploading process.");

            // Is used to notify the UI module about the FW uploading aborted event.
            EventAggregator.GetEvent<FirmwareUploadAbortedEvent>().Publish(new IdentifiableEventArgs(SharedViewModelIdentifer));
        }

        protected override void OnStartProcedure()
        {
            // Fires the firmware uploading execution.
            _deviceUploadingStateMachine.Fire(SerialDeviceUploadingTrigger.Started);
        }

        #endregion SerialDeviceUploadingProcessViewModel private methods

        #region Private methods

        /// <summary>
        /// Creates the firmware upload progress bar.
        /// </summary>
        private void ConfigFirmwareLoaderStateMachine()
        {
            // Creates the upload progress item and adds it to the stack of progress bars.
            FirmwareUploadViewModel = new ProgressBarStackItemViewModel(LocalizationProvider, UploadingProcessSharedConstants.FW_LP_UPLOAD_PROCESS_NAME);
            ProgressBarsStackControlViewModel.Add(FirmwareUploadViewModel);
        }

        private void SetManualInBimaUcNotes()
        {
            // Fills the notes shown before the procedure and the notes shown while it runs, both
            // under the same group name.
            NotesBeforeTheProcedure.Initialize(UploadingProcessSharedConstants.NOTES_GROUP_NAME,
                new List<string> { UploadingProcessSharedConstants.NOTE_DO_NOT_DISCONNECT_CABLE, UploadingProcessSharedConstants.NOTE_DO_NOT_INTERRUPT_THE_PROCESS, UploadingProcessSharedConstants.NOTE_STATUS_LEDS_BLINK });

            NotesDuringTheProcedure.Initialize(UploadingProcessSharedConstants.NOTES_GROUP_NAME,
                new List<string> { UploadingProcessSharedConstants.NOTE_IN_THIS_TEST_IMPULSE_OUTPUT_IS_PULSE, UploadingProcessSharedConstants.NOTE_POLL_ALL_INTERVAL });
        }


        /// <summary>
        /// Configures the firmware uploading process machine.
        /// </summary>
        private void ConfigFirmwareUploadingStateMachine()
        {
            // Initialize the state machine.
            _deviceUploadingStateMachine.Initialize(SerialDeviceUploadingState.NotStarted, this);
        }

        private void DriveReconnectFailedOkButton_Clicked(object sender, EventArgs e)
        {
            // Removes itself from the Closed event so that closing a later dialog does not publish
            // this result again.
            MessageWindowService.Closed -= DriveReconnectFailedOkButton_Clicked;

            PublishFirmwareUploadFinishedEvent(UploadingProcessResult.DriveReconnectFailed, ProcessedFirmwareInfo?.PackageInfo?.FirmwareVersionText, string.Empty);
        }

        private void OkButton_Clicked(object sender, EventArgs e)
        {
            // Removes itself from the Closed event for the same reason, then reports an
            // unsuccessful result.
            MessageWindowService.Closed -= OkButton_Clicked;

            PublishFirmwareUploadFinishedEvent(UploadingProcessResult.Unsuccessful, ProcessedFirmwareInfo?.PackageInfo?.FirmwareVersionText, string.Empty);
        }

        private async void SucceededOkButton_Clicked(object sender, EventArgs e)
        {
            MessageWindowService.Closed -= SucceededOkButton_Clicked;

            // The finished event is published before the report is awaited, so listeners learn of
            // success even if the report is slow or fails.
            PublishFirmwareUploadFinishedEvent(UploadingProcessResult.Successful, ProcessedFirmwareInfo?.PackageInfo?.FirmwareVersionText, string.Empty);

            // Send data to DIB
            await SendDibSuccessfulReport(_newConnectedDrive);
        }

        /// <summary>
        /// Handles the changes of the DeterminateProgressViewModel.
        /// </summary>
        private void DeterminateProgressViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores every property change except ProgressState.
            if (e is null || e.PropertyName != nameof(IDeterminateProgressViewModel.ProgressState))
            {
                return;
            }

            var determinateProgressViewModel = sender as IDeterminateProgressViewModel;

            if (determinateProgressViewModel is null)
            {
                return;
            }

            // We want to handle only finished states
            if (determinateProgressViewModel.ProgressState == ProgressState.NotStarted ||
                determinateProgressViewModel.ProgressState == ProgressState.Running)
            {
                return;
            }

            // Unsubscribes before firing, so later ProgressState changes cannot fire a second
            // trigger for the same upload.
            determinateProgressViewModel.PropertyChanged -= DeterminateProgressViewModelOnPropertyChanged;

            // Completed maps to Succeeded, and every other final state maps to Failed.
            SerialDeviceUploadingTrigger trigger = determinateProgressViewModel.ProgressState == ProgressState.Completed
                    ? SerialDeviceUploadingTrigger.Succeeded : SerialDeviceUploadingTrigger.Failed;

            _deviceUploadingStateMachine.Fire(trigger);
        }

        #endregion Private methods
    }
}
