namespace MonCtrlLib;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Core.Lib.UserControls.MessageWindowServices;

public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
{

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

        // Hover without the left button only shows the split cursor; resizing happens only while
        // dragging.
        if (e.Button != MouseButtons.Left)
        {
            _view.SplitCtrl.Cursor = Cursors.HSplit;
            return;
        }

        var legend = _view.ListViewLegend;

        if (cursor.Y > 0)
        {
            if (legend.Items.Count > 0)
            {
                Size size = legend.ClientSize;

                // While the legend already has room for all items plus one row and 5 px, dragging
                // down is ignored; with 4 items of 17 px the limit is 90 px.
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

        // The legend height is capped at 192 px; at 180 px a 20 px drag gives 192, not 200.
        if (i > 192)
        {
            i = 192;
        }

        legend.Height = i;

        // The splitter is moved and repainted only when its top no longer matches the legend
        // bottom.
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
        // The splitter cannot be used while there are no signals.
        split.Enabled = _model.Signals.Count != 0;

        if (_model.Monochrome)
        {
            frame = new Pen(Color.DarkGray);
            p = new Pen(Color.LightGray);
        }
        else
        {
            frame = new Pen(Color.DarkGray);
            p = new Pen(MonCtrlLib.UserSettings.ScreenSplitLineColor);
        }

        // drawing lines
        for (int i = 0; i < 4; i++)
        {
            e.Graphics.DrawLine(p, 0, split.Height / 2 - 1 + i, split.Width, split.Height / 2 - 1 + i);
        }

        // drawing the grip in the middle
        e.Graphics.DrawRectangle(frame, split.Width / 2, 0, split.Height - 1, split.Height - 1);
        // Three square grip boxes, each as wide as the splitter is high, sit side by side around
        // the horizontal centre.
        e.Graphics.DrawRectangle(frame, split.Width / 2 - split.Height, 0, split.Height - 1, split.Height - 1);
        e.Graphics.DrawRectangle(frame, split.Width / 2 + split.Height, 0, split.Height - 1, split.Height - 1);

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

        _model.IsSplitterHovered = true;

        _view.SplitCtrl.Invalidate();
    }
}
