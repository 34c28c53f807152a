namespace MonCtrlLib
{
    using Core.Lib.BaseClass;
    using System;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Class MonitorControlPresenter.
    /// </summary>
    public partial class MonitorControlPresenter : IMonitorControlPresenter
    {
        #region Public Methods

        /// <summary>
        /// The button is clicked to add signals to monitoring/logging.
        /// Handles the Click event of the toolboxButtonAddSignals control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        public void toolboxButtonAddSignal_Click(object sender, EventArgs e)
        {
            if (_view == null)
            {
                return;
            }

            if (_model.IfApplicationIsShuttingDown)
            {
                return;
            }

            if (_model.IfApplicationIsShuttingDown)
            {
                return;
            }

            // signals can only be added while the monitor is neither running nor paused
            if (_model.MonitorState == MonitorState.running || _model.MonitorState == MonitorState.paused)
            {
                string caption = "Add Signal";
                string message = "Signals can only be added while the monitor is stopped.";

                _logger.Info(caption + " : " + message);

                _messageWindowService.ShowDialog(Core.Lib.UserControls.MessageWindowServices.DialogType.Information,
                    new Core.Lib.UserControls.MessageWindowServices.DialogConfiguration(
                        message,
                        caption,
                        Guid.Parse("00000000-0000-0000-0000-000000000000"),
                        System.Windows.MessageBoxButton.OK));
                return;
            }

            // The operator must answer Yes here, then get past the pause prompt, before the
            // selection window opens.
            if (ConfirmStartMonitoring() != MessageBoxResult.Yes)
            {
                return;
            }

            // Only Cancel aborts; No or Yes (with data saved) lets the add continue.
            if (ProcessExternalPause(true) == MessageBoxResult.Cancel)
            {
                return;
            }

            #region Local Variables

            List<ParameterBaseDTO> paramList = new List<ParameterBaseDTO>();

            List<ISignal> oldSignalsList = new List<ISignal>();

            #endregion Local Variables

            // The current parameters are passed in so the selection window opens with them
            // preselected.
            for (int i = 0; i < _model.Signals.Count; i++)
            {
                paramList.Add(_model.Signals[i].Parameter);
            }

            // invokes the Signals selection window
            paramList = LaunchDialog(paramList);

            #region [Start] Save the present items in monitorControlModel.Signals

            // The current signals are saved before Clear so they can be restored or used as the
            // source of settings.
            foreach (ISignal signal in _model.Signals)
            {
                oldSignalsList.Add(signal);
            }

            _model.Signals.Clear();

            #endregion

            #region [Start] Process for adding a Parameter

            foreach (ParameterBaseDTO snl in paramList)
            {
                // Stops adding once the limit check reports too many signals; the remaining
                // selected parameters are silently dropped.
                if (CheckAndDisplayExcessSignalsAddition())
                {
                    break;
                }

                ISignal appendedSignal = AddParameter(snl, true, null);

                // A parameter that AddParameter rejects is skipped and gets no colour.
                if (appendedSignal == null)
                {
                    continue;
                }

                // The colour is chosen from the current count, so the first added signal gets the
                // colour for count 1, the second for count 2, and so on.
                appendedSignal.SignalPen.Color = GetCurveColor(_model.Signals.Count);
            }

            #endregion

            // Starts from the data-logger flag, so while the logger's buffers are set up the
            // selection always counts as changed, even when the list below matches the old one.
            bool signalsChanged = _model.DataLoggerAvailable;

            // Same length is not enough: any position holding a different instance, including a
            // reordering, marks the list as changed.
            if (oldSignalsList.Count == _model.Signals.Count)
            {
                for (int i = 0; i < oldSignalsList.Count; i++)
                {
                    if (!ReferenceEquals(oldSignalsList[i], _model.Signals[i]))
                    {
                        signalsChanged = true;
                    }
                }
            }
            else
            {
                signalsChanged = true;
            }

            // nothing changed, keep the previous signals
            if (!signalsChanged)
            {
                // Puts the saved instances back, which also undoes the Clear above, so an
                // unchanged selection leaves the chart and buffers as they were.
                _model.Signals = oldSignalsList;
                return;
            }

            #region Take over the settings of signals already present

            // Settings carry over by name, so a signal kept in the selection keeps its format,
            // limits, mask, scaling and pen even though AddParameter built a new instance.
            for (int i = 0; i < oldSignalsList.Count; i++)
            {
                ISignal oldSignal = oldSignalsList[i];

                for (int j = 0; j < _model.Signals.Count; j++)
                {
                    ISignal newSignal = _model.Signals[j];

                    if (oldSignal.Name != newSignal.Name)
                    {
                        continue;
                    }

                    newSignal.DisplayFormat = oldSignal.DisplayFormat;
                    newSignal.Mask = oldSignal.Mask;
                    newSignal.Unit = oldSignal.Unit;
                    newSignal.Offset = oldSignal.Offset;
                    newSignal.Scale = oldSignal.Scale;
                    newSignal.MaxValue = oldSignal.MaxValue;
                    newSignal.MinValue = oldSignal.MinValue;
                    // Taking over the old pen also drops the colour assigned while adding, so kept
                    // signals keep their previous colour.
                    newSignal.SignalPen = oldSignal.SignalPen;

                    // The displayed range (ActualMin/ActualMax, indexed like Signals) is kept in
                    // step with the copied limits.
                    _model.ActualMin[j] = newSignal.MinValue;
                    _model.ActualMax[j] = newSignal.MaxValue;
                }
            }

            #endregion

            #region ARITHMETIC SIGNAL PROCESSING

            // remove arithmetic signals whose parent signals are no longer monitored
            bool arithmeticSignalsValid = false;

            // Each pass removes at most one arithmetic signal and then restarts the scan, so
            // indexes never shift under the loop; the loop only exits after a full pass that
            // removes nothing.
            while (!arithmeticSignalsValid)
            {
                arithmeticSignalsValid = true;

                for (int i = 0; i < _model.ArithmeticSignals.Count; i++)
                {
                    IArithmeticSignal arithmeticSignal = _model.ArithmeticSignals[i];
                    ISignal signal1 = null;
                    ISignal signal2 = null;

                    // Parents are matched by value (Signal.Equals) against the rebuilt list, so a
                    // parent recreated for the same parameter still matches and is rebound.
                    for (int j = 0; j < _model.Signals.Count; j++)
                    {
                        if (Equals(arithmeticSignal.SignalA, _model.Signals[j]))
                        {
                            signal1 = _model.Signals[j];
                        }

                        if (Equals(arithmeticSignal.SignalB, _model.Signals[j]))
                        {
                            signal2 = _model.Signals[j];
                        }

                        // Signal1 and Signal2 are only rebound once both parents are found; a
                        // partial match leaves them unchanged before the entry is removed.
                        if (signal1 != null && signal2 != null)
                        {
                            arithmeticSignal.SignalA = signal1;
                            arithmeticSignal.SignalB = signal2;
                            break;
                        }
                    }

                    if (signal1 == null || signal2 == null)
                    {
                        _model.ArithmeticSignals.Remove(_model.ArithmeticSignals[i]);
                        arithmeticSignalsValid = false;
                        break;
                    }
                }
            }

            #endregion

            // Signal data is reinitialised before the buffers are reset and the chart is redrawn,
            // then the axes, legend, grid and toolbox are rebuilt and the configuration is saved.
            ReinitializeSignalData();
            ClearBuffers();
            _view.ChartCtrl.Invalidate();
            GraphSignalRenderer();
            RenewComboBoxSignals();
            InitLegend(false);
            OpenLegend(true);
            AdjustLabels(true);
            UpdateToolboxButtons();
            SaveDefaultConfiguration(true);
        }

        private MessageBoxResult ProcessExternalPause(bool allowCancel)
        {
            MessageBoxResult result = MessageBoxResult.No;

            // When not stopped, the prompt is only shown for logger data while IdleState (set by a
            // completed save) is false; otherwise No is returned without asking.
            if (_model.MonitorState != MonitorState.stopped)
            {
                if (_model.MonitorMode != MonitorMode.LoggerData)
                {
                    return result;
                }

                if (_model.IdleState)
                {
                    return result;
                }
            }

            _messageWindowService.ShowDialog(Core.Lib.UserControls.MessageWindowServices.DialogType.Question,
                    new Core.Lib.UserControls.MessageWindowServices.DialogConfiguration(
                        "The monitor is set to state 'Running'. Do you want to Pause the monitor",
                        "Stop Monitor",
                        MessageWindowServiceIds.GeneralMessageWindowSid,
                        allowCancel ? System.Windows.MessageBoxButton.YesNoCancel : System.Windows.MessageBoxButton.YesNo));

            result = _messageWindowService.Result;

            if (result == MessageBoxResult.Cancel)
            {
                return result;
            }

            if (result == MessageBoxResult.Yes)
            {
                // A failed save is reported as Cancel so callers treat it like the operator
                // backing out.
                return ShowTheSaveFileDialog() ? result : MessageBoxResult.Cancel;
            }

            if (result == MessageBoxResult.No)
            {
                // Declining to save moves the monitor to idle.
                _model.MonitorState = MonitorState.idle;
            }

            return result;
        }

        /// <summary>
        /// Handles the Click event of the toolboxPauseMonitor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        public void toolboxButtonPauseMonitor_Click(object sender, EventArgs e)
        {
            // Toolbox actions are ignored once closing has been notified or is pending.
            if (_model.IfApplicationIsShuttingDown)
            {
                return;
            }

            if (_model.IfApplicationIsShuttingDown)
            {
                return;
            }

            pauseMonitor();
        }

        private void pauseMonitor()
        {
            if (_view == null)
            {
                return;
            }

            // The state of the Pause button acts as the guard, so pausing is ignored whenever the
            // toolbox has it disabled.
            if (!_view.ToolboxButtonPauseMonitor.Enabled)
            {
                return;
            }

            _model.MonitorState = MonitorState.paused;

            _model.ToolTip.SetToolTip(_view.ToolboxButtonStartMonitor, "Monitor paused");
            _model.ToolTip.SetToolTip(_view.ToolboxButtonStartMonitor, "Monitor paused");

            _view.PanelToolbox.Invalidate();
        }

        public void toolboxButtonStopMonitor_Click(object sender, EventArgs e)
        {
            if (_model.IfApplicationIsShuttingDown)
            {
                return;
            }

            if (_model.IfApplicationIsShuttingDown)
            {
                return;
            }

            StopMonitor();
        }
        
        void StopMonitor()
        {
            if (_view == null)
            {
                return;
            }

            // Stopping is likewise ignored while the Stop button is disabled, including calls
            // through StopMonitorExternal.
            if (!_view.ToolboxButtonStopMonitor.Enabled)
            {
                return;
            }

            _model.MonitorState = MonitorState.stopped;

            _model.ToolTip.SetToolTip(_view.ToolboxButtonStartMonitor, "Monitor stopped");
            _model.ToolTip.SetToolTip(_view.ToolboxButtonStartMonitor, "Monitor stopped");

            _view.PanelToolbox.Invalidate();

            // Unlike pausing, stopping also refreshes the monitor buttons after the state change.
            UpdateToolboxButtons();
        }

        /// <summary>
        /// Entry point for stopping from outside the toolbox; it skips the close checks the click
        /// handler makes.
        /// </summary>
        public void StopMonitorExternal()
        {
            StopMonitor();               
        }

        /// <summary>
        /// Handles the Click event of the toolboxButtonResetZoom control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        public void toolboxButtonResetZoom_Click(object sender, EventArgs e)
        {
            if (_model.IfApplicationIsShuttingDown)
            {
                return;
            }

            if (_model.IfApplicationIsShuttingDown)
            {
                return;
            }

            ResetZoom();
        }

        #endregion Public Methods
    }
}
