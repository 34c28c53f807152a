/*
 * Reacts to drive messages for the main view model. Each handler first drops messages whose
 * channel and node don't match the stored DriveSettings address, then updates WorkMode, the
 * background value-update worker or dialogs. An unlock result of 0 or 2 requests the program file.
 * Handling that read ends by publishing an engine status request, and the status result sets
 * WorkMode and then calls ExecuteStateChangedCommands, so the status reply is what settles the
 * mode after a read.
 */
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.App.Messages;
using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
using Dravevio.NextGenAP.Core.Messages.BlockDefinitionFile;
using Dravevio.NextGenAP.Core.Messages.DriveConnection;
using Dravevio.NextGenAP.Core.Messages.ProgramFile;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.Interface;
using System;
using Core.Lib.BaseClass;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel,
		IPrintable,
        IPrintableContentSelection,
        IPrintableUserParameters
    {
        /// <summary>
        /// Monitoring becomes Disconnected and every other mode becomes None. The value-update
        /// worker is stopped before the mode changes.
        /// </summary>
        private void OnDriveDisconnected(DriveDisconnectedMessage c)
        {
	        if (!IsCorrectDevice(c.Channel, c.DriveNode))
		        return;

            DriveSettings.CheckWhatsNewScreen = false;

            StopBackgroundWorkerForValueUpdates();

            if (WorkMode == ApWorkMode.Monitoring)
	            WorkMode = ApWorkMode.Disconnected;
            else
	            WorkMode = ApWorkMode.None;

            ExecuteStateChangedCommands();

            // Checked after ExecuteStateChangedCommands, so the save prompt only appears if that call left the
            // mode at Disconnected.
            if (WorkMode == ApWorkMode.Disconnected)
            {
	            // A Yes publishes SaveToFileMessage for the stored DriveSettings address, not the
	            // message's own channel and node. A No does nothing further.
	            if (MessageBox.Show(
		                Dravevio.Tools.Common.Localization.LocalizationManager.Instance["DriveDisconnected_whenAutoRefreshIsOn_text"],
		                Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ApplicationName"],
		                MessageBoxButton.YesNo,
		                MessageBoxImage.Exclamation) ==
	                MessageBoxResult.Yes)
	            {
		            Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new SaveToFileMessage(DriveSettings.Channel, DriveSettings.DriveNode));
				}
            }
        }

        private void OnUnsupportedDriveMessage(UnsupportedDriveMessage c)
        {
        }

        /// <summary>
        /// Passes the raw buffer of a block definition file read to ImportBlocksFromDriveCommand.
        /// Messages for another drive are ignored.
        /// </summary>
        private void btbReadCommand(BlockDefinitionFileReadMessage c)
        {
	        if (!IsCorrectDevice(c.Channel, c.DriveNode))
		        return;

	        ImportBlocksFromDriveCommand.Execute(c.Buffer);
        }

        private void OnUnlockPasswordResultMessage(UnlockPasswordResultMessage c)
        {
	        if (!IsCorrectDevice(c.Channel, c.DriveNode))
		        return;

	        // A null or empty result is handled as an unsupported drive: the worker stops, an
	        // error is shown and UnsupportedDriveMessage is published for the message's own
	        // address.
	        if (c.Result == null || c.Result.Count == 0)
	        {
		        StopBackgroundWorkerForValueUpdates();

				MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["UnlockAPFileUnsupportedDrive"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ApplicationName"], MessageBoxButton.OK, MessageBoxImage.Hand);

		        Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new UnsupportedDriveMessage(c.Channel, c.DriveNode));
		        return;
	        }

	        // Only the first element is read. 0 requests the program file straight away. 2 shows
	        // the UnlockAPFileNoUnlockbleFile text and still requests it. Any other value shows
	        // the incorrect-password text and requests nothing.
	        if (c.Result[0] == 0)
	        {
		        Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new ProgramFileReadingRequestMessage(DriveSettings.Channel, DriveSettings.DriveNode, DriveSettings.DriveId, DriveSettings.ApFileId));
	        }
	        else if (c.Result[0] == 2)
	        {
				MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["UnlockAPFileNoUnlockbleFile"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ApplicationName"], MessageBoxButton.OK, MessageBoxImage.Hand);

		        Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new ProgramFileReadingRequestMessage(DriveSettings.Channel, DriveSettings.DriveNode, DriveSettings.DriveId, DriveSettings.ApFileId));
	        }
	        else
	        {
				MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["UnlockAPFileIncorrectPassword"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ApplicationName"], MessageBoxButton.OK, MessageBoxImage.Hand);
			}
        }

        /// <summary>
        /// Stored -1/-1 acts as a wildcard that accepts every message; otherwise both values must
        /// match. With settings (1, 3), a message for (1, 3) passes and one for (1, 4) fails. If
        /// only one setting is -1, there is no wildcard.
        /// </summary>
        public bool IsCorrectDevice(int channel, int driveNode)
        {
	        if (DriveSettings.Channel == -1 && DriveSettings.DriveNode == -1)
		        return true;

	        if (channel == DriveSettings.Channel && driveNode == DriveSettings.DriveNode)
		        return true;

			return false;
        }

        private void OnProgramFileReadMessage(ProgramFileReadMessage c)
        {
	        if (!IsCorrectDevice(c.Channel, c.DriveNode))
		        return;

            string errorMessage;

            // Code 8 stops the worker, logs and shows the error, and returns before the engine
            // status request at the end. In its place it publishes a locally built status result.
            if (c.ErrorCode == 8)
            {
                StopBackgroundWorkerForValueUpdates();

                errorMessage = Dravevio.Tools.Common.Localization.LocalizationManager.Instance["FileOpen_FileNotFound"];

                Logger.Instance.Error(errorMessage);

                MessageBox.Show(errorMessage, Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ApplicationName"], MessageBoxButton.OK, MessageBoxImage.Hand);

                // The list {16, 0} goes through OnEngineStatusResultMessage. The first value 16
                // gives the bytes [16, 0] on a little-endian machine, so the switch picks Parking.
                Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new EngineStatusResultMessage(c.Channel, c.DriveNode, new List<ushort> { 16, 0 }));
                return;
            }

            if (c.ErrorCode != 0)
            {
                errorMessage = Dravevio.Tools.Common.Localization.LocalizationManager.Instance["FileOpen_NodeReturnCode"];

                Logger.Instance.Error(errorMessage);

                MessageBox.Show(errorMessage, Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ApplicationName"], MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                // A zero error code with a null or empty buffer is reported with an information
                // icon instead of being imported.
                if (c.Buffer == null || c.Buffer.Length == 0)
                {
                    errorMessage = Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ReadingFromDrive_Error"];

                    Logger.Instance.Error(errorMessage);

                    MessageBox.Show(errorMessage, Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ApplicationName"], MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    OnImportSoftwareDownloadResultBlocks(c.Buffer);
                }
            }

            // Every path except code 8 ends here, so engine status is requested even after a
            // failed read.
            Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new EngineStatusMessage(DriveSettings.Channel, DriveSettings.DriveNode));
        }

        private void OnEngineStatusResultMessage(EngineStatusResultMessage c)
        {
	        if (!IsCorrectDevice(c.Channel, c.DriveNode))
		        return;

	        string errorMessage;

            // An empty result logs a fixed English text and then the localized one, shows the
            // localized text and falls back to Initializing.
            if (c.Result == null || c.Result.Count == 0)
            {
                errorMessage = "Engine status result is empty.";

                Logger.Instance.Error(errorMessage);

                errorMessage = Dravevio.Tools.Common.Localization.LocalizationManager.Instance["EngineStatus_NoResult"];

                Logger.Instance.Error(errorMessage);

                MessageBox.Show(errorMessage, Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ApplicationName"], MessageBoxButton.OK, MessageBoxImage.Hand);

                WorkMode = ApWorkMode.Initializing;
                ExecuteStateChangedCommands();
                return;
            }

            // Only the low byte of the first value picks the mode. BitConverter.GetBytes on a
            // ushort gives two bytes, and on a little-endian machine element 0 is the low byte, so
            // 0x0208 gives 8 and Edit mode.
            byte[] syncWordResult = BitConverter.GetBytes(c.Result[0]);

            if (syncWordResult.Count() < 2)
            {
                return;
            }

            switch (syncWordResult[0])
            {
                case 2:
                    WorkMode = ApWorkMode.Monitoring;
                    break;

                // Edit is the only case that starts the value-update worker; the other cases leave
                // it as it is.
                case 8:
                    WorkMode = ApWorkMode.Edit;
                    StartBackgroundWorkerForValueUpdates();
                    break;

                case 4:
                    WorkMode = ApWorkMode.RestrictedMode;
                    break;

                case 16:
                    WorkMode = ApWorkMode.Parking;
                    break;

                default:
                    WorkMode = ApWorkMode.Initializing;
                    break;
            }

            // Runs for every non-empty result, so the state-dependent commands see the new mode.
            ExecuteStateChangedCommands();
        }

        /// <summary>
        /// Asks the user, then publishes RequestEditModeMessage for the stored DriveSettings
        /// address. Nothing here changes WorkMode.
        /// </summary>
        private void RequestEditMode()
        {
            string message = Dravevio.Tools.Common.Localization.LocalizationManager.Instance["RequestEditMode_Question"];

            // Undoable changes in the open diagram switches the question to the unsaved-changes text. The
            // request is only sent after a Yes.
            if (GetManagerUndoStackCount(UndoRedo.Instance) > 0)
                message = Dravevio.Tools.Common.Localization.LocalizationManager.Instance["RequestEditMode_UnsavedChangesQuestion"];

            if (MessageBox.Show(message, Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ApplicationName"], MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new RequestEditModeMessage(DriveSettings.Channel, DriveSettings.DriveNode));
            }
        }
    }
}
