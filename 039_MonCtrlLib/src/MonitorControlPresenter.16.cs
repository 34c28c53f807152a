using System;
using System.Windows.Forms;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Interface;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        public void hScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Every handler ignores events while the view is absent, TVNGQ70rM6 is set, or an
            // update is in progress.
            if (YGYGTE29gB == null || TVNGQ70rM6 || kBQGRInkuY.IsUpdating) return;

            // scrolled back to the start of a paused chart: resume monitoring
            if (YGYGTE29gB.HScrollBar.Value == 0 && kBQGRInkuY.State == MonitorState.paused)
            {
                kBQGRInkuY.State = MonitorState.running;
            }

            // This runs after any state change, and both controls are then repainted.
            dP7WV1SUQX();

            YGYGTE29gB.ChartCtrl.Invalidate();
            YGYGTE29gB.ScaleCtrl.Invalidate();
        }

        public void hScrollBar_ValueChanged(object sender, EventArgs e)
        {
            if (YGYGTE29gB == null || TVNGQ70rM6 || kBQGRInkuY.IsUpdating) return;

            if (YGYGTE29gB.HScrollBar.Value == 0)
            {
                // At the start of the chart, leftover horizontal drag slack is cleared.
                kBQGRInkuY.ScrollSlack = 0;

                if (kBQGRInkuY.State == MonitorState.paused)
                {
                    kBQGRInkuY.State = MonitorState.running;
                }
            }
            else if (kBQGRInkuY.State == MonitorState.running)
            {
                // Any value other than 0 means the view has left the live edge, so monitoring
                // pauses.
                kBQGRInkuY.State = MonitorState.paused;
            }

            YGYGTE29gB.ChartCtrl.Invalidate();
        }

        public void vScrollBar_ValueChanged(object sender, EventArgs e)
        {
            if (YGYGTE29gB == null || TVNGQ70rM6 || kBQGRInkuY.IsUpdating) return;

            YGYGTE29gB.ChartCtrl.Invalidate();
        }

        public void chartCtrl_SizeChanged(object sender, EventArgs e)
        {
            if (YGYGTE29gB == null || TVNGQ70rM6 || kBQGRInkuY.IsUpdating) return;

            // The first resize only records the height, which keeps the divisor below non-zero.
            if (kBQGRInkuY.LastChartHeight == 0)
            {
                kBQGRInkuY.LastChartHeight = YGYGTE29gB.ChartCtrl.Height;
            }

            if (kBQGRInkuY.LastChartHeight == YGYGTE29gB.ChartCtrl.Height) return;

            // adjust vertical scroll bar properties
            int maximum = YGYGTE29gB.ChartCtrl.Height * YGYGTE29gB.VScrollBar.Maximum / kBQGRInkuY.LastChartHeight;
            // Both values scale by newHeight / LastChartHeight with integer division, which
            // truncates. For example, going from height 200 to 300 turns Maximum 400 into 600 and
            // Value 100 into 150.
            int value = YGYGTE29gB.ChartCtrl.Height * YGYGTE29gB.VScrollBar.Value / kBQGRInkuY.LastChartHeight;

            // Value is zeroed before Maximum changes, so the old Value never lies outside the new
            // range while it is being set. WinForms throws ArgumentOutOfRangeException when Value
            // falls outside Minimum..Maximum.
            YGYGTE29gB.VScrollBar.Value = 0;
            YGYGTE29gB.VScrollBar.Maximum = maximum;
            YGYGTE29gB.VScrollBar.Value = value;

            YGYGTE29gB.ChartCtrl.Invalidate();

            kBQGRInkuY.LastChartHeight = YGYGTE29gB.ChartCtrl.Height;
        }

        public void chartCtrl_MouseDown(object sender, MouseEventArgs e)
        {
            if (YGYGTE29gB == null || TVNGQ70rM6 || kBQGRInkuY.IsUpdating || e == null) return;

            // Left-click state is recorded only while channels exist and the point from X6kGGuZuL7
            // is below 1000 on both axes.
            if (e.Button == MouseButtons.Left &&
                X6kGGuZuL7().X < 1000d &&
                X6kGGuZuL7().Y < 1000d &&
                kBQGRInkuY.ChannelCount > 0)
            {
                if (kBQGRInkuY.IsChannelLimitReached)
                {
                    R2uG2PPdTj.Information(_("Double-&Click&") + " " + _("to restore control defaults."));
                    QaZGBoW1Ix.ShowDialog(
                        DialogType.Information,
                        new DialogConfiguration(
                            _("to restore control defaults."),
                            _("Double-&Click&"),
                            new Guid("00000000-0000-0000-0000-000000000000"),
                            System.Windows.MessageBoxButton.OK,
                            null,
                            null,
                            ContentDisplayMethod.Text,
                            null,
                            null,
                            null),
                        null,
                        null);
                    // Returning here leaves the left-button drag state unchanged.
                    return;
                }

                kBQGRInkuY.LeftDownLocation = e.Location;
                kBQGRInkuY.LeftDragLocation = kBQGRInkuY.NoLocation;
                kBQGRInkuY.RightDownLocation = kBQGRInkuY.NoLocation;
            }

            if (e.Button == MouseButtons.Right && YGYGTE29gB.HScrollBar.Enabled)
            {
                // start dragging the chart
                kBQGRInkuY.LastMouseLocation = e.Location;
                // The drag starts with no fractions carried over from an earlier drag.
                kBQGRInkuY.MouseLocation = kBQGRInkuY.RightDownLocation;
                kBQGRInkuY.HorizontalFraction = 0;
                kBQGRInkuY.VerticalFraction = 0;
                YGYGTE29gB.ChartCtrl.Cursor = BGwWjIV7cX();
            }

            YGYGTE29gB.ChartCtrl.Focus();
        }

        public void chartCtrl_MouseMove(object sender, MouseEventArgs e)
        {
            if (YGYGTE29gB == null || TVNGQ70rM6 || kBQGRInkuY.IsUpdating || e == null) return;

            if (e.Button == MouseButtons.Left && kBQGRInkuY.LeftDragLocation != kBQGRInkuY.NoLocation)
            {
                kBQGRInkuY.LeftDragLocation = e.Location;

                YGYGTE29gB.ChartCtrl.Invalidate();
                YGYGTE29gB.ScaleCtrl.Invalidate();
            }

            // Panning runs only for a right-button drag.
            if (e.Button != MouseButtons.Right || kBQGRInkuY.LastMouseLocation == kBQGRInkuY.RightDownLocation) return;

            kBQGRInkuY.MouseLocation = e.Location;

            // scroll horizontal scroll bar of control
            double unitsPerPixel = GsUhbKXXDX();
            // HorizontalFraction carries the sub-unit remainder between moves, so slow drags still
            // add up to whole steps. For example, fraction 0.4, Value 10, 0.3 units per pixel and
            // a 2 px move give 11.0, so position 11 and remainder 0.
            kBQGRInkuY.HorizontalFraction = kBQGRInkuY.HorizontalFraction + YGYGTE29gB.HScrollBar.Value +
                unitsPerPixel * (kBQGRInkuY.MouseLocation.X - kBQGRInkuY.LastMouseLocation.X);

            // The int cast truncates toward zero, and only the fractional part stays in
            // HorizontalFraction.
            int position = (int)kBQGRInkuY.HorizontalFraction;
            kBQGRInkuY.HorizontalFraction = kBQGRInkuY.HorizontalFraction - position;

            if (position < 0)
            {
                position = 0;
            }
            if (position > YGYGTE29gB.HScrollBar.Maximum - YGYGTE29gB.HScrollBar.LargeChange)
            {
                // The upper clamp matches lastPosition, the furthest value the drag may reach.
                position = YGYGTE29gB.HScrollBar.Maximum - YGYGTE29gB.HScrollBar.LargeChange + YGYGTE29gB.HScrollBar.SmallChange;
            }

            int oldPosition = YGYGTE29gB.HScrollBar.Value;
            YGYGTE29gB.HScrollBar.Value = position;

            // ScrollSlack holds drag distance in pixels that the scroll bar has not yet absorbed.
            // Each unit the bar actually moved takes away 1/unitsPerPixel pixels of it.
            kBQGRInkuY.ScrollSlack = kBQGRInkuY.ScrollSlack + kBQGRInkuY.LastMouseLocation.X - kBQGRInkuY.MouseLocation.X;

            while (oldPosition > position)
            {
                kBQGRInkuY.ScrollSlack = kBQGRInkuY.ScrollSlack - 1d / unitsPerPixel;
                oldPosition--;
            }
            while (oldPosition < position)
            {
                kBQGRInkuY.ScrollSlack = kBQGRInkuY.ScrollSlack + 1d / unitsPerPixel;
                oldPosition++;
            }

            // Slack beyond one unit's worth of pixels turns into single-unit steps. A step is
            // skipped at 0, but its slack is still consumed.
            while (kBQGRInkuY.ScrollSlack > 1d / unitsPerPixel)
            {
                kBQGRInkuY.ScrollSlack = kBQGRInkuY.ScrollSlack - 1d / unitsPerPixel;
                if (YGYGTE29gB.HScrollBar.Value > 0)
                {
                    YGYGTE29gB.HScrollBar.Value = YGYGTE29gB.HScrollBar.Value - 1;
                }
            }

            int lastPosition = YGYGTE29gB.HScrollBar.Maximum - YGYGTE29gB.HScrollBar.LargeChange + YGYGTE29gB.HScrollBar.SmallChange;
            while (kBQGRInkuY.ScrollSlack < -1d / unitsPerPixel)
            {
                kBQGRInkuY.ScrollSlack = kBQGRInkuY.ScrollSlack + 1d / unitsPerPixel;
                if (YGYGTE29gB.HScrollBar.Value < lastPosition)
                {
                    YGYGTE29gB.HScrollBar.Value = YGYGTE29gB.HScrollBar.Value + 1;
                }
            }

            // At the last position, negative slack cannot be used, so it is dropped rather than
            // left to build up.
            if (YGYGTE29gB.HScrollBar.Value >= lastPosition && kBQGRInkuY.ScrollSlack < 0d)
            {
                kBQGRInkuY.ScrollSlack = 0;
            }

            // scroll vertical scroll bar of control
            kBQGRInkuY.VerticalFraction = kBQGRInkuY.VerticalFraction + YGYGTE29gB.VScrollBar.Value +
                (kBQGRInkuY.LastMouseLocation.Y - kBQGRInkuY.MouseLocation.Y);

            position = (int)kBQGRInkuY.VerticalFraction;
            kBQGRInkuY.VerticalFraction = kBQGRInkuY.VerticalFraction - position;

            if (position < 0)
            {
                position = 0;
            }
            // The vertical scroll bar works in pixels, so the top row may go no lower than Maximum
            // minus the visible chart height.
            if (position > YGYGTE29gB.VScrollBar.Maximum - YGYGTE29gB.ChartCtrl.Height)
            {
                position = YGYGTE29gB.VScrollBar.Maximum - YGYGTE29gB.ChartCtrl.Height;
            }

            YGYGTE29gB.VScrollBar.Value = position;

            kBQGRInkuY.LastMouseLocation = kBQGRInkuY.MouseLocation;

            YGYGTE29gB.ChartCtrl.Invalidate();
            YGYGTE29gB.ScaleCtrl.Invalidate();
        }
    }
}
