/*
 * Holds the chart's editable appearance settings as properties for a property grid: colors, fonts,
 * grid line counts, a time-scale length and several pen styles. Most color setters pass the new
 * value through IsColorRejected, which shows a message box and keeps the old value when the color
 * is fully transparent white. CaptureAppearance copies every live setting into the private Saved*
 * properties and gives each pen its own PenStyle copy. ApplyAppearance writes those values back
 * through the public setters, so the same checks and clamping run again. CaptureAppearance has to
 * run before ApplyAppearance, because the saved pen slots stay null until the first capture. The
 * nested PenStyle wraps a System.Drawing.Pen and exposes its color, width and dash style.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using MonCtrlLib;

namespace App.Charting
{
	/// <summary>
	/// Every public property carries a Description and a LocalizedCategory attribute, and the
	/// category argument (TXT_CHART, TXT_CURSOR, TXT_LEGEND and so on) decides the group the
	/// property falls under. The class derives from GlobalizedTypeDescriptor, as PenStyle does.
	/// </summary>
	internal class ChartAppearance : GlobalizedTypeDescriptor
	{
		/// <summary>
		/// Color fields start as default(Color), which is Color.Empty, until a setter or
		/// ApplyAppearance assigns them.
		/// </summary>
		private global::System.Drawing.Color chartBackGroundColor;
		private global::System.Drawing.Color cursorActiveHandleColor;
		private global::System.Drawing.Color cursorHandleColor;
		private global::System.Drawing.Color legendBackGroundColor;
		private global::System.Drawing.Color legendGridColor;
		private global::System.Drawing.Color legendSelectedSignalBackgroundColor;
		private global::System.Drawing.Color legendSelectedSignalTextColor;
		private global::System.Drawing.Color legendTextColor;
		private global::System.Drawing.Color measuringValueMarkColor;
		private global::System.Drawing.Color measuringValueTextColor;
		private global::System.Drawing.Color timeScaleBackgroundColor;
		/// <summary>
		/// Starts at 0, but once it is set through TimeScaleLength it always lies between 1 and
		/// 120.
		/// </summary>
		private int timeScaleLength;
		private global::System.Drawing.Color timeScaleTextColor;
		private global::System.Drawing.Color yScaleBackgroundColor;
		/// <summary>
		/// Pen fields hold references. The property setters swap the reference, whereas
		/// ApplyAppearance changes the colour, width and dash style inside the object that is
		/// already stored here.
		/// </summary>
		private ChartAppearance.PenStyle alarmedSignalPen;
		private global::System.Drawing.Color cursorControlBackgroundColor;
		private global::System.Drawing.Color cursorControlRectColor;
		private ChartAppearance.PenStyle cursorPen1;
		private ChartAppearance.PenStyle cursorPen2;
		/// <summary>
		/// Grid line counts get no range check, so zero or negative values are stored as given.
		/// </summary>
		private int horizontalGridLines;
		private ChartAppearance.PenStyle horizontalGridPen;
		/// <summary>
		/// Fonts are stored by reference and snapshotted by reference, so the live slot and the
		/// saved slot can point at the same Font instance.
		/// </summary>
		private global::System.Drawing.Font legendTextFont;
		private global::System.Drawing.Font legendTitleFont;
		private global::System.Drawing.Font measuringValueTextFont;
		private global::System.Drawing.Font timeScaleFont;
		private ChartAppearance.PenStyle timeScaleLinePen;
		private ChartAppearance.PenStyle triggerPen;
		private int verticalGridLines;
		private ChartAppearance.PenStyle verticalGridPen;
		private global::System.Drawing.Font yScaleFont;

		/// <summary>
		/// The setter stores whatever reference it gets, null included. ApplyAppearance later
		/// writes into this object through SetPenColor, which would then throw a
		/// NullReferenceException.
		/// </summary>
		[LocalizedCategory("TXT_CHART"), Description("")]
		public ChartAppearance.PenStyle AlarmedSignalPen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.alarmedSignalPen;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.alarmedSignalPen = value;
			}
		}

		/// <summary>
		/// A rejected color leaves the previous value in place and throws nothing. For example,
		/// assigning Color.Transparent shows the warning and keeps the old background.
		/// </summary>
		[Description("")]
		[LocalizedCategory("TXT_CHART")]
		public global::System.Drawing.Color ChartBackGroundColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.chartBackGroundColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Returning early is the only effect of rejection. The caller cannot tell from the
				// setter whether the value was applied, so it has to read the property back to
				// know.
				if (ChartAppearance.IsColorRejected(value))
				{
					return;
				}
				this.chartBackGroundColor = value;
			}
		}

		[LocalizedCategory("TXT_CURSOR"), Description("")]
		public global::System.Drawing.Color CursorActiveHandleColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.cursorActiveHandleColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ChartAppearance.IsColorRejected(value))
				{
					return;
				}
				this.cursorActiveHandleColor = value;
			}
		}

		/// <summary>
		/// This setter has no IsColorRejected check, so transparent white is stored without the
		/// warning dialog, and the same holds for CursorControlRectColor.
		/// </summary>
		[Description("")]
		[LocalizedCategory("TXT_CURSOR")]
		public global::System.Drawing.Color CursorControlBackgroundColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.cursorControlBackgroundColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.cursorControlBackgroundColor = value;
			}
		}

		[Description("")]
		[LocalizedCategory("TXT_CURSOR")]
		public global::System.Drawing.Color CursorControlRectColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.cursorControlRectColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.cursorControlRectColor = value;
			}
		}

		[Description(""), LocalizedCategory("TXT_CURSOR")]
		public global::System.Drawing.Color CursorHandleColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.cursorHandleColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ChartAppearance.IsColorRejected(value))
				{
					return;
				}
				this.cursorHandleColor = value;
			}
		}

		/// <summary>
		/// Like the other pens, the snapshot of this one is a separate PenStyle, so editing the
		/// live pen after CaptureAppearance leaves the saved values unchanged.
		/// </summary>
		[LocalizedCategory("TXT_CURSOR"), Description("")]
		public ChartAppearance.PenStyle CursorPen1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.cursorPen1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.cursorPen1 = value;
			}
		}

		[Description(""), LocalizedCategory("TXT_CURSOR")]
		public ChartAppearance.PenStyle CursorPen2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.cursorPen2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.cursorPen2 = value;
			}
		}

		/// <summary>
		/// Any int is accepted and stored. Nothing here keeps the count positive.
		/// </summary>
		[Description(""), LocalizedCategory("TXT_CHART")]
		public int HorizontalGridLines
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.horizontalGridLines;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.horizontalGridLines = value;
			}
		}

		[Description(""), LocalizedCategory("TXT_CHART")]
		public ChartAppearance.PenStyle HorizontalGridPen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.horizontalGridPen;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.horizontalGridPen = value;
			}
		}

		[LocalizedCategory("TXT_LEGEND"), Description("")]
		public global::System.Drawing.Color LegendBackGroundColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.legendBackGroundColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ChartAppearance.IsColorRejected(value))
				{
					return;
				}
				this.legendBackGroundColor = value;
			}
		}

		[Description(""), LocalizedCategory("TXT_LEGEND")]
		public global::System.Drawing.Color LegendGridColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.legendGridColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ChartAppearance.IsColorRejected(value))
				{
					return;
				}
				this.legendGridColor = value;
			}
		}

		[LocalizedCategory("TXT_LEGEND"), Description("")]
		public global::System.Drawing.Color LegendSelectedSignalBackgroundColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.legendSelectedSignalBackgroundColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ChartAppearance.IsColorRejected(value))
				{
					return;
				}
				this.legendSelectedSignalBackgroundColor = value;
			}
		}

		[Description(""), LocalizedCategory("TXT_LEGEND")]
		public global::System.Drawing.Color LegendSelectedSignalTextColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.legendSelectedSignalTextColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ChartAppearance.IsColorRejected(value))
				{
					return;
				}
				this.legendSelectedSignalTextColor = value;
			}
		}

		[LocalizedCategory("TXT_LEGEND"), Description("")]
		public global::System.Drawing.Color LegendTextColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.legendTextColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ChartAppearance.IsColorRejected(value))
				{
					return;
				}
				this.legendTextColor = value;
			}
		}

		/// <summary>
		/// Font exposes no setters for its size or style, so the shared reference cannot be altered
		/// through the font. Disposing that Font elsewhere would affect the live and the saved slot
		/// alike.
		/// </summary>
		[LocalizedCategory("TXT_LEGEND"), Description("")]
		public global::System.Drawing.Font LegendTextFont
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.legendTextFont;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.legendTextFont = value;
			}
		}

		[LocalizedCategory("TXT_LEGEND"), Description("")]
		public global::System.Drawing.Font LegendTitleFont
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.legendTitleFont;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.legendTitleFont = value;
			}
		}

		[Description(""), LocalizedCategory("TXT_MEASURING_VALUE_MARK")]
		public global::System.Drawing.Color MeasuringValueMarkColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.measuringValueMarkColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ChartAppearance.IsColorRejected(value))
				{
					return;
				}
				this.measuringValueMarkColor = value;
			}
		}

		[LocalizedCategory("TXT_MEASURING_VALUE_MARK"), Description("")]
		public global::System.Drawing.Color MeasuringValueTextColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.measuringValueTextColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ChartAppearance.IsColorRejected(value))
				{
					return;
				}
				this.measuringValueTextColor = value;
			}
		}

		[LocalizedCategory("TXT_MEASURING_VALUE_MARK"), Description("")]
		public global::System.Drawing.Font MeasuringValueTextFont
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.measuringValueTextFont;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.measuringValueTextFont = value;
			}
		}

		[LocalizedCategory("TXT_XAXIS_SCALE"), Description("")]
		public global::System.Drawing.Color TimeScaleBackgroundColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.timeScaleBackgroundColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ChartAppearance.IsColorRejected(value))
				{
					return;
				}
				this.timeScaleBackgroundColor = value;
			}
		}

		[Description(""), LocalizedCategory("TXT_XAXIS_SCALE")]
		public global::System.Drawing.Font TimeScaleFont
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.timeScaleFont;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.timeScaleFont = value;
			}
		}

		/// <summary>
		/// Clamped into the range 1 to 120 instead of being rejected, and no message is shown.
		/// </summary>
		[Description(""), LocalizedCategory("TXT_XAXIS_SCALE")]
		public int TimeScaleLength
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.timeScaleLength;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// For example, 0 or -5 becomes 1, and 500 becomes 120. A value such as 60 passes
				// through unchanged.
				if (value < 1)
				{
					value = 1;
				}
				if (value > 120)
				{
					value = 120;
				}
				this.timeScaleLength = value;
			}
		}

		[LocalizedCategory("TXT_XAXIS_SCALE"), Description("")]
		public ChartAppearance.PenStyle TimeScaleLinePen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.timeScaleLinePen;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.timeScaleLinePen = value;
			}
		}

		[Description(""), LocalizedCategory("TXT_XAXIS_SCALE")]
		public global::System.Drawing.Color TimeScaleTextColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.timeScaleTextColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ChartAppearance.IsColorRejected(value))
				{
					return;
				}
				this.timeScaleTextColor = value;
			}
		}

		[Description(""), LocalizedCategory("TXT_TRIGGER")]
		public ChartAppearance.PenStyle TriggerPen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.triggerPen;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.triggerPen = value;
			}
		}

		/// <summary>
		/// Stored without validation, the same as HorizontalGridLines.
		/// </summary>
		[Description(""), LocalizedCategory("TXT_CHART")]
		public int VerticalGridLines
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.verticalGridLines;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.verticalGridLines = value;
			}
		}

		[Description(""), LocalizedCategory("TXT_CHART")]
		public ChartAppearance.PenStyle VerticalGridPen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.verticalGridPen;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.verticalGridPen = value;
			}
		}

		[LocalizedCategory("TXT_YAXIS_SCALE"), Description("")]
		public global::System.Drawing.Color YScaleBackgroundColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.yScaleBackgroundColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (ChartAppearance.IsColorRejected(value))
				{
					return;
				}
				this.yScaleBackgroundColor = value;
			}
		}

		[Description(""), LocalizedCategory("TXT_YAXIS_SCALE")]
		public global::System.Drawing.Font YScaleFont
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.yScaleFont;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.yScaleFont = value;
			}
		}

		/// <summary>
		/// Snapshot slots that only CaptureAppearance fills and only ApplyAppearance reads. Before
		/// the first capture, the pen and font slots are null, the colors are Color.Empty and the
		/// ints are 0.
		/// </summary>
		private ChartAppearance.PenStyle SavedAlarmedSignalPen { get; set; }

		private global::System.Drawing.Color SavedChartBackGroundColor { get; set; }

		private global::System.Drawing.Color SavedCursorActiveHandleColor { get; set; }

		private global::System.Drawing.Color SavedCursorControlBackgroundColor { get; set; }

		private global::System.Drawing.Color SavedCursorControlRectColor { get; set; }

		private global::System.Drawing.Color SavedCursorHandleColor { get; set; }

		private ChartAppearance.PenStyle SavedCursorPen1 { get; set; }

		private ChartAppearance.PenStyle SavedCursorPen2 { get; set; }

		private int SavedHorizontalGridLines { get; set; }

		private ChartAppearance.PenStyle SavedHorizontalGridPen { get; set; }

		private global::System.Drawing.Color SavedLegendBackGroundColor { get; set; }

		private global::System.Drawing.Color SavedLegendGridColor { get; set; }

		private global::System.Drawing.Color SavedLegendSelectedSignalBackgroundColor { get; set; }

		private global::System.Drawing.Color SavedLegendSelectedSignalTextColor { get; set; }

		private global::System.Drawing.Color SavedLegendTextColor { get; set; }

		private global::System.Drawing.Font SavedLegendTextFont { get; set; }

		private global::System.Drawing.Font SavedLegendTitleFont { get; set; }

		private global::System.Drawing.Color SavedMeasuringValueMarkColor { get; set; }

		private global::System.Drawing.Color SavedMeasuringValueTextColor { get; set; }

		private global::System.Drawing.Font SavedMeasuringValueTextFont { get; set; }

		private global::System.Drawing.Color SavedTimeScaleBackgroundColor { get; set; }

		private global::System.Drawing.Font SavedTimeScaleFont { get; set; }

		private int SavedTimeScaleLength { get; set; }

		private ChartAppearance.PenStyle SavedTimeScaleLinePen { get; set; }

		private global::System.Drawing.Color SavedTimeScaleTextColor { get; set; }

		private ChartAppearance.PenStyle SavedTriggerPen { get; set; }

		private int SavedVerticalGridLines { get; set; }

		private ChartAppearance.PenStyle SavedVerticalGridPen { get; set; }

		private global::System.Drawing.Color SavedYScaleBackgroundColor { get; set; }

		private global::System.Drawing.Font SavedYScaleFont { get; set; }

		/// <summary>
		/// Restores the last snapshot. Each value goes back through its public setter, so the color
		/// rejection and the TimeScaleLength clamp apply again. If CaptureAppearance has never run,
		/// the first pen step throws, because SavedAlarmedSignalPen is still null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ApplyAppearance()
		{
			// Fonts are assigned as plain references, and a null saved font, as before any
			// capture, is written back as null. The Color.Empty that uncaptured color slots hold
			// passes the check, because its R, G and B are 0 and not 255.
			this.LegendBackGroundColor = this.SavedLegendBackGroundColor;
			this.LegendSelectedSignalBackgroundColor = this.SavedLegendSelectedSignalBackgroundColor;
			this.LegendSelectedSignalTextColor = this.SavedLegendSelectedSignalTextColor;
			this.LegendGridColor = this.SavedLegendGridColor;
			this.LegendTextColor = this.SavedLegendTextColor;
			this.LegendTextFont = this.SavedLegendTextFont;
			this.LegendTitleFont = this.SavedLegendTitleFont;
			this.ChartBackGroundColor = this.SavedChartBackGroundColor;
			// The three attributes are copied into the live pen object, and SavedAlarmedSignalPen
			// is never assigned to the field. This keeps the snapshot separate, so a second
			// ApplyAppearance still restores the same values, and any code holding the live
			// PenStyle sees the change. The Color step goes through PenStyle.Color and its
			// rejection check.
			ChartAppearance.SetPenColor(this.AlarmedSignalPen, ChartAppearance.GetPenColor(this.SavedAlarmedSignalPen));
			ChartAppearance.SetPenWidth(this.AlarmedSignalPen, ChartAppearance.GetPenWidth(this.SavedAlarmedSignalPen));
			ChartAppearance.SetPenDashStyle(this.AlarmedSignalPen, ChartAppearance.GetPenDashStyle(this.SavedAlarmedSignalPen));
			// Grid line counts are restored without validation, just as they were captured.
			this.VerticalGridLines = this.SavedVerticalGridLines;
			this.HorizontalGridLines = this.SavedHorizontalGridLines;
			ChartAppearance.SetPenColor(this.VerticalGridPen, ChartAppearance.GetPenColor(this.SavedVerticalGridPen));
			ChartAppearance.SetPenWidth(this.VerticalGridPen, ChartAppearance.GetPenWidth(this.SavedVerticalGridPen));
			ChartAppearance.SetPenDashStyle(this.VerticalGridPen, ChartAppearance.GetPenDashStyle(this.SavedVerticalGridPen));
			ChartAppearance.SetPenColor(this.HorizontalGridPen, ChartAppearance.GetPenColor(this.SavedHorizontalGridPen));
			ChartAppearance.SetPenWidth(this.HorizontalGridPen, ChartAppearance.GetPenWidth(this.SavedHorizontalGridPen));
			ChartAppearance.SetPenDashStyle(this.HorizontalGridPen, ChartAppearance.GetPenDashStyle(this.SavedHorizontalGridPen));
			this.TimeScaleFont = this.SavedTimeScaleFont;
			this.TimeScaleBackgroundColor = this.SavedTimeScaleBackgroundColor;
			this.TimeScaleTextColor = this.SavedTimeScaleTextColor;
			ChartAppearance.SetPenColor(this.TimeScaleLinePen, ChartAppearance.GetPenColor(this.SavedTimeScaleLinePen));
			ChartAppearance.SetPenWidth(this.TimeScaleLinePen, ChartAppearance.GetPenWidth(this.SavedTimeScaleLinePen));
			ChartAppearance.SetPenDashStyle(this.TimeScaleLinePen, ChartAppearance.GetPenDashStyle(this.SavedTimeScaleLinePen));
			// An uncaptured value of 0 comes back as 1 because of the setter's clamp.
			this.TimeScaleLength = this.SavedTimeScaleLength;
			this.YScaleFont = this.SavedYScaleFont;
			this.YScaleBackgroundColor = this.SavedYScaleBackgroundColor;
			this.CursorControlBackgroundColor = this.SavedCursorControlBackgroundColor;
			this.CursorControlRectColor = this.SavedCursorControlRectColor;
			ChartAppearance.SetPenColor(this.CursorPen1, ChartAppearance.GetPenColor(this.SavedCursorPen1));
			ChartAppearance.SetPenWidth(this.CursorPen1, ChartAppearance.GetPenWidth(this.SavedCursorPen1));
			ChartAppearance.SetPenDashStyle(this.CursorPen1, ChartAppearance.GetPenDashStyle(this.SavedCursorPen1));
			ChartAppearance.SetPenColor(this.CursorPen2, ChartAppearance.GetPenColor(this.SavedCursorPen2));
			ChartAppearance.SetPenWidth(this.CursorPen2, ChartAppearance.GetPenWidth(this.SavedCursorPen2));
			ChartAppearance.SetPenDashStyle(this.CursorPen2, ChartAppearance.GetPenDashStyle(this.SavedCursorPen2));
			this.CursorHandleColor = this.SavedCursorHandleColor;
			this.CursorActiveHandleColor = this.SavedCursorActiveHandleColor;
			this.MeasuringValueMarkColor = this.SavedMeasuringValueMarkColor;
			this.MeasuringValueTextColor = this.SavedMeasuringValueTextColor;
			this.MeasuringValueTextFont = this.SavedMeasuringValueTextFont;
			ChartAppearance.SetPenColor(this.TriggerPen, ChartAppearance.GetPenColor(this.SavedTriggerPen));
			ChartAppearance.SetPenWidth(this.TriggerPen, ChartAppearance.GetPenWidth(this.SavedTriggerPen));
			ChartAppearance.SetPenDashStyle(this.TriggerPen, ChartAppearance.GetPenDashStyle(this.SavedTriggerPen));
		}

		/// <summary>
		/// Records the current appearance so that ApplyAppearance can restore it later. Colors and
		/// ints are value copies. Fonts are shared references. Each pen gets a new PenStyle with
		/// the live pen's color, width and dash style copied in.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void CaptureAppearance()
		{
			this.SavedLegendBackGroundColor = this.LegendBackGroundColor;
			this.SavedLegendSelectedSignalBackgroundColor = this.LegendSelectedSignalBackgroundColor;
			this.SavedLegendSelectedSignalTextColor = this.LegendSelectedSignalTextColor;
			this.SavedLegendGridColor = this.LegendGridColor;
			this.SavedLegendTextColor = this.LegendTextColor;
			this.SavedLegendTextFont = this.LegendTextFont;
			this.SavedLegendTitleFont = this.LegendTitleFont;
			this.SavedChartBackGroundColor = this.ChartBackGroundColor;
			// A fresh PenStyle is used because assigning the live reference would make the
			// snapshot an alias. Later edits to the live pen would then change the saved values
			// too, and ApplyAppearance would copy the pen onto itself.
			ChartAppearance.PenStyle alarmedSignalPenCopy = new ChartAppearance.PenStyle();
			ChartAppearance.SetPenColor(alarmedSignalPenCopy, ChartAppearance.GetPenColor(this.AlarmedSignalPen));
			ChartAppearance.SetPenWidth(alarmedSignalPenCopy, ChartAppearance.GetPenWidth(this.AlarmedSignalPen));
			ChartAppearance.SetPenDashStyle(alarmedSignalPenCopy, ChartAppearance.GetPenDashStyle(this.AlarmedSignalPen));
			this.SavedAlarmedSignalPen = alarmedSignalPenCopy;
			this.SavedVerticalGridLines = this.VerticalGridLines;
			this.SavedHorizontalGridLines = this.HorizontalGridLines;
			ChartAppearance.PenStyle verticalGridPenCopy = new ChartAppearance.PenStyle();
			ChartAppearance.SetPenColor(verticalGridPenCopy, ChartAppearance.GetPenColor(this.VerticalGridPen));
			ChartAppearance.SetPenWidth(verticalGridPenCopy, ChartAppearance.GetPenWidth(this.VerticalGridPen));
			ChartAppearance.SetPenDashStyle(verticalGridPenCopy, ChartAppearance.GetPenDashStyle(this.VerticalGridPen));
			this.SavedVerticalGridPen = verticalGridPenCopy;
			ChartAppearance.PenStyle horizontalGridPenCopy = new ChartAppearance.PenStyle();
			ChartAppearance.SetPenColor(horizontalGridPenCopy, ChartAppearance.GetPenColor(this.HorizontalGridPen));
			ChartAppearance.SetPenWidth(horizontalGridPenCopy, ChartAppearance.GetPenWidth(this.HorizontalGridPen));
			ChartAppearance.SetPenDashStyle(horizontalGridPenCopy, ChartAppearance.GetPenDashStyle(this.HorizontalGridPen));
			this.SavedHorizontalGridPen = horizontalGridPenCopy;
			// Only the Font reference is saved, not a copy of the font.
			this.SavedTimeScaleFont = this.TimeScaleFont;
			this.SavedTimeScaleBackgroundColor = this.TimeScaleBackgroundColor;
			this.SavedTimeScaleTextColor = this.TimeScaleTextColor;
			ChartAppearance.PenStyle timeScaleLinePenCopy = new ChartAppearance.PenStyle();
			ChartAppearance.SetPenColor(timeScaleLinePenCopy, ChartAppearance.GetPenColor(this.TimeScaleLinePen));
			ChartAppearance.SetPenWidth(timeScaleLinePenCopy, ChartAppearance.GetPenWidth(this.TimeScaleLinePen));
			ChartAppearance.SetPenDashStyle(timeScaleLinePenCopy, ChartAppearance.GetPenDashStyle(this.TimeScaleLinePen));
			this.SavedTimeScaleLinePen = timeScaleLinePenCopy;
			// The saved length is already within 1 to 120 if it was ever set through the property,
			// otherwise it is 0.
			this.SavedTimeScaleLength = this.TimeScaleLength;
			this.SavedYScaleFont = this.YScaleFont;
			this.SavedYScaleBackgroundColor = this.YScaleBackgroundColor;
			this.SavedCursorControlBackgroundColor = this.CursorControlBackgroundColor;
			this.SavedCursorControlRectColor = this.CursorControlRectColor;
			// Both cursor pens are copied separately, so they stay independent in the snapshot as
			// well.
			ChartAppearance.PenStyle cursorPen1Copy = new ChartAppearance.PenStyle();
			ChartAppearance.SetPenColor(cursorPen1Copy, ChartAppearance.GetPenColor(this.CursorPen1));
			ChartAppearance.SetPenWidth(cursorPen1Copy, ChartAppearance.GetPenWidth(this.CursorPen1));
			ChartAppearance.SetPenDashStyle(cursorPen1Copy, ChartAppearance.GetPenDashStyle(this.CursorPen1));
			this.SavedCursorPen1 = cursorPen1Copy;
			ChartAppearance.PenStyle cursorPen2Copy = new ChartAppearance.PenStyle();
			ChartAppearance.SetPenColor(cursorPen2Copy, ChartAppearance.GetPenColor(this.CursorPen2));
			ChartAppearance.SetPenWidth(cursorPen2Copy, ChartAppearance.GetPenWidth(this.CursorPen2));
			ChartAppearance.SetPenDashStyle(cursorPen2Copy, ChartAppearance.GetPenDashStyle(this.CursorPen2));
			this.SavedCursorPen2 = cursorPen2Copy;
			this.SavedCursorHandleColor = this.CursorHandleColor;
			this.SavedCursorActiveHandleColor = this.CursorActiveHandleColor;
			this.SavedMeasuringValueMarkColor = this.MeasuringValueMarkColor;
			this.SavedMeasuringValueTextColor = this.MeasuringValueTextColor;
			this.SavedMeasuringValueTextFont = this.MeasuringValueTextFont;
			// The trigger pen is the last item captured. ApplyAppearance restores it last as well,
			// though no step depends on another's order.
			ChartAppearance.PenStyle triggerPenCopy = new ChartAppearance.PenStyle();
			ChartAppearance.SetPenColor(triggerPenCopy, ChartAppearance.GetPenColor(this.TriggerPen));
			ChartAppearance.SetPenWidth(triggerPenCopy, ChartAppearance.GetPenWidth(this.TriggerPen));
			ChartAppearance.SetPenDashStyle(triggerPenCopy, ChartAppearance.GetPenDashStyle(this.TriggerPen));
			this.SavedTriggerPen = triggerPenCopy;
		}

		/// <summary>
		/// Returns true only for a color whose alpha is 0 and whose red, green and blue are all
		/// 255, the ARGB values of Color.Transparent. For example, (0,255,255,255) is rejected,
		/// while (0,0,0,0) and opaque white (255,255,255,255) pass. A rejection also shows a
		/// warning dialog.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool RejectTransparentColor(global::System.Drawing.Color o)
		{
			// Any single component that differs makes the color acceptable, and the method returns
			// without any UI.
			if (o.A != 0 || o.R != byte.MaxValue || o.G != byte.MaxValue || o.B != byte.MaxValue)
			{
				return false;
			}
			// The message is the resource text for the given id, passed through
			// MonitorControl.Translate, shown with an empty caption, an OK button and a Hand icon.
			// MessageBox.Show is modal, so the setter that triggered it waits until the dialog is
			// dismissed.
			ChartAppearance.ShowMessageBox(ChartAppearance.WrapMonitorValue(ChartAppearance.GetResourceText(11990)), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return true;
		}

		/// <summary>
		/// Returns a fixed named color. GetWhiteColor, GetCyanColor, GetBlackColor, GetBeigeColor,
		/// GetTransparentColor, GetDarkBlueColor, GetOrangeRedColor and GetRedColor below do the
		/// same for their own colors.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static global::System.Drawing.Color GetLightGrayColor()
		{
			return Color.LightGray;
		}

		/// <summary>
		/// The argument must be a PenStyle. Another type throws InvalidCastException, and null
		/// throws NullReferenceException once Color is set. The value goes through PenStyle.Color,
		/// so transparent white is rejected there.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPenColor(object o, Color s)
		{
			((ChartAppearance.PenStyle)o).Color = s;
		}

		/// <summary>
		/// Sets the dash style on the pen's underlying Pen through PenStyle.DashStyle, with no
		/// check of its own.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPenDashStyle(object o, DashStyle s)
		{
			((ChartAppearance.PenStyle)o).DashStyle = s;
		}

		/// <summary>
		/// Sets the width through PenStyle.Width with no range check.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPenWidth(object o, float s)
		{
			((ChartAppearance.PenStyle)o).Width = s;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static global::System.Drawing.Color GetWhiteColor()
		{
			return Color.White;
		}

		/// <summary>
		/// Returns the underlying Pen of a PenStyle, typed as object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetPen(object o)
		{
			return ((ChartAppearance.PenStyle)o).Pen;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetCyanColor()
		{
			return Color.Cyan;
		}

		/// <summary>
		/// Works directly on a System.Drawing.Pen and so bypasses the transparent-white check that
		/// PenStyle.Color applies.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetNativePenColor(object o, Color s)
		{
			((Pen)o).Color = s;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetNativePenWidth(object o, float s)
		{
			((Pen)o).Width = s;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetBlackColor()
		{
			return Color.Black;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetBeigeColor()
		{
			return Color.Beige;
		}

		/// <summary>
		/// Passes the integer id to ResourceStrings.PMHanM2DI2 and returns its result untyped.
		/// RejectTransparentColor uses it to get the warning text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetResourceText(int o)
		{
			return global::ResourceStrings.ResourceStrings.PMHanM2DI2(o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetTransparentColor()
		{
			return Color.Transparent;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetDarkBlueColor()
		{
			return Color.DarkBlue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetOrangeRedColor()
		{
			return Color.OrangeRed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetRedColor()
		{
			return Color.Red;
		}

		/// <summary>
		/// Forwards to RejectTransparentColor, so calling it can display the warning dialog as a
		/// side effect.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsColorRejected(global::System.Drawing.Color o)
		{
			return ChartAppearance.RejectTransparentColor(o);
		}

		/// <summary>
		/// The getters below cast their argument to PenStyle, so they fail the same way as the
		/// setters when given null or another type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static global::System.Drawing.Color GetPenColor(object o)
		{
			return ((ChartAppearance.PenStyle)o).Color;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static float GetPenWidth(object o)
		{
			return ((ChartAppearance.PenStyle)o).Width;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DashStyle GetPenDashStyle(object o)
		{
			return ((ChartAppearance.PenStyle)o).DashStyle;
		}

		/// <summary>
		/// Passes the value to MonitorControl.Translate and returns its result untyped.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object WrapMonitorValue(object o)
		{
			return global::MonCtrlLib.MonitorControl.Translate(o);
		}

		/// <summary>
		/// Casts both text and caption to string, so a non-string value throws
		/// InvalidCastException. A null value passes the cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DialogResult ShowMessageBox(object o, object s, MessageBoxButtons u, MessageBoxIcon v)
		{
			return MessageBox.Show((string)o, (string)s, u, v);
		}

		/// <summary>
		/// ExpandableObjectConverter lets a property grid expand each pen into its browsable Color,
		/// DashStyle and Width entries.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public class PenStyle : GlobalizedTypeDescriptor, IDisposable
		{
			/// <summary>
			/// Typed as object but always used as a Pen. Every accessor casts it, so all reads and
			/// writes act on this one Pen instance.
			/// </summary>
			private object nativePen;

			/// <summary>
			/// Reads the color straight from the Pen. The setter skips transparent white in the
			/// same way as the outer color properties, so the pen keeps its previous color.
			/// </summary>
			[Description("")]
			public global::System.Drawing.Color Color
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ChartAppearance.PenStyle.GetNativePenColor(this.nativePen);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					if (ChartAppearance.PenStyle.IsColorRejected(value))
					{
						return;
					}
					ChartAppearance.PenStyle.SetNativePenColor(this.nativePen, value);
				}
			}

			/// <summary>
			/// Passed to the Pen unchanged. PenStyle itself adds no validation.
			/// </summary>
			[Description("")]
			public DashStyle DashStyle
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ChartAppearance.PenStyle.GetNativePenDashStyle(this.nativePen);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ChartAppearance.PenStyle.SetNativePenDashStyle(this.nativePen, value);
				}
			}

			/// <summary>
			/// Hidden from the property grid and from IntelliSense. It returns the same Pen that
			/// Color, DashStyle and Width act on, so changes made through it show up in those
			/// properties.
			/// </summary>
			[Browsable(false)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public Pen Pen
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return (Pen)this.nativePen;
				}
			}

			/// <summary>
			/// No range check here, so any float is handed straight to Pen.Width.
			/// </summary>
			[Description("")]
			public float Width
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ChartAppearance.PenStyle.GetNativePenWidth(this.nativePen);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ChartAppearance.PenStyle.SetNativePenWidth(this.nativePen, value);
				}
			}

			/// <summary>
			/// Follows the usual dispose pattern: Dispose(true) releases the Pen, then
			/// GC.SuppressFinalize tells the runtime not to finalize this object.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				ChartAppearance.PenStyle.DisposeTarget(this, true);
				ChartAppearance.PenStyle.SuppressFinalizeObject(this);
			}

			/// <summary>
			/// Returning an empty string leaves the collapsed pen entry without summary text
			/// wherever ToString is used to show the object.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override string ToString()
			{
				return string.Empty;
			}

			/// <summary>
			/// Releases the Pen only when called with true and a pen is present. A call with false,
			/// or with no pen, does nothing.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected virtual void Dispose(bool o)
			{
				if (o && this.nativePen != null)
				{
					ChartAppearance.PenStyle.DisposePen(this.nativePen);
				}
			}

			/// <summary>
			/// Returns Color.Black, the same value as the outer GetBlackColor.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Color GetBlackColor()
			{
				return Color.Black;
			}

			/// <summary>
			/// Cast helpers that PenStyle's properties use to read and write the Pen's dash style,
			/// color and width.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetNativePenDashStyle(object o, DashStyle s)
			{
				((Pen)o).DashStyle = s;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Color GetNativePenColor(object o)
			{
				return ((Pen)o).Color;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static DashStyle GetNativePenDashStyle(object o)
			{
				return ((Pen)o).DashStyle;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static float GetNativePenWidth(object o)
			{
				return ((Pen)o).Width;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetNativePenWidth(object o, float s)
			{
				((Pen)o).Width = s;
			}

			/// <summary>
			/// Calls Dispose(bool) virtually, so an override in a class derived from PenStyle runs
			/// instead of the base version.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void DisposeTarget(object o, bool s)
			{
				((ChartAppearance.PenStyle)o).Dispose(s);
			}

			/// <summary>
			/// Delegates to the outer RejectTransparentColor, so the pen color setter and the chart
			/// color setters share one rule and one warning dialog.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsColorRejected(global::System.Drawing.Color o)
			{
				return ChartAppearance.RejectTransparentColor(o);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetNativePenColor(object o, Color s)
			{
				((Pen)o).Color = s;
			}

			/// <summary>
			/// Asks the garbage collector not to call a finalizer for the given object.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SuppressFinalizeObject(object o)
			{
				GC.SuppressFinalize(o);
			}

			/// <summary>
			/// Disposes the Pen and frees its GDI+ handle. The wrapping PenStyle should not be used
			/// for drawing afterwards.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void DisposePen(object o)
			{
				((Pen)o).Dispose();
			}
		}
	}
}
