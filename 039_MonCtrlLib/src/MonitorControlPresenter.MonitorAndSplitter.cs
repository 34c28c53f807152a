/*
 * Applies a saved monitor configuration to the presenter's model and view, and runs the splitter
 * that sits below the signal legend. Monitor clears the signals, copies style, settings, show and
 * scale boxes and arithmetic signals, then adds each non-null configured signal. While doing so it
 * switches to live monitoring, asking the user first when in file mode, and fills the signal
 * combo, offsets and factors. The splitter handlers resize the legend on a left-button drag, paint
 * the splitter band and grip, and set a hover flag that the paint handler reads.
 */
namespace MonCtrlLib;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Core.Lib.UserControls.MessageWindowServices;

public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
{
    /// <summary>
    /// Returns 0 on success and -1 when there is no view, the external pause is cancelled, the user
    /// declines online monitoring, or the excess-signal check fails; signals added before such a
    /// return stay in the model.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private int Monitor(IMonitorConfiguration c)
    {
        int rc = -1;

        if (_view == null)
        {
            return rc;
        }

        _model.Signals.Clear();
        _model.ArithmeticSignals.Clear();
        _model.MonCtrlStyle.Restore(c.MonCtrlStyle);
        _model.MonitorSettings.PathOfTemporaryFiles = c.MonitorSettings.PathOfTemporaryFiles;
        _model.MonitorSettings.SampleInterval = c.MonitorSettings.SampleInterval;
        _model.StartTime = c.StartTime;

        // taking over the signals' show boxes; entries past the control's slots are skipped
        for (int i = 0; i < c.MaxNumberOfSignals && i < _model.MaxNumberOfSignals; i++)
        {
            // The configuration's scale boxes go into _model.CheckBoxes at the same index as the
            // show boxes.
            _model.CheckBoxShowSignal[i].Checked = c.CheckBoxShowSignal[i].Checked;
            _model.CheckBoxes[i].Checked = c.CheckBoxScaleValue[i].Checked;
        }

        // Replaces the arithmetic signals cleared above with those of the configuration.
        _model.ArithmeticSignals = c.ArithmeticSignals;

        // With no signals in the configuration, only the style, settings, show boxes and arithmetic
        // signals are applied and the result is 0 without asking the user anything.
        if (c.Signals.Count == 0)
        {
            return 0;
        }

        // taking over the signal
        var enumerator = c.Signals.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var signal = enumerator.Current;

            if (signal == null)
            {
                continue;
            }

            // The pause check runs before each signal, so Cancel can stop the loop partway.
            if (ProcessExternalPause(true) == System.Windows.MessageBoxResult.Cancel)
            {
                return rc;
            }

            if (_model.MonitorMode == MonitorMode.FileData)
            {
                // File data is cleared before the user is asked, so it is gone even when the
                // answer is No.
                _model.Signals.Clear();
                _model.ArithmeticSignals.Clear();
            }

            if (_model.MonitorMode == MonitorMode.FileData)
            {
                this._messageWindowService.ShowDialog(
                    DialogType.YesNo,
                    new DialogConfiguration(
                        string.Concat(
                            GetLangString("Message_NonExistentSignalSelected"),
                            "\r\n",
                            GetLangString("Question_SwitchToOnlineMonitoring")),
                        GetLangString("Title_NonExistentSignalSelected"),
                        MessageWindowServiceIds.GeneralMessageWindowSid,
                        System.Windows.MessageBoxButton.YesNo,
                        null,
                        null,
                        ContentDisplayMethod.Text,
                        null,
                        null,
                        null));

                // On No the model stays in file mode with its signals cleared.
                if (this._messageWindowService.Result == System.Windows.MessageBoxResult.No)
                {
                    return rc;
                }

                _model.MonitorMode = MonitorMode.OnLineData;
                StopMonitoring();
            }

            _model.MonitorSettings.StopCondition = StartStopCondition.byHand;
            _model.MonitorState = MonitorState.idle;

            // After the dialog branch the mode is already live, so this switch only raises
            // the monitor-updated event (StopMonitoring) when it really changes the mode.
            MonitorMode previousMode = _model.MonitorMode;
            _model.MonitorMode = MonitorMode.OnLineData;
            if (previousMode != _model.MonitorMode)
            {
                StopMonitoring();
            }

            // A true result stops adding; signals already added remain.
            if (CheckAndDisplayExcessSignalsAddition())
            {
                return rc;
            }

            _model.Signals.Add(signal);

            // Offsets and Factors use the new signal's position, e.g. the third signal added gives
            // Count 3 and index 2.
            _model.Offsets[_model.Signals.Count - 1] = signal.Offset;
            _model.Factors[_model.Signals.Count - 1] = signal.Scale;

            // The key is a positional label such as "Signal 2", and the value is the signal's
            // name.
            _view.ComboSignal.Items.Add(new KeyValuePair<string, string>(string.Format("Signal {0}", _model.Signals.Count - 1), signal.Name));

            // Only the first signal added selects itself, so the signal combo and SelectedSignal
            // both point to index 0.
            if (_model.Signals.Count == 1)
            {
                _view.ComboSignal.SelectedIndex = 0;
                _model.SelectedSignal = 0;
            }

            // After each added signal monitoring starts and stops by hand, as AddParameter sets it.
            _model.MonitorSettings.StopCondition = StartStopCondition.byHand;
            _model.MonitorSettings.StartCondition = StartStopCondition.byHand;
            _model.MonitorState = MonitorState.idle;
        }

        rc = 0;

        return rc;
    }

    /// <summary>
    /// Treats the mouse Y as a drag distance, changes the legend height by it and moves the
    /// splitter to the legend's bottom.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void splitCtrl_MouseMove(object sender, MouseEventArgs e)
    {
        if (_view == null)
        {
            return;
        }

        if (_disposed)
        {
            return;
        }

        if (_model.IsLocked)
        {
            return;
        }

        if (e == null)
        {
            return;
        }

        Point cursor = new Point(e.X, e.Y);

        // Without the left button the handler only sets the split cursor.
        if (e.Button != MouseButtons.Left)
        {
            _view.SplitCtrl.Cursor = Cursors.HSplit;
            return;
        }

        var legend = _view.ListViewLegend;

        // Growth is blocked once the legend fits all rows plus one. For example, 3 rows of 17 px
        // give a limit of 5 + 4*17 = 73, so a client height of 80 stops it.
        if (cursor.Y > 0)
        {
            if (legend.Items.Count > 0)
            {
                Size size = legend.ClientSize;

                if (size.Height > 5 + (legend.Items.Count + 1) * legend.Items[0].Bounds.Height)
                {
                    cursor.Y = 0;
                }
            }
            else if (legend.Height > 30)
            {
                cursor.Y = 0;
            }
        }
        else if (legend.Height < 19)
        {
            cursor.Y = 0;
            OpenLegend(false);
        }

        int i = legend.Height + cursor.Y;

        // Height is capped at 192, e.g. 150 + 60 = 210 becomes 192.
        if (i > 192)
        {
            i = 192;
        }

        legend.Height = i;

        // Skips moving and repainting when the splitter already sits at the legend's bottom.
        if (_view.SplitCtrl.Top == legend.Bottom)
        {
            return;
        }

        _view.SplitCtrl.Top = legend.Bottom;
        legend.Invalidate();
        _view.SplitCtrl.Invalidate();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void splitCtrl_Paint(object sender, PaintEventArgs e)
    {
        Pen p;
        Pen frame;
        if (_view == null)
        {
            return;
        }

        if (_disposed)
        {
            return;
        }

        if (_model.IsLocked)
        {
            return;
        }

        if (e == null)
        {
            return;
        }

        var split = _view.SplitCtrl;
        // The splitter is enabled only while signals exist, and this is set on each paint.
        split.Enabled = _model.Signals.Count != 0;

        // Hovering draws a light gray band instead of white, and the grip frame is dark gray
        // either way.
        if (_model.IsSplitterHovered)
        {
            frame = new Pen(Color.DarkGray);
            p = new Pen(Color.LightGray);
        }
        else
        {
            frame = new Pen(Color.DarkGray);
            p = new Pen(Color.White);
        }

        // drawing lines
        for (int i = 0; i < 4; i++)
        {
            // Four one-pixel lines form a band around the middle, e.g. height 8 draws rows 3 to 6.
            e.Graphics.DrawLine(p, 0, split.Height / 2 - 1 + i, split.Width, split.Height / 2 - 1 + i);
        }

        // drawing the grip in the middle
        e.Graphics.DrawRectangle(frame, split.Width / 2, 0, split.Height - 1, split.Height - 1);
        // With the square above, this gives three grip squares of side Height-1 at Width/2 -
        // Height, Width/2 and Width/2 + Height, e.g. x = 92, 100 and 108 for width 200 and height
        // 8.
        e.Graphics.DrawRectangle(frame, split.Width / 2 - split.Height, 0, split.Height - 1, split.Height - 1);
        e.Graphics.DrawRectangle(frame, split.Width / 2 + split.Height, 0, split.Height - 1, split.Height - 1);

        // Both pens are created on each paint and released here once drawing ends.
        if (frame != null)
        {
            frame.Dispose();
        }

        if (p != null)
        {
            p.Dispose();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void splitCtrl_MouseEnter(object sender, EventArgs e)
    {
        if (_view == null)
        {
            return;
        }

        if (_disposed)
        {
            return;
        }

        if (_model.IsLocked)
        {
            return;
        }

        // splitCtrl_Paint reads this flag to pick the lighter band colour, and Invalidate triggers
        // that repaint.
        _model.IsSplitterHovered = true;

        _view.SplitCtrl.Invalidate();
    }
}
