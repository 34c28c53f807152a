/*
 * Handles the scroll bar, resize and mouse events of a chart view, keeping the horizontal scroll
 * position, the monitor's running or paused state and a right-button pan in step. A horizontal
 * position of 0 is the live view: moving away pauses a running monitor, and returning resumes it
 * and clears the pan slack. A right-button press resets the pan state on the model, and each
 * following move turns the mouse travel into scroll positions, carrying fractions and a pixel
 * slack between moves. A resize rescales the vertical bar so its relative position is kept, and
 * every handler repaints the chart after changing state.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Interface;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        public void hScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Every handler ignores events while the view is absent, _disposed is set, or an
            // update is in progress.
            if (_view == null || _disposed || _model.IsLocked) return;

            // scrolled back to the start of a paused chart: resume monitoring
            if (_view.HScrollBar.Value == 0 && _model.MonitorState == MonitorState.paused)
            {
                _model.MonitorState = MonitorState.running;
            }

            // Scroll events rebuild the view through UpdateView before the chart and the left
            // vertical scale are repainted, while ValueChanged below only repaints the chart.
            UpdateView();

            _view.ChartCtrl.Invalidate();
            _view.VertScaleLeft.Invalidate();
        }

        public void hScrollBar_ValueChanged(object sender, EventArgs e)
        {
            if (_view == null || _disposed || _model.IsLocked) return;

            if (_view.HScrollBar.Value == 0)
            {
                // At position 0 the pan slack is cleared, so the next drag starts with no leftover
                // residue.
                _model.ScrollSlack = 0;

                if (_model.MonitorState == MonitorState.paused)
                {
                    _model.MonitorState = MonitorState.running;
                }
            }
            else if (_model.MonitorState == MonitorState.running)
            {
                _model.MonitorState = MonitorState.paused;
            }

            _view.ChartCtrl.Invalidate();
        }

        public void vScrollBar_ValueChanged(object sender, EventArgs e)
        {
            if (_view == null || _disposed || _model.IsLocked) return;

            _view.ChartCtrl.Invalidate();
        }

        public void chartCtrl_SizeChanged(object sender, EventArgs e)
        {
            if (_view == null || _disposed || _model.IsLocked) return;

            // The first resize only records the height, so the ratio below never divides by a zero
            // OldHeight.
            if (_model.OldHeight == 0)
            {
                _model.OldHeight = _view.ChartCtrl.Height;
            }

            // Returning on a zero height means OldHeight never drops back to 0 once a nonzero
            // height has been stored.
            if (_model.OldHeight == _view.ChartCtrl.Height || _view.ChartCtrl.Height == 0) return;

            // adjust vertical scroll bar properties
            int maximum = _view.ChartCtrl.Height * _view.VScrollBar.Maximum / _model.OldHeight;
            // Both values scale by the new height over the old one, with integer division: old
            // height 200, new 300, Maximum 400 and Value 100 give Maximum 600 and Value 150.
            int value = _view.ChartCtrl.Height * _view.VScrollBar.Value / _model.OldHeight;

            // Value goes to 0 before Maximum changes and is set again only afterwards, so it is
            // never assigned outside the bar's range.
            _view.VScrollBar.Value = 0;
            _view.VScrollBar.Maximum = maximum;
            _view.VScrollBar.Value = value;

            _view.ChartCtrl.Invalidate();

            // Stored as the base for the ratio on the next resize.
            _model.OldHeight = _view.ChartCtrl.Height;
        }

        public void chartCtrl_MouseDown(object sender, MouseEventArgs e)
        {
            if (_view == null || _disposed || _model.IsLocked || e == null) return;

            // Left-click state is recorded only while channels exist and both zoom factors are
            // below 1000.
            if (e.Button == MouseButtons.Left &&
                DialogZoom.ZoomFactorX < 1000d &&
                DialogZoom.ZoomFactorY < 1000d &&
                _model.MaxNumberOfSignals > 0)
            {
                // With AutoScale on, a left press is logged and answered with an information
                // dialog, then returns before any point is recorded or the chart is focused.
                if (_model.AutoScale)
                {
                    _logger.Info(GetLangString("Double-&Click&") + " " + GetLangString("to restore control defaults."));
                    _messageWindowService.ShowDialog(
                        DialogType.Information,
                        new DialogConfiguration(
                            GetLangString("to restore control defaults."),
                            GetLangString("Double-&Click&"),
                            new Guid("00000000-0000-0000-0000-000000000000"),
                            System.Windows.MessageBoxButton.OK,
                            null,
                            null,
                            ContentDisplayMethod.Text,
                            null,
                            null,
                            null));
                    return;
                }

                _model.LeftDownLocation = e.Location;
                _model.LeftDragLocation = e.Location;
                _model.RightDownLocation = _model.NoLocation;
            }

            if (e.Button == MouseButtons.Right && _view.HScrollBar.Enabled)
            {
                // start dragging the chart
                _model.LastMouseLocation = e.Location;
                _model.MouseLocation = _model.RightDownLocation;
                // The carried fractions start at 0, so a new drag inherits no remainder from the
                // last one.
                _model.HorizontalFraction = 0;
                _model.VerticalFraction = 0;
                _view.ChartCtrl.Cursor = GetDragCursor();
            }

            _view.ChartCtrl.Focus();
        }

        public void chartCtrl_MouseMove(object sender, MouseEventArgs e)
        {
            if (_view == null || _disposed || _model.IsLocked || e == null) return;

            // Left drags update the drag point only after a press has recorded one, that is, while
            // it differs from NoLocation.
            if (e.Button == MouseButtons.Left && _model.LeftDragLocation != _model.NoLocation)
            {
                _model.LeftDragLocation = e.Location;

                _view.ChartCtrl.Invalidate();
                _view.VertScaleLeft.Invalidate();
            }

            if (e.Button != MouseButtons.Right || _model.LastMouseLocation == _model.RightDownLocation) return;

            _model.MouseLocation = e.Location;

            // scroll horizontal scroll bar of control
            double unitsPerPixel = GetSamplesPerPixel();
            // The new position is the current value plus the mouse travel in samples, plus the
            // carried fraction. For example, value 50, fraction 0.3, 2.5 samples per pixel and a
            // 3-pixel move right give 57.8, so the position is 57 and 0.8 is carried.
            _model.HorizontalFraction = _model.HorizontalFraction + _view.HScrollBar.Value +
                unitsPerPixel * (_model.MouseLocation.X - _model.LastMouseLocation.X);

            int position = (int)_model.HorizontalFraction;
            _model.HorizontalFraction = _model.HorizontalFraction - position;

            if (position < 0)
            {
                position = 0;
            }
            // Past the last full page the position is held at Maximum minus LargeChange plus
            // SmallChange, the same bound used as lastPosition below.
            if (position > _view.HScrollBar.Maximum - _view.HScrollBar.LargeChange)
            {
                position = _view.HScrollBar.Maximum - _view.HScrollBar.LargeChange + _view.HScrollBar.SmallChange;
            }

            int oldPosition = _view.HScrollBar.Value;
            // If hScrollBar_ValueChanged is attached to this bar, this assignment pauses a running
            // monitor for a nonzero value, or clears ScrollSlack and resumes for 0.
            _view.HScrollBar.Value = position;

            // The slack collects pixel travel that the scroll change has not yet covered. In the
            // example above, -3 pixels plus 7 steps at 0.4 pixels each leaves -0.2.
            _model.ScrollSlack = _model.ScrollSlack + _model.LastMouseLocation.X - _model.MouseLocation.X;

            while (oldPosition > position)
            {
                _model.ScrollSlack = _model.ScrollSlack - 1d / unitsPerPixel;
                oldPosition--;
            }
            while (oldPosition < position)
            {
                _model.ScrollSlack = _model.ScrollSlack + 1d / unitsPerPixel;
                oldPosition++;
            }

            // Each whole step of slack, 1/unitsPerPixel pixels, moves the bar by one. The value
            // stops at 0 and at lastPosition, but the slack is used up anyway.
            while (_model.ScrollSlack > 1d / unitsPerPixel)
            {
                _model.ScrollSlack = _model.ScrollSlack - 1d / unitsPerPixel;
                if (_view.HScrollBar.Value > 0)
                {
                    _view.HScrollBar.Value = _view.HScrollBar.Value - 1;
                }
            }

            int lastPosition = _view.HScrollBar.Maximum - _view.HScrollBar.LargeChange + _view.HScrollBar.SmallChange;
            while (_model.ScrollSlack < -1d / unitsPerPixel)
            {
                _model.ScrollSlack = _model.ScrollSlack + 1d / unitsPerPixel;
                if (_view.HScrollBar.Value < lastPosition)
                {
                    _view.HScrollBar.Value = _view.HScrollBar.Value + 1;
                }
            }

            // At the right end, negative slack is dropped so it cannot build up against the limit.
            if (_view.HScrollBar.Value >= lastPosition && _model.ScrollSlack < 0d)
            {
                _model.ScrollSlack = 0;
            }

            // scroll vertical scroll bar of control
            _model.VerticalFraction = _model.VerticalFraction + _view.VScrollBar.Value +
                (_model.LastMouseLocation.Y - _model.MouseLocation.Y);

            // Vertical travel is in pixels without scaling. Moving the mouse up raises the value.
            position = (int)_model.VerticalFraction;
            _model.VerticalFraction = _model.VerticalFraction - position;

            if (position < 0)
            {
                position = 0;
            }
            // The value is held so that one chart height still fits below Maximum.
            if (position > _view.VScrollBar.Maximum - _view.ChartCtrl.Height)
            {
                position = _view.VScrollBar.Maximum - _view.ChartCtrl.Height;
            }

            _view.VScrollBar.Value = position;

            // The next move measures its travel from this point.
            _model.LastMouseLocation = _model.MouseLocation;

            _view.ChartCtrl.Invalidate();
            _view.VertScaleLeft.Invalidate();
        }

        /// <summary>
        /// The drag hand cursor, built once from the resource and kept on the model. While the
        /// resource is absent there is none, and the chart keeps its own cursor.
        /// </summary>
        private Cursor GetDragCursor()
        {
            if (_model.PanCursor == null && Properties.Resources.cursor_pan != null)
            {
                // The Cursor is created from the resource bytes inside the using block, and the
                // stream is disposed after the constructor has read it.
                using (var stream = new MemoryStream(Properties.Resources.cursor_pan))
                {
                    _model.PanCursor = new Cursor(stream);
                }
            }
            return _model.PanCursor;
        }
    }
}
