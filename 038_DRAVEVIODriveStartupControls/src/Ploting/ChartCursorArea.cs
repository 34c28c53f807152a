/*
 * Draws and drives a draggable vertical cursor on a Windows Forms chart, and reports each tagged
 * series' value at the cursor position. The constructor hooks the chart's mouse events. A
 * double-click in the thin strip above the plot places and enables the cursor, and a press near
 * its line starts a drag. Mouse moves then update the position, and release ends the drag. In each
 * paint pass SetChartBorderPoints must run before Invalidate, because it computes the pixel
 * corners of the visible plot and the cursor's top point that Invalidate draws from. Position
 * changes update each DataItem's CurrentIndex, and drawing then writes the value at the cursor
 * into DataItem.Current.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using Point = System.Drawing.Point;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public partial class ChartCursorArea : IDisposable
    {
        #region private Members

        private readonly Chart _chart;
        // The plot's chart area, as the plot designer names it.
        private const string ChartAreaName = "ChartArea1";
        /// <summary>
        /// Pixel corners of the visible plot area, recomputed by SetChartBorderPoints; the hit
        /// tests and the drawn line all use them.
        /// </summary>
        private PointF topLeft;
        private PointF downRight;
        /// <summary>
        /// Centres the value label horizontally on its anchor point; it is released in Dispose.
        /// </summary>
        private StringFormat _stringFormat;

        private bool _cursorEnabled;
        /// <summary>
        /// Pixel point where the cursor line meets the top edge of the plot; Indicator sets its X
        /// from the cursor position and its Y from topLeft.
        /// </summary>
        private PointF _topMid;
        /// <summary>
        /// Cursor position in X-axis data units, not pixels.
        /// </summary>
        private double _indicatorAxisXPosition;
        /// <summary>
        /// Half-width in pixels of the triangle marker, and also the horizontal tolerance for
        /// grabbing the cursor.
        /// </summary>
        private int _indicatorWidth;
        /// <summary>
        /// True between a press on the cursor and the next mouse-up; only then do mouse moves drag
        /// the cursor.
        /// </summary>
        private bool _isMouseDown;
        /// <summary>
        /// Diameter in pixels of the dot drawn on each series at the cursor.
        /// </summary>
        private int _pointIndicatorWidth;

        #endregion

        #region Constructor

        internal ChartCursorArea(Chart chart)
        {
            _stringFormat = new StringFormat();
            _stringFormat.Alignment = StringAlignment.Center;

            _indicatorWidth = 6;
            _pointIndicatorWidth = 4;
            this._chart = chart;
            _chart.MouseDown += OnChartMouseDown;
            _chart.MouseMove += OnChartIndicatorMouseMove;
            _chart.MouseUp += OnChartIndicatorMouseUp;
            _chart.MouseDoubleClick += OnChartIndicatorMouseDoubleClick;
        }

        #endregion

        #region Properties

        internal virtual bool CursorEnabled
        {
            get
            {
                return _cursorEnabled;
            }
            set
            {
                _cursorEnabled = value;

                // Turning the cursor off resets each series' Current to its last sample and its
                // CurrentIndex to -1; turning it on does nothing else here.
                if(!_cursorEnabled)
                {
                    OnCursorDisabled();
                }
            }
        }

        internal virtual double IndicatorAxisXPosition
        {
            get { return _indicatorAxisXPosition; }
            set 
            {
                // Updates every series' CurrentIndex through a full search but does not repaint;
                // the chart must be invalidated separately for the cursor to move on screen.
                _indicatorAxisXPosition = value;
                RefreshPlot();
            }
        }

        internal virtual int IndicatorWidth
        {
            get { return _indicatorWidth; }
            set { _indicatorWidth = value; }
        }

        internal virtual int PointIndicatorWidth
        {
            get { return _pointIndicatorWidth; }
            set { _pointIndicatorWidth = value; }
        }

        #endregion

        #region Functions

        private Chart GetChart()
        {
            return _chart;
        }

        #region Geometry

        /// <summary>
        /// Converts a data point to pixels: GetPositionFromAxis gives a position relative to the
        /// chart, and GetAbsolutePoint scales it to pixels. The area argument must be a
        /// ChartGraphics, or the casts throw.
        /// </summary>
        private static PointF GetPoint(double a, double b, object area)
        {
            var x = (float)((ChartGraphics)area).GetPositionFromAxis(ChartAreaName, AxisName.X, a);
            var y = (float)((ChartGraphics)area).GetPositionFromAxis(ChartAreaName, AxisName.Y, b);

            PointF point = new PointF(x, y);
            return ((ChartGraphics)area).GetAbsolutePoint(point);
        }

        #endregion


        #region Event Responses
        /// <summary>
        /// This will check if the given x coordinate lies within
        /// the cursor area
        /// </summary>
        /// <param name="x">x coordinate of the chart</param>
        /// <returns></returns>
        public virtual bool CursorAreaHitTestX(float x)
        {
            // The range is inclusive at both edges, so this equals topLeft.X <= x <= downRight.X.
            var cursorAreaLength = downRight.X - topLeft.X;
            if(x >= topLeft.X && x <= topLeft.X + cursorAreaLength)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Will check if the cursor along the x axis has been clicked,
        /// accounts for a manually set width that can be set by the
        /// user
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual bool CursorHitTestX(MouseEventArgs e)
        {
            // Only the horizontal distance is tested, so a press at any height counts. With width
            // 6 and the line at x=100, any x from 94 to 106 hits.
            return (e.X >= _topMid.X - _indicatorWidth && e.X <= _topMid.X + _indicatorWidth);
        }

        internal virtual bool CursorAreaHitTest(MouseEventArgs e)
        {
            // The double-click strip is the 10 pixels just above the plot's top edge, across the
            // plot's width.
            const int maxYOffset = 10;

            var cursorAreaLength = downRight.X - topLeft.X;
            if(e.Y >= topLeft.Y - maxYOffset && e.Y <= topLeft.Y && e.X <= topLeft.X + cursorAreaLength &&
               e.X >= topLeft.X)
            {
                return true;
            }
            return false;
        }

        internal virtual void Invalidate(ChartGraphics chartGraphics)
        {
            // Uses the topLeft, downRight and _topMid set by SetChartBorderPoints in this paint
            // pass; nothing is drawn when the cursor lies outside the visible X range.
            if (_cursorEnabled && IsIndicatorInArea())
            {
                // A downward triangle whose tip sits on the top edge: with width 6 it is 12 pixels
                // across and 6 high.
                var indicatorCircle = new[]
                                {
                                    new PointF(_topMid.X - _indicatorWidth, _topMid.Y - _indicatorWidth),
                                    new PointF(_topMid.X + _indicatorWidth, _topMid.Y - _indicatorWidth),
                                    new PointF(_topMid.X, _topMid.Y)
                                };
                chartGraphics.Graphics.FillPolygon(new SolidBrush(Color.Green), indicatorCircle);

                chartGraphics.Graphics.DrawLine(Pens.Green, (int)_topMid.X, (int)topLeft.Y, (int)_topMid.X, (int)downRight.Y);
                // The label is centred 20 pixels above the top edge, clear of the triangle.
                var start = new Point((int)_topMid.X, (int)topLeft.Y - 20);
                chartGraphics.Graphics.DrawString(_indicatorAxisXPosition.ToString(DisplayFormat.TwoFractionalDigits), _chart.Font, Brushes.Green, start, _stringFormat);

                foreach (var series in _chart.Series.Where(s => s.Tag is DataItem))
                {
                    if (series.Points.Count == 0)
                    {
                        continue;
                    }

                    var dataItem = (DataItem)series.Tag;
                    int i = dataItem.CurrentIndex;

                    // A CurrentIndex of -1 means no sample is chosen, as set for empty data or
                    // when the cursor is off.
                    if (!series.Enabled || i == -1)
                    {
                        continue;
                    }

                    CurvePoint c = dataItem.Data[i];
                    CurvePoint p = CurvePoint.Empty;
                    double y;
                    double scaledY;

                    // With no earlier sample p stays CurvePoint.Empty, which turns off both the
                    // interpolation and the snapping below.
                    if (i - 1 >= 0)
                    {
                        p = dataItem.Data[i - 1];
                    }

                    // NaN remains the reported value when the cursor is right of the last plotted
                    // point or nothing can be interpolated.
                    y = Double.NaN;

                    if (_indicatorAxisXPosition <= series.Points[series.Points.Count - 1].XValue)
                    {
                        if (Math.Round(c.X, 3) == Math.Round(_indicatorAxisXPosition, 3))
                        {
                            y = c.Y;
                        }
                        else if (!p.IsEmpty)
                        {
                            // Linear interpolation along the line through p and c. Example: with
                            // c=(2,10), p=(1,4) and the cursor at 1.5, y = 10 +
                            // (4-10)/(1-2)*(1.5-2) = 7.
                            y = c.Y + (p.Y - c.Y) / (p.X - c.X) * (_indicatorAxisXPosition - c.X);
                        }
                    }

                    // The dot snaps to whichever of p and c is nearer, and a tie keeps c. With the
                    // same samples and the cursor at 1.2, p is 0.2 away against 0.8, so the dot
                    // goes to (1,4) while the reported value is 5.2.
                    if (!p.IsEmpty && Math.Abs(_indicatorAxisXPosition - c.X) > Math.Abs(_indicatorAxisXPosition - p.X))
                    {
                        c = p;
                    }

                    // Only the plotted Y is scaled; the value written to Current below is the raw
                    // y, without bit extraction, Scale or Offset.
                    scaledY = DataItem.GetValueByBit(c.Y, dataItem.Bit) * dataItem.Scale + dataItem.Offset;

                    var itemPoint = GetPoint(c.X, scaledY, chartGraphics);
                    // Current is updated only when the dot falls within the plot's vertical range,
                    // and otherwise keeps its earlier value. Subtracting half the width centres
                    // the dot; by integer division a width of 5 shifts it by 2.
                    if (itemPoint.Y >= topLeft.Y && itemPoint.Y <= downRight.Y)
                    {
                        chartGraphics.Graphics.FillEllipse(Brushes.Green, itemPoint.X - _pointIndicatorWidth / 2, itemPoint.Y - _pointIndicatorWidth / 2, _pointIndicatorWidth, _pointIndicatorWidth);
                        dataItem.Current = y;
                    }
                }
            }
        }

        internal virtual void SetChartBorderPoints(ChartGraphics chartGraphics)
        {
            // Pixel Y grows downward, so the top-left corner pairs the smallest visible X with the
            // largest visible Y, and the bottom-right corner the reverse.
            double minXValue = _chart.DefaultArea().AxisX.ScaleView.ViewMinimum;
            double maxXValue = _chart.DefaultArea().AxisX.ScaleView.ViewMaximum;
            double minYValue = _chart.DefaultArea().AxisY.ScaleView.ViewMinimum;
            double maxYValue = _chart.DefaultArea().AxisY.ScaleView.ViewMaximum;
            topLeft = GetPoint(minXValue, maxYValue, chartGraphics);
            downRight = GetPoint(maxXValue, minYValue, chartGraphics);
            // Indicator reads the new topLeft, so it has to run after the corners are set.
            if (_cursorEnabled)
            {
                Indicator(chartGraphics);
            }
        }
        #endregion


        #endregion

        #region EventHandlers

        /// <summary>
        /// A press near the line starts a drag and turns off the chart's own range selection, so
        /// the drag does not also select a range.
        /// </summary>
        private void OnChartMouseDown(object sender, MouseEventArgs e)
        {
            if (CursorHitTestX(e))
            {
                _isMouseDown = true;
                _chart.DefaultArea().CursorX.IsUserSelectionEnabled = false;
                _chart.DefaultArea().CursorY.IsUserSelectionEnabled = false;
            }
        }

        private void OnChartIndicatorMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (CursorAreaHitTest(e))
            {
                // Sets the field directly, bypassing the property setters, then does the full
                // index search and repaints.
                _indicatorAxisXPosition = _chart.DefaultArea().AxisX.PixelPositionToValue(e.X);
                _cursorEnabled = true;
                RefreshPlot();
                _chart.Invalidate();
            }
        }

        /// <summary>
        /// On Mouse move event for the chart
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnChartIndicatorMouseMove(object sender, MouseEventArgs e)
        {
            // The hand cursor set here lasts only near the line, because while not dragging the
            // check below resets it everywhere else.
            if (_cursorEnabled && CursorAreaHitTestX(e.X))
            {
                _chart.Cursor = Cursors.Hand;

                // During a drag outside the plot's X range the position stays unchanged, so the
                // cursor stops at its last in-range spot.
                if (_isMouseDown)
                {
                    _indicatorAxisXPosition = _chart.DefaultArea().AxisX.PixelPositionToValue(e.X);
                    // Searches from each series' previous index rather than doing RefreshPlot's
                    // full search.
                    OnCursorMove();
                    _chart.Invalidate();
                    return;
                }
            }

            if (!_isMouseDown && !CursorHitTestX(e))
            {
                _chart.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs on every mouse-up, whether or not a drag began, and always restores range
        /// selection.
        /// </summary>
        private void OnChartIndicatorMouseUp(object sender, MouseEventArgs e)
        {
            _isMouseDown = false;
            _chart.Cursor = Cursors.Default;
            _chart.DefaultArea().CursorX.IsUserSelectionEnabled = true;
            _chart.DefaultArea().CursorY.IsUserSelectionEnabled = true;
        }
        #endregion

        #region privatemethods

        private bool IsIndicatorInArea()
        {
            if (_topMid.X >= topLeft.X && _topMid.X <= downRight.X)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when Y lies within the triangle's height, from IndicatorWidth pixels above the top
        /// edge down to the edge.
        /// </summary>
        private bool IndicatorHitTestY(MouseEventArgs e)
        {
            return (e.Y >= _topMid.Y - _indicatorWidth && e.Y <= _topMid.Y);
        }

        private void OnCursorDisabled()
        {

            foreach (var series in _chart.Series.Where(s => s.Tag is DataItem))
            {
                var dataItem = (DataItem) series.Tag;
                dataItem.Current = dataItem.Data.LastOrDefault().Y;
                dataItem.CurrentIndex = -1;
            }

            _chart.Invalidate();
        }

        private void OnCursorMove()
        {
            foreach(var series in _chart.Series.Where(s => s.Tag is DataItem))
            {
                var dataItem = series.Tag as DataItem;
                dataItem.CurrentIndex = PointIndexOption(dataItem.Data, dataItem.CurrentIndex, _indicatorAxisXPosition);
            }
        }

        private void RefreshPlot()
        {
            foreach(var series in _chart.Series.Where(s => s.Tag is DataItem))
            {
                var dataItem = (DataItem)series.Tag;
                // A series with no data gets -1, which Invalidate skips.
                var index = -1;
                if(dataItem.Data.Count > 0)
                {
                    index = dataItem.Data.FindClosest(_indicatorAxisXPosition);
                }
                dataItem.CurrentIndex = index;
            }
        }

        /// <summary>
        /// Get index of current point which is nearest to the value on X axis
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="index"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        private int PointIndexOption(Curve curve, int index, double x)
        {
            // A null curve leaves the index unchanged.
            if(curve == null)
            {
                return index;
            }

            // A previous index is clamped to the last sample, then moved left while x lies before
            // the sample to its left, so the search restarts near where the cursor was.
            if(index >= 0)
            {
                if(index >= curve.Count)
                {
                    index = curve.Count - 1;
                }
                while(index > 0 && x < curve[index - 1].X)
                {
                    index--;
                }
            }
            else
            {
                // Without a previous index the search starts from the first sample.
                index = 0;
            }

            // This finds the first sample whose X is not less than x, clamped to the last index;
            // the sample left of it is taken instead when it is nearer.
            while(index < curve.Count - 1 && x > curve[index].X)
            {
                index++;
            }
            // The strict comparison means a tie keeps the right sample. Example: with X values
            // 0,1,2,3, previous index 3 and x=1.4, the left walk stops at 2, the right walk does
            // not move, and 0.4 < 0.6 gives index 1.
            if(index > 0 && x - curve[index - 1].X < curve[index].X - x)
            {
                index--;
            }

            return index;
        }

        private void Indicator(ChartGraphics chartGraphics)
        {
            // Only the X of this relative point matters; its Y is replaced by the plot's top edge,
            // so the triangle and line start there.
            var x = (float)chartGraphics.GetPositionFromAxis(ChartAreaName, AxisName.X, _indicatorAxisXPosition);
            PointF p = new PointF(x, 0);
            _topMid = chartGraphics.GetAbsolutePoint(p);
            _topMid.Y = topLeft.Y;
        }

        public virtual void Dispose()
        {
            // The field is set to null after disposal, so a second call skips it.
            if(_stringFormat != null)
            {
                _stringFormat.Dispose();
            }
            _stringFormat = null;
        }
        #endregion
    }
}
