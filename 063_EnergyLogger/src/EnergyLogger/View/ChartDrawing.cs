/*
 * Draws a bar chart of BarData onto a WPF canvas each time the element renders with EnableDraw
 * set. Each render first runs barFactory, which derives the vertical scale and the bar width from
 * the current size and the largest value. drawGrid then paints scaled horizontal lines with value
 * labels and a row of position labels. drawBars paints the bars and their values on top, and both
 * drawing steps depend on the numBinFactor and barWidth that barFactory has just computed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Core.Lib.Extensions;

namespace EnergyLogger.View
{
	public class ChartDrawing : Canvas
	{
		/// <summary>
		/// Value step between horizontal grid lines, so the grid labels read 0, 20, 40 and so on.
		/// </summary>
		readonly double binSizeUnit = 20;

		Pen barPen = new Pen(Brushes.Black, 2);
		double barWidth = 30;
		double graphWidth;
		Pen lineGridPen = new Pen(Brushes.DarkGray, 1);
		/// <summary>
		/// Pixels per data unit, recomputed by barFactory on every render and shared by the grid
		/// and the bars.
		/// </summary>
		double numBinFactor = 1;
		List<double> val;
		bool enableDraw;

		public ChartDrawing()
		{
			if (DesignerProperties.GetIsInDesignMode(this)) return;
			graphWidth = ActualWidth;
		}

		public List<double> BarData
		{
			get => val;
			set => val = value;
		}

		public bool EnableDraw
		{
			get => enableDraw;
			set => enableDraw = value;
		}

		public void clean()
		{
			lineGridPen = null;
			barPen = null;
		}

		protected override void OnRender(DrawingContext dc)
		{
			// Every step below reads BarData, so it must be assigned before EnableDraw is set.
			if (!EnableDraw)
				return;

			// clean() drops the pens when the view is unloaded; they are made again when it is shown again.
			barPen ??= new Pen(Brushes.Black, 2);
			lineGridPen ??= new Pen(Brushes.DarkGray, 1);

			barFactory();
			drawGrid(dc);
			drawBars(dc);
		}

		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			graphWidth = sizeInfo.NewSize.Width;
		}

		private void drawBars(DrawingContext e)
		{
			var xPosData = new double[BarData.Count];
			var realValData = new double[BarData.Count];

			double xPos = 20;
			// Bars start 20 pixels in and step by a whole-pixel bin, e.g. width 400 with 5 values
			// gives 80-pixel steps at x 20, 100, 180 and so on.
			var binSize = Math.Floor(ActualWidth / BarData.Count);

			for (var i = 0; i < BarData.Count; i++)
			{
				xPosData[i] = xPos;
				xPos += binSize;
				realValData[i] = BarData[i] * numBinFactor;
			}

			// Bars grow upward from a baseline 10 pixels above the bottom edge, so a value of 50
			// with factor 3 on a 200-pixel canvas spans y 40 to 190.
			var yPixelLoad = ActualHeight - 10;

			for (var i = 0; i < xPosData.Length; i++)
			{
			    var barSize = new Size(barWidth, realValData[i]);
				var rBar = new Rect(new Point(xPosData[i], yPixelLoad - realValData[i]), barSize);

			    //Draw bar
				e.DrawRectangle(Brushes.LightSteelBlue, barPen, rBar);

				var sValue = BarData[i];

				var formattedUsageText = new FormattedText(sValue.ToString(),
					CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
					new Typeface("Segoe UI"),
					10, Brushes.Black, ExtensionMethods.GetPixelsPerDip(this));

				formattedUsageText.MaxTextHeight = 20;

				// The text box is kept at least 30 pixels wide even when narrow bins shrink the
				// bars.
				if (barWidth < 30)
					formattedUsageText.MaxTextWidth = 30;
				else
					formattedUsageText.MaxTextWidth = barWidth;

				formattedUsageText.TextAlignment = TextAlignment.Center;

			    var xy = new Point {X = rBar.X, Y = rBar.Bottom};

			    //Shows usage number above bar when it does not fit inside
				if (formattedUsageText.Height > rBar.Height + 4)
				{
					// Moves the text from the bar bottom to 2 pixels above the bar top.
					xy.Y -= rBar.Height + formattedUsageText.Height + 2;
				}
				else
				{
					// Centres the text vertically inside the bar.
					xy.Y -= rBar.Height / 2 + formattedUsageText.Height / 2;
				}

				e.DrawText(formattedUsageText, xy);
			}
		}

		private void drawGrid(DrawingContext e)
		{
			var graphRight = ActualWidth;
			double graphLeft = 0;
			double largestValue = 0;

			foreach (var dVal in BarData)
				if (largestValue < dVal)
					largestValue = dVal;

			// Convert.ToInt32 rounds to nearest with ties to even, so a maximum of 50 gives 2.5,
			// then 2 bins, with lines for 0, 20 and 40.
			var numBins = Convert.ToInt32(largestValue/binSizeUnit);
			var yPixelLoad = ActualHeight - 10;

			//Draw horizontal lines
			for(var lineNo = 0; lineNo < numBins + 1;lineNo++)
			{
				// Spacing uses the same factor as the bars so grid values match bar heights; with
				// factor 3 the lines sit 60 pixels apart.
				var lineY = yPixelLoad - (lineNo * binSizeUnit*numBinFactor);
				var startPoint = new Point(graphLeft, lineY);
				var endPoint = new Point(graphRight, lineY);
				e.DrawLine(lineGridPen, startPoint, endPoint);

				var i = lineNo * binSizeUnit;
				var lineLabel = new FormattedText(i.ToString(),
					CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
					new Typeface("Segoe UI"),
					10, Brushes.DarkGray, ExtensionMethods.GetPixelsPerDip(this));

				lineLabel.MaxTextHeight = 20;
				lineLabel.MaxTextWidth = 20;
				lineLabel.TextAlignment = TextAlignment.Left;

				var labelPoint = startPoint;
				// Places the label 12 pixels above its line, flush with the left edge.
				labelPoint.Y -= 12;
				labelPoint.X = 0;

				e.DrawText(lineLabel, labelPoint);
			}

			//Draw bar position labels
			var binSize = Math.Floor(ActualWidth / BarData.Count);
			var labelPos = new Point(0, 0);
			labelPos.X = -5;
			// Position labels start at the very bottom, below the baseline margin, and advance by
			// the same bin as the bars; each reads its index times 10.
			labelPos.Y = ActualHeight;

			for (var barNo = 0; barNo < BarData.Count; barNo++)
			{
				var barLabelValue = barNo * 10;
				var barLabel = new FormattedText(barLabelValue.ToString(),
					CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
					new Typeface("Segoe UI"),
					10, Brushes.DarkGray, ExtensionMethods.GetPixelsPerDip(this));

				barLabel.MaxTextHeight = 20;

				if (barWidth < 30)
					barLabel.MaxTextWidth = 30;
				else
					barLabel.MaxTextWidth = barWidth;

				barLabel.TextAlignment = TextAlignment.Center;

				e.DrawText(barLabel, labelPos);
				labelPos.X += binSize;
			}
		}

	    private void barFactory()
	    {
			double largestValue = 0;

			foreach (var dVal in BarData)
				if (largestValue < dVal)
					largestValue = dVal;

			// Makes the largest value fill 75% of the height, e.g. height 200 and maximum 50 give
			// 200 / 50 * 0.75 = 3 pixels per unit.
			numBinFactor = ActualHeight / Math.Ceiling(largestValue) * 0.75;

			var binSize = Math.Floor(ActualWidth / BarData.Count);
			double barGap = 20;
			// Works out to the bin minus the 20-pixel gap, so an 80-pixel bin gives 60-pixel bars.
			barWidth = 30 + (binSize - 30 - barGap);
	    }
	}
}
