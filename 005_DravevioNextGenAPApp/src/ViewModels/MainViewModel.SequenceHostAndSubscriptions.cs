/*
 * Keeps the main window's sequence host in step with the drive settings, and connects this view
 * model to the message bus. RefreshSequenceHost and UpdateSequenceHost each remember the selected
 * sequence state by index, rebuild the host through UpdateSequenceHost(DriveSettings), and restore
 * that selection or fall back to the base state. Each then publishes state-change and
 * diagram-output messages and redraws the host's connections. SubscribeMessages registers eighteen
 * handlers and DeinitializeHandleMethods removes the same eighteen, in a different order, so the
 * two lists must be changed together. The two handlers defined here act only when the message's
 * channel and drive node pass IsCorrectDevice.
 */
using Dravevio.NextGenAP.App.Views;
using Dravevio.NextGenAP.Contracts;
using Dravevio.NextGenAP.Contracts.Commands;
using Dravevio.NextGenAP.Contracts.Models;
using Dravevio.NextGenAP.Controls.Controls.RationalCurveControl.ViewModel;
using Dravevio.NextGenAP.Controls.Dialogs;
using Dravevio.NextGenAP.Controls.Helpers;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Controls.Io.Converters;
using Dravevio.NextGenAP.Controls.Io.SaveAndLoad.Dependency;
using Dravevio.NextGenAP.Controls.Io.SaveAndLoad.Program;
using Dravevio.NextGenAP.Controls.Messages;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
using Dravevio.NextGenAP.Core.Messages.BlockConnections;
using Dravevio.NextGenAP.Core.Messages.BlockDefinitionFile;
using Dravevio.NextGenAP.Core.Messages.DriveConnection;
using Dravevio.NextGenAP.Core.Messages.Parameters;
using Dravevio.NextGenAP.Core.Messages.ProgramFile;
using Dravevio.NextGenAP.Core.Messages.Selections;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Core.Models.App;
using Dravevio.NextGenAP.Core.Models.Helper;
using Dravevio.NextGenAP.Core.Models.Search;
using Dravevio.NextGenAP.Core.Models.Search.History;
using Dravevio.NextGenAP.Core.Models.Veto;
using Dravevio.Tools.Common.Localization;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Core.Lib.BaseClass;
using Microsoft.Practices.Prism.Commands;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Hosts;
using Core.Lib.Helper;
using Dravevio.NextGenAP.Controls.Dialogs.Options;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Controls.StateMachineElements;
using System.ComponentModel.Composition;
using Dravevio.NextGenAP.Controls.DataElements;
using Dravevio.NextGenAP.Core.Services;
using Dravevio.NextGenAP.Controls.Io.SaveAndLoad.Library;
using Dravevio.NextGenAP.Core.Models.LibraryFile;
using Dravevio.NextGenAP.Controls.Io.SaveAndLoad.Slicing;
using System.Linq.Expressions;
using Dravevio.NextGenAP.ViewModels;

