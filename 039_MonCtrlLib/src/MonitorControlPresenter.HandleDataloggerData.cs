/*
 * Loads a finished data-logger capture from the model into the monitor display, with the
 * DlogDataRead_running flag letting only one load run at a time. It sets the monitor to idle,
 * rebuilds Signals from the capture's signal table and stores every sample row in the display
 * buffer. It then works out the measurement time and x-axis length with the pre-trigger part
 * removed. Last, it switches to LoggerData mode, refreshes the view and legend, and clears
 * DataLoggerData and HasNewDataloggerData so the same capture is not loaded twice.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Windows;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        #region Methods
        /// <summary>
        /// Returns false when there is no view, a load is already running, the pause prompt is
        /// cancelled, or the capture has no signals or no samples. Returns true after a full load,
        /// or when no capture is waiting.
        /// </summary>
        public bool HandleDataloggerData()
        {
            double measurementTime;
            DataloggerSampleSets dataloggerSampleSets;
            int i;
            double[] sampleValues;
            int sampleIndex;
            int signalIndex;

            if (_view == null)
            {
                return false;
            }

            // A second call made while a load is running leaves the flag and the capture as they
            // are.
            if (_model.DlogDataRead_running)
            {
                return false;
            }

            _model.DlogDataRead_running = true;

            // With no capture waiting, the flag is released and the call counts as success.
            if (_model.DataLoggerData == null)
            {
                _model.DlogDataRead_running = false;

                return true;
            }

            // Cancel throws the capture away, so later calls will not offer it again.
            if (ProcessExternalPause(true) == MessageBoxResult.Cancel)
            {
                _model.DataLoggerData = null;
                _model.DlogDataRead_running = false;

                return false;
            }

            _model.DlogDataRead_running = true;
            _model.MonitorState = MonitorState.idle;

            // The previous mode is kept so the monitor-updated event (StopMonitoring) is only raised when the switch to
            // OnLineData changes something. The signals are rebuilt in that mode.
            MonitorMode monitorMode = _model.MonitorMode;

            _model.MonitorMode = MonitorMode.OnLineData;

            if (monitorMode != _model.MonitorMode)
            {
                StopMonitoring();
            }

            _model.Signals.Clear();

            _model.ArithmeticSignals.Clear();

            // The sample interval is truncated to int for the monitor settings but used unrounded in
            // the time calculations below.
            _model.MonitorSettings.SampleInterval = (int)_model.DataLoggerData.sampleInterval_us;

            // With no configured signals nothing can be plotted, so the capture is dropped.
            if (_model.DataLoggerData.conf.SignalDTOTable.Count == 0)
            {
                _model.DataLoggerData = null;
                _model.DlogDataRead_running = false;
                _model.DlogDataRead_running = false;

                return false;
            }

            foreach (ParameterDTO parameter in _model.DataLoggerData.conf.SignalDTOTable)
            {
                AddParameter(parameter, false, _model.DataLoggerData.conf.DriveParameterSource);
            }

            // Colors start at index 1; each signal is shown (its CheckBoxShowSignal entry, indexed
            // in step with Signals).
            for (i = 0; i < _model.Signals.Count; i++)
            {
                _model.Signals[i].SignalPen.Color = GetCurveColor(i + 1);

                _model.CheckBoxShowSignal[i].Checked = true;
            }

            ClearDisplay();

            InitDisplayBuffer();

            if (_model.Signals.Count > 0)
            {
                sampleValues = new double[_model.Signals.Count];

                dataloggerSampleSets = _model.DataLoggerData.samplesets;

                if (dataloggerSampleSets.SampleSet[0].Samples != null)
                {
                    // The row count comes from the first sample set. Entries past SampleSet.Length
                    // keep the values they held before.
                    for (sampleIndex = 0; sampleIndex < dataloggerSampleSets.SampleSet[0].Samples.Length; sampleIndex++)
                    {
                        for (signalIndex = 0; signalIndex < _model.Signals.Count && signalIndex < dataloggerSampleSets.SampleSet.Length; signalIndex++)
                        {
                            sampleValues[signalIndex] = dataloggerSampleSets.SampleSet[signalIndex].Samples[sampleIndex];

                            // NaN samples are replaced with this constant, so StoreSignalValues
                            // never gets NaN.
                            if (double.IsNaN(sampleValues[signalIndex]))
                            {
                                sampleValues[signalIndex] = 9.87654321e+09;
                            }
                        }

                        // One call per sample row, with one value for each signal.
                        StoreSignalValues(sampleValues, _model.Signals.Count, true);
                    }
                }
            }

            measurementTime = GetMeasurementTimeInSeconds();

            // With no usable time, the capture's length is used instead. Example: 1000 samples at
            // 500 µs and 200 pre-trigger samples give (500000 − 100000) / 1e6 = 0.4 s.
            if (measurementTime <= 0)
            {
                dataloggerSampleSets = _model.DataLoggerData.samplesets;

                if (dataloggerSampleSets.SampleSet[0].Samples == null)
                {
                    _model.DataLoggerData = null;
                    _model.DlogDataRead_running = false;
                    _model.DlogDataRead_running = false;

                    return false;
                }

                double measurementEnd = dataloggerSampleSets.SampleSet[0].Samples.Length * _model.DataLoggerData.sampleInterval_us;
                double triggerOffset = GetPreTriggerSampleCount() * _model.DataLoggerData.sampleInterval_us;

                _model.MeasurementTime = (measurementEnd - triggerOffset) / 1000000.0;
            }
            else
            {
                // Subtracts the pre-trigger span in seconds, so the trigger sits at time 0.
                _model.MeasurementTime = measurementTime - GetPreTriggerSampleCount() * _model.DataLoggerData.sampleInterval_us / 1000000.0;
            }

            // Uses the raw measurementTime: whole seconds plus one, capped at 100. For example,
            // 12.7 s gives an axis of 13.
            if (measurementTime < 100)
            {
                _model.XAxisLength = (int)measurementTime + 1;

                if (_model.XAxisLength > 100)
                {
                    _model.XAxisLength = 100;
                }

                MonCtrlStyle.TimeScaleLength = _model.XAxisLength;

                _view.TextBoxScaleX.Text = _model.XAxisLength.ToString();
            }

            // changing to data acquisition time based presentation
            _model.MonitorMode = MonitorMode.LoggerData;

            // Raised again now that the mode is LoggerData, before the buffer is filled for
            // display.
            StopMonitoring();

            FetchDataIntoDisplayBuffer(-1);

            UpdateLegendValues();

            RefreshView();

            InitLegend(false);

            OpenLegend(true);

            // Releases the guard and drops the capture once it is in the display buffer.
            _model.DlogDataRead_running = false;
            _model.DataLoggerData = null;
            _model.DlogDataRead_running = false;
            _model.HasNewDataloggerData = false;

            return true;
        }

        /// <summary>
        /// The samples before the trigger: the longest sample set less the post-trigger count, so the
        /// trigger stands at time 0 (as 038's data-logger view counts them).
        /// </summary>
        private long GetPreTriggerSampleCount()
        {
            // Example: sets of 1000 and 800 samples with PostTriggerCount 700 give 1000 − 700 =
            // 300. A set whose Samples is null counts as 0.
            long longest = 0;
            foreach (var set in _model.DataLoggerData.samplesets.SampleSet)
                longest = Math.Max(longest, set.Samples?.Length ?? 0);
            return longest - _model.DataLoggerData.conf.PostTriggerCount;
        }
        #endregion Methods
    }
}
