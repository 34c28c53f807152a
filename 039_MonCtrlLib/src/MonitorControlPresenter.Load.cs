using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace MonCtrlLib
{
	public partial class MonitorControlPresenter
	{
		/// <summary>
		/// Load handler. It returns early when the view is missing, when _disposed is set or when
		/// the presenter is closing. The one-time setup runs only while IsInitialized is false.
		/// Every Load call that passes the guards, including later ones, re-enables the update
		/// timer.
		/// </summary>
		public void MonitorControl_Load(object sender, EventArgs e)
		{
			if (_view == null)
			{
				return;
			}
			if (_disposed)
			{
				return;
			}
			if (_model.IfApplicationIsShuttingDown)
			{
				return;
			}
			if (!_model.IsInitialized)
			{
				if (_model.ComposerVersion == ComposerVersion.Entry)
				{
					// Entry edition sets a sample interval of 100000 and clears the buffers at once;
					// they are rebuilt again after LoadSettings.
					_model.MonitorSettings.SampleInterval = 100000;
					ClearBuffers();
				}
				_model.MonitorMode = MonitorMode.OnLineData;
				StopMonitoring();
				_model.Samples = new MonitorSampleList();
				_model.SelectedSignalName = "";
				_model.MouseDownPosition = new Point(-1, -1);
				_model.TableUpdateInterval = _model.DefaultMonitorUpdateInterval;
				_model.MonitorUpdateInterval = _model.DefaultMonitorUpdateInterval;
				_model.PlotUpdateInterval = _model.DefaultMonitorUpdateInterval;
				_model.LastMousePosition = new Point(-1, -1);
				_model.TimeWindow = _model.DefaultTimeWindow;
				_model.DisplayedTimeWindow = _model.DefaultTimeWindow;
				// UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer together give
				// double-buffered painting. ResizeRedraw repaints the whole control on resize.
				_view.SetStyle(ControlStyles.UserPaint, value: true);
				_view.SetStyle(ControlStyles.AllPaintingInWmPaint, value: true);
				_view.SetStyle(ControlStyles.OptimizedDoubleBuffer, value: true);
				_view.SetStyle(ControlStyles.ResizeRedraw, value: true);
				_view.ChartCtrl.BorderStyle = BorderStyle.None;
				_view.HorzScale.BorderStyle = BorderStyle.Fixed3D;
				_view.ListViewLegend.BorderStyle = BorderStyle.None;
				_view.VertScaleRight.BorderStyle = BorderStyle.None;
				_view.HScrollBar.Value = 0;
				_view.VScrollBar.Value = 0;
				// Every per-signal array is sized by MaxNumberOfSignals, so index i refers to the same
				// signal in all of them.
				_model.CheckBoxes = new CheckBox[_model.MaxNumberOfSignals];
				_model.CheckBoxShowSignal = new CheckBox[_model.MaxNumberOfSignals];
				_model.ValueLabels = new Label[_model.MaxNumberOfSignals];
				_model.UnitLabels = new Label[_model.MaxNumberOfSignals];
				_model.MinimumLabels = new Label[_model.MaxNumberOfSignals];
				_model.MaximumLabels = new Label[_model.MaxNumberOfSignals];
				_model.BottomLabels = new Label[_model.MaxNumberOfSignals];
				_model.TopLabels = new Label[_model.MaxNumberOfSignals];
				_model.MiddleLabels = new Label[_model.MaxNumberOfSignals];
				_model.ActualMax = new double[_model.MaxNumberOfSignals];
				_model.ActualMin = new double[_model.MaxNumberOfSignals];
				_model.SignalMax = new double[_model.MaxNumberOfSignals];
				_model.SignalMin = new double[_model.MaxNumberOfSignals];
				_model.CheckBoxes = new CheckBox[_model.MaxNumberOfSignals];
				_model.CheckBoxShowSignal = new CheckBox[_model.MaxNumberOfSignals];
				// The legend's layout reads the two boxes of a row as its status and alarm icons.
				_model.StatusIcons = _model.CheckBoxes;
				_model.AlarmIcons = _model.CheckBoxShowSignal;
				for (int i = 0; i < _model.MaxNumberOfSignals; i++)
				{
					// New checkboxes start at Left -30, left of the panel's client area, until
					// layout code moves them into place.
					_model.CheckBoxes[i] = new CheckBox
					{
						Text = (i + 1).ToString(),
						Left = -30,
						Width = 14,
						Height = 14,
						Checked = true,
						Parent = _view.ListViewLegend
					};
					_model.CheckBoxes[i].CheckedChanged += this.checkBoxColor_CheckedChanged;
					_model.CheckBoxShowSignal[i] = new CheckBox
					{
						Text = (i + 1).ToString(),
						Left = -30,
						Width = 14,
						Height = 14,
						Checked = true,
						Parent = _view.ListViewLegend
					};
					_model.CheckBoxShowSignal[i].CheckedChanged += this.checkBoxShowValues_CheckedChanged;
					_model.CheckBoxShowSignal[i].Visible = true;
					_model.ValueLabels[i] = new Label
					{
						Parent = _view.ListViewLegend,
						TextAlign = ContentAlignment.MiddleCenter
					};
					_model.ValueLabels[i].MouseClick += this.OnSignalLabelMouseClick;
					_model.UnitLabels[i] = new Label
					{
						Parent = _view.ListViewLegend,
						TextAlign = ContentAlignment.MiddleCenter
					};
					_model.UnitLabels[i].MouseClick += this.OnSignalLabelMouseClick;
					_model.MinimumLabels[i] = new Label
					{
						Parent = _view.ListViewLegend,
						TextAlign = ContentAlignment.MiddleCenter
					};
					_model.MinimumLabels[i].MouseClick += this.OnSignalLabelMouseClick;
					_model.MaximumLabels[i] = new Label
					{
						Parent = _view.ListViewLegend,
						TextAlign = ContentAlignment.MiddleCenter
					};
					_model.MaximumLabels[i].MouseClick += this.OnSignalLabelMouseClick;
					_model.BottomLabels[i] = new Label
					{
						Parent = _view.VertScaleRight,
						TextAlign = ContentAlignment.MiddleLeft
					};
					_model.TopLabels[i] = new Label
					{
						Parent = _view.VertScaleRight,
						TextAlign = ContentAlignment.MiddleLeft
					};
					_model.MiddleLabels[i] = new Label
					{
						Parent = _view.VertScaleRight,
						TextAlign = ContentAlignment.MiddleLeft
					};
					_model.ActualMax[i] = 0d;
					_model.ActualMin[i] = 0d;
					_model.ActualMax[i] = 0d;
					_model.ActualMin[i] = 0d;
					_model.SignalMax[i] = 0d;
					_model.SignalMin[i] = 0d;
					_model.SignalMax[i] = 0d;
					_model.SignalMin[i] = 0d;
				}
				_view.CheckBoxSignalVisible.Checked = true;
				_model.WiredSymbolUnits.Parent = _view.ChartCtrl;
				_model.WiredSymbolUnits.BackColor = Color.Transparent;
				_model.WiredSymbolUnits.Font = new Font("FONT_NAME", 10f, FontStyle.Bold);
				_model.WiredSymbolUnits.TextAlign = ContentAlignment.MiddleLeft;
				_model.WiredSymbolUnits.BringToFront();
				// The signal combos and the line style/width combos are filled, the signals' ranges
				// taken (InitChList), and the buffers then rebuilt.
				GraphSignalRenderer();
				RenewComboBoxSignals();
				populateLineStyleCombobox();
				populateLineWidthCombobox();
				InitializeMenus();
				InitializeToolTips();
				InitChList();
				ReinitializeSignalData();
				ClearBuffers();
				_view.TextBoxScaleX.Text = MonCtrlStyle.TimeScaleLength.ToString();
				_view.LabelTitle.Text = GetLangString("TITLE_TEXT");
				// Only the Pro edition asks the server for the data logger's buffers. Other editions
				// never get the logger and hide the align button instead.
				if (_model.ComposerVersion == ComposerVersion.Pro)
				{
					_model.DataLoggerAvailable = CheckDataLoggerLicense();
				}
				else
				{
					_model.DataLoggerAvailable = false;
					_view.ToolboxAlignSignals.Hide();
				}
				_model.IsInitialized = true;
				// The zoom dialog is attached to the view only after IsInitialized is true, then
				// shown and hidden once so that it is created while staying hidden.
				DialogZoom.MonitorCtrl = _view;
				DialogZoom.Show();
				DialogZoom.Hide();
			}
			_view.PaintTimer.Enabled = true;
		}

		private bool CheckDataLoggerLicense()
		{
			Core.Lib.Interface.IDeviceDrive deviceDrive = null;
			if (OPCServer == null)
			{
				return false;
			}
			IList<Core.Lib.Interface.IDeviceDrive> drives = OPCServer.GetDrives();
			if (drives == null)
			{
				return false;
			}
			if (drives.Count < 1)
			{
				return false;
			}
			deviceDrive = drives[0];
			if (deviceDrive == null)
			{
				return false;
			}
			// This picks the first drive with a data logger (NumberOfDataloggers above zero). If
			// none has one, the loop leaves the last drive in the list selected, not drives[0].
			foreach (Core.Lib.Interface.IDeviceDrive current in drives)
			{
				deviceDrive = current;
				if (current.Properties.NumberOfDataloggers > 0)
				{
					break;
				}
			}
			_model.DataLogger = deviceDrive.GetDataLogger();
			if (_model.DataLogger == null)
			{
				return OPCServer.InitMonitoringBuffers(26u);
			}
			// A selected drive with no data logger means no drive had one, so the buffers
			// fall back to the same fixed 26 signals as when there is no data logger.
			if (deviceDrive.Properties.NumberOfDataloggers <= 0)
			{
				return OPCServer.InitMonitoringBuffers(26u);
			}
			DataloggerProperties dataloggerProperties = default(DataloggerProperties);
			// The list is created before the read so the ref struct carries a non-null TimeLevels
			// list into ReadDataLoggerProperties.
			dataloggerProperties.TimeLevels = new List<uint>();
			((DataLogger)_model.DataLogger).ReadDataLoggerProperties(_model.LoggerId, ref dataloggerProperties);
			// The server's buffers are sized for the signal count the logger reports, not the
			// fixed 26.
			return OPCServer.InitMonitoringBuffers(dataloggerProperties.NumberOfSignals);
		}

        /// <summary>
        /// Handles a change of the show values checkbox.
        /// </summary>
        /// <param name="c">The checkbox.</param>
        /// <param name="e">The event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkBoxShowValues_CheckedChanged(object c, EventArgs e)
        {
            if (this._view == null)
            {
                return;
            }

            if (this._disposed)
            {
                return;
            }

            if (this._model.IsPrinting)
            {
                return;
            }

            this.LayoutControls();
            this._view.VertScaleRight.Refresh();
        }

        /// <summary>
        /// Handles a change of a signal color checkbox.
        /// </summary>
        /// <param name="c">The checkbox.</param>
        /// <param name="e">The event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkBoxColor_CheckedChanged(object c, EventArgs e)
        {
            if (this._view == null)
            {
                return;
            }

            if (this._disposed)
            {
                return;
            }

            if (this._model.IsPrinting)
            {
                return;
            }

            CheckBox checkBox = (CheckBox)c;

            // Position pos indexes CheckBoxes and CheckBoxShowSignal over the combined signal and
            // arithmetic-signal range, in the same order as the legend rows.
            for (int pos = 0; pos < this._model.Signals.Count + this._model.ArithmeticSignals.Count; pos++)
            {
                if (checkBox != this._model.CheckBoxes[pos])
                {
                    continue;
                }

                // Re-checking only re-enables the control checkbox. The control checkbox does not
                // become checked again here.
                if (checkBox.Checked)
                {
                    this._model.CheckBoxShowSignal[pos].Enabled = true;
                    continue;
                }

                // When the unchecked signal is the active one, the selection is moved
                // forward, wrapping to 0, until a checked show box is found.
                if (this._model.SelectedSignal == pos)
                {
                    // The loop is bounded by the signal count. If every show box is unchecked, it
                    // stops after one full cycle, leaving the selection on the last index it
                    // visited.
                    for (int step = 0; step < this._model.Signals.Count + this._model.ArithmeticSignals.Count; step++)
                    {
                        this._model.SelectedSignal = this._model.SelectedSignal + 1;

                        if (this._model.SelectedSignal >= this._model.Signals.Count + this._model.ArithmeticSignals.Count)
                        {
                            this._model.SelectedSignal = 0;
                        }

                        if (this._model.CheckBoxes[this._model.SelectedSignal].Checked)
                        {
                            break;
                        }
                    }
                }

                // An unchecked signal cannot stay a control target. Its control box is cleared and
                // disabled.
                this._model.CheckBoxShowSignal[pos].Checked = false;
                this._model.CheckBoxShowSignal[pos].Enabled = false;
            }

            // The active-signal combo is rebuilt before the panels are refreshed, so the graph,
            // legend and scale repaint from the updated state.
            this.GraphSignalRenderer();
            this._view.ChartCtrl.Refresh();
            this._view.ListViewLegend.Refresh();
            this._view.VertScaleLeft.Refresh();
        }
	}
}
