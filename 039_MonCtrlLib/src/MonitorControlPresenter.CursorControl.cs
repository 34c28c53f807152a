/*
 * Draws and drives the strip that holds two draggable cursor handles for the chart, and keeps them
 * in step with the model. Mouse move hit-tests the pointer against both cursors to set
 * _model.CursorSelected (0 none, 1 first, 2 second). Mouse move then drags the selected cursor
 * while the left button is held. Mouse down captures the mouse, and mouse up or leave clears the
 * selection. Paint reads that selection to colour the active handle. Every handler returns early
 * once the view is gone, the presenter is disposed or the model is locked, so no input or drawing
 * reaches a locked chart.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using MonCtrlLib;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void cursorCtrl_Paint(object sender, PaintEventArgs e)
        {
            Pen rulerPen;
            Point[] cursorPoly;
            Pen darkRulerPen;
            Brush firstCursorBrush;
            Brush secondCursorBrush;
            if (_view == null || _disposed || _model.IsLocked) return;
            if (e == null || _model.HideCursors) return;

            // The strip is placed and sized on each paint, so moving or scrolling the chart is
            // picked up the next time it is repainted.
            _view.CursorCtrl.Left = _view.ChartCtrl.Width + _model.Position + _model.ScrollOffset;
            _view.CursorCtrl.Width = _view.ChartCtrl.Right - _model.Position;
            // The height fits both cursor labels plus 3 px of margin.
            int height = 3 + _view.LabelLeftCursor.Height + _view.LabelLeftCursor2.Height;
            // Height is set only when it changes, since setting it raises another paint and
            // the layout refresh need not rerun each time.
            if (_view.CursorCtrl.Height != height)
            {
                _view.CursorCtrl.Height = height;
                LayoutControls();
            }
            _view.CursorCtrl.BackColor = MonCtrlStyle.CursorControlBackgroundColor;

            // Each pen and brush is disposed right after its last use, so no GDI object outlives
            // one paint.
            rulerPen = new Pen(MonCtrlStyle.CursorControlRectColor);
            e.Graphics.DrawRectangle(rulerPen, 0, 0, _view.CursorCtrl.Width, _view.CursorCtrl.Height);
            rulerPen.Dispose();

            cursorPoly = new Point[3];
            darkRulerPen = new Pen(Color.Black);

            // Each handle is a triangle whose tip touches the bottom edge at the cursor's x,
            // shifted by the model position, with a 10 px wide base 12 px higher. For example,
            // position 20, cursor 100 and height 40 give (120,40), (115,28) and (125,28).
            cursorPoly[0] = new Point(_model.Position + GetFirstCursor(), _view.CursorCtrl.Height);
            cursorPoly[1] = new Point(_model.Position + GetFirstCursor() - 5, _view.CursorCtrl.Height - 12);
            cursorPoly[2] = new Point(_model.Position + GetFirstCursor() + 5, _view.CursorCtrl.Height - 12);
            e.Graphics.DrawPolygon(darkRulerPen, cursorPoly);
            if (_model.CursorSelected == 1)
                firstCursorBrush = new SolidBrush(MonCtrlStyle.CursorActiveHandleColor);
            else
                firstCursorBrush = new SolidBrush(MonCtrlStyle.CursorHandleColor);
            e.Graphics.FillPolygon(firstCursorBrush, cursorPoly);
            firstCursorBrush.Dispose();

            cursorPoly[0] = new Point(_model.Position + GetSecondCursor(), _view.CursorCtrl.Height);
            cursorPoly[1] = new Point(_model.Position + GetSecondCursor() - 5, _view.CursorCtrl.Height - 12);
            cursorPoly[2] = new Point(_model.Position + GetSecondCursor() + 5, _view.CursorCtrl.Height - 12);
            e.Graphics.DrawPolygon(darkRulerPen, cursorPoly);
            darkRulerPen.Dispose();
            if (_model.CursorSelected == 2)
                secondCursorBrush = new SolidBrush(MonCtrlStyle.CursorActiveHandleColor);
            else
                secondCursorBrush = new SolidBrush(MonCtrlStyle.CursorHandleColor);
            e.Graphics.FillPolygon(secondCursorBrush, cursorPoly);
            secondCursorBrush.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void cursorCtrl_MouseDown(object sender, MouseEventArgs e)
        {
            if (_view == null) return;
            if (!_disposed && !_model.IsLocked)
            {
                // The mouse is captured only when a move has already selected a handle, so a drag
                // keeps its events even after the pointer leaves the strip.
                if (_model.CursorSelected > 0)
                {
                    _view.CursorCtrl.Capture = true;
                }
                _view.CursorCtrl.Invalidate();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void cursorCtrl_MouseLeave(object sender, EventArgs e)
        {
            if (_view == null) return;
            if (!_disposed && !_model.IsLocked)
            {
                _model.CursorSelected = 0;
                _view.CursorCtrl.Invalidate();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void cursorCtrl_MouseMove(object sender, MouseEventArgs e)
        {
            Point pt;
            if (_view == null || _disposed || _model.IsLocked) return;
            if (e == null) return;

            // The pointer is mapped into chart coordinates, so cursor values compare directly with
            // pt.X and the chart width.
            pt = _view.ChartCtrl.PointToClient(Cursor.Position);
            if (e.Button != MouseButtons.Left)
            {
                // Hovering within 5 px of a cursor selects it. The second cursor is tested first,
                // so when both cursors lie within 5 px of the pointer, the second one is picked.
                if (Math.Abs(pt.X - GetSecondCursor()) < 6)
                {
                    _model.CursorSelected = 2;
                    _view.CursorCtrl.Cursor = Cursors.SizeWE;
                }
                else if (Math.Abs(pt.X - GetFirstCursor()) < 6)
                {
                    _model.CursorSelected = 1;
                    _view.CursorCtrl.Cursor = Cursors.SizeWE;
                }
                else
                {
                    _model.CursorSelected = 0;
                    _view.CursorCtrl.Cursor = Cursors.Arrow;
                }
            }
            else if (_model.CursorSelected != 0)
            {
                if (_model.CursorSelected == 1)
                {
                    // The first cursor is clamped in two steps. A value outside [0, chart width)
                    // becomes -1, then it is pulled below the second cursor. For example, with the
                    // second cursor at 100, dragging to 150 leaves 150, which becomes 99.
                    SetFirstCursor(pt.X);
                    if (GetFirstCursor() < 0 || GetFirstCursor() >= _view.ChartCtrl.Width)
                        SetFirstCursor(-1);
                    if (GetFirstCursor() > GetSecondCursor())
                        SetFirstCursor(GetSecondCursor() - 1);
                }
                if (_model.CursorSelected == 2)
                {
                    // The second cursor is clamped the other way. A value outside the range
                    // becomes the chart width, then it is pushed above the first cursor, which
                    // keeps first < second.
                    SetSecondCursor(pt.X);
                    if (GetSecondCursor() < 0 || GetSecondCursor() >= _view.ChartCtrl.Width)
                        SetSecondCursor(_view.ChartCtrl.Width);
                    if (GetFirstCursor() > GetSecondCursor())
                        SetSecondCursor(GetFirstCursor() + 1);
                }
            }
            // When no handle is selected, the pointer ends as Default, even after the Arrow set
            // above.
            if (_model.CursorSelected == 0)
            {
                _view.CursorCtrl.Cursor = Cursors.Default;
            }
            _view.CursorCtrl.Invalidate();
            // The chart is repainted as well, so it redraws with the cursors' new positions.
            _view.ChartCtrl.Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void cursorCtrl_MouseUp(object sender, MouseEventArgs e)
        {
            if (_view == null) return;
            if (_disposed || _model.IsLocked) return;
            // Releasing ends any drag. Capture and the selection are cleared, so the next move
            // starts a fresh hit-test.
            _view.CursorCtrl.Cursor = Cursors.Default;
            _view.CursorCtrl.Capture = false;
            _model.CursorSelected = 0;
            _view.CursorCtrl.Invalidate();
        }
    }
}
