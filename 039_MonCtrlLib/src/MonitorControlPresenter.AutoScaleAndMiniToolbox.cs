/*
 * Handles the monitor toolbox and mini-toolbox buttons. It also saves and reads the default
 * configuration file, whose path depends on ComposerVersion. The click handlers share one guard
 * sequence: each returns silently when the presenter is disposed or the model is locked, and the
 * main toolbox handlers also return when no view is attached. Only then do they change the shared
 * model state (AutoScale, the signal list form) and refresh or re-layout the view. Auto-scaling
 * takes each signal's range from the display buffer. The signal list walks that same buffer
 * backwards from the newest sample.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Lib.Utils;
using Resources = MonCtrlLib.Properties.Resources;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// This method toggles the automatic scaling
        /// </summary>
        public void toolboxButtonAutoScale_Click(object sender, EventArgs e)
        {
            // The view, disposed and lock checks come first so a click on a torn-down or locked
            // control changes neither the model nor the view.
            if (this._view == null)
            {
                return;
            }

            if (this._disposed)
            {
                return;
            }

            if (this._model.IsLocked)
            {
                return;
            }

            // autoscaling is not available
            if (!this._view.ToolboxButtonAutoScale.Enabled)
            {
                // When the button is disabled, auto-scaling is forced off and manual Y zoom is
                // re-enabled. The handler then returns before the refresh and layout steps below.
                this._view.ToolboxButtonAutoScale.Image = Resources.AutoScaleInactive;
                this._model.AutoScale = false;
                this.DialogZoom.ComboZoomY.Enabled = true;
                return;
            }

            // The state is flipped first; every following branch reads the new state from
            // the model's AutoScale.
            this._model.AutoScale = !this._model.AutoScale;
            // The Y zoom combo is usable only while auto-scaling is off, so manual Y zoom and
            // auto-scaling are never active together.
            this.DialogZoom.ComboZoomY.Enabled = !this._model.AutoScale;

            if (this._model.AutoScale)
            {
                this._view.ToolboxButtonAutoScale.Image = Resources.AutoScaleOn;
                // The Y zoom factor goes back to 1 so the ranges computed by AutoScaleSignals are
                // shown unscaled.
                this.DialogZoom.ZoomFactorY = 1d;
                this._model.ToolTip.SetToolTip(this._view.ToolboxButtonAutoScale, GetLangString("AutoscaleFailed"));
                this.AutoScaleSignals();
                this._view.ChartCtrl.Refresh();
            }
            else
            {
                this._view.ToolboxButtonAutoScale.Image = Resources.AutoScaleOff;
                this._model.ToolTip.SetToolTip(this._view.ToolboxButtonAutoScale, GetLangString("AutoscaleDisabled"));
                // Turning auto-scaling off rebuilds the channel list through InitChList instead of
                // keeping the auto-computed ranges.
                this.InitChList();
            }

            // Both branches end with the same refresh of the scales, legend, layout and toolbox,
            // so the new button image and ranges appear together.
            this._view.HorzScale.Refresh();
            this._view.VertScaleLeft.Refresh();
            this.OpenLegend(true);
            this.LayoutControls();
            this._view.ListViewLegend.Refresh();
            this._view.PanelToolbox.Refresh();
        }

        /// <summary>
        /// Takes each signal's range (ActualMin/ActualMax, by the combined index) from the values the
        /// display buffer holds, empty slots skipped; a signal without values keeps its range
        /// </summary>
        private void AutoScaleSignals()
        {
            double[,] buffer = this._model.DisplayBuffer;
            if (buffer == null)
            {
                return;
            }

            // Only the columns that are both filled and present in the array are scanned. For
            // example, DisplayBufferLen 500 with 400 columns scans 400.
            int count = Math.Min(this._model.DisplayBufferLen, buffer.GetLength(1));
            // Rows are bounded by both the buffer's first dimension and the combined count of
            // plain and arithmetic signals, so neither ActualMin/ActualMax nor the buffer is
            // over-indexed by this loop.
            for (int i = 0; i < buffer.GetLength(0) && i < this._model.Signals.Count + this._model.ArithmeticSignals.Count; i++)
            {
                // The starting values are chosen so that any real sample replaces them. For
                // example, row values NO_DATA, 3, -1 give min -1 and max 3.
                double min = double.MaxValue;
                double max = double.MinValue;
                for (int j = 0; j < count; j++)
                {
                    double value = buffer[i, j];
                    if (value != MonitorControlModel.NO_DATA && value != MonitorControlModel.DATA_MISSING)
                    {
                        min = Math.Min(min, value);
                        max = Math.Max(max, value);
                    }
                }

                // min stays above max only when every slot was NO_DATA or DATA_MISSING. In that
                // case the signal's previous range is kept.
                if (min <= max)
                {
                    this._model.ActualMin[i] = min;
                    this._model.ActualMax[i] = max;
                }
            }
        }

        /// <summary>
        /// saves the configuration
        /// </summary>
        public void SaveDefaultConfiguration(bool saveWhenNoSignals)
        {
            // Saving happens only while the monitor is stopped; in any other state the call does
            // nothing.
            if (this._model.MonitorState != MonitorState.stopped)
            {
                return;
            }

            // Entry and Pro write to differently named files in the composer documents folder. Any
            // other version saves nothing.
            if (this.ComposerVersion == ComposerVersion.Entry)
            {
                string _X = this._fileSystem.Path.Combine(ApplicationFoldersProvider.Instance.ComposerDocuments, Resources.ConfigurationFileName);
                // call SaveConfiguration with the new configuration, and if we want to save all the current settings
                SaveConfiguration(_X, saveWhenNoSignals);
            }

            if (this.ComposerVersion == ComposerVersion.Pro)
            {
                string _Y = this._fileSystem.Path.Combine(ApplicationFoldersProvider.Instance.ComposerDocuments, Resources.ConfigurationFileNamePro);
                // call SaveConfiguration with the new configuration, and if we want to save all the current settings
                SaveConfiguration(_Y, saveWhenNoSignals);
            }
        }

        /// <summary>
        /// This function reads a xml file and returns an error code
        /// </summary>
        /// <param name="reading">passed on when reading the entry configuration</param>
        private int ReadClick2Xml(bool reading = true)
        {
            // Returns ReadConfiguration's result for Entry and Pro, and 0 without reading for any
            // other version.
            switch(this.ComposerVersion)
            {
                case ComposerVersion.Entry:
                    {
                        string _X = this._fileSystem.Path.Combine(ApplicationFoldersProvider.Instance.ComposerDocuments, Resources.ConfigurationFileName);

                        // Only the Entry case forwards the caller's reading flag. The Pro case
                        // below always passes true.
                        return ReadConfiguration(_X, false, reading);
                    }
                case ComposerVersion.Pro:
                    {
                        string _Y = this._fileSystem.Path.Combine(ApplicationFoldersProvider.Instance.ComposerDocuments, Resources.ConfigurationFileNamePro);

                        return ReadConfiguration(_Y, false, true);
                    }
                default: return 0;
            }
        }

        /// <summary>
        /// This method opens the list view window
        /// </summary>
        public void toolboxButtonSignalList_Click(object sender, EventArgs e)
        {
            // test if monitorcontrol is set up
            if (this._view == null)
            {
                return;
            }

            if (this._disposed)
            {
                return;
            }

            if (this._model.IsLocked)
            {
                return;
            }

            // number of rows to show
            int _sizeItems = 1 + (int)Math.Floor(this.GetScrollStep());
            // One row more than the whole scroll step is shown, capped at the number of recorded
            // samples. For example, a step of 9.7 gives 10 rows, but only 4 if SampleCount is 4.
            if (this._model.SampleCount < _sizeItems)
            {
                _sizeItems = this._model.SampleCount;
            }

            // time of the newest row
            double _time = this.GetTimeAtPosition(this._view.ChartCtrl.Width);

            // This check comes after the time lookup, so with no samples the method returns before
            // any form is created.
            if (_sizeItems < 1)
            {
                return;
            }

            if (this._model.SignalListForm != null)
            {
                // Any earlier list form is disposed before a new one is made, so the model holds
                // at most one open signal list.
                this._model.SignalListForm.Dispose();
            }
            this._model.SignalListForm = new NumericSignalList();
            this._model.SignalListForm.Show();
            this._model.SignalListForm.Cursor = Cursors.WaitCursor;
            // The mouse pointer is moved to the centre of the new form, where the wait cursor is
            // set.
            Cursor.Position = new Point(
                this._model.SignalListForm.Left + this._model.SignalListForm.Width / 2,
                this._model.SignalListForm.Top + this._model.SignalListForm.Height / 2);

            //get the list view
            ListView _listView = this._model.SignalListForm.ListViewSignals;
            this._model.SignalListForm.Text = GetLangString("SignalList");
            // add paramaters
            _listView.Columns.Add(GetLangString("Label"), 70, HorizontalAlignment.Left);
            for (int i = 0; i < this._model.Signals.Count; i++)
            {
                // Only Signals get columns; arithmetic signals are not listed.
                _listView.Columns.Add(this._model.Signals[i].Name, 100, HorizontalAlignment.Left);
            }

            // The button stays disabled while rows are filled and is re-enabled at the end.
            this._view.ToolboxButtonSignalList.Enabled = false;

            // Create items in List
            ListViewItem[] _items = new ListViewItem[_sizeItems];
            int _row = 0;
            // Rows start at the newest sample and the time at the chart's right edge, and both
            // step backwards together.
            int _sampleIndex = this._model.CurrentIndex;

            while (_sizeItems > 0)
            {
                _items[_row] = new ListViewItem("");
                _items[_row].SubItems.Add("");

                var _interval = this._model.MonitorSettings.SampleInterval;
                // The number of decimals follows the sample interval, which is divided by 1e6
                // below to give seconds. For example, 250000 is not divisible by 1000000 or 100000
                // but is by 10000, so times show as "0.00".
                if (_interval % 1000000 == 0)
                {
                    _items[_row].SubItems[0].Text = _time.ToString("0");
                }
                else if (_interval % 100000 == 0)
                {
                    _items[_row].SubItems[0].Text = _time.ToString("0.0");
                }
                else if (_interval % 10000 == 0)
                {
                    _items[_row].SubItems[0].Text = _time.ToString("0.00");
                }
                else if (_interval % 1000 == 0)
                {
                    _items[_row].SubItems[0].Text = _time.ToString("0.000");
                }
                else if (_interval % 100 == 0)
                {
                    _items[_row].SubItems[0].Text = _time.ToString("0.0000");
                }
                else if (_interval % 10 == 0)
                {
                    _items[_row].SubItems[0].Text = _time.ToString("0.00000");
                }
                else
                {
                    _items[_row].SubItems[0].Text = _time.ToString("0.000000");
                }

                // stop before the start of the recording
                if (_items[_row].SubItems[0].Text[0] == '-')
                {
                    // Once the formatted time turns negative, the array is cut to the rows already
                    // filled, so AddRange receives no null items.
                    Array.Resize(ref _items, _row);
                    break;
                }

                for (int _signal = 0; _signal < this._model.Signals.Count; _signal++)
                {
                    // Signals beyond the buffer's last row are left without a cell.
                    if (_signal > this._model.DisplayBuffer.GetUpperBound(0))
                    {
                        break;
                    }

                    _items[_row].SubItems.Add("");
                    double _value = this._model.DisplayBuffer[_signal, _sampleIndex];
                    // A sample equal to either of these two constants is shown as an empty cell
                    // rather than formatted by the signal.
                    if (_value == 9.87654321e+09 || _value == 1.122334455667789E+17)
                    {
                        // Set value in listview to unknown
                        _items[_row].SubItems[_signal + 1].Text = "";
                    }
                    else
                    {
                        // change the value in the listview
                        _items[_row].SubItems[_signal + 1].Text = this._model.Signals[_signal].GetValueAsString(_value);
                    }
                }

                // itterate to the next item
                _row++;
                _time -= this._model.MonitorSettings.SampleInterval / 1e6;
                _sampleIndex--;
                if (_sampleIndex < 0)
                {
                    // The display buffer is used as a ring. Stepping back past index 0 wraps to
                    // the last slot, BufferLength - 1.
                    _sampleIndex = this._model.BufferLength - 1;
                }
                _sizeItems--;
            }

            _listView.Items.AddRange(_items);
            this._model.SignalListForm.Cursor = Cursors.Default;
            this._view.ToolboxButtonSignalList.Enabled = true;
        }
        /// <summary>
        /// this method shows the control panels
        /// </summary>
        public void toolboxButtonShowControls_Click(object sender, EventArgs e)
        {
            if (this._view == null)
            {
                return;
            }

            if (this._disposed)
            {
                return;
            }
            if (this._model.IsLocked)
            {
                return;
            }
            // The toolbox panel's visibility changes the space left for the other controls, so
            // LayoutControls runs right after it.
            this._view.PanelToolbox.Visible = true;
            this.LayoutControls();
        }
        /// <summary>
        /// Hides the control panels
        /// </summary>
        public void toolboxButtonHideControls_Click(object sender, EventArgs e)
        {
            // if monitorControl is set
            if (this._view == null)
            {
                return;
            }

            //If if we are currently running
            if (this._disposed)
            {
                return;
            }

            if (this._model.IsLocked)
            {
                return;
            }

            // Hide the control panel
            this._view.PanelToolbox.Visible = false;
            this.LayoutControls();
        }

        /// <summary>
        /// Method to start monitor
        /// </summary>
        public void miniToolboxButtonStartMonitor_Click(object sender, EventArgs e)
        {
            // The mini-toolbox handlers check only the disposed and lock state, not whether a view
            // is attached, before handing off to StartMonitoring or pauseMonitor.
            if (this._disposed)
            {
                return;
            }
            if (this._model.IsLocked)
            {
                return;
            }
            this.StartMonitoring();
        }

        /// <summary>
        /// This method pauses the monitor
        /// </summary>
        public void miniToolboxButtonPauseMonitor_Click(object sender, EventArgs e)
        {
            if (this._disposed)
            {
                return;
            }
            if (this._model.IsLocked)
            {
                return;
            }
            this.pauseMonitor();
        }
    }
}
