/*
 * Reacts to device replies that start run mode or erase the program, and runs a polling loop that
 * asks for block pin values while WorkMode is Run. Each reply handler first drops messages whose
 * channel and drive node fail IsCorrectDevice. A run mode reply with code 0 sets WorkMode to Run
 * and starts yRYqc7koT3, whose DoWork loop publishes one input request and one output request per
 * block until WorkMode changes or cancellation is pending. The matching replies arrive in
 * OnBlockIoValueResult, which finds each block on the active diagram host and shows its input or
 * output values. A confirmed erase that succeeds is followed by a new program file read request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
using Dravevio.NextGenAP.Core.Messages.BlockConnections;
using Dravevio.NextGenAP.Core.Messages.ProgramFile;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Localization;
using Dravevio.Tools.Common.Messaging;

using Core.Lib.Interface;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        /// <summary>
        /// The first result byte is the device status: 0 switches to run mode, 1 to 4 each show
        /// their own localized error, and any other code reuses the text for code 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnRequestRunningModeResult(RequestRunningModeResultMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
                return;

            if (message.Result == null || message.Result.Length == 0)
            {
                MessageBox.Show(LocalizationHelper.GetString(Owner, "LocEraseProgramFailedTitle"), LocalizationHelper.GetString(Owner, "LocERRORCAPTION"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            switch (message.Result[0])
            {
                case 0:
                    // WorkMode must be Run before the worker starts, because the DoWork loop exits
                    // at once when it is not.
                    WorkMode = ApWorkMode.Run;
                    OnWorkModeChanged();
                    StartBackgroundWorkerForValueUpdates();
                    break;
                case 1:
                    MessageBox.Show(LocalizationHelper.GetString(Owner, "LocRunningModeErrorCode1"), LocalizationHelper.GetString(Owner, "LocERRORCAPTION"), MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case 2:
                    MessageBox.Show(LocalizationHelper.GetString(Owner, "LocRunningModeErrorCode2"), LocalizationHelper.GetString(Owner, "LocERRORCAPTION"), MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case 3:
                    MessageBox.Show(LocalizationHelper.GetString(Owner, "LocRunningModeErrorCode3"), LocalizationHelper.GetString(Owner, "LocERRORCAPTION"), MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case 4:
                    MessageBox.Show(LocalizationHelper.GetString(Owner, "LocRunningModeErrorCode4"), LocalizationHelper.GetString(Owner, "LocERRORCAPTION"), MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                default:
                    MessageBox.Show(LocalizationHelper.GetString(Owner, "LocRunningModeErrorCode1"), LocalizationHelper.GetString(Owner, "LocERRORCAPTION"), MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EraseProgram()
        {
            // Only an explicit Yes continues; No or closing the dialog publishes nothing.
            if (MessageBox.Show(LocalizationHelper.GetString(Owner, "LocEraseProgramQuestion"), LocalizationHelper.GetString(Owner, "LocERRORCAPTION"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                return;

            Messager.Publish(new EraseProgramMessage(DriveSettings.ChannelNumber, DriveSettings.DriveNode));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnEraseProgramResult(EraseProgramResultMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
                return;

            if (message.Result == null || message.Result.Length == 0)
            {
                MessageBox.Show(LocalizationHelper.GetString(Owner, "LocEraseProgramFailedTitle"), LocalizationHelper.GetString(Owner, "LocERRORCAPTION"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Any nonzero first byte counts as a failed erase, so no reread follows.
            if (message.Result[0] != 0)
            {
                MessageBox.Show(LocalizationHelper.GetString(Owner, "LocEraseProgramFailedTitle"), LocalizationHelper.GetString(Owner, "LocERRORCAPTION"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The reread uses the drive and AP file ids from DriveSettings, the same settings that
            // address every request in this class.
            Messager.Publish(new ProgramFileReadingRequestMessage(DriveSettings.ChannelNumber, DriveSettings.DriveNode, DriveSettings.DriveId, DriveSettings.ApFileId));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnValueUpdates(ValueUpdatesMessage message)
        {
            if (!IsCorrectDevice(message.Channel, message.DriveNode))
                return;

            // When ShouldUpdValuesNow returns false, a running loop is only asked to cancel; a
            // loop that is not running is left alone.
            if (!ShouldUpdValuesNow(message))
            {
                StopBackgroundWorkerForValueUpdates();
                return;
            }

            StartBackgroundWorkerForValueUpdates();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StartBackgroundWorkerForValueUpdates()
        {
            if (ActiveSequenceState == null)
                return;

            // This guard avoids a second RunWorkerAsync call on a worker that is still busy.
            if (yRYqc7koT3.IsBusy)
                return;

            // If the active host is not loaded yet, polling is deferred by setting a flag on
            // SequenceHost; a successful start clears that flag.
            if (ActiveSequenceState.Host.IsLoaded)
            {
                // PrepareValueUpdates runs on the calling thread before the loop starts, so its
                // setup is finished before the first request is sent.
                PrepareValueUpdates();
                yRYqc7koT3.RunWorkerAsync();
                SequenceHost.StartValueUpdatesWhenActiveStateLoaded = false;
                return;
            }

            SequenceHost.StartValueUpdatesWhenActiveStateLoaded = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StopBackgroundWorkerForValueUpdates()
        {
            if (yRYqc7koT3.IsBusy)
            {
                // CancelAsync only marks cancellation as pending. The loop checks that mark at the
                // top of each pass, so the current pass still finishes, with 100 ms per block.
                yRYqc7koT3.CancelAsync();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ValueUpdateWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs off the UI thread, so UI-bound work is passed to the application
            // dispatcher, and Invoke waits until it is done.
            Application.Current.Dispatcher.Invoke(new Action(OnValueUpdatesStarted));

            while (WorkMode == ApWorkMode.Run)
            {
                if (yRYqc7koT3.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }

                // Invoke is synchronous, so blockIds holds the dispatcher's result before the next
                // line reads it; the empty array only covers the compiler's definite-assignment
                // rule.
                uint[] blockIds = new uint[0];
                Application.Current.Dispatcher.Invoke(new Action(() => blockIds = GetBlockIdsForValueUpdates()));

                // WorkMode can change while the dispatcher call is pending, so it is checked again
                // before any request goes out.
                if (WorkMode != ApWorkMode.Run)
                {
                    e.Cancel = true;
                    break;
                }

                // With no blocks, this sleep stops the loop from spinning at full speed; it still
                // sends the sequence state request below.
                if (!blockIds.Any())
                    Thread.Sleep(100);

                foreach (var blockId in blockIds)
                {
                    if (WorkMode != ApWorkMode.Run)
                    {
                        e.Cancel = true;
                        break;
                    }

                    // inputs
                    Messager.Publish(new BlockIoValueRequestMessage(DriveSettings.ChannelNumber, DriveSettings.DriveNode, 0u, new[] { blockId }));
                    // outputs
                    Messager.Publish(new BlockIoValueRequestMessage(DriveSettings.ChannelNumber, DriveSettings.DriveNode, 1u, new[] { blockId }));

                    // Requests are paced per block. With 5 blocks a pass sends 10 requests and
                    // sleeps about 500 ms, plus the dispatcher time.
                    Thread.Sleep(100);
                }

                if (WorkMode != ApWorkMode.Run)
                {
                    e.Cancel = true;
                    break;
                }

                if (SequenceProgrammingSupported)
                {
                    Messager.Publish(new ActiveSequenceStateRequestMessage(DriveSettings.ChannelNumber, DriveSettings.DriveNode));
                }
            }

            // OnValueUpdatesStopped runs only when the loop ended because WorkMode became Stop; a
            // cancellation while WorkMode is still Run skips it.
            if (WorkMode == ApWorkMode.Stop)
            {
                Application.Current.Dispatcher.Invoke(new Action(OnValueUpdatesStopped));
            }
        }

        /// <summary>
        /// Constant elements always keep Constant mode, and parameter elements switch between
        /// Parameter and Constant. Every other input and every output switches between Signal and
        /// Constant. The type test is exact, so a subclass of a constant or parameter type falls
        /// into the last branch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetIoDisplayMode(bool showSignals, IEnumerable<BlockElement> blockElements)
        {
            foreach (var item in blockElements)
            {
                foreach (var inputIo in item.InputPlaceholders)
                    if (inputIo.IoElement != null)
                    {
                        if (inputIo.IoElement is BaseBlockIoElement blk)
                        {

                            //The value of constant should not change
                            //The value of parameter should change when values are shown
                            if (blk.GetType() == typeof(ConstantBooleanIoElement)
                                || blk.GetType() == typeof(ConstantNumericIoElement))
                            {
                                blk.DisplayMode = IoDisplayMode.Constant;
                            }
                            else if (blk.GetType() == typeof(ParameterBooleanIoElement)
                                || blk.GetType() == typeof(ParameterNumericIoElement))
                            {
                                blk.DisplayMode = showSignals ? IoDisplayMode.Parameter : IoDisplayMode.Constant;
                            }
                            else
                            {
                                blk.DisplayMode = showSignals ? IoDisplayMode.Signal : IoDisplayMode.Constant;
                            }

                        }
                    }
                if (item.OutputPlaceholder.IoElement is BaseBlockIoElement outputIo)
                {
                    outputIo.DisplayMode = showSignals ? IoDisplayMode.Signal : IoDisplayMode.Constant;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnBlockIoValueResult(BlockIoValueResultMessage message)
        {
            // Replies that arrive after run mode has ended are dropped, so late answers do not
            // overwrite values shown in another mode.
            if (WorkMode != ApWorkMode.Run)
                return;

            if (!IsCorrectDevice(message.Channel, message.DriveNode))
                return;

            if (message.Pins == null)
                return;

            // The host is cast to DiagramHost, so a host of any other type throws
            // InvalidCastException here.
            List<BlockElement> blockElements = ((DiagramHost)ActiveSequenceState.Host).GetBlockElements().ToList();
            var blockIds = message.BlockIds;

            for (var i = 0; i < blockIds.Length; i++)
            {
                var blockId = blockIds[i];

                // When several elements share a block id, the first one in host order receives the
                // values.
                var blockElement = blockElements.FirstOrDefault(e => e.BlockId == blockId);
                if (blockElement ==
                    null)
                {
                    // An id with no matching element ends the whole handler, so any later ids in
                    // the same message are not shown.
                    return;
                }

                // PinType 0 and 1 match the input and output requests that the worker sends; any
                // other pin type is ignored.
                if (message.PinType == 0u)
                {
                    //Set parameter value for Input
                    ShowInputValues(message, blockElement);
                }
                else if (message.PinType == 1u)
                {
                    //Show Result
                    ShowOutputValues(message, blockElement);
                }
            }
        }
    }
}
