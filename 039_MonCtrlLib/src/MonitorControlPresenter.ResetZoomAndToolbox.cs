/*
 * Keeps the monitor toolbox in step with the model and runs three toolbox actions: resetting the
 * zoom, opening the monitor settings dialog and opening the chart settings dialog. It also toggles
 * the live value display. UpdateToolboxButtons derives every button's Enabled flag from the
 * model's state, its data mode, the edition and the server, and it can clear display flags that no
 * longer apply. The click handlers and ResetZoom check that same Enabled flag before acting. Each
 * one also stops when the view is gone, and the click handlers stop when the presenter is disposed
 * or the model is locked.
 */
using System;
using System.Linq;
using System.Windows;
using Core.Lib.Interface;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Does nothing when there is no view, when the reset button is disabled, or when both zoom
        /// factors already equal exactly 1.
        /// </summary>
        private void ResetZoom()
        {
            if (_view == null)
                return;

            if (!_view.ToolboxButtonResetZoom.Enabled)
                return;

            // The state is read before the zoom reset. Comparing it with the state afterwards
            // catches online monitoring that was running and no longer is, so the online diagram
            // can be shown again.
            var monitorState = _model.MonitorState;
            if (DialogZoom.ZoomFactorX == 1d && DialogZoom.ZoomFactorY == 1d)
                return;

            DialogZoom.ResetZoom();

            if (_model.MonitorMode == MonitorMode.OnLineData && monitorState == MonitorState.running &&
                _model.MonitorState != MonitorState.running)
            {
                ShowOnlineLineDiagram();
            }

            // The scroll bar is moved back to its start only when the value from
            // GetMeasurementTimeInSeconds does not exceed the model's MeasurementTime.
            if (GetMeasurementTimeInSeconds() <= _model.MeasurementTime)
            {
                _view.HScrollBar.Value = 0;
            }

            // The display buffer is refilled before the chart refresh, so the redraw uses the data
            // for the reset zoom.
            FetchDataIntoDisplayBuffer(-1);
            _view.ChartCtrl.Refresh();
        }

        /// <summary>
        /// Recomputes the Enabled state of every toolbox control. Some assignments read flags set
        /// earlier in this method, so their order matters.
        /// </summary>
        private void UpdateToolboxButtons()
        {
            if (_view == null)
                return;

            if (_model.MonitorState == MonitorState.paused || _model.MonitorState == MonitorState.running)
            {
                _view.ToolboxButtonOpenFile.Enabled = false;
                _view.ToolboxButtonAddSignal.Enabled = false;
            }
            else
            {
                _view.ToolboxButtonOpenFile.Enabled = true;
                _view.ToolboxButtonAddSignal.Enabled =
                    _model.MonitorMode == MonitorMode.OnLineData && ComposerVersion != ComposerVersion.Demo;
            }

            // Export needs at least one file on the monitor.
            _view.ToolboxButtonExport.Enabled = _model.FilesOnMonitor.Count != 0;

            if (IsDemoOrOffline || _model.IsLocked)
            {
                _view.ToolboxButtonPauseMonitor.Enabled = false;
                _view.ToolboxButtonStartMonitor.Enabled = false;
                _view.ToolboxButtonStopMonitor.Enabled = false;
            }
            else
            {
                // Starting online monitoring needs at least one signal for which IsSignalAccessible
                // holds.
                bool quickStart = _model.Signals.Count > 0 && _model.Signals.Any(IsSignalAccessible);

                _view.ToolboxButtonPauseMonitor.Enabled = _model.MonitorState == MonitorState.running;
                // Demo never enables Start; file data enables it in any state, online data only
                // when a ready signal exists and monitoring is paused, empty or stopped.
                _view.ToolboxButtonStartMonitor.Enabled =
                    ComposerVersion != ComposerVersion.Demo &&
                    (quickStart && _model.MonitorMode == MonitorMode.OnLineData &&
                     (_model.MonitorState == MonitorState.paused ||
                      _model.MonitorState == MonitorState.idle ||
                      _model.MonitorState == MonitorState.stopped) ||
                     _model.MonitorMode == MonitorMode.FileData);
                _view.ToolboxButtonStopMonitor.Enabled =
                    _model.MonitorState == MonitorState.paused || _model.MonitorState == MonitorState.running;
            }

            // The mini toolbox copies the main Start, Pause and Stop buttons, so these lines must
            // come after those buttons are set.
            _view.MiniToolboxButtonStartMonitor.Enabled = _view.ToolboxButtonStartMonitor.Enabled;
            _view.MiniToolboxButtonPauseMonitor.Enabled = _view.ToolboxButtonPauseMonitor.Enabled;
            _view.MiniToolboxButtonStopMonitor.Enabled = _view.ToolboxButtonStopMonitor.Enabled;

            // Because && binds tighter than ||, saving is allowed in either of two cases. One is
            // non-online data with IndexCurrentDataBatch above 0. The other is stopped monitoring
            // with no files open. For example, file data at batch index 0 that is stopped with no
            // files is enabled through the second case.
            _view.ToolboxButtonSaveFile.Enabled =
                _model.MonitorMode != MonitorMode.OnLineData && _model.IndexCurrentDataBatch > 0 ||
                _model.MonitorState == MonitorState.stopped && _model.FilesOnMonitor.Count == 0;
            _view.ToolboxButtonMonitorConfiguration.Enabled =
                (_model.MonitorState == MonitorState.idle || _model.MonitorState == MonitorState.stopped) &&
                ComposerVersion != ComposerVersion.Demo;
            // The polling checkbox is usable exactly when the configuration button is.
            _view.CheckBoxDisablePolling.Enabled = _view.ToolboxButtonMonitorConfiguration.Enabled;
            // Auto scale needs at least one sample.
            _view.ToolboxButtonAutoScale.Enabled = _model.SampleCount != 0;

            // Measuring points are allowed only for sample intervals below 0.1 s; otherwise the button
            // is disabled and the flag is cleared so it cannot stay on while unavailable.
            if (GetSampleIntervalInSeconds() < 0.1)
            {
                _view.ToolboxButtonShowMeasuringPoints.Enabled = true;
            }
            else
            {
                _view.ToolboxButtonShowMeasuringPoints.Enabled = false;
                // This clears ShowMeasuringPoints before the value check below, so an interval of
                // 0.1 s or more also forces the values off. An interval of 0.05 s enables
                // measuring points but disables values, because 0.05 is not below 0.033.
                _model.ShowMeasuringPoints = false;
            }

            _view.ToolboxButtonArithmeticSignals.Enabled = ComposerVersion != ComposerVersion.Entry;

            // Live values need measuring points shown and an interval below 0.033 s; otherwise
            // showing values is forced off as well as disabled.
            if (_model.ShowMeasuringPoints && GetSampleIntervalInSeconds() < 0.033)
            {
                _view.ToolboxButtonShowValues.Enabled = true;
            }
            else
            {
                _view.ToolboxButtonShowValues.Enabled = false;
                _model.ShowMeasuringPointValues = false;
            }

            // The search level box's text; searching needs it, a visible scroll bar and a selected
            // active signal.
            string cursorText = _view.TextBoxLevel.Text;

            bool canGoToCursor = cursorText.Length != 0 && _view.HScrollBar.Visible &&
                                 _view.ComboActiveSignal.SelectedIndex != -1;
            // Assigned only on change; the forward button follows the backward one.
            if (_view.ToolboxButtonSearchBackwards.Enabled != canGoToCursor)
            {
                _view.ToolboxButtonSearchBackwards.Enabled = canGoToCursor;
                _view.ToolboxButtonSearchForwards.Enabled = _view.ToolboxButtonSearchBackwards.Enabled;
            }

            // Alignment is offered only for file data with two or more files, and not while an
            // alignment is already running.
            _view.ToolboxAlignSignals.Enabled =
                !_model.AlignmentRunning && _model.MonitorMode == MonitorMode.FileData &&
                _model.FilesOnMonitor.Count >= 2;

            bool hasSignals = _model.Signals.Count != 0;
            _view.ToolboxButtonCloseLegend.Enabled = hasSignals;
            _view.ToolboxButtonOpenLegend.Enabled = hasSignals;

            // Changing the drive needs the Pro edition, online data outside paused/running, more than one
            // drive from the server and at least one signal.
            _view.ToolboxButtonChangeDrive.Enabled =
                ComposerVersion == ComposerVersion.Pro &&
                _model.MonitorMode == MonitorMode.OnLineData &&
                _model.MonitorState != MonitorState.paused &&
                _model.MonitorState != MonitorState.running &&
                OPCServer != null && OPCServer.GetDrives() != null && OPCServer.GetDrives().Count > 1 &&
                _model.Signals.Count > 0;
        }

        /// <summary>
        /// Without a server every non-null signal counts as accessible; Bluetooth drive parameters
        /// depend only on the connected device; otherwise the user must be authenticated on the
        /// signal's drive, asked of the Bluetooth device's server while one is connected, else of
        /// the OPC server.
        /// </summary>
        private bool IsSignalAccessible(ISignal signal)
        {
            // A null signal is never accessible, even when there is no server.
            if (signal == null)
                return false;

            IAuthenticatedServer server = OPCServer;
            if (server == null)
                return true;

            var sensor = signal.ParameterDto;
            if (sensor != null && sensor.IsBluetoothDrive)
            {
                var device = _bluetoothConnection.ActiveDrive;
                return device != null && device.IsConnected;
            }

            // While a Bluetooth drive is active, non-Bluetooth signals are checked against that
            // connection's server instead of the OPC server.
            if (_bluetoothConnection.ActiveDrive != null)
                return _bluetoothConnection.ServerInstance.IsUserAuthenticated(signal.Channel, signal.DriveNode);

            return server.IsUserAuthenticated(signal.Channel, signal.DriveNode);
        }

        /// <summary>
        /// Opens the monitor settings dialog. The handler does nothing while the button is
        /// disabled, so it follows the state set by UpdateToolboxButtons.
        /// </summary>
        public void toolboxButtonMonitorConfiguration_Click(object sender, EventArgs e)
        {
            if (_view == null || _disposed || _model.IsLocked)
                return;

            if (!_view.ToolboxButtonMonitorConfiguration.Enabled)
                return;

            // The user can abort in two places: by not answering Yes to the confirmation, or by
            // cancelling the external pause. Nothing is reset before both checks pass.
            if (ConfirmStartMonitoring() != MessageBoxResult.Yes)
                return;

            if (ProcessExternalPause(true) == MessageBoxResult.Cancel)
                return;

            // Before the dialog opens, the zoom, the signal data and the measure time are reset
            // and the monitor is put into idle online mode.
            DialogZoom.ResetZoom();
            ReinitializeSignalData();
            _model.MonitorState = MonitorState.idle;

            var prev = _model.MonitorMode;
            _model.MonitorMode = MonitorMode.OnLineData;
            // The display is cleared only when the mode actually switched to online data, so
            // online data already on screen is kept.
            if (prev != _model.MonitorMode)
            {
                ClearDisplay();
            }

            _model.MeasureTime = 0d;

            // The using block disposes the dialog after it closes.
            using (IDialogMonitorSettings dialogMonitorSettings = CreateDialogMonitorSettings.Invoke(_messageWindowService))
            {
                dialogMonitorSettings.SetMonitorControl(_view);
                dialogMonitorSettings.ShowDialog();
            }

            // The default configuration is saved after every dialog run, whatever ShowDialog
            // returned.
            SaveDefaultConfiguration(true);
        }

        /// <summary>
        /// Toggles whether measuring point values are drawn. It works only while the button is
        /// enabled, which requires measuring points and a sample interval below 0.033 s.
        /// </summary>
        public void toolboxButtonShowValues_Click(object sender, EventArgs e)
        {
            if (_view == null || _disposed || _model.IsLocked)
                return;

            if (!_view.ToolboxButtonShowValues.Enabled)
                return;

            _model.ShowMeasuringPointValues = !_model.ShowMeasuringPointValues;

            // The tooltip is set again to match the new toggle state.
            if (!_model.ShowMeasuringPointValues)
                _model.ToolTip.SetToolTip(_view.ToolboxButtonShowValues, GetLangString(""));
            else
                _model.ToolTip.SetToolTip(_view.ToolboxButtonShowValues, GetLangString(""));

            // Redrawing the chart applies the change straight away.
            _view.ChartCtrl.Refresh();
        }

        /// <summary>
        /// Opens the chart settings dialog once the same guards as the other handlers have passed.
        /// </summary>
        public void toolboxButtonChartConfiguration_Click(object sender, EventArgs e)
        {
            if (_view == null || _disposed || _model.IsLocked)
                return;

            if (!_view.ToolboxButtonChartConfiguration.Enabled)
                return;

            using (IDialogChartSetting dialogChartSetting = CreateDialogChartSettings.Invoke())
            {
                // The current monitor style is selected into the dialog's property grid before the
                // view is attached. The using block disposes the dialog when it closes.
                dialogChartSetting.SelectPropertyGrid(MonCtrlStyle);
                dialogChartSetting.SetMonitorControl(_view);
                dialogChartSetting.ShowDialog();
            }
        }
    }
}
