/*
 * Drives the device through its edit, save and run cycle by reacting to result messages on the
 * shared Messager and publishing the next request. A successful edit-mode result switches WorkMode
 * to EditMode and, when _wasSequenceHostEnabled is set, stops the background value updates. Saving
 * builds a program image from SequenceHost, checks it against _availableDriveMemorySize and
 * publishes a write request. A write with error code 0 leads to an EndEditModeMessage, an Ok
 * end-edit result sets StoppedMode and asks for running mode, and an Ok running-mode result sets
 * RunningMode and restarts the value updates. Handlers that receive a result message first drop it
 * when IsCorrectDevice rejects its channel and drive node, and every failure path reports through
 * a localized MessageBox without changing WorkMode.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Models;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Messages;
using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
using Dravevio.NextGenAP.Core.Messages.ProgramFile;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;
using Dravevio.NextGenAP.Core;
using Core.Lib.Interface;
using Dravevio.Tools.Common.Localization;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider;

namespace Dravevio.NextGenAP.App.ViewModels
{
    /// <summary>
    /// Represent the ViewModel of the MainView
    /// </summary>
    public partial class MainViewModel : ProgressViewModel
    {
        #region Methods

        #region EditMode

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestEditModeResultMessageReceived(RequestEditModeResultMessage c)
        {
            // Each result message carries its channel and drive node; results meant for another
            // device are ignored without telling the user anything.
            if (!IsCorrectDevice(c.Channel, c.DriveNode))
            {
                return;
            }

            // A null or empty result list counts as a failure of the request itself, so the user
            // sees the EnterEditMode text and WorkMode keeps its previous value.
            if (null == c.Result || c.Result.Count == 0)
            {
                MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["EnterEditMode"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Only the first entry of the result list decides the outcome; any further entries are
            // not read.
            switch (c.Result[0])
            {
                case CommandResponse.Ok:
                    // WorkMode is assigned before ExecuteStateChangedCommands runs, so anything
                    // that command refresh reads from WorkMode already sees EditMode.
                    WorkMode = ApWorkMode.EditMode;
                    ExecuteStateChangedCommands();
                    // The value-update worker is stopped only when _wasSequenceHostEnabled is set;
                    // otherwise it is left alone. Its counterpart,
                    // StartBackgroundWorkerForValueUpdates, runs when running mode is confirmed.
                    if (_wasSequenceHostEnabled)
                    {
                        StopBackgroundWorkerForValueUpdates();
                    }
                    break;

                // Every non-Ok response only shows a message. Known codes get their own text, and
                // any other code falls through to the EditModeFailed text in the default branch.
                case CommandResponse.InvalidStateForRequest:
                    MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["EditModeInvalidState"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;

                case CommandResponse.LansaraInvalid:
                    MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["AssumeNonVolatileMemoryError"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Error);
                    break;

                case CommandResponse.EditModeInvalidStart:
                    MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["NoDataNvm"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;

                case CommandResponse.NoDataToWrite:
                    MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["NoDataToWrite"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;

                default:
                    MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["EditModeFailed"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestSaveToFlashStatesMessageReceived()
        {
            // Open name editors on the base state, and on the selected sequence state if there is
            // one, are closed before the image is built.
            BaseState.CloseNameEditor();

            if (null != SelectedSequenceState)
            {
                SelectedSequenceState.CloseNameEditor();
            }

            // When the last calculation of SequenceHost failed, the user must answer Yes to
            // continue; any other answer ends the save with nothing written.
            if (SequenceHost.LastCalculationFailed)
            {
                var result = MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["QuestionSaveToFlash"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            // The image is generated before the size check because the final size is only known
            // after WriteToBinaryArray has run.
            var generator = new ProgramBinaryGenerator(_availableDriveMemorySize);
            var data = generator.WriteToBinaryArray(SequenceHost);

            // A size equal to the limit still passes. For example, with 4096 bytes available and a
            // 5000-byte image, ProgramTooLarge is shown with 4096 as its first argument and 5000
            // as its second, and nothing is published.
            if (generator.SizeInBytes > _availableDriveMemorySize)
            {
                MessageBox.Show(string.Format(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramTooLarge"], _availableDriveMemorySize, generator.SizeInBytes), Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The write request carries the channel, drive node, drive id and ap file id from
            // DriveSettings together with the image. The method returns right after publishing and
            // does not wait for any write result.
            Messager.Instance.Publish(new ProgramFileWritingRequestMessage(DriveSettings.Channel, DriveSettings.DriveNode, DriveSettings.DriveId, DriveSettings.ApFileId, data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProgramFileWrittenMessageReceived(ProgramFileWrittenMessage c)
        {
            if (!IsCorrectDevice(c.Channel, c.DriveNode))
            {
                return;
            }

            // Only error code 0 counts as success. Any other value shows SaveToFlashError, and no
            // EndEditModeMessage is published.
            switch (c.ErrorCode)
            {
                case 0:
                    // Leaving edit mode is requested only after a successful write, so the
                    // end-edit step always follows the save-to-flash step.
                    Messager.Instance.Publish(new EndEditModeMessage(DriveSettings.Channel, DriveSettings.DriveNode));
                    break;

                default:
                    MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["SaveToFlashError"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EndEditModeResultMessageReceived(EndEditModeResultMessage c)
        {
            if (!IsCorrectDevice(c.Channel, c.DriveNode))
            {
                return;
            }

            if (null == c.Result || c.Result.Count == 0)
            {
                MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ExitEditMode"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            switch (c.Result[0])
            {
                case CommandResponse.Ok:
                    // After leaving edit mode, WorkMode passes through StoppedMode and a
                    // running-mode request is published at once. WorkMode becomes RunningMode only
                    // when an Ok running-mode result is handled.
                    WorkMode = ApWorkMode.StoppedMode;
                    ExecuteStateChangedCommands();
                    OnRequestRunningMode();
                    break;

                case CommandResponse.LansaraInvalid:
                    MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["StateMachinesNonVolatileMemoryError"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Error);
                    break;

                default:
                    MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["EndEditModeFailed"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestRunningModeResultMessageReceived(RequestRunningModeResultMessage c)
        {
            if (!IsCorrectDevice(c.Channel, c.DriveNode))
            {
                return;
            }

            // As when entering edit mode, a missing or empty result counts as failure, and
            // WorkMode is unchanged.
            if (null == c.Result || c.Result.Count == 0)
            {
                MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["EnterRunningMode"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            switch (c.Result[0])
            {
                case CommandResponse.Ok:
                    WorkMode = ApWorkMode.RunningMode;
                    ExecuteStateChangedCommands();
                    // Value updates resume only after WorkMode and the command states reflect
                    // RunningMode.
                    StartBackgroundWorkerForValueUpdates();
                    break;

                case CommandResponse.InvalidStateForRequest:
                    MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["RunningModeInvalidState"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;

                case CommandResponse.NonVolatileWriteFailed:
                    MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["NonVolatileWriteFailed"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Error);
                    break;

                case CommandResponse.UserNonVolatileWriteFailed:
                    MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["UserNonVolatileWriteFailed"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Error);
                    break;

                default:
                    MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["RunningModeFailed"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRequestRunningMode()
        {
            // Only publishes the request; WorkMode is not changed here.
            Messager.Instance.Publish(new RequestRunningModeMessage(DriveSettings.Channel, DriveSettings.DriveNode));
        }

        #endregion

        #region Erase Program

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EraseProgram()
        {
            // The erase request is published only when the user answers Yes; any other answer
            // returns without doing anything.
            if (MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["MessageEraseProgram"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ErrorOccurredHeader"], MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
            {
                return;
            }

            // Only publishes the erase request; WorkMode and SequenceHost are not touched here.
            Messager.Instance.Publish(new EraseProgramMessage(DriveSettings.Channel, DriveSettings.DriveNode));
        }

        #endregion

        #endregion
    }
}
