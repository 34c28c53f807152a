/*
 * Shared plotting settings: pixel sizes for legend color boxes and items, fonts, axis defaults,
 * numeric label formats, a repaint interval and property-name strings. Both fonts are built once
 * as static readonly instances and shared by every user.
 */
using System.Drawing;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
	public static class PlotDefinitons
	{
		public const int ColorBoxHeight = 8;
		public const int ColorBoxWidth = 15;
		public static readonly Font CommentsFont = new Font("Calibri", 10f, FontStyle.Bold);

		public const int DefaultBufferSize = 0;
		public const string DefaultLabelStyleFormat = "0.###";

		public const int DefaultXAxisLength = 10000;

		public static readonly Font LegendFont = new Font("Calibri", 10f, FontStyle.Bold);

		public const int LegendItemHeight = 25;
		public const int PrefferedTickCount = 10;
		public const int RepaintTimerInterval = 100;
		public const double ThresholdLevelPercent = 0.91;
		/// <summary>
		/// The three sections format positive, negative and zero values, so -1.5 shows as (1.500)
		/// and zero as 0.
		/// </summary>
		public const string XAxisLabelStyleFormat = "0.000;(0.000);0";
		/// <summary>
		/// Unlike the format above, negatives keep a minus sign: -1.5 shows as -1.5000.
		/// </summary>
		public const string XAxisLabelStyleFormat4Digits = "0.0000;-0.0000;0";
		public const double YAxisAutoSize = 0.1;
		public const double YAxisMaximum = 10;
		public const double YAxisMinimum = 0;
		public const string BufferSizeProperty = "BufferSize";
		public const string SamplingIntervalProperty = "SamplingInterval";
		public const string XAxisLengthProperty = "XAxisLength";
	}
}
