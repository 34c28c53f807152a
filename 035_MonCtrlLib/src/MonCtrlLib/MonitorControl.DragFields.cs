/*
 * Handles the end of a mouse drag on the graph box: a left-button drag zooms into the selected
 * rectangle, and a right-button drag pans the view. A drag counts as live only while its start
 * point differs from the anchor point, and both branches reset their points to the anchor
 * afterwards. Zooming first computes a factor and the value under the selection edge, then applies
 * the new zoom. It then searches the scroll bars so that this value lands on the view edge.
 * Panning moves both scroll bars by the cursor's pixel offset, clamped to their ranges.
 */
using System.Windows.Forms;
using System.Drawing;


namespace MonCtrlLib
{
    public partial class MonitorControl:UserControl
    {
        private int clickCount;

        /// <summary>
        /// Sentinel point: dragStart, currentPoint, dragEndPosition and cursorPoint are set to this
        /// value (or to anchorPosition) when no drag is pending, so the PointsNotEqual checks fail.
        /// </summary>
        private Point dragAnchor;
        private Point dragStart;
        private Point dragOrigin;
        private Point currentPoint;
        private Point dragEndPosition;
        private Point cursorPoint;
        private Point anchorPosition;
        private double axisStep;
        private double accumulatedOffset;    //fractional remainder of the vertical pan
        private int channelIndex;
        public MonitorState monitorState;

        private DialogZoom zoomDialog;
        private PictureBox graphBox;
        private HScrollBar timeScrollBar;
        private VScrollBar verticalScroll;

