/*
 * Runs the AP device's edit-mode cycle over the message bus by asking the user, publishing request
 * messages and handling result messages that set WorkMode and refresh command states.
 * RequestEditMode asks for edit mode, and HandleRequestEditModeResult switches to EnterEditMode on
 * code 0. PrepareEditMode builds the program binary from SequenceHost and publishes a write
 * request; HandleProgramFileWritten then publishes EndEditModeMessage on success.
 * HandleEndEditModeResult sets NormalStop and requests the engine status, which
 * HandleEngineStatusChanged turns into a WorkMode. Every handler first checks channel and drive
 * node with IsCorrectDevice and ignores messages for any other device.
 */
using System.Linq;
using System.Windows;
using Dravevio.NextGenAP.App.Properties;
using Dravevio.NextGenAP.Controls.Common;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider;
using Dravevio.NextGenAP.Core.Messages;
using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
using Dravevio.NextGenAP.Core.Messages.ProgramFile;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Core.Utils;
using Dravevio.Tools.Common.Messaging;
using Core.Lib;
using Core.Lib.Interface;

namespace Dravevio.NextGenAP.App.ViewModels
{
    /// <summary>
    /// This is the view model for the main view.
    /// </summary>
    /// <seealso cref="Dravevio.NextGenAP.Core.Models.ProgressViewModel" />
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        /// <summary>
        /// Handles a engine status changed message.
        /// </summary>
        /// <param name="message">The message that contains the engine status.</param>
        private void HandleEngineStatusChanged(EngineStatusResultMessage message)
        {
            // A status meant for another channel or drive node returns here before WorkMode or
            // command states are touched.
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
                return;

            // A null or empty result counts as a failed connection: the error is logged and shown,
            // WorkMode becomes Undefined, and command states are refreshed before returning.
            if (message.Result == null || message.Result.Count() == 0)
            {
                Logger.Instance.Error("No engine status received.");
                var errorText = Resources.ConnectionToDeviceFailed;
                Logger.Instance.Error(errorText);
                MessageBox.Show(errorText, Resources.TitleError, MessageBoxButton.OK,
                    MessageBoxImage.Error);
                WorkMode = ApWorkMode.Undefined;
                UpdateCommandStates();
                return;
            }

            // Only the first result entry is used; it is converted to a byte array.
            var response = message.Result[0].ConvertHexToBytesArray();
            // A response shorter than two bytes is dropped silently, leaving WorkMode and command
            // states as they were.
            if (response.Length < 2)
                return;

            // The first byte selects the mode: 2, 4, 8 and 16 map to EnterEditMode, NormalStop,
            // NormalOperating and SystemStop, and any other value, such as 10, gives Undefined.
            switch (response[0])
            {
                case 2:
                    WorkMode = ApWorkMode.EnterEditMode;
                    break;
                case 4:
                    WorkMode = ApWorkMode.NormalStop;
                    break;
                case 8:
                    WorkMode = ApWorkMode.NormalOperating;
                    // Only the NormalOperating case also requests the current sequence mode.
                    RequestCurrentSequenceMode();
                    break;
                case 16:
                    WorkMode = ApWorkMode.SystemStop;
                    break;
                default:
                    WorkMode = ApWorkMode.Undefined;
                    break;
            }

            // Runs after every switch branch, so command states always follow the WorkMode just
            // set.
            UpdateCommandStates();
        }

        /// <summary>
        /// Method to send the signals for the request of the set mode operation mode
        /// </summary>
        private void RequestEditMode()
        {
            var text = Resources.AreYouSureYouWantToStopAProgramToAccessTheApRunningMode;
            // The prompt changes when CurrentDrive reports a running program; a null CurrentDrive
            // keeps the default text.
            if (CurrentDrive != null && CurrentDrive.IsProgramRunning)
                text = Resources.AreYouSureYouWantToStopAProgramOnDeviceToAccessTheApRunningMode;
            var result = MessageBox.Show(text, Resources.TitleError,
                MessageBoxButton.YesNo, MessageBoxImage.Question);

            // Only an explicit Yes publishes the request, addressed by the channel type and drive
            // node from DriveSettings; No leaves everything unchanged.
            if (result == MessageBoxResult.Yes)
                this.Messager.Publish(new RequestEditModeMessage(this.DriveSettings.ChannelType, this.DriveSettings.DriveNode));
        }

