/*
 * A small always-on-top zoom window whose two combo boxes set horizontal and vertical zoom
 * percentages for an attached monitor control. Text ending in "%" is parsed into a factor: X
 * changes refetch the display buffer, and Y changes resize and center the vertical scroll range.
 * ResetZoom restores 100% and copies each signal's configured min and max back into the control's
 * current ranges. Both handlers do nothing until MonitorCtrl is assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib;

internal class DialogZoom : Form, IDialogZoom {
    private readonly IMessageWindowService messageWindowService;

    /// <summary>
    /// Zoom factors where 1.0 means 100%; they stay at least 1.0 when set through the combo
    /// handlers.
    /// </summary>
    private double zoomFactorX;

    private double zoomFactorY;

    private IMonitorControl monitorCtrl;

    private IContainer components;

    private Label lblY;

    private ComboBox cboYZoom;

    private Label lblX;

    private ComboBox cboXZoom;

    private Button btnResetZoom;

    internal DialogZoom(IMessageWindowService messageWindowService) {
        zoomFactorX = 1d;
        zoomFactorY = 1d;

        this.messageWindowService = messageWindowService;
        InitializeComponent();

        // Setting SelectedIndex below raises TextChanged, but MonitorCtrl is still null there, so
        // no chart work happens during construction.
        cboXZoom.Items.AddRange(["100%", "200%", "300%", "400%", "500%", "600%", "700%", "800%", "900%", "1000%"]);
        cboYZoom.Items.AddRange(["100%", "200%", "300%", "400%", "500%", "600%", "700%", "800%", "900%", "1000%"]);
        cboXZoom.SelectedIndex = 0;
        cboYZoom.SelectedIndex = 0;
    }

    public ComboBox ComboZoomY {
        get => cboYZoom;
    }

    public IMonitorControl MonitorCtrl {
        get => monitorCtrl;
        set => monitorCtrl = value;
    }

    public double ZoomFactorX {
        get => zoomFactorX;
        set {
            zoomFactorX = value;
            // The text is written without a "%" suffix, for example 2.5 becomes "250", so the
            // TextChanged handler returns early and the chart is not redrawn by this setter.
            cboXZoom.Text = Convert.ToString((int)(zoomFactorX * 100.0 / 1.0));
            if (zoomFactorX >= 1000) {
                cboXZoom.BackColor = Color.Red;
            } else {
                cboXZoom.BackColor = Color.White;
            }
        }
    }

    public double ZoomFactorY {
        get => zoomFactorY;
        set {
            zoomFactorY = value;
            cboYZoom.Text = Convert.ToString((int)(zoomFactorY * 100.0 / 1.0));
            if (zoomFactorY >= 1000) {
                cboYZoom.BackColor = Color.Red;
            } else {
                cboYZoom.BackColor = Color.White;
            }
        }
    }

    public void ResetZoom() {
        if (MonitorCtrl == null) {
            return;
        }

        if (zoomFactorX == 1d && zoomFactorY == 1d) {
            return;
        }

        // These assignments raise both TextChanged handlers with 100%, so the chart is refetched
        // and the vertical scroll bar is reset before the factors below are set again.
        cboXZoom.Text = "100%";
        cboYZoom.Text = "100%";
        // Pulls the horizontal position back inside the range: Value at or past Maximum becomes
        // Maximum - 1, or 0 when Maximum is not positive.
        if (MonitorCtrl.HScrollBar.Value >= MonitorCtrl.HScrollBar.Maximum) {
            if (MonitorCtrl.HScrollBar.Maximum <= 0) {
                MonitorCtrl.HScrollBar.Value = 0;
            } else {
                MonitorCtrl.HScrollBar.Value = MonitorCtrl.HScrollBar.Maximum - 1;
            }
        }

        zoomFactorX = 1d;
        zoomFactorY = 1d;
        for (int i = 0; i < MonitorCtrl.Signals.Count; i++) {
            MonitorCtrl.ActualMax[i] = MonitorCtrl.Signals[i].MaxValue;
            MonitorCtrl.ActualMin[i] = MonitorCtrl.Signals[i].MinValue;
        }

        // ActualMax and ActualMin hold plain signals first, then arithmetic signals. With 3
        // signals and 2 arithmetic signals, indices 3 and 4 read arithmetic entries 0 and 1.
        for (int i = MonitorCtrl.Signals.Count; i < MonitorCtrl.Signals.Count + MonitorCtrl.ArithmeticSignals.Count; i++) {
            MonitorCtrl.ActualMax[i] = MonitorCtrl.ArithmeticSignals[i - MonitorCtrl.Signals.Count].MaxValue;
            MonitorCtrl.ActualMin[i] = MonitorCtrl.ArithmeticSignals[i - MonitorCtrl.Signals.Count].MinValue;
        }

        MonitorCtrl.ShowMeasuringPoints = false;
        MonitorCtrl.ShowMeasuringPointValues = false;
        Invalidate();
    }

    private void btnResetZoom_Click(object sender, System.EventArgs e) {
        Hide();
    }

    private void cboXZoom_TextChanged(object sender, System.EventArgs e) {
        if (MonitorCtrl == null || !cboXZoom.Text.EndsWith("%")) {
            return;
        }

        // "250%" becomes 2.5. Text that fails to parse is ignored and leaves the current factor
        // unchanged.
        string zoomText = cboXZoom.Text.TrimEnd('%');
        double zoomFactor;
        try {
            zoomFactor = zoomText.ConvertToDouble() / 100.0;
        } catch {
            return;
        }

        if (zoomFactor < 1.0) {
            messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(MonitorControl.GetLangString("E7TsAUk9WOta7NWILva"), MonitorControl.GetLangString("92vbPlkjy8ePQNCO77V"), new Guid("00000000-0000-0000-0000-000000000000"), System.Windows.MessageBoxButton.OK));
            // Rewriting the text re-enters this handler with 100%, which applies factor 1 before
            // this call continues.
            cboXZoom.Text = "100%";
            zoomFactor = 1d;
        }

        zoomFactorX = zoomFactor;
        if (zoomFactorX >= 1000.0) {
            cboXZoom.BackColor = Color.Red;
        } else {
            cboXZoom.BackColor = Color.White;
        }

        // When the whole measurement fits on the X axis, the view is scrolled back to the start.
        if (MonitorCtrl.GetMeasurementTimeInSeconds() <= MonitorCtrl.XAxisLength) {
            MonitorCtrl.HScrollBar.Value = 0;
        }

        MonitorCtrl.FetchDataIntoDisplayBuffer(-1);
        MonitorCtrl.ChartCtrl.Invalidate();
    }

    private void cboYZoom_TextChanged(object sender, System.EventArgs e) {
        if (MonitorCtrl == null || !cboYZoom.Text.EndsWith("%")) {
            return;
        }

        string zoomText = cboYZoom.Text.TrimEnd('%');
        double zoomFactor;
        try {
            zoomFactor = zoomText.ConvertToDouble() / 100.0;
        } catch {
            return;
        }

        if (zoomFactor < 1.0) {
            messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(MonitorControl.GetLangString("92vbPlkjy8ePQNCPLGb"), MonitorControl.GetLangString("92vbPlkjy8ePQNCO77V"), new Guid("00000000-0000-0000-0000-000000000001"), System.Windows.MessageBoxButton.OK));
            cboYZoom.Text = "100%";
            zoomFactor = 1d;
        }

        // Factors above 10 are clamped, so "1500%" stores 10 and turns the box red.
        if (zoomFactor > 10.0) {
            cboYZoom.BackColor = Color.Red;
            zoomFactorY = 10d;
        } else {
            cboYZoom.BackColor = Color.White;
            zoomFactorY = zoomFactor;
        }

        // The scroll range grows with the zoom. At 300% with a chart height of 200, Maximum is 600
        // and Value is centered at (600 - 200) / 2 = 200. If setting Value throws, the previous
        // position is restored and the error is logged.
        MonitorCtrl.VScrollBar.Maximum = (int)(zoomFactorY * MonitorCtrl.ChartCtrl.Height);
        if (zoomFactorY > 1.0) {
            int value = MonitorCtrl.VScrollBar.Value;
            try {
                MonitorCtrl.VScrollBar.Value = (MonitorCtrl.VScrollBar.Maximum - MonitorCtrl.ChartCtrl.Height) / 2;
            } catch (Exception x) {
                MonitorCtrl.VScrollBar.Value = value;
                Logger.Instance.Error("错误:" + x.Message);
            }
        } else {
            MonitorCtrl.VScrollBar.Value = 0;
        }

        MonitorCtrl.ChartCtrl.Invalidate();
    }

    /// <summary>
    /// Reloads the localized window title and button caption each time the Y box's visibility
    /// changes.
    /// </summary>
    private void cboYZoom_VisibleChanged(object sender, System.EventArgs e) {
        Text = MonitorControl.GetLangString("92vbPlkjy8ePQ38qkLu");
        btnResetZoom.Text = MonitorControl.GetLangString("92vbPlkjy8ePQRNL3LD");
    }

    protected override void Dispose(bool disposing) {
        if (components != null && disposing) {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Wires the three event handlers. It also creates a fixed, top-most window with no control box
    /// and manual start position, so callers place it through IDialogZoom.Location.
    /// </summary>
    private void InitializeComponent() {
        lblY = new Label();
        cboYZoom = new ComboBox();
        lblX = new Label();
        cboXZoom = new ComboBox();
        btnResetZoom = new Button();
        SuspendLayout();
        lblY.AutoSize = true;
        lblY.Location = new Point(19, 46);
        lblY.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblY.Name = "lblY";
        lblY.Size = new Size(19, 17);
        lblY.TabIndex = 19;
        lblY.Text = "Y:";
        cboYZoom.FormattingEnabled = true;
        cboYZoom.Location = new Point(41, 42);
        cboYZoom.Margin = new System.Windows.Forms.Padding(4);
        cboYZoom.Name = "cboYZoom";
        cboYZoom.Size = new Size(92, 24);
        cboYZoom.TabIndex = 20;
        cboYZoom.TextChanged += cboYZoom_TextChanged;
        cboYZoom.VisibleChanged += cboYZoom_VisibleChanged;
        lblX.AutoSize = true;
        lblX.Location = new Point(19, 13);
        lblX.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblX.Name = "lblX";
        lblX.Size = new Size(18, 17);
        lblX.TabIndex = 18;
        lblX.Text = "X:";
        cboXZoom.FormattingEnabled = true;
        cboXZoom.Location = new Point(41, 10);
        cboXZoom.Margin = new System.Windows.Forms.Padding(4);
        cboXZoom.Name = "cboXZoom";
        cboXZoom.Size = new Size(92, 24);
        cboXZoom.TabIndex = 17;
        cboXZoom.TextChanged += cboXZoom_TextChanged;
        btnResetZoom.Location = new Point(41, 79);
        btnResetZoom.Name = "btnResetZoom";
        btnResetZoom.Size = new Size(92, 23);
        btnResetZoom.TabIndex = 21;
        btnResetZoom.Text = "Reset";
        btnResetZoom.UseVisualStyleBackColor = true;
        btnResetZoom.Click += btnResetZoom_Click;
        base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.ClientSize = new Size(159, 117);
        base.ControlBox = false;
        base.Controls.Add(btnResetZoom);
        base.Controls.Add(lblY);
        base.Controls.Add(lblX);
        base.Controls.Add(cboXZoom);
        base.Controls.Add(cboYZoom);
        base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.Name = "DialogZoom";
        base.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        Text = "Zoom";
        base.TopMost = true;
        ResumeLayout(false);
        PerformLayout();
    }

    Point IDialogZoom.Location {
        get => base.Location;
        set {
            base.Location = value;
        }
    }

    DialogResult IDialogZoom.ShowDialog() {
        return ShowDialog();
    }

    void IDialogZoom.Show() {
        Show();
    }

    void IDialogZoom.Hide() {
        Hide();
    }
}
