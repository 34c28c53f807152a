/*
 * Drives the live value display of the sequence diagram for the connected drive. Value-update
 * messages start or stop a BackgroundWorker whose loop reads block ids on the UI thread and
 * publishes input and output value requests for each block, plus an active-state request when
 * sequence programming is supported. The replies arrive in OnBlockValueReceived and
 * OnActiveStateReceived, which write pin values into block IO elements and mark the running
 * sequence state. IO elements show values while the loop runs and short names after it ends in
 * regular mode. The erase handler asks for a program file read after a successful erase.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
using Dravevio.NextGenAP.Core.Messages.BlockConnections;
using Dravevio.NextGenAP.Core.Messages.ProgramFile;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Localization;
using Core.Lib.Interface;
using Core.Lib.BaseClass;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        private void OnEraseProgramResultReceived(EraseProgramResultMessage m)
        {
            switch (m)
            {
                // Only replies for this device with at least one result entry get here; the first
                // entry is the erase status. Replies for other devices match neither case and are
                // ignored.
                case var value when IsCorrectDevice(value.Channel, value.DriveNode) && value.Result != null && value.Result.Any():
                    switch (value.Result[0])
                    {
                        case CommandResponse.Ok:
                            // After a successful erase, the program file is read back using the
                            // drive addresses and file id from DriveSettings.
                            Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new ProgramFileReadingRequestMessage(this.DriveSettings.ControlModuleLogicalAddress, this.DriveSettings.DriveLogicalAddress, this.DriveSettings.DriveId, this.DriveSettings.ApFileId));
                            break;
                        default:
                            MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ReadVariableError"],
                                        Dravevio.Tools.Common.Localization.LocalizationManager.Instance["TransferError"],
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Error);
                            break;
                    }
                    break;
                // A reply for this device with a null or empty result has no status to check, so
                // it is reported as a response error.
                case var value when IsCorrectDevice(value.Channel, value.DriveNode):
                    MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ResponseError"],
                                        Dravevio.Tools.Common.Localization.LocalizationManager.Instance["TransferError"],
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Error);
                    break;
            }
        }

        private void OnProcessValuesResultReceived(ValueUpdatesMessage m)
        {
            switch (m)
            {
                // The message's StartBackgroundWorker flag picks the case: true starts polling,
                // and false stops it, both only for this device.
                case var value when IsCorrectDevice(value.Channel, value.DriveNode) && value.StartBackgroundWorker:
                    StartBackgroundWorkerForValueUpdates();
                    break;
                case var value when IsCorrectDevice(value.Channel, value.DriveNode):
                    StopBackgroundWorkerForValueUpdates();
                    break;
            }
        }

        private void StartBackgroundWorkerForValueUpdates()
        {
            // Without an active state there is no diagram to poll. A worker that is already busy
            // is left running, so repeated start messages do not queue a second run.
            if (ActiveSequenceState == null || backgroundWorker.IsBusy)
            {
                return;
            }

            // When the active state's diagram is not loaded yet, the start is only recorded as a
            // flag on SequenceHost and the worker is not run.
            if (!ActiveSequenceState.DiagramHost.IsLoaded)
            {
                SequenceHost.StartValueUpdatesWhenActiveStateLoaded = true;
                return;
            }

            // Constant values are set before the worker starts, and the deferred-start flag is
            // cleared only after RunWorkerAsync has been called.
            SetConstantsValue();
            backgroundWorker.RunWorkerAsync();
            SequenceHost.StartValueUpdatesWhenActiveStateLoaded = false;
        }

        /// <summary>
        /// Cancellation is only requested here. The loop sees it at the top of its next pass, so a
        /// pass that is already running finishes first.
        /// </summary>
        public void StopBackgroundWorkerForValueUpdates()
        {
            if (backgroundWorker.IsBusy)
            {
                backgroundWorker.CancelAsync();
            }
        }

        private void _backgroundWorkerForValueUpdates_DoWork(object sender, DoWorkEventArgs e)
        {
            // DiagramHost and its block elements are read and changed through the dispatcher,
            // because this method runs on the worker thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (ActiveSequenceState != null)
                {
                    SetIoDisplayModeToValue(true, ActiveSequenceState.DiagramHost.GetBlockElements());
                }
            }));

            // Each pass covers every block that has inputs and then, if supported, asks for the
            // active sequence state. The loop leaves on cancellation or when WorkMode is no longer
            // Engineering.
            while (WorkMode == ApWorkMode.Engineering)
            {
                if (backgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }

                // Starts empty so that a missing active state yields a pass with no block requests
                // instead of a null array.
                var blockIds = new UInt32[0];
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (ActiveSequenceState != null)
                    {
                        // Only blocks with input placeholders are polled; their execution ids are
                        // what the value requests and replies use.
                        blockIds = ActiveSequenceState.DiagramHost.GetBlockElements().Where(b => b.InputPlaceholders.Any()).Select(b => b.ExecutionId).ToArray();
                    }
                }));

                // WorkMode can change while the dispatcher call runs, so it is checked again
                // before any requests are sent.
                if (WorkMode != ApWorkMode.Engineering)
                {
                    e.Cancel = true;
                    break;
                }

                if (!blockIds.Any())
                {
                    // With no blocks to poll, this pause keeps the loop from spinning without
                    // delay.
                    System.Threading.Thread.Sleep(120);
                }

                foreach (UInt32 blockId in blockIds)
                {
                    if (WorkMode != ApWorkMode.Engineering)
                    {
                        break;
                    }
                    // Each block gets one request for its input pins and one for its output pins,
                    // followed by a 120 ms pause. With 5 blocks, one pass takes at least 600 ms.
                    Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new BlockIoValueRequestMessage(this.DriveSettings.ControlModuleLogicalAddress, this.DriveSettings.DriveLogicalAddress, (UInt32)AdaptivePinType.Input, new UInt32[] { blockId }));
                    Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new BlockIoValueRequestMessage(this.DriveSettings.ControlModuleLogicalAddress, this.DriveSettings.DriveLogicalAddress, (UInt32)AdaptivePinType.Output, new UInt32[] { blockId }));
                    System.Threading.Thread.Sleep(120);
                }

                if (WorkMode != ApWorkMode.Engineering)
                {
                    e.Cancel = true;
                    break;
                }

                if (SequenceProgrammingSupported)
                {
                    Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new ActiveSequenceStateRequestMessage(this.DriveSettings.ControlModuleLogicalAddress, this.DriveSettings.DriveLogicalAddress));
                }
            }

            // Display modes are reset to short names only when the loop ended because WorkMode
            // became Regular. A cancel while still in Engineering leaves the values shown.
            if (WorkMode == ApWorkMode.Regular)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (ActiveSequenceState != null)
                    {
                        SetIoDisplayModeToValue(false, ActiveSequenceState.DiagramHost.GetBlockElements());
                    }
                }));
            }
        }

        /// <summary>
        /// Constant IO elements always show their short name. Parameter and other IO elements and
        /// the output element show values when withValue is true and short names when it is false.
        /// The type checks compare exact types, so subclasses of the constant types fall into the
        /// last branch.
        /// </summary>
        private void SetIoDisplayModeToValue(Boolean withValue, IEnumerable<BlockElement> blockElements)
        {
            foreach (var block in blockElements)
            {
                foreach (var inputPlaceholder in block.InputPlaceholders)
                {
                    if (inputPlaceholder.IoElement != null &&
                        inputPlaceholder.IoElement is BaseBlockIoElement baseBlockIoElement)
                    {
                        if (baseBlockIoElement.GetType() == typeof(ConstantBooleanIoElement) ||
                            baseBlockIoElement.GetType() == typeof(ConstantNumericIoElement))
                        {
                            baseBlockIoElement.DisplayMode = IoDisplayMode.ShortName;
                        }
                        else if (baseBlockIoElement.GetType() == typeof(ParameterBooleanIoElement) ||
                            baseBlockIoElement.GetType() == typeof(ParameterNumericIoElement))
                        {
                            baseBlockIoElement.DisplayMode = withValue ? IoDisplayMode.Value : IoDisplayMode.ShortName;
                        }
                        else
                        {
                            baseBlockIoElement.DisplayMode = withValue ? IoDisplayMode.Value : IoDisplayMode.ShortName;
                        }
                    }
                }

                if (block.OutputPlaceholder.IoElement is BaseBlockIoElement baseOutputPlaceholder)
                {
                    baseOutputPlaceholder.DisplayMode = withValue ? IoDisplayMode.Value : IoDisplayMode.ShortName;
                }
            }
        }

        private void OnBlockValueReceived(BlockIoValueResultMessage m)
        {
            switch (m)
            {
                case var value when IsCorrectDevice(value.Channel, value.DriveNode) && value.Pins != null && WorkMode == ApWorkMode.Engineering && ActiveSequenceState != null:
                    {
                        // The guard checks the device, the pins, the work mode and that
                        // ActiveSequenceState is set.
                        var blockElements = ActiveSequenceState.DiagramHost.GetBlockElements().ToList();
                        // Each id in the reply is matched to a block by execution id, and PinType
                        // picks whether input or output values are applied.
                        var blockIds = value.BlockIds;

                        for (int i = 0; i < blockIds.Length; i++)
                        {
                            var blockId = blockIds[i];
                            var blockElement = blockElements.FirstOrDefault(be => be.ExecutionId == blockId);
                            if (blockElement == null)
                            {
                                // An id with no matching block ends the whole handler, so ids
                                // after it in the same message are not applied.
                                return;
                            }

                            if (value.PinType == (ushort)AdaptivePinType.Input)
                            {
                                ApplyInputValues(value, blockElement);
                            }
                            else if (value.PinType == (ushort)AdaptivePinType.Output)
                            {
                                ApplyOutputValues(value, blockElement);
                            }
                        }
                    }
                    break;
            }
        }

        private void OnActiveStateReceived(ActiveSequenceStateResultMessage m)
        {
            switch (m)
            {
                case var value when IsCorrectDevice(value.Channel, value.DriveNode) && value.Result != null && value.Result.Any() && WorkMode == ApWorkMode.Engineering && SequenceHost != null:
                    {
                        // The first result entry is compared with each sequence state's Order to
                        // find the state that is running.
                        var diagramIndex = value.Result.First();

                        //Set active state
                        var sequenceStateElements = SequenceHost.GetSequenceStates().ToList();
                        var sequenceStateElement = sequenceStateElements.FirstOrDefault(se => se.Order == diagramIndex);

                        if (sequenceStateElement != null)
                        {
                            // Every state is cleared before the match is set, so at most one of
                            // these states is active. If no state has that order, the current
                            // flags stay as they are.
                            sequenceStateElements.ForEach(x => x.IsActive = false);
                            sequenceStateElement.IsActive = true;
                        }
                    }
                    break;
            }
        }

        private void ApplyInputValues(BlockIoValueResultMessage m, BlockElement blockElement)
        {
            // Pins is keyed by the block's execution id, and the values are null-checked because
            // the dictionary may hold a null list.
            if (m.Pins == null || !m.Pins.ContainsKey(blockElement.ExecutionId))
            {
                return;
            }

            // Values are matched to input placeholders by position: the first value goes to the
            // first placeholder, and so on.
            List<double?> values = m.Pins[blockElement.ExecutionId];
            if (values == null)
            {
                return;
            }

            int pinIndex = 0;
            using (var ioEnumerator = blockElement.InputPlaceholders.GetEnumerator())
            {
                while (ioEnumerator.MoveNext())
                {
                    var inputIo = ioEnumerator.Current;

                    switch (inputIo.IoElement)
                    {
                        case NumericIoElement e:
                            // A shorter list leaves the remaining placeholders unchanged, and a
                            // null entry skips its placeholder.
                            if (values.Count > pinIndex && values[pinIndex].HasValue)
                            {
                                e.Value = values[pinIndex].Value;
                            }
                            break;
                        case BooleanIoElement be:
                            if (values.Count > pinIndex && values[pinIndex].HasValue)
                            {
                                // The value is truncated to int and compared with 1: 1.0 and 1.7
                                // give true, while 0.0 and 2.0 give false.
                                be.Value = (int)values[pinIndex].Value == 1;
                            }
                            break;
                        default:
                            break;
                    }
                    // The index moves on for every placeholder, including ones that are neither
                    // numeric nor boolean, so later values stay on their pins.
                    pinIndex++;
                }
            }
        }
    }
}
