using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MonCtrlLib {
    public partial class MonitorControlPresenter
    {
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeToolTips()
    {
        // Nothing is registered until the view exists.
        if (YGYGTE29gB == null)
        {
            return;
        }
        // Delays are in milliseconds: a hint appears after one second, stays five seconds, and
        // takes half a second to reappear when moving between controls.
        kBQGRInkuY.ToolTip.AutoPopDelay = 5000;
        kBQGRInkuY.ToolTip.InitialDelay = 1000;
        kBQGRInkuY.ToolTip.ReshowDelay = 500;
        // ShowAlways keeps hints visible even when the owning form is not the active window.
        kBQGRInkuY.ToolTip.ShowAlways = true;
        // Clears earlier hints first so that calling this again replaces texts instead of stacking
        // stale ones.
        kBQGRInkuY.ToolTip.RemoveAll();
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control01, Localization.Translate("ToolTip_16910"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control02, Localization.Translate("ToolTip_16956"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control03, Localization.Translate("ToolTip_17008"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control04, Localization.Translate("ToolTip_17074"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control05, Localization.Translate("ToolTip_17124"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control06, Localization.Translate("ToolTip_1008"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control07, Localization.Translate("ToolTip_17178"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control08, Localization.Translate("ToolTip_17216"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control09, Localization.Translate("ToolTip_17252"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control10, Localization.Translate("ToolTip_17306"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control11, Localization.Translate("ToolTip_17378"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control12, Localization.Translate("ToolTip_17410"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control13, Localization.Translate("ToolTip_17470"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control14, Localization.Translate("ToolTip_17502"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control15, Localization.Translate("ToolTip_17574"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control16, Localization.Translate("ToolTip_17608"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control17, Localization.Translate("ToolTip_17644"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control18, Localization.Translate("ToolTip_17694"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control19, Localization.Translate("ToolTip_17736"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control20, Localization.Translate("ToolTip_17780"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control21, Localization.Translate("ToolTip_17834"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control22, Localization.Translate("ToolTip_17886"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control23, Localization.Translate("ToolTip_17924"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control24, Localization.Translate("ToolTip_17970"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control25, Localization.Translate("ToolTip_2658"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control26, Localization.Translate("ToolTip_18016"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control27, Localization.Translate("ToolTip_18016"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control28, Localization.Translate("ToolTip_17178"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control29, Localization.Translate("ToolTip_17216"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control30, Localization.Translate("ToolTip_17378"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control31, Localization.Translate("ToolTip_12"));
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control17, Localization.Translate("ToolTip_17644"));
        // Only the ToolTip keys go through translation; the literal pieces in between are appended
        // unchanged.
        kBQGRInkuY.ToolTip.SetToolTip(YGYGTE29gB.Control32, Localization.Translate("ToolTip_18054") + "Text_18122" + Localization.Translate("ToolTip_18130") + "Text_6");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MonitorControl_Paint(object sender, PaintEventArgs e)
    {
        if (YGYGTE29gB == null) return;
        // While TVNGQ70rM6 is set or the model is suspended, painting is skipped and the
        // background is left as it was.
        if (TVNGQ70rM6) return;
        if (kBQGRInkuY.IsSuspended) return;
        if (e == null) return;
        // The brush is created once on first paint and reused afterwards, so later changes to the
        // system control colour are not picked up by this path.
        if (kBQGRInkuY.BackgroundBrush == null)
        {
            kBQGRInkuY.BackgroundBrush = new SolidBrush(SystemColors.Control);
        }
        // Fills the whole client area from the origin, using the view's current size.
        e.Graphics.FillRectangle(kBQGRInkuY.BackgroundBrush, 0, 0, YGYGTE29gB.Width, YGYGTE29gB.Height);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void panelToolbox_Click(object sender, EventArgs e)
    {
        if (YGYGTE29gB == null) return;
        if (TVNGQ70rM6) return;
        // Focus moves only while the model is not suspended, so clicks during suspension leave
        // focus where it is.
        if (!kBQGRInkuY.IsSuspended)
        {
            YGYGTE29gB.PanelToolbox.Focus();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void panelMonitorControls_Click(object sender, EventArgs e)
    {
        if (YGYGTE29gB == null) return;
        if (TVNGQ70rM6) return;
        if (!kBQGRInkuY.IsSuspended)
        {
            YGYGTE29gB.PanelMonitorControls.Focus();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void panelActiveSignal_Click(object sender, EventArgs e)
    {
        if (YGYGTE29gB == null) return;
        if (TVNGQ70rM6) return;
        if (!kBQGRInkuY.IsSuspended)
        {
            YGYGTE29gB.PanelActiveSignal.Focus();
        }
    }

    /// <summary>
    /// Copies timing values into two parallel arrays indexed over regular signals followed by
    /// arithmetic signals. Both arrays must hold at least Signals.Count + ArithmeticSignals.Count
    /// entries, or the loop throws IndexOutOfRangeException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void FillSignalTimes()
    {
        int ii; 
        // The bound is re-read on every pass, so both lists must not change size while the copy
        // runs.
        for (ii = 0; ii < kBQGRInkuY.Signals.Count + kBQGRInkuY.ArithmeticSignals.Count; ii++) 
        {
            if (ii < kBQGRInkuY.Signals.Count)
            {
                kBQGRInkuY.CentisecondsTime[ii] = kBQGRInkuY.Signals[ii].CentisecondsTime;
                kBQGRInkuY.Milliseconds[ii] = kBQGRInkuY.Signals[ii].TransientTimeMilliseconds;
            }
            else
            {
                // Arithmetic signals take the slots after the regular ones, so the list index is
                // shifted back by Signals.Count. With 3 regular signals, slot 5 reads
                // ArithmeticSignals[2].
                kBQGRInkuY.CentisecondsTime[ii] = kBQGRInkuY.ArithmeticSignals[ii - kBQGRInkuY.Signals.Count].CentisecondsTime;
                kBQGRInkuY.Milliseconds[ii] = kBQGRInkuY.ArithmeticSignals[ii - kBQGRInkuY.Signals.Count].TransientTimeMilliseconds;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MonitorControl_MouseDown(object sender, MouseEventArgs e)
    {
        // Unlike the panel click handlers, this one does not check the view for null, so it
        // assumes the view is already set.
        if (TVNGQ70rM6) return;
        if (!kBQGRInkuY.IsSuspended)
        {
            YGYGTE29gB.PanelMonitor.Focus();
        }
    }

    /// <summary>
    /// Passes straight through to the model with no range check; any int, including zero or a
    /// negative value, is stored as given.
    /// </summary>
    public int XAxisLength 
    {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get 
    {
        return kBQGRInkuY.XAxisLength;
    } 
    [MethodImpl(MethodImplOptions.NoInlining)]
    set 
    {
        kBQGRInkuY.XAxisLength = value;
    } 
    }
    }
}
