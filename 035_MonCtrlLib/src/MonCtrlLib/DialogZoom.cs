/*
 * An always-on-top WinForms dialog with two combo boxes that set horizontal and vertical zoom
 * factors for a MonitorControl given through SetActiveMonitor. Text ending in "%" is parsed into a
 * factor ("250%" gives 2.5). Values below 100% are rejected, and the attached plot is then
 * redrawn; the Y factor also resizes and recenters the vertical scrollbar. Both handlers do
 * nothing until a monitor is set. UpdateMonitorValues puts both factors back to 1.0 and restores
 * each plot range from its signals and channels.
 */
using Core.Lib.BaseClass;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MonCtrlLib
{
public class DialogZoom : global::System.Windows.Forms.Form
{
	private double parZoomFactorX = 1.0;

	private double parZoomFactorY = 1.0;

	private MonitorControl parCurPlot;

	private IContainer components;

	private Label zoomLabelY;

	private ComboBox comboBoxZoomY;

	private Label zoomLabelX;

	private ComboBox comboBoxZoomX;

	private Button OK;

	public double ZoomFactorX
	{
		get
		{
			return parZoomFactorX;
		}
		set
		{
			parZoomFactorX = value;
			// Shows the factor as a truncated whole percent (2.555 gives "255"). No "%" is added,
			// so the TextChanged handler fired by this assignment returns at its suffix check.
			comboBoxZoomX.Text = Convert.ToString((int)(parZoomFactorX * 100.0) / 1);
			if (parZoomFactorX < 1000.0)
			{
				comboBoxZoomX.BackColor = Color.White;
				return;
			}
			comboBoxZoomX.BackColor = Color.Red;
		}
	}

	public double ZoomFactorY
	{
		get
		{
			return parZoomFactorY;
		}
		set
		{
			parZoomFactorY = value;
			comboBoxZoomY.Text = Convert.ToString((int)(parZoomFactorY * 100.0) / 1);
			if (parZoomFactorY < 1000.0)
			{
				comboBoxZoomY.BackColor = Color.White;
				return;
			}
			comboBoxZoomY.BackColor = Color.Red;
		}
	}

	public DialogZoom()
	{
		InitializeComponent();
		comboBoxZoomX.Items.AddRange(new object[]
		{
			"100%",
			"200%",
			"300%",
			"400%",
			"500%",
			"600%",
			"700%",
			"800%",
			"900%",
			"1000%"
		});
		comboBoxZoomY.Items.AddRange(new object[]
		{
			"100%",
			"200%",
			"300%",
			"400%",
			"500%",
			"600%",
			"700%",
			"800%",
			"900%",
			"1000%"
		});
		// Selecting an item raises TextChanged, but parCurPlot is still null here, so the handlers
		// return at once.
		comboBoxZoomX.SelectedIndex = 0;
		comboBoxZoomY.SelectedIndex = 0;
	}

	/// <summary>
	/// Only the Y box is returned.
	/// </summary>
	internal ComboBox GetZoomPercentBox()
	{
		return comboBoxZoomY;
	}

	internal MonitorControl GetActiveMonitor()
	{
		return parCurPlot;
	}

	internal void SetActiveMonitor(MonitorControl value)
	{
		parCurPlot = value;
	}

	internal void UpdateMonitorValues()
	{
		if (parCurPlot == null)
		{
			return;
		}
		if (parZoomFactorX == 1.0 && parZoomFactorY == 1.0)
		{
			return;
		}
		// Setting these texts raises the TextChanged handlers, which parse "100%" as 1.0 and
		// redraw before the fields are set again below.
		comboBoxZoomX.Text = "100%";
		comboBoxZoomY.Text = "100%";
		// Keeps the scroll value below Maximum: with Maximum 50 and Value 50 it becomes 49; with
		// Maximum 0 it becomes 0.
		if (parCurPlot.GetHorizontalScroll().Value >= parCurPlot.GetHorizontalScroll().Maximum)
		{
			if (parCurPlot.GetHorizontalScroll().Maximum > 0)
			{
				parCurPlot.GetHorizontalScroll().Value = parCurPlot.GetHorizontalScroll().Maximum - 1;
			}
			else
			{
				parCurPlot.GetHorizontalScroll().Value = 0;
			}
		}
		parZoomFactorX = 1.0;
		parZoomFactorY = 1.0;
		// Signals take the first indices and channels follow: with 3 signals and 2 channels, i = 3
		// reads channel 0.
		for (int i = 0; i < parCurPlot.GetSignals().Count + parCurPlot.GetChannels().Count; i++)
		{
			if (i < parCurPlot.GetSignals().Count)
			{
				parCurPlot.LowerEstimates[i] = parCurPlot.GetSignals()[i].MinValue;
				parCurPlot.MaxValues[i] = parCurPlot.GetSignals()[i].MaxValue;
			}
			else
			{
				parCurPlot.LowerEstimates[i] = parCurPlot.GetChannels()[i - parCurPlot.GetSignals().Count].MinValue;
				parCurPlot.MaxValues[i] = parCurPlot.GetChannels()[i - parCurPlot.GetSignals().Count].MaxValue;
			}
		}
		parCurPlot.blinkOn = false;
		parCurPlot.isArmed = false;
		Invalidate();
	}

	/// <summary>
	/// Hides instead of closing, so the instance and its monitor stay available for the next
	/// showing.
	/// </summary>
	private void OK_Click(object sender, EventArgs e)
	{
		Hide();
	}

	private void comboBoxZoomX_TextChanged(object sender, EventArgs e)
	{
		if (parCurPlot == null)
		{
			return;
		}
		if (!comboBoxZoomX.Text.EndsWith("%"))
		{
			return;
		}
		double num = 0.0;
		string text = comboBoxZoomX.Text.TrimEnd(new char[]
		{
			'%'
		});
		try
		{
			// Text that does not parse, such as partly typed input, throws, and the handler leaves
			// the zoom unchanged.
			num = Convert.ToDouble(text.Trim()) / 100.0;
		}
		catch
		{
			return;
		}
		if (num < 1.0)
		{
			MessageBox.Show(MonitorControl.Translate("The X zoom factor must be at least 100%."), MonitorControl.Translate("Zoom"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			// This assignment re-enters the handler with "100%", which parses as 1.0.
			comboBoxZoomX.Text = "100%";
			num = 1.0;
		}
		parZoomFactorX = num;
		if (parZoomFactorX < 1000.0)
		{
			comboBoxZoomX.BackColor = Color.White;
		}
		else
		{
			comboBoxZoomX.BackColor = Color.Red;
		}
		if (parCurPlot.GetElapsedSeconds() <= parCurPlot.progressPercent)
		{
			parCurPlot.GetHorizontalScroll().Value = 0;
		}
		parCurPlot.EvaluateFormula(-1);
		parCurPlot.GetPlotBox().Invalidate();
	}

	private void comboBoxZoomY_TextChanged(object sender, EventArgs e)
	{
		if (parCurPlot == null)
		{
			return;
		}
		if (!comboBoxZoomY.Text.EndsWith("%"))
		{
			return;
		}
		double num = 0.0;
		string text = comboBoxZoomY.Text.TrimEnd(new char[]
		{
			'%'
		});
		try
		{
			num = Convert.ToDouble(text.Trim()) / 100.0;
		}
		catch
		{
			return;
		}
		if (num < 1.0)
		{
			MessageBox.Show(MonitorControl.Translate("The Y zoom factor must be at least 100%."), MonitorControl.Translate("Zoom"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			comboBoxZoomY.Text = "100%";
			num = 1.0;
		}
		// Y is capped at 10.0: "1500%" parses as 15, so 10 is stored and the box turns red, but
		// its text is left as typed.
		if (num > 10.0)
		{
			comboBoxZoomY.BackColor = Color.Red;
			parZoomFactorY = 10.0;
		}
		else
		{
			comboBoxZoomY.BackColor = Color.White;
			parZoomFactorY = num;
		}
		// The scroll range is the zoomed plot height, so 2.5 × 200 px gives 500.
		parCurPlot.GetVerticalScroll().Maximum = (int)(parZoomFactorY * parCurPlot.GetPlotBox().Height);
		if (parZoomFactorY > 1.0)
		{
			int previousValue = parCurPlot.GetVerticalScroll().Value;
			try
			{
				// Centers the view: (500 − 200) / 2 = 150. If that value is out of range, the
				// assignment throws, and the catch restores the old value and logs the error.
				parCurPlot.GetVerticalScroll().Value = (parCurPlot.GetVerticalScroll().Maximum - parCurPlot.GetPlotBox().Height) / 2;
			}
			catch (Exception ex)
			{
				parCurPlot.GetVerticalScroll().Value = previousValue;
				Logger.Instance.Error("Zoom: " + ex.Message);
			}
		}
		else
		{
			parCurPlot.GetVerticalScroll().Value = 0;
		}
		parCurPlot.GetPlotBox().Invalidate();
	}

	/// <summary>
	/// Wired to comboBoxZoomY.VisibleChanged, not to the form's own event.
	/// </summary>
	private void DialogZoom_VisibleChanged(object sender, EventArgs e)
	{
		Text = MonitorControl.Translate("Zoom History");
		OK.Text = MonitorControl.Translate("Apply");
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		zoomLabelY = new global::System.Windows.Forms.Label();
		comboBoxZoomY = new global::System.Windows.Forms.ComboBox();
		zoomLabelX = new global::System.Windows.Forms.Label();
		comboBoxZoomX = new global::System.Windows.Forms.ComboBox();
		OK = new global::System.Windows.Forms.Button();
		SuspendLayout();
		zoomLabelY.AutoSize = true;
		zoomLabelY.Location = new global::System.Drawing.Point(19, 46);
		zoomLabelY.Margin = new global::System.Windows.Forms.Padding(4, 0, 4, 0);
		zoomLabelY.Name = "zoomLabelY";
		zoomLabelY.Size = new global::System.Drawing.Size(19, 17);
		zoomLabelY.TabIndex = 19;
		zoomLabelY.Text = "Y";
		comboBoxZoomY.FormattingEnabled = true;
		comboBoxZoomY.Location = new global::System.Drawing.Point(41, 42);
		comboBoxZoomY.Margin = new global::System.Windows.Forms.Padding(4);
		comboBoxZoomY.Name = "comboBoxZoomY";
		comboBoxZoomY.Size = new global::System.Drawing.Size(92, 24);
		comboBoxZoomY.TabIndex = 20;
		comboBoxZoomY.TextChanged += new global::System.EventHandler(comboBoxZoomY_TextChanged);
		comboBoxZoomY.VisibleChanged += new global::System.EventHandler(DialogZoom_VisibleChanged);
		zoomLabelX.AutoSize = true;
		zoomLabelX.Location = new global::System.Drawing.Point(19, 13);
		zoomLabelX.Margin = new global::System.Windows.Forms.Padding(4, 0, 4, 0);
		zoomLabelX.Name = "zoomLabelX";
		zoomLabelX.Size = new global::System.Drawing.Size(18, 17);
		zoomLabelX.TabIndex = 18;
		zoomLabelX.Text = "X";
		comboBoxZoomX.FormattingEnabled = true;
		comboBoxZoomX.Location = new global::System.Drawing.Point(41, 10);
		comboBoxZoomX.Margin = new global::System.Windows.Forms.Padding(4);
		comboBoxZoomX.Name = "comboBoxZoomX";
		comboBoxZoomX.Size = new global::System.Drawing.Size(92, 24);
		comboBoxZoomX.TabIndex = 17;
		comboBoxZoomX.TextChanged += new global::System.EventHandler(comboBoxZoomX_TextChanged);
		OK.Location = new global::System.Drawing.Point(41, 79);
		OK.Name = "OK";
		OK.Size = new global::System.Drawing.Size(92, 23);
		OK.TabIndex = 21;
		OK.Text = "OK";
		OK.UseVisualStyleBackColor = true;
		OK.Click += new global::System.EventHandler(OK_Click);
		base.AutoScaleDimensions = new global::System.Drawing.SizeF(8f, 16f);
		base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
		base.ClientSize = new global::System.Drawing.Size(159, 117);
		base.ControlBox = false;
		base.Controls.Add(OK);
		base.Controls.Add(zoomLabelY);
		base.Controls.Add(zoomLabelX);
		base.Controls.Add(comboBoxZoomX);
		base.Controls.Add(comboBoxZoomY);
		base.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.Fixed3D;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "DialogZoom";
		base.StartPosition = global::System.Windows.Forms.FormStartPosition.Manual;
		Text = "DialogZoom";
		base.TopMost = true;
		ResumeLayout(false);
		PerformLayout();
	}
}
}
