/*
 * Binds localized tooltip texts to the view's toolbar buttons, combo boxes and legend, and handles
 * paint, click and mouse-down events by filling the background or moving keyboard focus. The
 * handlers share three pieces of state: the attached _view, the _model and the _disposed flag.
 * Most of them return early when the view is absent or the presenter is disposed. Focus changes
 * happen only while the model is not locked, and XAxisLength reads and writes straight through to
 * the model.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MonCtrlLib {
    public partial class MonitorControlPresenter
    {
    /// <summary>
    /// Does nothing when no view is attached, so it must run after the view is set for any tooltip
    /// to appear.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeToolTips()
    {
        if (_view == null)
        {
            return;
        }
        // A tip appears after the pointer rests 1000 ms, stays up to 5000 ms, and takes 500 ms to
        // appear when moving to another control. ShowAlways lets tips show even when the owning
        // form is not active.
        _model.ToolTip.AutoPopDelay = 5000;
        _model.ToolTip.InitialDelay = 1000;
        _model.ToolTip.ReshowDelay = 500;
        _model.ToolTip.ShowAlways = true;
        // Clearing every earlier control-to-text association first means a repeated call rebinds
        // all texts from scratch instead of stacking on old ones.
        _model.ToolTip.RemoveAll();
        _model.ToolTip.SetToolTip(_view.ToolboxButtonOpenFile, GetLangString("ToolTip_16910"));
        _model.ToolTip.SetToolTip(_view.ComboActiveSignal, GetLangString("ToolTip_16956"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonSaveFile, GetLangString("ToolTip_17008"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonChartConfiguration, GetLangString("ToolTip_17074"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonMonitorConfiguration, GetLangString("ToolTip_17124"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonArithmeticSignals, GetLangString("ToolTip_1008"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonPauseMonitor, GetLangString("ToolTip_17178"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonStopMonitor, GetLangString("ToolTip_17216"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonShowMeasuringPoints, GetLangString("ToolTip_17252"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonShowValues, GetLangString("ToolTip_17306"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonResetZoom, GetLangString("ToolTip_17378"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonSignalList, GetLangString("ToolTip_17410"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonAddSignal, GetLangString("ToolTip_17470"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonCopyToClipboard, GetLangString("ToolTip_17502"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonOpenLegend, GetLangString("ToolTip_17574"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonCloseLegend, GetLangString("ToolTip_17608"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonAutoScale, GetLangString("ToolTip_17644"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonSearchForwards, GetLangString("ToolTip_17694"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonSearchBackwards, GetLangString("ToolTip_17736"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonChangeDrive, GetLangString("ToolTip_17780"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonZoom, GetLangString("ToolTip_17834"));
        _model.ToolTip.SetToolTip(_view.ComboSignal, GetLangString("ToolTip_17886"));
        _model.ToolTip.SetToolTip(_view.ComboLineStyle, GetLangString("ToolTip_17924"));
        _model.ToolTip.SetToolTip(_view.ComboLineWidth, GetLangString("ToolTip_17970"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonExport, GetLangString("ToolTip_2658"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonStartMonitor, GetLangString("ToolTip_18016"));
        // The mini toolbox buttons reuse the keys of their full-size counterparts, so each pair
        // shows identical text.
        _model.ToolTip.SetToolTip(_view.MiniToolboxButtonStartMonitor, GetLangString("ToolTip_18016"));
        _model.ToolTip.SetToolTip(_view.MiniToolboxButtonPauseMonitor, GetLangString("ToolTip_17178"));
        _model.ToolTip.SetToolTip(_view.MiniToolboxButtonStopMonitor, GetLangString("ToolTip_17216"));
        _model.ToolTip.SetToolTip(_view.MiniToolboxButtonResetZoom, GetLangString("ToolTip_17378"));
        _model.ToolTip.SetToolTip(_view.ToolboxAlignSignals, GetLangString("ToolTip_12"));
        _model.ToolTip.SetToolTip(_view.ToolboxButtonAutoScale, GetLangString("ToolTip_17644"));
        // The legend tip is built by joining, in this order, a looked-up string, a literal, a
        // second looked-up string and another literal.
        _model.ToolTip.SetToolTip(_view.ListViewLegend, GetLangString("ToolTip_18054") + "Text_18122" + GetLangString("ToolTip_18130") + "Text_6");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MonitorControl_Paint(object sender, PaintEventArgs e)
    {
        if (_view == null) return;
        // While _disposed is set or the model is suspended, painting is skipped and the
        // background is left as it was.
        if (_disposed) return;
        if (_model.IsLocked) return;
        if (e == null) return;
        // The brush is created on first paint and kept on the model, so later paints reuse one
        // brush rather than allocating a new one each time.
        if (_model.MonitorBackBrush == null)
        {
            _model.MonitorBackBrush = new SolidBrush(SystemColors.Control);
        }
        // Fills the whole control from the origin to its current size; an 800 by 600 view gets an
        // 800 by 600 rectangle.
        e.Graphics.FillRectangle(_model.MonitorBackBrush, 0, 0, _view.Width, _view.Height);
    }

    /// <summary>
    /// Clicking the panel gives it keyboard focus unless the model is locked; after dispose nothing
    /// happens.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void panelToolbox_Click(object sender, EventArgs e)
    {
        if (_view == null) return;
        if (_disposed) return;
        if (!_model.IsLocked)
        {
            _view.PanelToolbox.Focus();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void panelMonitorControls_Click(object sender, EventArgs e)
    {
        if (_view == null) return;
        if (_disposed) return;
        if (!_model.IsLocked)
        {
            _view.PanelMonitorControls.Focus();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void panelActiveSignal_Click(object sender, EventArgs e)
    {
        if (_view == null) return;
        if (_disposed) return;
        if (!_model.IsLocked)
        {
            _view.PanelActiveSignal.Focus();
        }
    }


    /// <summary>
    /// Unlike the click handlers, this one does not check for a missing view before moving focus to
    /// the chart.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MonitorControl_MouseDown(object sender, MouseEventArgs e)
    {
        if (_disposed) return;
        if (!_model.IsLocked)
        {
            _view.ChartCtrl.Focus();
        }
    }

    /// <summary>
    /// The value is passed through with no range check or clamping, so any int, including zero or
    /// negatives, reaches the model unchanged.
    /// </summary>
    public int XAxisLength 
    {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get 
    {
        return _model.XAxisLength;
    } 
    [MethodImpl(MethodImplOptions.NoInlining)]
    set 
    {
        _model.XAxisLength = value;
    } 
    }
    }
}
