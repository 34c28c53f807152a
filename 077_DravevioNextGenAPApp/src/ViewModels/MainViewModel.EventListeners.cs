/*
 * Connects the main view model to the shared messenger singleton. One method subscribes its
 * handlers and another removes the same set. The handlers shown here deal with drive connection,
 * drive write locks and program protection changes. Each of them first checks the message's
 * channel and drive node with IsCorrectDevice and ignores messages for other devices. State shared
 * across these paths is DriveSettings, WorkMode, driveAccessibility and _driveProgramMetadata, and
 * each path ends by re-evaluating the drive commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Dravevio.Tools.Common.Localization;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Converters;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Controls.Messages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Converters;
using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
using Dravevio.NextGenAP.Core.Messages.BlockConnections;
using Dravevio.NextGenAP.Core.Messages.BlockDefinitionFile;
using Dravevio.NextGenAP.Core.Messages.DriveConnection;
using Dravevio.NextGenAP.Core.Messages.Parameters;
using Dravevio.NextGenAP.Core.Messages.ProgramFile;
using Dravevio.NextGenAP.Core.Models;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.Commands;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
		#region Misc

        /// <summary>
        /// Subscribes eighteen handlers, and each one has a matching Unsubscribe with the same
        /// method in CleanUpMessager. A new message type added here must also be added there, or
        /// the singleton keeps calling this instance.
        /// </summary>
        private void RegisterEventListeners()
        {
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<EngineStatusResultMessage>(OnEngineStatusResultMessage);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<ProgramFileReadMessage>(OnProgramFileReadMessage);

            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<BlockIoValueResultMessage>(OnBlockValueReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<DriveParameterSelectedMessage>(SelectParameter);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<RequestRunningModeResultMessage>(RequestRunningModeResultMessageReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<ApProgramProtectionChangedMessage>(OnApProgramProtectionStatusChanged);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<ParameterSelectionRequestMessage>(SelectParameterInit);

            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<DriveConnectedMessage>(OnDriveConnected);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<UnsupportedDriveMessage>(OnUnsupportedDriveMessage);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<DriveDisconnectedMessage>(OnDriveDisconnected);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<BlockDefinitionFileReadMessage>(btbReadCommand);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<EndEditModeResultMessage>(EndEditModeResultMessageReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<RequestEditModeResultMessage>(RequestEditModeResultMessageReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<ActiveSequenceStateResultMessage>(OnActiveStateReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<EraseProgramResultMessage>(OnEraseProgramResultReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<ProgramFileWrittenMessage>(ProgramFileWrittenMessageReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<UnlockPasswordResultMessage>(OnUnlockPasswordResultMessage);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<DriveWritingLockMessage>(OnDriveWritingLocked);
        }

        private void OnDriveWritingLocked(DriveWritingLockMessage c)
        {
            // Only the addressed drive's lock state is stored, so messages for other channels or
            // nodes leave the commands unchanged.
            if (this.IsCorrectDevice(c.Channel, c.DriveNode))
            {
                // The field is assigned before the dispatcher call, so the command refresh that
                // follows runs after the new accessibility is in place.
                this.driveAccessibility = c.Accessibility;

                // Invoke blocks until the UI thread has re-evaluated the drive commands.
                Application.Current.Dispatcher.Invoke(new Action(this.ExecuteStateChangedCommands));
            }
        }

        /// <summary>
        /// Reacts only to the two crossing cases: a lock while editing, or an unlock while not
        /// editing. An unlock during Edit or a lock outside Edit does nothing.
        /// </summary>
        private void OnApProgramProtectionStatusChanged(ApProgramProtectionChangedMessage c)
        {
            if (!this.IsCorrectDevice(c.Channel, c.DriveNode))
            {
                return;
            }

            if (this.WorkMode == ApWorkMode.Edit)
            {
                if (c.Status == ApProgramProtectionStatus.Locked)
                {
                    // The query goes to the address held in DriveSettings, and the drive's answer
                    // comes back as an EngineStatusResultMessage.
                    Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(
                        new EngineStatusMessage(
                            this.DriveSettings.Channel, this.DriveSettings.DriveNode));
                }
            }
            else if (c.Status == ApProgramProtectionStatus.Unlocked)
            {
                // Builds a result message locally with the fixed words {16, 0} instead of querying
                // the drive. This instance subscribes to that message type, so
                // OnEngineStatusResultMessage handles it as if it were a drive reply.
                Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new EngineStatusResultMessage(c.Channel, c.DriveNode, new List<ushort>() { 16, 0 }));
            }
        }

		#endregion

		#region Online

		/// <summary>
		///     The drive is connected to. Open the stored diagram or start reading the Block Definition File.
		/// </summary>
		/// <param name="c">The message.</param>
		private void OnDriveConnected(DriveConnectedMessage c)
		{
			if (!this.IsCorrectDevice(c.Channel, c.DriveNode))
			{
			    return;
			}

		    // Run is the default after connecting, and it is replaced by Simulation further down
		    // when DriveSettings marks a simulation.
		    WorkMode = ApWorkMode.Run;

			this.DriveSettings.OpType = c.Mode;
			this.DriveSettings.Channel = c.Channel;
			this.DriveSettings.DriveNode = c.DriveNode;
			this.DriveSettings.IsConnected = true;
			this.DriveSettings.DriveType = c.DriveType;
			this.DriveSettings.ProgramVersion = c.ProgramVersion;
			// A missing block library version becomes 0. The metadata below stores the same value
			// as text, so a drive without one shows "0".
			this.DriveSettings.BlockLibVersion = c.BlockLibVersion.GetValueOrDefault();

			SequenceHost.Channel = c.Channel;
			SequenceHost.DriveNode = c.DriveNode;

            this._driveProgramMetadata.BlockLibVersion = c.BlockLibVersion.GetValueOrDefault().ToString(CultureInfo.CurrentCulture);
            // The block library number is always set to "1", whatever the drive reports.
            this._driveProgramMetadata.BlockLibNumber = 1.ToString(CultureInfo.CurrentCulture);
            this._driveProgramMetadata.BuildTime = c.BuildTime;
            this._driveProgramMetadata.ProgramVersion = c.ProgramVersion.ToString(CultureInfo.CurrentCulture);
            this._driveProgramMetadata.DriveType = c.DriveType;

			// The simulation flag comes from DriveSettings, not from the message, so it must
			// already be set before the connect message arrives.
			if (this.DriveSettings.IsSimulation)
			{
			    WorkMode = ApWorkMode.Simulation;
			}

            // Value polling is stopped and the nested state sequences are emptied before a new
            // diagram or block definition file is loaded. Otherwise old values and sequence
            // content would remain beside the new program.
            StopBackgroundWorkerForValueUpdates();
            CloseStateSequences();

            if (this.DriveSettings.IsSimulation)
            {
                // The simulation diagram is looked up in the folder of the running assembly. If
                // the file is not there, nothing is opened and no error is reported.
                string diagramFile = "SimulationDiagram.bin";
                diagramFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), diagramFile);
                if (File.Exists(diagramFile))
                {
                    OpenDiagramBinaryCommand.Execute(diagramFile);
                }
            }
            else
            {
                // A real drive is asked for its block definition file by drive id and block file
                // id. The reply arrives as a BlockDefinitionFileReadMessage, which is handled by
                // btbReadCommand.
                Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new BlockDefinitionFileReadingRequestMessage(this.DriveSettings.Channel, this.DriveSettings.DriveNode, this.DriveSettings.DriveId, this.DriveSettings.ApBlockFileId));
            }

			// Runs directly on the calling thread, after IsConnected, the addresses and WorkMode
			// have all been updated, so command states reflect the finished connection.
			this.ExecuteStateChangedCommands();
		}

		#endregion

		/// <summary>
		/// Call this when the view model is discarded, so the messenger singleton stops delivering
		/// messages to its handlers.
		/// </summary>
		internal void CleanUpMessager()
		{
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<EndEditModeResultMessage>(EndEditModeResultMessageReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<ActiveSequenceStateResultMessage>(OnActiveStateReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<EraseProgramResultMessage>(OnEraseProgramResultReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<DriveDisconnectedMessage>(OnDriveDisconnected);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<DriveWritingLockMessage>(OnDriveWritingLocked);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<UnlockPasswordResultMessage>(OnUnlockPasswordResultMessage);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<ProgramFileReadMessage>(OnProgramFileReadMessage);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<BlockDefinitionFileReadMessage>(btbReadCommand);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<DriveParameterSelectedMessage>(SelectParameter);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<ApProgramProtectionChangedMessage>(OnApProgramProtectionStatusChanged);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<ProgramFileWrittenMessage>(ProgramFileWrittenMessageReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<UnsupportedDriveMessage>(OnUnsupportedDriveMessage);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<BlockIoValueResultMessage>(OnBlockValueReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<RequestEditModeResultMessage>(RequestEditModeResultMessageReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<DriveConnectedMessage>(OnDriveConnected);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<RequestRunningModeResultMessage>(RequestRunningModeResultMessageReceived);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<ParameterSelectionRequestMessage>(SelectParameterInit);
            Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<EngineStatusResultMessage>(OnEngineStatusResultMessage);
        }

		#region Sequence Editing

        /// <summary>
        /// Only the nested hosts of the top-level state elements are emptied, both their items and
        /// their connections. The state elements themselves stay in SequenceHost.
        /// </summary>
        private void CloseStateSequences()
        {
            // The state elements are copied with ToList, so the loop works on a snapshot rather
            // than the live Items collection.
            foreach (var stateElement in SequenceHost.Items.OfType<SequenceStateElement>().ToList())
            {
                stateElement.SequenceHost.Items.Clear();
                stateElement.SequenceHost.ClearAllConnections();
            }
        }
        #endregion
    }
}
