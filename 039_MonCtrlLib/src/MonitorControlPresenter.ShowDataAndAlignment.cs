/*
 * Exports the samples visible in the monitor chart to a comma-separated text file and drives the
 * signal alignment dialog. ShowData takes the chart's visible time span and writes a header
 * through Save. It then steps back from CurrentIndex in the circular DisplayBuffer by the number
 * of visible samples and walks forward again, writing one row per sample whose time falls in the
 * requested range. The alignment methods share the model's AlignmentRunning flag and
 * AlignmentPosition fields: the toolbar handler starts a session, the Select methods store
 * first-cursor times, and AlignCancelled ends it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {

        /// <summary>
        /// Writes three header lines: the resolution, the sample interval, and a column row with
        /// the time label followed by each signal's name in Signals order, which is the order
        /// ShowData uses for the value columns.
        /// </summary>
        private void Save(StreamWriter c, string resolution)
        {
            string ss;
            int i;

            c.Write("$Settings,");
            c.Write(GetLangString("Resolution") + " " + resolution);
            c.WriteLine();
            c.Write(GetLangString("$Timeperiod") + "," + _model.MonitorSettings.SampleInterval.ToString());
            c.WriteLine();
            ss = GetLangString("tTime");
            for (i = 0; i < _model.Signals.Count; i++)
                ss = ss + "," + _model.Signals[i].Name;
            c.Write(ss);
            c.WriteLine();
        }

        private void ShowData(string s, double startT, double stopT, string resolution)
        {
            double firstTime;
            double lastTime;

            if (_view == null) return;

            // The span runs from the chart's left edge (pixel 0) to its right edge, and negative
            // times are clamped to zero.
            firstTime = GetTimeAtPosition(0);
            lastTime = GetTimeAtPosition(_view.ChartCtrl.Width);
            if (firstTime < 0) firstTime = 0;
            if (lastTime < 0) lastTime = 0;

            try {
                using (StreamWriter c = new StreamWriter(s)) {
                    Save(c, resolution);

                    // The cast truncates the sample count; for a span of 2 with SampleInterval
                    // 1000 this gives 2000.
                    int remaining = (int)(1e6 * (lastTime - firstTime) / _model.MonitorSettings.SampleInterval);
                    // The start index wraps only once. With CurrentIndex 500, 2000 samples and
                    // BufferSize 10000, it becomes 8500. If remaining exceeds BufferSize it stays
                    // negative, and those rows carry only a time.
                    int index = _model.CurrentIndex - remaining;
                    if (index < 0)
                        index += _model.BufferSize;
                    int sample = 0;

                    while (remaining > 0) {
                        double t = firstTime + (double)_model.MonitorSettings.SampleInterval * sample / 1e6;
                        sample++;
                        // The index advances for every sample, including skipped ones, so each
                        // written time stays matched to its buffer column.
                        if (t >= startT && t <= stopT) {
                            string temp;
                            // The decimals follow the interval's trailing zeros. For example,
                            // 250000 fails the first two tests and passes the 10000 test, giving
                            // "0.00", which is enough for time steps of 0.25.
                            if (_model.MonitorSettings.SampleInterval % 1000000 == 0)
                                temp = t.ToString("0", CultureInfo.InvariantCulture);
                            else if (_model.MonitorSettings.SampleInterval % 100000 == 0)
                                temp = t.ToString("0.0", CultureInfo.InvariantCulture);
                            else if (_model.MonitorSettings.SampleInterval % 10000 == 0)
                                temp = t.ToString("0.00", CultureInfo.InvariantCulture);
                            else if (_model.MonitorSettings.SampleInterval % 1000 == 0)
                                temp = t.ToString("0.000", CultureInfo.InvariantCulture);
                            else if (_model.MonitorSettings.SampleInterval % 100 == 0)
                                temp = t.ToString("0.0000", CultureInfo.InvariantCulture);
                            else if (_model.MonitorSettings.SampleInterval % 10 == 0)
                                temp = t.ToString("0.00000", CultureInfo.InvariantCulture);
                            else
                                temp = t.ToString("0.000000", CultureInfo.InvariantCulture);
                            c.Write(temp);

                            int j;
                            // The column count is limited by both the signal count and the
                            // buffer's first dimension.
                            for (j = 0; j < _model.Signals.Count && j <= _model.DisplayBuffer.GetUpperBound(0); j++) {
                                if (index < 0 || index > _model.DisplayBuffer.GetUpperBound(1)) continue;
                                double value = _model.DisplayBuffer[j, index];
                                // A value equal to either constant is written as an empty field,
                                // which keeps the column positions intact.
                                if (value == 9.87654321e+09 || value == 1.122334455667789e+17)
                                    temp = "";
                                else
                                    temp = _model.Signals[j].GetValueAsString(value);
                                c.Write("," + temp);
                            }

                            c.WriteLine();
                        }

                        index++;
                        if (index >= _model.BufferSize)
                            index = 0;
                        remaining--;
                    }
                }
            }
            catch (Exception ex) {
                // Any failure opening or writing the file is logged and reported in a dialog; the
                // using block still disposes the writer.
                _logger.Error(GetLangString("Error") + " " + ex.Message);
                _messageWindowService.ShowDialog(DialogType.Error,
                    new DialogConfiguration(
                        GetLangString("Error") + " " + GetLangString("File:") + " " + ex.Message,
                        GetLangString("Stage Control"),
                        new Guid("5a1e3c7d-2b4f-4e8a-9c6d-0f1e2d3c4b5a"),
                        MessageBoxButton.OK,
                        null,
                        null,
                        ContentDisplayMethod.Text,
                        null,
                        null,
                        null));
            }
        }

        public void toolboxAlignSignals_Click(object sender, EventArgs e)
        {
            if (_view == null) return;

            // Alignment starts only once the chart has data, while monitoring is stopped, and
            // while no alignment session is open.
            if (_model.FirstTime) return;
            if ((_model.MonitorState == MonitorState.running)) return;
            if (_model.AlignmentRunning) return;

            // This flag blocks re-entry; in this code only AlignCancelled clears it.
            _model.AlignmentRunning = true;
            // The second cursor goes one pixel past the chart's right edge; both markers are reset
            // to zero before their times are pushed to the alignment dialog, which is then shown.
            SetSecondCursor(_view.ChartCtrl.Width + 1);
            _model.AlignmentPosition1 = 0;
            _model.AlignmentPosition2 = 0;

            DialogAlignSignals.SetAlignmentPosition1(
                _model.AlignmentPosition1);
            DialogAlignSignals.SetAlignmentPosition2(_model.AlignmentPosition2);
            DialogAlignSignals.Show();
        }

        public void AlignCancelled()
        {
            _model.AlignmentRunning = false;
            DialogAlignSignals.Hide();
        }

        public void SelectAlignmentPosition1()
        {
            // Both positions are taken from the first cursor, so the user moves that cursor before
            // each selection. The dialog shows the converted time.
            _model.AlignmentPosition1 = GetTimeAtPosition(GetFirstCursor());
            DialogAlignSignals.SetAlignmentPosition1(
                _model.AlignmentPosition1);
        }

        public void SelectAlignmentPosition2()
        {
            _model.AlignmentPosition2 = GetTimeAtPosition(GetFirstCursor());
            DialogAlignSignals.SetAlignmentPosition2(_model.AlignmentPosition2);
        }
    }
}