        /// <summary>
        /// Either branch, both branches or neither can run for one event, depending on the button
        /// and on which drag points are still unequal to their anchors.
        /// </summary>
        private void HandleMouseEvent(object o, MouseEventArgs s)
        {
            //zoom into the selected rectangle
            if (GetMouseButton(s) == MouseButtons.Left && PointsNotEqual(dragStart, dragAnchor))
            {
                dragOrigin = dragAnchor;
                currentPoint = GetMouseLocation(s);

                // A drag must move at least 20 px on some axis. For example, (100,100) to (115,90)
                // gives dx 15 and dy -10, so it is discarded.
                if (!(currentPoint.Y - dragStart.Y <= -20 || currentPoint.Y - dragStart.Y >= 20 ||
                      currentPoint.X - dragStart.X <= -20 || currentPoint.X - dragStart.X >= 20))
                {//selection too small
                    dragStart = dragAnchor;
                    currentPoint = dragAnchor;
                    InvalidateControl(graphBox);
                    return;
                }

                // Clamps the end point into the graph box so the zoom factors below use only
                // visible pixels.
                if (currentPoint.Y > GetControlHeightValue(graphBox))
                    currentPoint.Y = GetControlHeightValue(graphBox);
                if (currentPoint.Y < 0)
                    currentPoint.Y = 0;
                if (currentPoint.X < 0)
                    currentPoint.X = 0;
                if (currentPoint.X > GetControlWidth(graphBox))
                    currentPoint.X = GetControlWidth(graphBox);

                MonitorState previousState = monitorState;
                if (monitorState == MonitorState.running)
                    monitorState = MonitorState.paused;

                if (currentPoint.X != dragStart.X)
                {
                    if (currentPoint.X < dragStart.X)
                    {
                        Point swap = currentPoint;
                        currentPoint = dragStart;
                        dragStart = swap;
                    }

                    // Example: a width of 800 and a selection from x=200 to x=400 give a factor of
                    // 4. If the current zoom is 300, then 4×300 = 1200 > 1000, so the factor is
                    // capped at 1000/300 ≈ 3.33.
                    double factorX = (double)GetControlWidth(graphBox) / (double)(currentPoint.X - dragStart.X);
                    if (factorX * GetZoomFactorX(zoomDialog) > 1000d)
                        factorX = 1000d / GetZoomFactorX(zoomDialog);
                    axisStep = factorX * axisStep;

                    // Read before the zoom changes, so the target is the value at the selection's
                    // right edge under the old scale.
                    double target = ComputeScaledValue(currentPoint.X);
                    SetZoomFactorX(zoomDialog, GetZoomFactorX(zoomDialog) * factorX);

                    double rate = GetRate();
                    // A negative length becomes 2, which makes the scroll maximum 0.
                    double scrollLength = clickCount - rate + 10 * GetTimeScaleLength(GetConversionSettings());
                    if (scrollLength < 0d)
                        scrollLength = 2d;
                    SetScrollMaximum(timeScrollBar, (int)scrollLength - 2);
                    SetControlVisible(timeScrollBar, true);
                    SetControlEnabled(timeScrollBar, true);

                    // Coarse-to-fine search with steps of 100, 10 and 1. Each pass moves the
                    // scroll forward while the last pixel column shows more than the target, then
                    // moves back while it shows less. This leaves the target within one step of
                    // the right edge.
                    int step = 1000;
                    while (step > 1)
                    {
                        step /= 10;
                        double edge = ComputeScaledValue(GetControlWidth(graphBox) - 1);
                        while (edge > target && GetScrollValue(timeScrollBar) < GetScrollMaximum(timeScrollBar))
                        {
                            if (GetScrollValue(timeScrollBar) + step <= GetScrollMaximum(timeScrollBar))
                                SetScrollPosition(timeScrollBar, GetScrollValue(timeScrollBar) + step);
                            else
                                SetScrollPosition(timeScrollBar, GetScrollMaximum(timeScrollBar));
                            edge = ComputeScaledValue(GetControlWidth(graphBox) - 1);
                        }

                        edge = ComputeScaledValue(GetControlWidth(graphBox) - 1);
                        while (edge < target && GetScrollValue(timeScrollBar) > 0)
                        {
                            if (GetScrollValue(timeScrollBar) - step >= 0)
                                SetScrollPosition(timeScrollBar, GetScrollValue(timeScrollBar) - step);
                            else
                                SetScrollPosition(timeScrollBar, 0);
                            edge = ComputeScaledValue(GetControlWidth(graphBox) - 1);
                        }
                    }
                    SetZoomFactorX(zoomDialog, GetZoomFactorX(zoomDialog));
                }

                if (currentPoint.Y != dragStart.Y)
                {
                    // After the swap, dragStart is the upper edge of the selection.
                    if (currentPoint.Y < dragStart.Y)
                    {
                        Point swap = currentPoint;
                        currentPoint = dragStart;
                        dragStart = swap;
                    }

                    double factorY = (double)GetControlHeightValue(graphBox) / (double)(currentPoint.Y - dragStart.Y);
                    if (factorY * GetZoomFactorY(zoomDialog) > 1000d)
                        factorY = 1000d / GetZoomFactorY(zoomDialog);
                    SetScrollMinimum(verticalScroll, 0);
                    // The range grows with the total zoom. For example, a height of 400 at a total
                    // zoom of 2 gives a maximum of 800.
                    SetScrollMaximum(verticalScroll, (int)(factorY * GetZoomFactorY(zoomDialog) * GetControlHeightValue(graphBox)));

                    // Sampled at the selection's top before rezooming; the search below then
                    // scrolls until row 0 shows this level.
                    double level = InterpolateLevel(channelIndex, dragStart.Y);
                    SetZoomFactorY(zoomDialog, GetZoomFactorY(zoomDialog) * factorY);

                    int step = 1000;
                    while (step > 1)
                    {
                        step /= 10;
                        // InterpolateLevel is re-read on each iteration, so the loop ends once row
                        // 0 passes the level or the scroll hits a bound.
                        while (InterpolateLevel(channelIndex, 0d) > level && GetScrollValue(verticalScroll) < GetScrollMaximum(verticalScroll))
                        {
                            if (GetScrollValue(verticalScroll) + step <= GetScrollMaximum(verticalScroll))
                                SetScrollPosition(verticalScroll, GetScrollValue(verticalScroll) + step);
                            else
                                SetScrollPosition(verticalScroll, GetScrollMaximum(verticalScroll));
                        }

                        while (InterpolateLevel(channelIndex, 0d) < level && GetScrollValue(verticalScroll) > 0)
                        {
                            if (GetScrollValue(verticalScroll) - step >= 0)
                                SetScrollPosition(verticalScroll, GetScrollValue(verticalScroll) - step);
                            else
                                SetScrollPosition(verticalScroll, 0);
                        }
                    }
                    SetZoomFactorY(zoomDialog, GetZoomFactorY(zoomDialog));
                }

                // Ends the drag so that later events skip this branch until a new selection sets
                // dragStart.
                dragStart = dragAnchor;
                currentPoint = dragAnchor;

                if ((int)GetMonitorMode() == 0 && previousState == MonitorState.running)
                    SetScrollPosition(timeScrollBar, 0);

                InvalidateControl(graphBox);
            }

            //pan the view
            if (GetMouseButton(s) == MouseButtons.Right && PointsNotEqual(dragEndPosition, anchorPosition))
            {
                cursorPoint = GetMouseLocation(s);
                double scaledRate = GetScaledRate();

                // Example: a scroll value of 50, a scaledRate of 2 and a cursor that moved from
                // x=300 to x=280 give 50 + 2×(-20) = 10.
                int position = (int)(GetScrollValue(timeScrollBar) + scaledRate * (cursorPoint.X - dragEndPosition.X));
                if (position < 0)
                    position = 0;
                if (position > GetScrollMaximum(timeScrollBar))
                    position = GetScrollMaximum(timeScrollBar);
                SetScrollPosition(timeScrollBar, position);

                // The integer part becomes the new position and the fraction is carried to the
                // next pan. For example, 0.4 + 30 + 5 = 35.4 gives position 35 and a remainder of
                // 0.4.
                accumulatedOffset = accumulatedOffset + GetScrollValue(verticalScroll) + (dragEndPosition.Y - cursorPoint.Y);
                position = (int)accumulatedOffset;
                accumulatedOffset -= position;
                if (position < 0)
                    position = 0;
                // The upper bound is the maximum minus one view height, so the view cannot scroll
                // past the content end.
                if (position > GetScrollMaximum(verticalScroll) - GetControlHeightValue(graphBox))
                    position = GetScrollMaximum(verticalScroll) - GetControlHeightValue(graphBox);
                SetScrollPosition(verticalScroll, position);

                dragEndPosition = anchorPosition;
                cursorPoint = anchorPosition;
                InvalidateControl(graphBox);
            }

            // Runs on every call, whether or not a branch ran.
            SetControlCursor(graphBox, GetArrowCursor());
        }
        
    }
}
