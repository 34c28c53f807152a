using System;
using System.Drawing;
using System.Windows.Forms;

namespace MonCtrlLib
{
    // Handlers the view forwards to that no piece holds, written from the view's calls.
    public partial class MonitorControlPresenter
    {
        public void BtnSave_Click(object sender, EventArgs e) => toolboxButtonSave_Click(sender, e);

        public void ToolboxButtonSaveAs_Click(object sender, EventArgs e) => toolboxButtonSave_Click(sender, e);

        public void OnSearchForwards(object sender, EventArgs e) => toolboxButtonSearchForwards_Click(sender, e);

        public void OnSearchBackwards(object sender, EventArgs e) => toolboxButtonSearchBackwards_Click(sender, e);

        public void OnStartAcquisitionSelected(object sender, MouseEventArgs e) => toolboxButtonStartMonitor_Click(sender, e);

        public void MonitorControl_Resize(object sender, EventArgs e) => HostSizeChanged();

        /// <summary>
        /// Removes the signals whose drive is gone (the way 035's MonitorControl.DrivesReconnected does), stopping a
        /// running monitor first, then rebuilds the legend and toolbar and saves the configuration.
        /// </summary>
        public void DrivesReconnected()
        {
            bool changed = false;
            for (int i = _model.Signals.Count - 1; i >= 0; i--)
            {
                if (OPCServer?.GetDrive(_model.Signals[i].Channel, _model.Signals[i].Node) != null)
                    continue;
                if (_model.MonitorState == MonitorState.running || _model.MonitorState == MonitorState.paused)
                    StopMonitorExternal();
                if (_model.MonitorState == MonitorState.stopped)
                    _model.MonitorState = MonitorState.idle;
                _model.MonitorMode = MonitorMode.OnLineData;
                _model.Signals.RemoveAt(i);
                changed = true;
            }
            if (!changed)
                return;
            InitLegend(false);
            UpdateToolboxButtons();
            SaveDefaultConfiguration(false);
        }

        /// <summary>The active signal is chosen from the list only; typed characters are dropped.</summary>
        public void ComboActiveSignal_KeyPress(object sender, KeyPressEventArgs e) => e.Handled = true;

        /// <summary>The view's callback (its scroll sync) runs once the key has been handled.</summary>
        public void Control_KeyDown(object sender, KeyEventArgs e, Action afterKeyDown)
        {
            if (_view == null || _disposed || _model.IsLocked)
                return;
            afterKeyDown?.Invoke();
        }

        public void Control_KeyDown2(object sender, KeyEventArgs e, Action afterKeyDown) => Control_KeyDown(sender, e, afterKeyDown);

        public void splitCtrl_MouseLeave(object sender, EventArgs e)
        {
            if (_view == null || _disposed)
                return;
            _model.IsSplitterHovered = false;
            _view.SplitCtrl.Cursor = Cursors.Default;
            _view.SplitCtrl.Invalidate();
        }

        /// <summary>The legend was resized while dragging; the chart is laid out anew.</summary>
        public void splitCtrl_MouseUp(object sender, MouseEventArgs e)
        {
            if (_view == null || _disposed || _model.IsLocked)
                return;
            RefreshView();
        }

        /// <summary>Ends the left (zoom) or right (pan) drag chartCtrl_MouseDown started.</summary>
        public void chartCtrl_MouseUp(object sender, MouseEventArgs e)
        {
            if (_view == null || _disposed || _model.IsLocked || e == null)
                return;
            if (e.Button == MouseButtons.Left)
                _model.LeftDragLocation = _model.NoLocation;
            if (e.Button == MouseButtons.Right)
            {
                _model.RightDownLocation = _model.NoLocation;
                _model.LastMouseLocation = _model.RightDownLocation;
                _view.ChartCtrl.Cursor = Cursors.Default;
            }
            RefreshView();
        }

        /// <summary>Draws text turned by 90 degrees (the time scale's labels)</summary>
        private static void DrawVertText(Graphics g, string text, Font font, Brush brush, float x, float y)
        {
            using (StringFormat format = new StringFormat(StringFormatFlags.DirectionVertical))
                g.DrawString(text, font, brush, x, y, format);
        }

        /// <summary>Guard the edit boxes' handlers read (input being corrected); no piece sets it.</summary>
        private bool _hasCorrectedInput;

        /// <summary>The value of a signal (arithmetic ones after the others) at a height of the chart, as chartCtrl_Paint draws it: its maximum at the top, its minimum at the bottom.</summary>
        private double GetValueAtPosition(int signal, double y)
        {
            // The displayed range (ActualMin/ActualMax, by the combined index), which the limit
            // boxes, the zoom and the auto-scale set.
            double min = _model.ActualMin[signal], max = _model.ActualMax[signal];
            return max - y * (max - min) / (_view.ChartCtrl.Height - 1);
        }

        /// <summary>
        /// Draws the chart: background, grid, and each signal's display buffer (oldest sample at the
        /// fill index) scaled over its displayed range; no-data slots break the line.
        /// </summary>
        public void chartCtrl_Paint(object sender, PaintEventArgs e)
        {
            if (_view == null || _disposed || e == null)
                return;
            IMonCtrlStyle style = MonCtrlStyle;
            int w = _view.ChartCtrl.Width, h = _view.ChartCtrl.Height;
            e.Graphics.Clear(style.ChartBackGroundColor);
            for (int i = 1; i <= style.HorizontalGridLines; i++)
                e.Graphics.DrawLine(style.HorizontalGridPen.Pen, 0, i * h / (style.HorizontalGridLines + 1), w, i * h / (style.HorizontalGridLines + 1));
            for (int i = 1; i <= style.VerticalGridLines; i++)
                e.Graphics.DrawLine(style.VerticalGridPen.Pen, i * w / (style.VerticalGridLines + 1), 0, i * w / (style.VerticalGridLines + 1), h);
            double[,] buffer = _model.DisplayBuffer;
            if (buffer == null)
                return;
            int count = Math.Min(_model.DisplayBufferLen, buffer.GetLength(1));
            for (int s = 0; s < _model.Signals.Count && s < buffer.GetLength(0) && count > 1; s++)
            {
                ISignal signal = _model.Signals[s];
                double range = _model.ActualMax[s] - _model.ActualMin[s];
                PointF? last = null;
                for (int j = 0; j < count && range > 0; j++)
                {
                    double v = buffer[s, (_model.DisplayBufferFillIndex + j) % count];
                    if (v == MonitorControlModel.NO_DATA || v == MonitorControlModel.DATA_MISSING)
                    {
                        last = null;
                        continue;
                    }
                    PointF p = new PointF((float)(j * (w - 1.0) / (count - 1)), (float)((_model.ActualMax[s] - v) * (h - 1) / range));
                    if (last != null)
                        e.Graphics.DrawLine(signal.SignalPen.Pen, last.Value, p);
                    last = p;
                }
            }
        }
    }
}