namespace Dravevio.NextGenAP.App.ViewModels
{
    /// <summary>
    /// The view model for NextGenAP main window. 
    /// </summary>
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableUserParameters, IPrintableContentSelection
    {
        #region Properties

        /// <summary>
        /// Refreshes the sequence host and expands the sequence program expander when the number of states changed.
        /// </summary>
        private void RefreshSequenceHost()
        {
            // With no sequence host nothing is rebuilt and no messages are published.
            if (SequenceHost != null)
            {
                // A value of 0 or less is treated as no selection; a positive value is used as
                // 1-based, because the lookup below subtracts one.
                int selectedSequenceStateIndex = SequenceHost.GetSelectedSequenceStateIndex();
                // The number of SequenceStateElement entries is captured before the rebuild so it
                // can be compared with the count afterwards.
                int statesCount = SequenceHost.GetSequenceStates().OfType<SequenceStateElement>().ToList().Count;
                this.UpdateSequenceHost(this.DriveSettings);
                // The bound check keeps the old index valid after the rebuild: with index 3 and
                // five states, element [2] is reselected; with only two states left, the condition
                // fails and the base state is selected instead.
                if (selectedSequenceStateIndex > 0 && SequenceHost.GetSequenceStates().OfType<SequenceStateElement>().Count() >= selectedSequenceStateIndex)
                {
                    SelectedSequenceState = SequenceHost.GetSequenceStates().OfType<SequenceStateElement>().ToList()[selectedSequenceStateIndex - 1];
                }
                else
                {
                    // Falls back to the host's base state when nothing was selected or the old
                    // index no longer exists.
                    BaseState = SequenceHost.BaseState;
                }
                // The program expander is opened only when the rebuild added or removed sequence
                // states; an unchanged count leaves it as it was.
                if (statesCount != SequenceHost.GetSequenceStates().OfType<SequenceStateElement>().ToList().Count)
                {
                    SequenceProgramExpanderIsExpanded = true;
                }

                // This snapshot includes every state the host returns, not only
                // SequenceStateElement, and it is passed in the message next to the host's
                // enumeration itself.
                var currentStates = SequenceHost.GetSequenceStates().ToList();
                MessageHandler.Publish(new SequenceStatesChangedMessage(SequenceHost.BaseState, SequenceHost.GetSequenceStates(), currentStates));
                MessageHandler.Publish(new DiagramOutputListChangedMessage());
                // Connections are redrawn last, after the states have been rebuilt and the change
                // messages sent.
                SequenceHost.RefreshConnections(SequenceHost.Connections, null, false);
            }
        }

        /// <summary>
        /// Updates the sequence host.
        /// </summary>
        private void UpdateSequenceHost()
        {
            // Same steps as RefreshSequenceHost except that the program expander is never opened,
            // whether or not the number of states changed.
            if (SequenceHost != null)
            {
                int selectedSequenceStateIndex = SequenceHost.GetSelectedSequenceStateIndex();
                UpdateSequenceHost(this.DriveSettings);
                // Same bound check as in RefreshSequenceHost: the remembered 1-based index is
                // reused only if that many sequence states still exist.
                if (selectedSequenceStateIndex > 0 && SequenceHost.GetSequenceStates().OfType<SequenceStateElement>().Count() >= selectedSequenceStateIndex)
                {
                    SelectedSequenceState = SequenceHost.GetSequenceStates().OfType<SequenceStateElement>().ToList()[selectedSequenceStateIndex - 1];
                }
                else
                {
                    BaseState = SequenceHost.BaseState;
                }

                var currentStates = SequenceHost.GetSequenceStates().ToList();
                MessageHandler.Publish(new SequenceStatesChangedMessage(SequenceHost.BaseState, SequenceHost.GetSequenceStates(), currentStates));
                MessageHandler.Publish(new DiagramOutputListChangedMessage());
                SequenceHost.RefreshConnections(SequenceHost.Connections, null, false);
            }
        }

        /// <summary>
        /// Gets the current drive settings.
        /// </summary>
        public DriveSettings DriveSettings
        {
            get
            {
                return o36qdGqK8Z;
            }
            // Only this class can replace the drive settings; the rebuild steps above read them
            // through this property.
            private set
            {
                o36qdGqK8Z = value;
            }
        }

        #endregion

        #region Public Driving & Non-driving Methods

        /// <summary>
        /// Each handler passed here is removed by the same method group in
        /// DeinitializeHandleMethods, so a subscription added here needs a matching removal there.
        /// </summary>
        private void SubscribeMessages()
        {
            MessageHandler.Subscribe<EngineStatusResultMessage>(this.HandleEngineStatusResult);

            MessageHandler.Subscribe<RequestRunningModeResultMessage>(this.HandleRequestRunningModeResultMessage);
            MessageHandler.Subscribe<ApProgramProtectionChangedMessage>(this.HandleApProgramProtectionStatusMessage);
            MessageHandler.Subscribe<UnsupportedDriveMessage>(this.HandleUnsupportedDriveMessage);

            MessageHandler.Subscribe<BlockDefinitionFileReadMessage>(HandleReadBlockDefinitionsFileMessage);
            MessageHandler.Subscribe<DriveConnectedMessage>(this.HandleDriveConnectionReadyMessage);
            MessageHandler.Subscribe<DriveDisconnectedMessage>(this.HandleDriveDisconnectReadyMessage);
            MessageHandler.Subscribe<EraseProgramResultMessage>(this.HandleEraseProgramResultMessage);

            MessageHandler.Subscribe<ParameterSelectionRequestMessage>(this.HandleSelectDriveParameterMessage);
            MessageHandler.Subscribe<DriveParameterSelectedMessage>(HandleDriveParameterSelectedMessage);
            MessageHandler.Subscribe<ActiveSequenceStateResultMessage>(this.HandleActiveSequenceStateResultMessage);
            MessageHandler.Subscribe<BlockIoValueResultMessage>(this.ReceiveBlockIoValue);
            MessageHandler.Subscribe<RequestEditModeResultMessage>(this.HandleRequestEditModeResultMessage);
            MessageHandler.Subscribe<EndEditModeResultMessage>(this.HandleEndEditModeResultMessage);

            MessageHandler.Subscribe<ProgramFileWrittenMessage>(this.HandleProgramFileWrittenMessage);

            MessageHandler.Subscribe<UnlockPasswordResultMessage>(HandleUnlockPasswordMessage);
            MessageHandler.Subscribe<ProgramFileReadMessage>(HandleProgramFileReadMessage);
            MessageHandler.Subscribe<DriveWritingLockMessage>(DriveWritingLockMessageHandler);
        }

        /// <summary>
        /// Messages for another channel or drive node are ignored.
        /// </summary>
        private void DriveWritingLockMessageHandler(DriveWritingLockMessage obj)
        {
            if (IsCorrectDevice(obj.Channel, obj.DriveNode))
            {
                // The accessibility is stored before UpdateWritingLock is queued, so the UI-thread
                // update sees the new value.
                VMqqkjB4XN = obj.Accessibility;
                // The lock update is run through Execute.OnUiThread instead of directly on the
                // thread that delivered the message.
                Execute.OnUiThread(UpdateWritingLock);
            }
        }

        /// <summary>
        /// Reacts to protection changes differently depending on whether the view model is in edit
        /// mode.
        /// </summary>
        private void HandleApProgramProtectionStatusMessage(ApProgramProtectionChangedMessage obj)
        {
            if (IsCorrectDevice(obj.Channel, obj.DriveNode))
            {
                // Outside edit mode only Read_writeProtection is acted on; every other status is
                // ignored here.
                if (this.WorkMode != ApWorkMode.EditMode)
                {
                    if (obj.Status == ApProgramProtectionStatus.Read_writeProtection)
                    {
                        // Re-publishes the protection as an engine status result with the
                        // APPROGRAM_PROTECTION identifier followed by 0; this view model
                        // subscribes to that message type, so HandleEngineStatusResult receives it
                        // too.
                        MessageHandler.Publish(new EngineStatusResultMessage(obj.Channel, obj.DriveNode, new List<ushort> { (ushort)MessageIdentifiers.APPROGRAM_PROTECTION, 0 }));
                    }
                }
                else
                {
                    // In edit mode only Application_edit_mode triggers a new engine status
                    // request.
                    if (obj.Status == ApProgramProtectionStatus.Application_edit_mode)
                    {
                        // The request is addressed with the channel and node from DriveSettings,
                        // not with those from the incoming message.
                        MessageHandler.Publish(new EngineStatusMessage(DriveSettings.Channel, DriveSettings.DriveNode));
                    }
                }
            }
        }

        #endregion 

        #region Dispose
        /// <summary>
        /// Deinitializes handle methods.
        /// </summary>
        internal void DeinitializeHandleMethods()
        {
            // Removes the handlers that SubscribeMessages registered; the order differs from the
            // subscribe list, but both lists cover the same eighteen message types.
            MessageHandler.Unsubscribe<EngineStatusResultMessage>(this.HandleEngineStatusResult);

            MessageHandler.Unsubscribe<RequestRunningModeResultMessage>(this.HandleRequestRunningModeResultMessage);
            MessageHandler.Unsubscribe<ApProgramProtectionChangedMessage>(this.HandleApProgramProtectionStatusMessage);
            MessageHandler.Unsubscribe<UnsupportedDriveMessage>(this.HandleUnsupportedDriveMessage);

            MessageHandler.Unsubscribe<BlockDefinitionFileReadMessage>(HandleReadBlockDefinitionsFileMessage);
            MessageHandler.Unsubscribe<DriveConnectedMessage>(this.HandleDriveConnectionReadyMessage);
            MessageHandler.Unsubscribe<DriveDisconnectedMessage>(this.HandleDriveDisconnectReadyMessage);
            MessageHandler.Unsubscribe<EraseProgramResultMessage>(this.HandleEraseProgramResultMessage);

            MessageHandler.Unsubscribe<ParameterSelectionRequestMessage>(this.HandleSelectDriveParameterMessage);
            MessageHandler.Unsubscribe<ActiveSequenceStateResultMessage>(this.HandleActiveSequenceStateResultMessage);
            MessageHandler.Unsubscribe<BlockIoValueResultMessage>(this.ReceiveBlockIoValue);
            MessageHandler.Unsubscribe<DriveParameterSelectedMessage>(HandleDriveParameterSelectedMessage);
            MessageHandler.Unsubscribe<RequestEditModeResultMessage>(this.HandleRequestEditModeResultMessage);
            MessageHandler.Unsubscribe<EndEditModeResultMessage>(this.HandleEndEditModeResultMessage);

            MessageHandler.Unsubscribe<ProgramFileWrittenMessage>(this.HandleProgramFileWrittenMessage);

            MessageHandler.Unsubscribe<UnlockPasswordResultMessage>(HandleUnlockPasswordMessage);
            MessageHandler.Unsubscribe<ProgramFileReadMessage>(HandleProgramFileReadMessage);
            MessageHandler.Unsubscribe<DriveWritingLockMessage>(DriveWritingLockMessageHandler);
        }
        #endregion
    }
}