        /// <summary>
        /// Handles a request edit mode result message.
        /// </summary>
        /// <param name="message">The message that contains the edit mode result.</param>
        private void HandleRequestEditModeResult(RequestEditModeResultMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
                return;

            // Unlike the engine status handler, an empty result here only shows an error and
            // leaves WorkMode unchanged.
            if (message.Result == null || message.Result.Count() == 0)
            {
                MessageBox.Show(Resources.ConnectionToDeviceFailed, Resources.TitleError, MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return;
            }

            // The first result value is an answer code; only code 0 changes WorkMode, and every
            // other code just shows a message.
            switch (message.Result[0])
            {
                case 0:
                {
                    WorkMode = ApWorkMode.EnterEditMode;
                    UpdateCommandStates();

                    // When GNDqPRQrIs is true, the sequence state is requested right after edit
                    // mode is entered and command states are refreshed.
                    if (GNDqPRQrIs)
                        RequestSequenceState();
                    break;
                }
                case 1:
                {
                    MessageBox.Show(Resources.ActualOperatingModeDoesNotAllowEditMode, Resources.TitleError,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                case 2:
                {
                    MessageBox.Show(Resources.ProgramIsCurrentlyRunningTheEditModeMightNotBeActivtedImmediately, Resources.TitleError,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                case 22:
                {
                    MessageBox.Show(Resources.TheSequenceUnitIsInStop, Resources.TitleError,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                case 40:
                {
                    MessageBox.Show(Resources.ANonSupportedModeIsActivated, Resources.TitleError,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                case 41:
                {
                    MessageBox.Show(Resources.ChannelLocalCannotBeActiveForEdit, Resources.TitleError,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                // An unlisted code shows the same message as code 1.
                default:
                {
                    MessageBox.Show(Resources.ActualOperatingModeDoesNotAllowEditMode, Resources.TitleError, MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    break;
                }
            }
        }

        /// <summary>
        /// Method to write the current program to the AP.
        /// </summary>
        private void PrepareEditMode()
        {
            ProgramBinaryGenerator generator;

            // The base state's view model is updated first, and the selected state's only when one
            // is selected, so both run before the binary is built from SequenceHost.
            BaseState.ViewModel.UpdateData();
            if (SelectedSequenceState != null)
                SelectedSequenceState.ViewModel.UpdateData();

            // Confirmation is asked only while a program is running; otherwise the transfer goes
            // ahead without a prompt.
            if (CurrentDrive != null && CurrentDrive.IsProgramRunning)
            {
                var result = MessageBox.Show(Resources.ConfirmProgramTransfer, Resources.TitleError,
                    MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result != MessageBoxResult.Yes)
                    return;
            }

            // DG8qahCUbY is passed to the generator and is also the limit that generator.Size is
            // checked against below.
            generator = new ProgramBinaryGenerator(1u, this.DriveSettings.DriveId, DG8qahCUbY, this.DriveSettings.ApFileId);

            var binary = generator.CreateBinary(SequenceHost);

            // The size is checked after CreateBinary, so a binary is always built; for example,
            // with a limit of 4096 and a size of 5000, the message shows 4096 and 5000 and nothing
            // is published.
            if (generator.Size > DG8qahCUbY)
            {
                MessageBox.Show(string.Format(Resources.TheDataExceedsTheMaximumSizeOfTheMemory, DG8qahCUbY, generator.Size),
                    Resources.TitleError, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The request carries the drive id and AP file id along with the binary;
            // HandleProgramFileWritten handles the outcome.
            this.Messager.Publish(
                new ProgramFileWritingRequestMessage(
                    this.DriveSettings.ChannelType, 
                    this.DriveSettings.DriveNode, 
                    this.DriveSettings.DriveId, 
                    this.DriveSettings.ApFileId, 
                    binary
                )
            );
        }

        /// <summary>
        /// Handles a ProgramFileWritten message.
        /// </summary>
        /// <param name="message">The message.</param>
        private void HandleProgramFileWritten(ProgramFileWrittenMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
                return;

            var errorCode = message.ErrorCode;

            // Error code 0 continues the cycle by publishing EndEditModeMessage; any other code
            // shows a transfer failure and publishes nothing.
            switch (errorCode)
            {
                // Start end edit mode
                case 0:
                    Messager.Publish(new EndEditModeMessage(this.DriveSettings.ChannelType, this.DriveSettings.DriveNode));
                    break;
                default:
                    MessageBox.Show(Resources.TransferDataFailed, Resources.TitleError, MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    break;
            }
        }

        /// <summary>
        /// Handles a end edit mode result message.
        /// </summary>
        /// <param name="message">The message that contains the end edit mode result.</param>
        private void HandleEndEditModeResult(EndEditModeResultMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
                return;

            // A null or empty result shows EndEditModeFailed and leaves WorkMode unchanged.
            if (message.Result == null || message.Result.Count() == 0)
            {
                MessageBox.Show(Resources.EndEditModeFailed, Resources.TitleError, MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return;
            }

            switch (message.Result[0])
            {
                // Success
                case 0:
                    // After success, WorkMode is set to NormalStop and command states are
                    // refreshed before a new engine status is requested, so the status reply is
                    // handled after this local update.
                    WorkMode = ApWorkMode.NormalStop;
                    UpdateCommandStates();
                    RequestEngineStatus();
                    break;
                case 1:
                    MessageBox.Show(Resources.ActualOperatingModeDoesNotAllowEditMode, Resources.TitleError,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                // Codes 1 and 41 show their own messages; as in HandleRequestEditModeResult,
                // WorkMode stays unchanged.
                case 41: // Channel Local set to Active
                    MessageBox.Show(Resources.ChannelLocalCannotBeActiveForEdit, Resources.TitleError,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                // An unlisted code shows the same message as code 1.
                default:
                    MessageBox.Show(Resources.ActualOperatingModeDoesNotAllowEditMode, Resources.TitleError, MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    break;
            }
        }

        /// <summary>
        /// Method to request the set mode running mode on the AP.
        /// </summary>
        private void RequestRunningMode()
        {
            // Publishes the request with no prompt and without changing WorkMode or command
            // states.
            Messager.Publish(new RequestRunningModeMessage(this.DriveSettings.ChannelType, this.DriveSettings.DriveNode));
        }
    }
}
