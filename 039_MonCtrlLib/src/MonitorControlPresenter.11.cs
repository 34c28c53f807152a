using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace MonCtrlLib
{
	public partial class MonitorControlPresenter
	{
		/// <summary>
		/// Load handler. It returns early when the view is missing, when TVNGQ70rM6 is set or when
		/// the presenter is closing. The one-time setup runs only while IsInitialized is false.
		/// Every Load call that passes the guards, including later ones, re-enables the update
		/// timer.
		/// </summary>
		public void MonitorControl_Load(object sender, EventArgs e)
		{
			if (YGYGTE29gB == null)
			{
				return;
			}
			if (TVNGQ70rM6)
			{
				return;
			}
			if (kBQGRInkuY.IsClosing)
			{
				return;
			}
			if (!kBQGRInkuY.IsInitialized)
			{
				if (kBQGRInkuY.ComposerVersion == ComposerVersion.Entry)
				{
					// Entry edition caps the sample buffer at 100000 and applies it at once. Line
					// 160 applies the sample settings again after LoadSettings.
					kBQGRInkuY.Settings.MaximumSamples = 100000;
					UpdateSampleSettings();
				}
				kBQGRInkuY.MonitorMode = MonitorMode.OnLineData;
				ResetMonitor();
				kBQGRInkuY.Samples = new MonitorSampleList();
				kBQGRInkuY.SelectedSignalName = "";
				kBQGRInkuY.MouseDownPosition = new Point(-1, -1);
				kBQGRInkuY.TableUpdateInterval = kBQGRInkuY.DefaultMonitorUpdateInterval;
				kBQGRInkuY.MonitorUpdateInterval = kBQGRInkuY.DefaultMonitorUpdateInterval;
				kBQGRInkuY.PlotUpdateInterval = kBQGRInkuY.DefaultMonitorUpdateInterval;
				kBQGRInkuY.LastMousePosition = new Point(-1, -1);
				kBQGRInkuY.TimeWindow = kBQGRInkuY.DefaultTimeWindow;
				kBQGRInkuY.DisplayedTimeWindow = kBQGRInkuY.DefaultTimeWindow;
				// UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer together give
				// double-buffered painting. ResizeRedraw repaints the whole control on resize.
				YGYGTE29gB.SetStyle(ControlStyles.UserPaint, value: true);
				YGYGTE29gB.SetStyle(ControlStyles.AllPaintingInWmPaint, value: true);
				YGYGTE29gB.SetStyle(ControlStyles.OptimizedDoubleBuffer, value: true);
				YGYGTE29gB.SetStyle(ControlStyles.ResizeRedraw, value: true);
				YGYGTE29gB.DataMonitor.BorderStyle = BorderStyle.None;
				YGYGTE29gB.PlotPanel.BorderStyle = BorderStyle.Fixed3D;
				YGYGTE29gB.LegendPanel.BorderStyle = BorderStyle.None;
				YGYGTE29gB.MonitorTable.BorderStyle = BorderStyle.None;
				YGYGTE29gB.TimeBaseComboBox.SelectedIndex = 0;
				YGYGTE29gB.ScaleComboBox.SelectedIndex = 0;
				// Every per-signal array is sized by NumberOfLabels, so index i refers to the same
				// signal in all of them.
				kBQGRInkuY.SignalCheckBoxes = new CheckBox[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.Rectangles = new CheckBox[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.DefaultLabels = new Label[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.Variables = new Label[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.ValueLabels = new Label[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.CursorLabels = new Label[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.Labels = new Label[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.UnitsLabels = new Label[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.ScaleLabels = new Label[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.ScaledSignalMaximums = new double[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.ScaledSignalMinimums = new double[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.SignalMaximums = new double[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.SignalMinimums = new double[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.SignalCheckBoxes = new CheckBox[kBQGRInkuY.NumberOfLabels];
				kBQGRInkuY.Rectangles = new CheckBox[kBQGRInkuY.NumberOfLabels];
				for (int i = 0; i < kBQGRInkuY.NumberOfLabels; i++)
				{
					// New checkboxes start at Left -30, left of the panel's client area, until
					// layout code moves them into place.
					kBQGRInkuY.SignalCheckBoxes[i] = new CheckBox
					{
						Text = (i + 1).ToString(),
						Left = -30,
						Width = 14,
						Height = 14,
						Checked = true,
						Parent = YGYGTE29gB.Panel1
					};
					kBQGRInkuY.SignalCheckBoxes[i].CheckedChanged += this.SignalCheckBox_CheckedChanged;
					kBQGRInkuY.Rectangles[i] = new CheckBox
					{
						Text = (i + 1).ToString(),
						Left = -30,
						Width = 14,
						Height = 14,
						Checked = true,
						Parent = YGYGTE29gB.Panel1
					};
					kBQGRInkuY.Rectangles[i].CheckedChanged += this.Rectangle_CheckedChanged;
					kBQGRInkuY.Rectangles[i].Visible = true;
					kBQGRInkuY.DefaultLabels[i] = new Label
					{
						Parent = YGYGTE29gB.Panel1,
						TextAlign = ContentAlignment.MiddleCenter
					};
					kBQGRInkuY.DefaultLabels[i].MouseClick += this.Label_MouseClick;
					kBQGRInkuY.Variables[i] = new Label
					{
						Parent = YGYGTE29gB.Panel1,
						TextAlign = ContentAlignment.MiddleCenter
					};
					kBQGRInkuY.Variables[i].MouseClick += this.Label_MouseClick;
					kBQGRInkuY.ValueLabels[i] = new Label
					{
						Parent = YGYGTE29gB.Panel1,
						TextAlign = ContentAlignment.MiddleCenter
					};
					kBQGRInkuY.ValueLabels[i].MouseClick += this.Label_MouseClick;
					kBQGRInkuY.CursorLabels[i] = new Label
					{
						Parent = YGYGTE29gB.Panel1,
						TextAlign = ContentAlignment.MiddleCenter
					};
					kBQGRInkuY.CursorLabels[i].MouseClick += this.Label_MouseClick;
					kBQGRInkuY.Labels[i] = new Label
					{
						Parent = YGYGTE29gB.MonitorTable,
						TextAlign = ContentAlignment.MiddleLeft
					};
					kBQGRInkuY.UnitsLabels[i] = new Label
					{
						Parent = YGYGTE29gB.MonitorTable,
						TextAlign = ContentAlignment.MiddleLeft
					};
					kBQGRInkuY.ScaleLabels[i] = new Label
					{
						Parent = YGYGTE29gB.MonitorTable,
						TextAlign = ContentAlignment.MiddleLeft
					};
					kBQGRInkuY.ScaledSignalMaximums[i] = 0d;
					kBQGRInkuY.ScaledSignalMinimums[i] = 0d;
					kBQGRInkuY.ScaledSignalMaximums[i] = 0d;
					kBQGRInkuY.ScaledSignalMinimums[i] = 0d;
					kBQGRInkuY.SignalMaximums[i] = 0d;
					kBQGRInkuY.SignalMinimums[i] = 0d;
					kBQGRInkuY.SignalMaximums[i] = 0d;
					kBQGRInkuY.SignalMinimums[i] = 0d;
				}
				YGYGTE29gB.AutoScaleCheckBox.Checked = true;
				kBQGRInkuY.WiredSymbolUnits.Parent = YGYGTE29gB.DataMonitor;
				kBQGRInkuY.WiredSymbolUnits.BackColor = Color.Transparent;
				kBQGRInkuY.WiredSymbolUnits.Font = new Font("FONT_NAME", 10f, FontStyle.Bold);
				kBQGRInkuY.WiredSymbolUnits.TextAlign = ContentAlignment.MiddleLeft;
				kBQGRInkuY.WiredSymbolUnits.BringToFront();
				// LoadSettings runs after the Initialize calls, so stored settings override the
				// defaults they set up. ApplyStyle and UpdateSampleSettings then act on the loaded
				// values.
				InitializeTable();
				InitializeLegend();
				InitializeCursors();
				InitializeScales();
				InitializeMenus();
				InitializeToolTips();
				LoadSettings();
				ApplyStyle();
				UpdateSampleSettings();
				YGYGTE29gB.StyleLabel.Text = MonCtrlStyle.Style.ToString();
				kBQGRInkuY.UpdateThread = new Thread(MonitorThreadProc)
				{
					Priority = ThreadPriority.Normal
				};
				YGYGTE29gB.TitleLabel.Text = TextResources.GetString("TITLE_TEXT");
				// Only the Pro edition asks for a data logger license. Other editions never get
				// the logger and show the entry info label instead.
				if (kBQGRInkuY.ComposerVersion == ComposerVersion.Pro)
				{
					kBQGRInkuY.DataLoggerAvailable = CheckDataLoggerLicense();
				}
				else
				{
					kBQGRInkuY.DataLoggerAvailable = false;
					YGYGTE29gB.EntryInfoLabel.BringToFront();
				}
				// The update thread starts before IsInitialized is set, so a second Load call
				// cannot reach this block and start the same thread twice.
				kBQGRInkuY.UpdateThread.Start();
				kBQGRInkuY.IsInitialized = true;
				// The view is registered with the monitor manager only after IsInitialized is
				// true. The manager is then refreshed and started.
				GetMonitorManager().Register(YGYGTE29gB);
				GetMonitorManager().Refresh();
				GetMonitorManager().Start();
			}
			YGYGTE29gB.UpdateTimer.Enabled = true;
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
			// This picks the first drive whose CensusBCFind is above zero. If none has one, the
			// loop leaves the last drive in the list selected, not drives[0].
			foreach (Core.Lib.Interface.IDeviceDrive current in drives)
			{
				deviceDrive = current;
				if (current.GetObjectDesc().CensusBCFind > 0)
				{
					break;
				}
			}
			kBQGRInkuY.DataLogger = deviceDrive.DataLogger;
			if (kBQGRInkuY.DataLogger == null)
			{
				return OPCServer.CheckLicense(26u);
			}
			// A selected drive with no positive CensusBCFind means no drive had one, so the
			// license check falls back to the same fixed id as when there is no data logger.
			if (deviceDrive.GetObjectDesc().CensusBCFind <= 0)
			{
				return OPCServer.CheckLicense(26u);
			}
			DataloggerProperties dataloggerProperties = default(DataloggerProperties);
			// The list is created before the read so the ref struct carries a non-null TimeLevels
			// list into ReadDataLoggerProperties.
			dataloggerProperties.TimeLevels = new List<uint>();
			((DataLogger)kBQGRInkuY.DataLogger).ReadDataLoggerProperties(kBQGRInkuY.DataloggerItemId, ref dataloggerProperties);
			// The license is checked against the signal count the logger reports, not against a
			// fixed id.
			return OPCServer.CheckLicense(dataloggerProperties.NumberOfSignals);
		}
	}
}
