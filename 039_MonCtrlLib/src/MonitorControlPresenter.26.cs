using System;
using System.Linq;
using System.Windows;
using Core.Lib.Interface;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Returns without effect when no view is attached or the reset button is disabled, so
        /// calls from other paths keep to the button's state.
        /// </summary>
        private void ResetZoom()
        {
            if (YGYGTE29gB == null)
                return;

            if (!YGYGTE29gB.toolboxButtonResetZoom.Enabled)
                return;

            // The state is captured before the zoom reset so the restart check below can tell
            // whether the reset itself stopped a running online monitor.
            var monitorState = kBQGRInkuY.MonitorState;
            // A zoom of exactly 1 on both axes means nothing is zoomed, so there is nothing to
            // reset or redraw.
            if (GetChartZoom().ZoomFactorX == 1d && GetChartZoom().ZoomFactorY == 1d)
                return;

            GetChartZoom().Reset();

            // Monitoring is restarted only when it was running before the reset and no longer is
            // afterwards, and only for online data.
            if (kBQGRInkuY.MonitorMode == MonitorMode.OnLineData && monitorState == MonitorState.running &&
                kBQGRInkuY.MonitorState != MonitorState.running)
            {
                RestartMonitoring();
            }

            // The scroll position goes back to the start only when the whole measurement fits in
            // the visible time window.
            if (GetMeasurementTimeInSeconds() <= kBQGRInkuY.MeasurementTime)
            {
                YGYGTE29gB.scrollBarTime.Value = 0;
            }

            // The -1 argument is passed through unchanged; the buffer is refilled before the chart
            // is redrawn so the redraw shows data at the reset zoom.
            FetchDataIntoDisplayBuffer(-1);
            YGYGTE29gB.chartControl.Refresh();
        }

        private void UpdateToolboxButtons()
        {
            if (YGYGTE29gB == null)
                return;

            if (kBQGRInkuY.MonitorState == MonitorState.paused || kBQGRInkuY.MonitorState == MonitorState.running)
            {
                YGYGTE29gB.toolboxButtonLoadData.Enabled = false;
                YGYGTE29gB.toolboxButtonScanWaveform.Enabled = false;
            }
            else
            {
                YGYGTE29gB.toolboxButtonLoadData.Enabled = true;
                YGYGTE29gB.toolboxButtonScanWaveform.Enabled =
                    kBQGRInkuY.MonitorMode == MonitorMode.OnLineData && ComposerVersion != ComposerVersion.InCar;
            }

            YGYGTE29gB.toolboxButtonClose.Enabled = GetLoadedFileCount() != 0;

            if (IsDemoOrOffline || kBQGRInkuY.IsLoading)
            {
                YGYGTE29gB.toolboxButtonPause.Enabled = false;
                YGYGTE29gB.toolboxButtonStart.Enabled = false;
                YGYGTE29gB.toolboxButtonStop.Enabled = false;
            }
            else
            {
                // Starting online monitoring needs at least one signal for which IsSignalReady
                // holds.
                bool quickStart = kBQGRInkuY.Signals.Count > 0 && kBQGRInkuY.Signals.Any(IsSignalReady);

                YGYGTE29gB.toolboxButtonPause.Enabled = kBQGRInkuY.MonitorState == MonitorState.running;
                // InCar never enables Start; file data enables it in any state, online data only
                // when a ready signal exists and monitoring is paused, empty or stopped.
                YGYGTE29gB.toolboxButtonStart.Enabled =
                    ComposerVersion != ComposerVersion.InCar &&
                    (quickStart && kBQGRInkuY.MonitorMode == MonitorMode.OnLineData &&
                     (kBQGRInkuY.MonitorState == MonitorState.paused ||
                      kBQGRInkuY.MonitorState == MonitorState.empty ||
                      kBQGRInkuY.MonitorState == MonitorState.stopped) ||
                     kBQGRInkuY.MonitorMode == MonitorMode.FileData);
                YGYGTE29gB.toolboxButtonStop.Enabled =
                    kBQGRInkuY.MonitorState == MonitorState.paused || kBQGRInkuY.MonitorState == MonitorState.running;
            }

            YGYGTE29gB.toolboxLabelStart.Enabled = YGYGTE29gB.toolboxButtonStart.Enabled;
            YGYGTE29gB.toolboxLabelPause.Enabled = YGYGTE29gB.toolboxButtonPause.Enabled;
            YGYGTE29gB.toolboxLabelStop.Enabled = YGYGTE29gB.toolboxButtonStop.Enabled;

            YGYGTE29gB.toolboxButtonSaveData.Enabled =
                kBQGRInkuY.MonitorMode != MonitorMode.OnLineData && kBQGRInkuY.DataPointCount > 0 ||
                kBQGRInkuY.MonitorState == MonitorState.stopped && kBQGRInkuY.FilesOnMonitor.Count == 0;
            YGYGTE29gB.toolboxButtonMonitorConfiguration.Enabled =
                (kBQGRInkuY.MonitorState == MonitorState.empty || kBQGRInkuY.MonitorState == MonitorState.stopped) &&
                ComposerVersion != ComposerVersion.InCar;
            YGYGTE29gB.toolboxLabelMonitorConfiguration.Enabled = YGYGTE29gB.toolboxButtonMonitorConfiguration.Enabled;
            YGYGTE29gB.toolboxButtonMarkers.Enabled = kBQGRInkuY.MarkerCount != 0;

            // Auto scan is allowed only for sample intervals below 0.1 s; otherwise the button is
            // disabled and the auto scan flag is cleared so it cannot stay on while unavailable.
            if (GetSampleIntervalInSeconds() < 0.1)
            {
                YGYGTE29gB.toolboxButtonAutoScan.Enabled = true;
            }
            else
            {
                YGYGTE29gB.toolboxButtonAutoScan.Enabled = false;
                kBQGRInkuY.AutoScan = false;
            }

            YGYGTE29gB.toolboxButtonSelectSignals.Enabled = ComposerVersion != ComposerVersion.Entry;

            // Live values need the capability and an interval below 0.033 s; otherwise showing
            // values is forced off as well as disabled.
            if (kBQGRInkuY.CanShowValues && GetSampleIntervalInSeconds() < 0.033)
            {
                YGYGTE29gB.toolboxButtonShowValues.Enabled = true;
            }
            else
            {
                YGYGTE29gB.toolboxButtonShowValues.Enabled = false;
                kBQGRInkuY.ShowValues = false;
            }

            // The cast assumes the selected item is a string; a null selection would make the
            // Length check below throw.
            string cursorText = (string)YGYGTE29gB.comboBoxCursorTime.SelectedItem;
            UpdateCursorText(cursorText);

            bool canGoToCursor = cursorText.Length != 0 && YGYGTE29gB.scrollBarTime.Visible &&
                                 YGYGTE29gB.comboBoxCursorPosition.SelectedIndex != -1;
            // Assigned only on change, so the label follows the button without redundant updates.
            if (YGYGTE29gB.toolboxButtonGoToCursor.Enabled != canGoToCursor)
            {
                YGYGTE29gB.toolboxButtonGoToCursor.Enabled = canGoToCursor;
                YGYGTE29gB.toolboxLabelGoToCursor.Enabled = YGYGTE29gB.toolboxButtonGoToCursor.Enabled;
            }

            YGYGTE29gB.toolboxButtonCompareFiles.Enabled =
                !kBQGRInkuY.IsComparing && kBQGRInkuY.MonitorMode == MonitorMode.FileData &&
                kBQGRInkuY.FilesOnMonitor.Count >= 2;

            bool hasSignals = kBQGRInkuY.Signals.Count != 0;
            YGYGTE29gB.toolboxButtonExport.Enabled = hasSignals;
            YGYGTE29gB.toolboxLabelExport.Enabled = hasSignals;

            // Multi-drive needs the Pro edition, online data outside paused/running, more than one
            // drive from the server and at least one signal.
            YGYGTE29gB.toolboxButtonMultiDrive.Enabled =
                ComposerVersion == ComposerVersion.Pro &&
                kBQGRInkuY.MonitorMode == MonitorMode.OnLineData &&
                kBQGRInkuY.MonitorState != MonitorState.paused &&
                kBQGRInkuY.MonitorState != MonitorState.running &&
                OPCServer != null && OPCServer.GetDrives() != null && OPCServer.GetDrives().Length > 1 &&
                kBQGRInkuY.Signals.Count > 0;
        }

        /// <summary>
        /// Without a server every non-null signal counts as accessible; Bluetooth sensors depend
        /// only on the connected device, and when a device is connected its server decides instead
        /// of the OPC server.
        /// </summary>
        private bool IsSignalAccessible(ISignal signal)
        {
            if (signal == null)
                return false;

            IAuthenticatedServer server = OPCServer;
            if (server == null)
                return true;

            var sensor = signal.Sensor;
            if (sensor != null && sensor.IsBluetoothSensor)
            {
                var device = Y90GIXE4SB.ConnectedDevice;
                return device != null && device.IsConnected;
            }

            if (Y90GIXE4SB.ConnectedDevice != null)
                return Y90GIXE4SB.Server.IsSignalAccessible(signal.Signal_Index, signal.AccessLevel);

            return server.IsSignalAccessible(signal.Signal_Index, signal.AccessLevel);
        }

        /// <summary>
        /// Ignored while busy or when the button is disabled; the user must confirm the change and
        /// may cancel at the save prompt before any state is touched.
        /// </summary>
        public void toolboxButtonMonitorConfiguration_Click(object sender, EventArgs e)
        {
            if (YGYGTE29gB == null || TVNGQ70rM6 || kBQGRInkuY.IsBusy)
                return;

            if (!YGYGTE29gB.toolboxButtonMonitorConfiguration.Enabled)
                return;

            if (ConfirmChangeSettings() != MessageBoxResult.Yes)
                return;

            if (AskToSaveData(true) == MessageBoxResult.Cancel)
                return;

            GetChartZoom().Reset();
            StopPlayback();
            // The monitor is switched to idle and online mode before the dialog opens; the display
            // is cleared only when the mode actually changed from file data.
            kBQGRInkuY.MonitorState = MonitorState.idle;

            var prev = kBQGRInkuY.MonitorMode;
            kBQGRInkuY.MonitorMode = MonitorMode.OnLineData;
            if (prev != kBQGRInkuY.MonitorMode)
            {
                ClearDisplay();
            }

            kBQGRInkuY.MeasureTime = 0d;

            using (IDialogMonitorSettings dialogMonitorSettings = CreateDialogMonitorSettings.Invoke(QaZGBoW1Ix))
            {
                dialogMonitorSettings.ConfigureLongSignalProperty(YGYGTE29gB);
                dialogMonitorSettings.ShowDialog();
            }

            // Saved after the dialog closes, regardless of how it was closed.
            SaveDefaultConfiguration(true);
        }

        public void toolboxButtonShowValues_Click(object sender, EventArgs e)
        {
            if (YGYGTE29gB == null || TVNGQ70rM6 || kBQGRInkuY.IsBusy)
                return;

            if (!YGYGTE29gB.toolboxButtonShowValues.Enabled)
                return;

            // The tooltip is updated after the toggle so it matches the new state.
            kBQGRInkuY.ShowValues = !kBQGRInkuY.ShowValues;

            if (!kBQGRInkuY.ShowValues)
                kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.toolboxButtonShowValues, Translate(""));
            else
                kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.toolboxButtonShowValues, Translate(""));

            YGYGTE29gB.chartControl.Refresh();
        }

        public void toolboxButtonChartConfiguration_Click(object sender, EventArgs e)
        {
            if (YGYGTE29gB == null || TVNGQ70rM6 || kBQGRInkuY.IsBusy)
                return;

            if (!YGYGTE29gB.toolboxButtonChartConfiguration.Enabled)
                return;

            using (IDialogChartSetting dialogChartSetting = CreateDialogChartSettings.Invoke())
            {
                dialogChartSetting.SetChartProperty(MonCtrlStyle);
                dialogChartSetting.ConfigureLongSignalProperty(YGYGTE29gB);
                dialogChartSetting.ShowDialog();
            }
        }
    }
}
