/*
 * Reacts to drive messages for the main view model: connect, disconnect, block definition file
 * read, unlock password result and program file read. Every handler with a body first drops
 * messages whose channel and drive node fail IsCorrectDevice. On connect, the drive's identity is
 * copied into DriveSettings, SequenceHost and L2cqwFQTsF. A virtual drive then opens a local
 * diagram file; any other drive requests its block definition file, and the reply is passed to
 * ImportBlocksFromDriveCommand. An unlock result of 0 or 2 requests the program file, whose reply
 * is loaded and followed by an engine status request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Policy;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Dravevio.NextGenAP.App.Converters;
using Dravevio.NextGenAP.App.Models;
using Dravevio.NextGenAP.App.Properties;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Controls.SequenceElements.Preconfigured;
using Dravevio.NextGenAP.Controls.SequenceElements.Preconfigured.AP800;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.Exceptions;
using Dravevio.NextGenAP.Core.Factories;
using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
using Dravevio.NextGenAP.Core.Messages.BlockDefinitionFile;
using Dravevio.NextGenAP.Core.Messages.DriveConnection;
using Dravevio.NextGenAP.Core.Messages.ProgramFile;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Core.Models.Constants;
using Dravevio.NextGenAP.Core.Models.ProgramFile;
using Dravevio.NextGenAP.Core.Models.ProgramFile.Blocks;
using Core.Lib.Interface;
using Core.Lib.Models;
using System.ComponentModel.Composition;
using Dravevio.NextGenAP.App.Localization;
using Dravevio.NextGenAP.App.Messages;
using Dravevio.NextGenAP.App.Migration;
using Dravevio.NextGenAP.App.Migration.Model;
using Dravevio.NextGenAP.Controls.SequenceElements.Drive;
using Dravevio.NextGenAP.Controls.SequenceElements.Preconfigured.Miscellaneous;
using Dravevio.Tools.Common.Messaging;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Composition.Presentation.Regions;
using Microsoft.Practices.Prism.Mvvm;


namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        #region Methods

        private void OnDriveConnected(DriveConnectedMessage message)
        {
            // The check runs before any state changes, so a message for another channel or node
            // leaves the settings and work mode untouched.
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }

            // Online is only a first guess: it is replaced by Virtual below, where IsVirtualDrive
            // is read after the new drive fields have been stored.
            WorkMode = ApWorkMode.Online;
            DriveSettings.DriveId = message.DriveId;
            DriveSettings.Channel = message.Channel;
            DriveSettings.DriveNode = message.DriveNode;
            DriveSettings.IsConnected = true;
            DriveSettings.FirmwareVersion = message.FirmwareVersion;
            DriveSettings.ApEngineVersion = message.ApEngineVersion;
            DriveSettings.BlockLibVersion = message.BlockLibVersion.GetValueOrDefault();

            SequenceHost.Channel = message.Channel;
            SequenceHost.DriveNode = message.DriveNode;

            L2cqwFQTsF.DriveType = message.DriveType;
            L2cqwFQTsF.ApEngineVersion = message.ApEngineVersion.ToString("");
            L2cqwFQTsF.BlockLibVersion = message.BlockLibVersion.GetValueOrDefault().ToString("");
            L2cqwFQTsF.ProgramVersion = 1.ToString("");
            L2cqwFQTsF.FirmwareVersion = message.FirmwareVersion;

            if (DriveSettings.IsVirtualDrive)
            {
                WorkMode = ApWorkMode.Virtual;
            }

            // Value updates are stopped and sub-sequences emptied before new content arrives, so
            // children from the previous program are not kept next to the newly loaded blocks.
            StopBackgroundWorkerForValueUpdates();
            ClearSubSequences();

            if (DriveSettings.IsVirtualDrive)
            {
                string diagramPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "");
                // If no file exists at the built path, a virtual drive connects without any
                // diagram being opened.
                if (File.Exists(diagramPath))
                {
                    OpenDiagramBinaryCommand.Execute(diagramPath);
                }
            }
            else
            {
                // The reply comes back as a BlockDefinitionFileReadMessage, which
                // OnBlockDefinitionFileRead hands to the import command.
                Messager.Instance.Publish(new BlockDefinitionFileReadingRequestMessage(DriveSettings.Channel, DriveSettings.DriveNode, DriveSettings.DriveId, DriveSettings.ApBlockFileId));
            }

            // Refreshed last so that command availability reflects both the connected flag and the
            // final work mode.
            UpdateCommandStates();
        }

        private void ClearSubSequences()
        {
            // ToList takes a snapshot of the state elements. Only each element's nested host is
            // emptied of children and connections; the top-level elements stay in SequenceHost.
            foreach (SequenceStateElement element in SequenceHost.Children.OfType<SequenceStateElement>().ToList())
            {
                element.SubSequenceHost.Children.Clear();
                element.SubSequenceHost.ClearConnections();
            }
        }

        private void OnDriveDisconnected(DriveDisconnectedMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }

            DriveSettings.IsConnected = false;
            StopBackgroundWorkerForValueUpdates();

            // Only Virtual becomes VirtualDisconnected. Any other mode, Online included, falls
            // back to Offline.
            if (WorkMode == ApWorkMode.Virtual)
            {
                WorkMode = ApWorkMode.VirtualDisconnected;
            }
            else
            {
                WorkMode = ApWorkMode.Offline;
            }

            UpdateCommandStates();

            // Only a disconnected virtual drive asks the user anything. Answering Yes publishes a
            // SaveToFileMessage for the stored channel and node; any other answer ends here.
            if (WorkMode != ApWorkMode.VirtualDisconnected)
            {
                return;
            }

            if (MessageBox.Show(LocalizationManager.Instance.GetString(this, ""), LocalizationManager.Instance.GetString(this, ""), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
            {
                return;
            }

            Messager.Instance.Publish(new SaveToFileMessage(DriveSettings.Channel, DriveSettings.DriveNode));
        }

        private void OnUnsupportedDrive(UnsupportedDriveMessage message)
        {
        }

        private void OnBlockDefinitionFileRead(BlockDefinitionFileReadMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }

            // The raw buffer is passed on unchanged; parsing happens inside the import command.
            ImportBlocksFromDriveCommand.Execute(message.Buffer);
        }

        private void OnUnlockPasswordResult(UnlockPasswordResultMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }

            // A null or empty result counts as failure: the program is reset, an error is shown,
            // and an UnsupportedDriveMessage is published for the same address.
            if (message.Result == null || message.Result.Count == 0)
            {
                ResetProgram();
                MessageBox.Show(LocalizationManager.Instance.GetString(this, ""), LocalizationManager.Instance.GetString(this, ""), MessageBoxButton.OK, MessageBoxImage.Hand);
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            // Only the first result entry is examined. 0 requests the program file directly, and 2
            // shows a message but still requests it. Any other value only shows a message, so no
            // program read follows.
            switch (message.Result[0])
            {
                case 0:
                    Messager.Instance.Publish(new ProgramFileReadingRequestMessage(DriveSettings.Channel, DriveSettings.DriveNode, DriveSettings.DriveId, DriveSettings.ApFileId));
                    break;
                case 2:
                    MessageBox.Show(LocalizationManager.Instance.GetString(this, ""), LocalizationManager.Instance.GetString(this, ""), MessageBoxButton.OK, MessageBoxImage.Hand);
                    Messager.Instance.Publish(new ProgramFileReadingRequestMessage(DriveSettings.Channel, DriveSettings.DriveNode, DriveSettings.DriveId, DriveSettings.ApFileId));
                    break;
                default:
                    MessageBox.Show(LocalizationManager.Instance.GetString(this, ""), LocalizationManager.Instance.GetString(this, ""), MessageBoxButton.OK, MessageBoxImage.Hand);
                    break;
            }
        }

        public bool IsCorrectDevice(int channel, int driveNode)
        {
            // When both stored values are -1, any address is accepted, and a connect message then
            // sets the address that later messages must match. For example, with Channel 3 and
            // DriveNode 1 stored, a message for 3/2 is rejected.
            if (DriveSettings.Channel == -1 && DriveSettings.DriveNode == -1)
            {
                return true;
            }

            return channel == DriveSettings.Channel && driveNode == DriveSettings.DriveNode;
        }

        private void OnProgramFileRead(ProgramFileReadMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }

            // Error code 8 is handled apart from the others. The program is reset, a fixed result
            // of {16, 0} is published as an engine status result, and the method returns before
            // the status request at its end.
            if (message.ErrorCode == 8)
            {
                ResetProgram();
                string lockedText = LocalizationManager.Instance.GetString(this, "");
                Logger.Instance.Log(lockedText);
                MessageBox.Show(lockedText, LocalizationManager.Instance.GetString(this, ""), MessageBoxButton.OK, MessageBoxImage.Hand);
                Messager.Instance.Publish(new EngineStatusResultMessage(message.Channel, message.DriveNode, new List<ushort> { 16, 0 }));
                return;
            }

            // Other nonzero codes, and an empty buffer, are only logged and shown; the current
            // program is not reset and LoadProgram is not called.
            if (message.ErrorCode != 0)
            {
                string errorText = LocalizationManager.Instance.GetString(this, "");
                Logger.Instance.Log(errorText);
                MessageBox.Show(errorText, LocalizationManager.Instance.GetString(this, ""), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else if (message.Buffer == null || message.Buffer.Length == 0)
            {
                string emptyText = LocalizationManager.Instance.GetString(this, "");
                Logger.Instance.Log(emptyText);
                MessageBox.Show(emptyText, LocalizationManager.Instance.GetString(this, ""), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                LoadProgram(message.Buffer);
            }

            // This line runs for every outcome except code 8, so engine status is requested even
            // after a read error or an empty file.
            Messager.Instance.Publish(new EngineStatusMessage(DriveSettings.Channel, DriveSettings.DriveNode));
        }

        #endregion
    }
}
