/*
 * Draws a vertical cursor on a chart: a blue downward triangle, a line spanning the visible plot
 * height, and a translated label with the cursor's X value formatted as time. SetChartBorderPoints
 * must run first on each paint. It converts the visible axis range into pixel corners and, when
 * the cursor is enabled, places the line. Invalidate then draws from those cached points.
 */
using System;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
	public class ChartVerticalLine : IDisposable
	{
		private readonly Chart chartInstance;

		private PointF pointTop;
		private PointF pointBottom;

		private StringFormat stringFormat;

		private PointF pointLine;

		internal ChartVerticalLine(Chart chart)
		{
			LineWidth = 1;
			IndicatorWidth = 6;
			chartInstance = chart;

			stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Center;
		}

		internal bool CursorEnabled { get; set; }

		internal double IndicatorAxisXPosition { get; set; }

		internal int IndicatorWidth { get; set; }

		internal int LineWidth { get; set; }

		private Chart Chart => chartInstance;

		internal void Invalidate(ChartGraphics chartGraphics)
		{
			if (!CursorEnabled)
			{
				return;
			}

			if (!IsPointInBounds())
			{
				return;
			}

			var g = chartGraphics.Graphics;

			var indicatorPolygon = new PointF[3];

			// The triangle's base sits IndicatorWidth above pointLine, and its apex is pointLine
			// on the top edge. For example, width 6 at (100,50) gives (94,44), (106,44) and
			// (100,50).
			indicatorPolygon[0] = new PointF(pointLine.X - IndicatorWidth, pointLine.Y - IndicatorWidth);
			indicatorPolygon[1] = new PointF(pointLine.X + IndicatorWidth, pointLine.Y - IndicatorWidth);
			indicatorPolygon[2] = new PointF(pointLine.X, pointLine.Y);
			g.FillPolygon(new SolidBrush(Color.Blue), indicatorPolygon);

			using (var pen = Pens.Blue.Clone() as Pen)
			{
				pen.Width = LineWidth;
				g.DrawLine(pen, (int)pointLine.X, (int)pointTop.Y, (int)pointLine.X, (int)pointBottom.Y);
			}

			// The label sits 20 pixels above the top edge and is centred horizontally on the line
			// by stringFormat.
			var location = new Point((int)pointLine.X, (int)pointTop.Y - 20);

			var label = Translator.Translate(Strings.ChartCursor) + ": " + IndicatorAxisXPosition.ToString(DisplayFormat.Time);

			g.DrawString(label, Chart.Font, Brushes.Blue, location, stringFormat);
		}

		internal void SetChartBorderPoints(ChartGraphics chartGraphics)
		{
			double left, top, right, bottom;

			left = Chart.DefaultArea().AxisX.ScaleView.ViewMinimum;
			right = Chart.DefaultArea().AxisX.ScaleView.ViewMaximum;
			top = Chart.DefaultArea().AxisY.ScaleView.ViewMaximum;
			bottom = Chart.DefaultArea().AxisY.ScaleView.ViewMinimum;

			// pointTop holds the top-left corner and pointBottom the bottom-right, so their X
			// values bound the visible range that IsPointInBounds checks.
			pointTop = PointFromValues(left, top, chartGraphics);
			pointBottom = PointFromValues(right, bottom, chartGraphics);

			if (CursorEnabled)
			{
				UpdateVerticalLinePoint(chartGraphics);
			}
		}

		private static PointF PointFromValues(double x, double y, object chartGraphics)
		{
			// The axis value becomes a relative position in the named area, which is then
			// converted to absolute pixels.
			var left = (float)((ChartGraphics)chartGraphics).GetPositionFromAxis("ChartArea1", AxisName.X, x);
			var bottom = (float)((ChartGraphics)chartGraphics).GetPositionFromAxis("ChartArea1", AxisName.Y, y);

			var p = new PointF(left, bottom);
			return ((ChartGraphics)chartGraphics).GetAbsolutePoint(p);
		}

		private bool IsPointInBounds()
		{
			// Only X is tested, because the line's Y is always set to the top edge.
			if (pointLine.X >= pointTop.X && pointLine.X <= pointBottom.X)
			{
				return true;
			}

			return false;
		}

		private void UpdateVerticalLinePoint(ChartGraphics chartGraphics)
		{
			var scalePosition = (float)chartGraphics.GetPositionFromAxis("ChartArea1", AxisName.X, IndicatorAxisXPosition);
			// This Y is replaced below with pointTop.Y.
			var lineStart = new PointF(scalePosition, 0);

			pointLine = chartGraphics.GetAbsolutePoint(lineStart);

			pointLine.Y = pointTop.Y;
		}

		public void Dispose()
		{
			if (stringFormat != null)
			{
				stringFormat.Dispose();
			}

			// Nulling the field makes a second Dispose call skip disposal.
			stringFormat = null;
		}
	}
}
