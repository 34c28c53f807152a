/*
 * Holds the colors, fonts, pens and numbers that a monitor chart control draws with, each exposed
 * as a categorized property. Most color setters silently drop any value that
 * MonCtrlStyleUtils.IsColorTransparent flags, and TimeScaleLength is clamped to 1..120, so what is
 * stored can differ from what was assigned. Clone builds a second instance through those same
 * setters and gives it its own pen objects, while Restore copies another IMonCtrlStyle back into
 * this one and substitutes the constructor's default pens where the source has none. Equals and
 * GetHashCode both work over the same set of properties, and one message window service is passed
 * to every pen and transparency check.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using Core.Lib;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib;

internal partial class MonCtrlStyle : GlobalizedTypeDescriptor, IMonCtrlStyle
{
  /// <summary>
  /// Passed to every ChartPen this class creates and to each transparency check, so copies and
  /// restored pens all use the service given to the constructor. It takes no part in Equals or
  /// GetHashCode.
  /// </summary>
  private readonly IMessageWindowService m_messageWindowService;
  /// <summary>
  /// The constructor never assigns the Color fields, so each holds default(Color), which is
  /// Color.Empty, until a setter stores a value. Most of them change only when the new value passes
  /// the transparency check.
  /// </summary>
  private Color m_clrChartBackGroundColor;
  private Color m_clrCursorActiveHandleColor;
  private Color m_clrCursorHandleColor;
  private Color m_clrLegendBackGroundColor;
  private Color m_clrLegendGridColor;
  private Color m_clrLegendSelectedSignalBackgroundColor;
  private Color m_clrLegendSelectedSignalFontColor;
  private Color m_clrLegendFontColor;
  private Color m_clrMeasuringValueMarkColor;
  private Color m_clrMeasuringValueTextColor;
  private Color m_clrTimeScaleBackgroundColor;
  /// <summary>
  /// Zero until TimeScaleLength is first assigned, because the constructor leaves it alone. After
  /// any assignment through the property it lies between 1 and 120.
  /// </summary>
  private int m_nTimeScaleLength;
  private Color m_clrTimeScaleTextColor;
  private Color m_clrYScaleBackgroundColor;
  /// <summary>
  /// Pen fields are only ever replaced as a whole, by their setters and by Restore. Nothing here
  /// edits a pen in place, so a pen returned by a getter stays the stored object until the next
  /// assignment.
  /// </summary>
  private IChartPen m_pnAlarmedSignalPen;
  private Color m_clrCrousorControlBackgroundColor;
  private Color m_clrCrousorControlRectColor;
  private IChartPen m_pnCursor1Pen;
  private IChartPen m_pnCursor2Pen;
  private int m_nHorizontalGridLines;
  private IChartPen m_pnHorizontalGridPen;
  /// <summary>
  /// Font fields start as null because nothing here gives them a value. Clone and Restore copy only
  /// the reference, so several styles can end up sharing one Font object.
  /// </summary>
  private Font m_fntLegendTextFont;
  private Font m_fntLegendTitleFont;
  private Font m_fntMeasuringValueTextFont;
  private Font m_fntTimeScaleFont;
  private IChartPen m_pnTimeScaleLinePen;
  private IChartPen m_pnTriggerPen;
  private int m_nVerticalGridLines;
  private IChartPen m_pnVerticalGridPen;
  private Font m_fntYScaleFont;

  // The pens start as Restore's defaults.
  public MonCtrlStyle(IMessageWindowService messageWindowService)
  {
    // Kept in a field so that later Clone and Restore calls can hand the same service to the pens
    // they build.
    this.m_messageWindowService = messageWindowService;
    this.m_pnAlarmedSignalPen = new ChartPen(messageWindowService) { Color = Color.Cyan, Width = 4f };
    this.m_pnVerticalGridPen = new ChartPen(messageWindowService) { Color = Color.LightGray, DashStyle = DashStyle.Dot, Width = 2f };
    this.m_pnHorizontalGridPen = new ChartPen(messageWindowService) { Color = Color.LightGray, DashStyle = DashStyle.Dot, Width = 2f };
    this.m_pnTimeScaleLinePen = new ChartPen(messageWindowService) { Color = Color.Beige };
    this.m_pnCursor1Pen = new ChartPen(messageWindowService) { Color = Color.DarkBlue, Width = 1f };
    this.m_pnCursor2Pen = new ChartPen(messageWindowService) { Color = Color.DarkBlue, Width = 1f };
    this.m_pnTriggerPen = new ChartPen(messageWindowService) { Color = Color.Red, DashStyle = DashStyle.Dash, Width = 2f };
  }

  [LocalizedCategory("TXT_CHART")]
  [Description("")]
  public Color ChartBackGroundColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrChartBackGroundColor;
    [MethodImpl(MethodImplOptions.NoInlining)] set
    {
      // A color that IsColorTransparent flags is dropped without an error, so the previous value
      // stays. The same guard appears on most color setters below, and it runs again inside Clone
      // and Restore because both assign through these properties.
      if (MonCtrlStyleUtils.IsColorTransparent(value, this.m_messageWindowService))
        return;
      this.m_clrChartBackGroundColor = value;
    }
  }

  [LocalizedCategory("TXT_CHART")]
  [Description("")]
  public IChartPen AlarmedSignalPen
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_pnAlarmedSignalPen;
    // Stores the reference exactly as given: the pen is not copied here and null is not checked.
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_pnAlarmedSignalPen = value;
  }

  [LocalizedCategory("TXT_LEGEND")]
  [Description("")]
  public Color LegendBackGroundColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrLegendBackGroundColor;
    [MethodImpl(MethodImplOptions.NoInlining)] set
    {
      if (MonCtrlStyleUtils.IsColorTransparent(value, this.m_messageWindowService))
        return;
      this.m_clrLegendBackGroundColor = value;
    }
  }

  [LocalizedCategory("TXT_CURSOR")]
  [Description("")]
  public Color CursorControlBackgroundColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrCrousorControlBackgroundColor;
    // Unlike most color setters in this class, this one and CursorControlRectColor store any
    // value, transparent colors included.
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_clrCrousorControlBackgroundColor = value;
  }

  [LocalizedCategory("TXT_CURSOR")]
  [Description("")]
  public Color CursorControlRectColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrCrousorControlRectColor;
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_clrCrousorControlRectColor = value;
  }

  [LocalizedCategory("TXT_CURSOR")]
  [Description("")]
  public Color CursorHandleColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrCursorHandleColor;
    [MethodImpl(MethodImplOptions.NoInlining)] set
    {
      if (MonCtrlStyleUtils.IsColorTransparent(value, this.m_messageWindowService))
        return;
      this.m_clrCursorHandleColor = value;
    }
  }

  [Description("")]
  [LocalizedCategory("TXT_CURSOR")]
  public Color CursorActiveHandleColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrCursorActiveHandleColor;
    [MethodImpl(MethodImplOptions.NoInlining)] set
    {
      if (MonCtrlStyleUtils.IsColorTransparent(value, this.m_messageWindowService))
        return;
      this.m_clrCursorActiveHandleColor = value;
    }
  }

  [Description("")]
  [LocalizedCategory("TXT_CURSOR")]
  public IChartPen CursorPen1
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_pnCursor1Pen;
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_pnCursor1Pen = value;
  }

  [LocalizedCategory("TXT_CURSOR")]
  [Description("")]
  public IChartPen CursorPen2
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_pnCursor2Pen;
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_pnCursor2Pen = value;
  }

  [LocalizedCategory("TXT_CHART")]
  [Description("")]
  public int HorizontalGridLines
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_nHorizontalGridLines;
    // Stored as given with no range check, so zero or negative counts are kept unchanged.
    // VerticalGridLines behaves the same way.
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_nHorizontalGridLines = value;
  }

  [LocalizedCategory("TXT_CHART")]
  [Description("")]
  public IChartPen HorizontalGridPen
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_pnHorizontalGridPen;
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_pnHorizontalGridPen = value;
  }

  [LocalizedCategory("TXT_LEGEND")]
  [Description("")]
  public Color LegendGridColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrLegendGridColor;

    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      if (MonCtrlStyleUtils.IsColorTransparent(value, this.m_messageWindowService))
        return;
      this.m_clrLegendGridColor = value;
    }
  }

  [LocalizedCategory("TXT_LEGEND")]
  [Description("")]
  public Color LegendSelectedSignalBackgroundColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrLegendSelectedSignalBackgroundColor;

    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      if (MonCtrlStyleUtils.IsColorTransparent(value, this.m_messageWindowService))
        return;
      this.m_clrLegendSelectedSignalBackgroundColor = value;
    }
  }

  [Description("")]
  [LocalizedCategory("TXT_LEGEND")]
  public Color LegendSelectedSignalTextColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrLegendSelectedSignalFontColor;

    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      if (MonCtrlStyleUtils.IsColorTransparent(value, this.m_messageWindowService))
        return;
      this.m_clrLegendSelectedSignalFontColor = value;
    }
  }

  [Description("")]
  [LocalizedCategory("TXT_LEGEND")]
  public Color LegendTextColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrLegendFontColor;

    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      if (MonCtrlStyleUtils.IsColorTransparent(value, this.m_messageWindowService))
        return;
      this.m_clrLegendFontColor = value;
    }
  }

  [Description("")]
  [LocalizedCategory("TXT_LEGEND")]
  public Font LegendTextFont
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_fntLegendTextFont;
    // Only the reference is kept, and Clone and Restore pass that same reference on, so one Font
    // object may be shared by several styles.
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_fntLegendTextFont = value;
  }

  [Description("")]
  [LocalizedCategory("TXT_LEGEND")]
  public Font LegendTitleFont
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_fntLegendTitleFont;
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_fntLegendTitleFont = value;
  }

  [Description("")]
  [LocalizedCategory("TXT_MEASURING_VALUE_MARK")]
  public Color MeasuringValueMarkColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrMeasuringValueMarkColor;
    [MethodImpl(MethodImplOptions.NoInlining)] set
    {
      if (MonCtrlStyleUtils.IsColorTransparent(value, this.m_messageWindowService))
        return;
      this.m_clrMeasuringValueMarkColor = value;
    }
  }

  [LocalizedCategory("TXT_MEASURING_VALUE_MARK")]
  [Description("")]
  public Color MeasuringValueTextColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrMeasuringValueTextColor;
    [MethodImpl(MethodImplOptions.NoInlining)] set
    {
      if (MonCtrlStyleUtils.IsColorTransparent(value, this.m_messageWindowService))
        return;
      this.m_clrMeasuringValueTextColor = value;
    }
  }

  [Description("")]
  [LocalizedCategory("TXT_MEASURING_VALUE_MARK")]
  public Font MeasuringValueTextFont
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_fntMeasuringValueTextFont;
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_fntMeasuringValueTextFont = value;
  }

  [LocalizedCategory("TXT_XAXIS_SCALE")]
  [Description("")]
  public Color TimeScaleBackgroundColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrTimeScaleBackgroundColor;
    [MethodImpl(MethodImplOptions.NoInlining)] set
    {
      if (MonCtrlStyleUtils.IsColorTransparent(value, this.m_messageWindowService))
        return;
      this.m_clrTimeScaleBackgroundColor = value;
    }
  }

  [LocalizedCategory("TXT_XAXIS_SCALE")]
  [Description("")]
  public Font TimeScaleFont
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_fntTimeScaleFont;
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_fntTimeScaleFont = value;
  }

  [Description("")]
  [LocalizedCategory("TXT_XAXIS_SCALE")]
  public int TimeScaleLength
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_nTimeScaleLength;

    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      // Out-of-range values are clamped rather than rejected: 0 or -5 becomes 1, 500 becomes 120,
      // and 60 is stored as 60. Because Clone and Restore assign through here, a source whose
      // field still holds its initial 0 yields a copy holding 1.
      if (value < 1)
        value = 1;
      if (value > 120)
        value = 120;
      this.m_nTimeScaleLength = value;
    }
  }

  [Description("")]
  [LocalizedCategory("TXT_XAXIS_SCALE")]
  public IChartPen TimeScaleLinePen
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_pnTimeScaleLinePen;
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_pnTimeScaleLinePen = value;
  }

  [LocalizedCategory("TXT_XAXIS_SCALE")]
  [Description("")]
  public Color TimeScaleTextColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrTimeScaleTextColor;
    [MethodImpl(MethodImplOptions.NoInlining)] set
    {
      if (MonCtrlStyleUtils.IsColorTransparent(value, this.m_messageWindowService))
        return;
      this.m_clrTimeScaleTextColor = value;
    }
  }

  [LocalizedCategory("TXT_TRIGGER")]
  [Description("")]
  public IChartPen TriggerPen
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_pnTriggerPen;
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_pnTriggerPen = value;
  }

  [LocalizedCategory("TXT_CHART")]
  [Description("")]
  public int VerticalGridLines
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_nVerticalGridLines;
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_nVerticalGridLines = value;
  }

  [LocalizedCategory("TXT_CHART")]
  [Description("")]
  public IChartPen VerticalGridPen
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_pnVerticalGridPen;
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_pnVerticalGridPen = value;
  }

  [Description("")]
  [LocalizedCategory("TXT_YAXIS_SCALE")]
  public Color YScaleBackgroundColor
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_clrYScaleBackgroundColor;
    [MethodImpl(MethodImplOptions.NoInlining)] set
    {
      if (MonCtrlStyleUtils.IsColorTransparent(value, this.m_messageWindowService))
        return;
      this.m_clrYScaleBackgroundColor = value;
    }
  }

  [LocalizedCategory("TXT_YAXIS_SCALE")]
  [Description("")]
  public Font YScaleFont
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get => this.m_fntYScaleFont;
    [MethodImpl(MethodImplOptions.NoInlining)] set => this.m_fntYScaleFont = value;
  }

  /// <summary>
  /// Builds a new style with the same service and copies every property through its setters.
  /// Colors, ints and fonts are assigned directly, fonts by reference. Each pen is rebuilt as a
  /// fresh ChartPen that carries over only Color, Width and DashStyle, so editing a pen on the copy
  /// leaves this style's pen untouched.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public IMonCtrlStyle Clone()
  {
    // The object initializer runs after the constructor, so the default pens that constructor made
    // are overwritten here. Every assignment also passes the setter filters: a color that
    // IsColorTransparent rejects leaves the copy's field at its initial value, and TimeScaleLength
    // is clamped.
    MonCtrlStyle cloneMonCtrlStyle = new MonCtrlStyle(this.m_messageWindowService)
    {
      LegendBackGroundColor = this.LegendBackGroundColor,
      LegendSelectedSignalBackgroundColor = this.LegendSelectedSignalBackgroundColor,
      LegendSelectedSignalTextColor = this.LegendSelectedSignalTextColor,
      LegendGridColor = this.LegendGridColor,
      LegendTextColor = this.LegendTextColor,
      LegendTextFont = this.LegendTextFont,
      LegendTitleFont = this.LegendTitleFont,
      ChartBackGroundColor = this.ChartBackGroundColor,
      AlarmedSignalPen = new ChartPen(this.m_messageWindowService)
      {
        Color = this.AlarmedSignalPen.Color,
        Width = this.AlarmedSignalPen.Width,
        DashStyle = this.AlarmedSignalPen.DashStyle
      },
      VerticalGridLines = this.VerticalGridLines,
      HorizontalGridLines = this.HorizontalGridLines,
      VerticalGridPen = new ChartPen(this.m_messageWindowService)
      {
        Color = this.VerticalGridPen.Color,
        Width = this.VerticalGridPen.Width,
        DashStyle = this.VerticalGridPen.DashStyle
      },
      HorizontalGridPen = new ChartPen(this.m_messageWindowService)
      {
        Color = this.HorizontalGridPen.Color,
        Width = this.HorizontalGridPen.Width,
        DashStyle = this.HorizontalGridPen.DashStyle
      },
      TimeScaleFont = this.TimeScaleFont,
      TimeScaleBackgroundColor = this.TimeScaleBackgroundColor,
      TimeScaleTextColor = this.TimeScaleTextColor,
      TimeScaleLinePen = new ChartPen(this.m_messageWindowService)
      {
        Color = this.TimeScaleLinePen.Color,
        Width = this.TimeScaleLinePen.Width,
        DashStyle = this.TimeScaleLinePen.DashStyle
      },
      TimeScaleLength = this.TimeScaleLength,
      YScaleFont = this.YScaleFont,
      YScaleBackgroundColor = this.YScaleBackgroundColor,
      CursorControlBackgroundColor = this.CursorControlBackgroundColor,
      CursorControlRectColor = this.CursorControlRectColor,
      CursorPen1 = new ChartPen(this.m_messageWindowService)
      {
        Color = this.CursorPen1.Color,
        Width = this.CursorPen1.Width,
        DashStyle = this.CursorPen1.DashStyle
      },
      CursorPen2 = new ChartPen(this.m_messageWindowService)
      {
        Color = this.CursorPen2.Color,
        Width = this.CursorPen2.Width,
        DashStyle = this.CursorPen2.DashStyle
      },
      CursorHandleColor = this.CursorHandleColor,
      CursorActiveHandleColor = this.CursorActiveHandleColor,
      MeasuringValueMarkColor = this.MeasuringValueMarkColor,
      MeasuringValueTextColor = this.MeasuringValueTextColor,
      MeasuringValueTextFont = this.MeasuringValueTextFont,
      TriggerPen = new ChartPen(this.m_messageWindowService)
      {
        Color = this.TriggerPen.Color,
        Width = this.TriggerPen.Width,
        DashStyle = this.TriggerPen.DashStyle
      }
    };
    return cloneMonCtrlStyle;
  }

  /// <summary>
  /// Two styles are equal when every visual property matches; the message window service is not
  /// compared. Checks run in the same property order as Clone and stop at the first mismatch.
  /// Colors and ints use value equality, while fonts and pens call Equals on the other style's
  /// member with this style's member as the argument.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public override bool Equals(object value)
  {
    // Any object that is not a MonCtrlStyle, null included, is unequal. The pattern also binds the
    // cast value that every check below reads.
    if (!(value is MonCtrlStyle cloneValueMonCtrlStyle))
      return false;
    // The color local is reused as a scratch slot so that Color.Equals runs on this style's value
    // against the other style's value.
    Color color = this.LegendBackGroundColor;
    if (!color.Equals(cloneValueMonCtrlStyle.LegendBackGroundColor))
      return false;
    color = this.LegendSelectedSignalBackgroundColor;
    if (!color.Equals(cloneValueMonCtrlStyle.LegendSelectedSignalBackgroundColor))
      return false;
    color = this.LegendSelectedSignalTextColor;
    if (!color.Equals(cloneValueMonCtrlStyle.LegendSelectedSignalTextColor))
      return false;
    color = this.LegendGridColor;
    if (!color.Equals(cloneValueMonCtrlStyle.LegendGridColor))
      return false;
    color = this.LegendTextColor;
    if (!color.Equals(cloneValueMonCtrlStyle.LegendTextColor))
      return false;
    // Font comparison follows Font.Equals on the other style's font rather than reference
    // identity.
    if (!cloneValueMonCtrlStyle.LegendTextFont.Equals(this.LegendTextFont))
      return false;
    if (!cloneValueMonCtrlStyle.LegendTitleFont.Equals(this.LegendTitleFont))
      return false;
    color = this.ChartBackGroundColor;
    if (!color.Equals(cloneValueMonCtrlStyle.ChartBackGroundColor))
      return false;
    // Pen equality is delegated to the other style's IChartPen.Equals. Since Clone builds fresh
    // pen objects, whether a clone compares equal here depends on that method comparing pen
    // contents.
    if (!cloneValueMonCtrlStyle.AlarmedSignalPen.Equals(this.AlarmedSignalPen))
      return false;
    // ownValue plays the same scratch role for the int properties, which compare by plain value.
    int ownValue = this.VerticalGridLines;
    if (!ownValue.Equals(cloneValueMonCtrlStyle.VerticalGridLines))
      return false;
    ownValue = this.HorizontalGridLines;
    if (!ownValue.Equals(cloneValueMonCtrlStyle.HorizontalGridLines))
      return false;
    if (!cloneValueMonCtrlStyle.VerticalGridPen.Equals(this.VerticalGridPen))
      return false;
    if (!cloneValueMonCtrlStyle.HorizontalGridPen.Equals(this.HorizontalGridPen))
      return false;
    if (!cloneValueMonCtrlStyle.TimeScaleFont.Equals(this.TimeScaleFont))
      return false;
    color = this.TimeScaleBackgroundColor;
    if (!color.Equals(cloneValueMonCtrlStyle.TimeScaleBackgroundColor))
      return false;
    color = this.TimeScaleTextColor;
    if (!color.Equals(cloneValueMonCtrlStyle.TimeScaleTextColor))
      return false;
    if (!cloneValueMonCtrlStyle.TimeScaleLinePen.Equals(this.TimeScaleLinePen))
      return false;
    ownValue = this.TimeScaleLength;
    if (!ownValue.Equals(cloneValueMonCtrlStyle.TimeScaleLength))
      return false;
    if (!cloneValueMonCtrlStyle.YScaleFont.Equals(this.YScaleFont))
      return false;
    color = this.YScaleBackgroundColor;
    if (!color.Equals(cloneValueMonCtrlStyle.YScaleBackgroundColor))
      return false;
    color = this.CursorControlBackgroundColor;
    if (!color.Equals(cloneValueMonCtrlStyle.CursorControlBackgroundColor))
      return false;
    color = this.CursorControlRectColor;
    if (!color.Equals(cloneValueMonCtrlStyle.CursorControlRectColor))
      return false;
    if (!cloneValueMonCtrlStyle.CursorPen1.Equals(this.CursorPen1))
      return false;
    if (!cloneValueMonCtrlStyle.CursorPen2.Equals(this.CursorPen2))
      return false;
    color = this.CursorHandleColor;
    if (!color.Equals(cloneValueMonCtrlStyle.CursorHandleColor))
      return false;
    color = this.CursorActiveHandleColor;
    if (!color.Equals(cloneValueMonCtrlStyle.CursorActiveHandleColor))
      return false;
    color = this.MeasuringValueMarkColor;
    if (!color.Equals(cloneValueMonCtrlStyle.MeasuringValueMarkColor))
      return false;
    color = this.MeasuringValueTextColor;
    if (!color.Equals(cloneValueMonCtrlStyle.MeasuringValueTextColor))
      return false;
    if (!cloneValueMonCtrlStyle.MeasuringValueTextFont.Equals(this.MeasuringValueTextFont))
      return false;
    // The result of the last comparison is returned directly, so reaching this point means every
    // earlier property matched.
    return cloneValueMonCtrlStyle.TriggerPen.Equals(this.TriggerPen);
  }

  /// <summary>
  /// XORs the hash of each property that Equals compares, so two styles that Equals accepts give
  /// the same hash as long as the Font and IChartPen hashes agree with their own Equals. For the
  /// int terms alone, VerticalGridLines 4 and HorizontalGridLines 6 give 4 ^ 6 = 2. Swapping the
  /// two values also gives 2, because XOR does not record which property held which value.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public override int GetHashCode()
  {
    return this.LegendBackGroundColor.GetHashCode() ^ this.LegendSelectedSignalBackgroundColor.GetHashCode() ^ this.LegendSelectedSignalTextColor.GetHashCode() ^ this.LegendGridColor.GetHashCode() ^ this.LegendTextColor.GetHashCode() ^ this.LegendTextFont.GetHashCode() ^ this.LegendTitleFont.GetHashCode() ^ this.ChartBackGroundColor.GetHashCode() ^ this.AlarmedSignalPen.GetHashCode() ^ this.VerticalGridLines.GetHashCode() ^ this.HorizontalGridLines.GetHashCode() ^ this.VerticalGridPen.GetHashCode() ^ this.HorizontalGridPen.GetHashCode() ^ this.TimeScaleFont.GetHashCode() ^ this.TimeScaleBackgroundColor.GetHashCode() ^ this.TimeScaleTextColor.GetHashCode() ^ this.TimeScaleLinePen.GetHashCode() ^ this.TimeScaleLength.GetHashCode() ^ this.YScaleFont.GetHashCode() ^ this.YScaleBackgroundColor.GetHashCode() ^ this.CursorControlBackgroundColor.GetHashCode() ^ this.CursorControlRectColor.GetHashCode() ^ this.CursorPen1.GetHashCode() ^ this.CursorPen2.GetHashCode() ^ this.CursorHandleColor.GetHashCode() ^ this.CursorActiveHandleColor.GetHashCode() ^ this.MeasuringValueMarkColor.GetHashCode() ^ this.MeasuringValueTextColor.GetHashCode() ^ this.MeasuringValueTextFont.GetHashCode() ^ this.LegendSelectedSignalBackgroundColor.GetHashCode() ^ this.LegendSelectedSignalBackgroundColor.GetHashCode() ^ this.LegendSelectedSignalBackgroundColor.GetHashCode() ^ this.LegendSelectedSignalBackgroundColor.GetHashCode() ^ this.TriggerPen.GetHashCode();
  }

  /// <summary>
  /// Copies every property of the given style into this one and returns this instance. A null
  /// argument changes nothing. Values pass through this style's setters, so transparent colors are
  /// skipped and TimeScaleLength is clamped, as in Clone.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public IMonCtrlStyle Restore(IMonCtrlStyle clone)
  {
    // Null means there is nothing to restore. Returning this keeps the caller's reference usable
    // unchanged.
    if (clone == null)
      return this;
    // Colors are assigned one at a time. A color that IsColorTransparent flags leaves this style's
    // current color in place rather than clearing it.
    this.LegendBackGroundColor = clone.LegendBackGroundColor;
    this.LegendSelectedSignalBackgroundColor = clone.LegendSelectedSignalBackgroundColor;
    this.LegendSelectedSignalTextColor = clone.LegendSelectedSignalTextColor;
    this.LegendGridColor = clone.LegendGridColor;
    this.LegendTextColor = clone.LegendTextColor;
    // Fonts are taken by reference, null included, with no fallback value.
    this.LegendTextFont = clone.LegendTextFont;
    this.LegendTitleFont = clone.LegendTitleFont;
    this.ChartBackGroundColor = clone.ChartBackGroundColor;
    // Each pen is rebuilt with the ChartPen constructor that takes a source pen and the service,
    // so this style never shares a pen object with the clone. If the clone's pen is null, a
    // default pen is built first and then copied; here that is cyan at width 4, as in the
    // constructor.
    this.AlarmedSignalPen = new ChartPen(clone.AlarmedSignalPen ?? new ChartPen(this.m_messageWindowService)
    {
      Color = Color.Cyan,
      Width = 4f
    }, this.m_messageWindowService);
    // Grid line counts are copied as given; unlike TimeScaleLength, they have no range to enforce.
    this.VerticalGridLines = clone.VerticalGridLines;
    this.HorizontalGridLines = clone.HorizontalGridLines;
    // Falls back to the dotted light gray pen of width 2 when the clone has none. The horizontal
    // grid pen below uses the identical default.
    this.VerticalGridPen = new ChartPen(clone.VerticalGridPen ?? new ChartPen(this.m_messageWindowService)
    {
      Color = Color.LightGray,
      DashStyle = DashStyle.Dot,
      Width = 2f
    }, this.m_messageWindowService);
    this.HorizontalGridPen = new ChartPen(clone.HorizontalGridPen ?? new ChartPen(this.m_messageWindowService)
    {
      Color = Color.LightGray,
      DashStyle = DashStyle.Dot,
      Width = 2f
    }, this.m_messageWindowService);
    this.TimeScaleFont = clone.TimeScaleFont;
    this.TimeScaleBackgroundColor = clone.TimeScaleBackgroundColor;
    this.TimeScaleTextColor = clone.TimeScaleTextColor;
    // This fallback sets only the color, so its width and dash style are whatever ChartPen starts
    // with.
    this.TimeScaleLinePen = new ChartPen(clone.TimeScaleLinePen ?? new ChartPen(this.m_messageWindowService)
    {
      Color = Color.Beige
    }, this.m_messageWindowService);
    // Clamped to 1..120 by the setter, so a 0 from a clone that never set it becomes 1.
    this.TimeScaleLength = clone.TimeScaleLength;
    this.YScaleFont = clone.YScaleFont;
    this.YScaleBackgroundColor = clone.YScaleBackgroundColor;
    this.CursorControlBackgroundColor = clone.CursorControlBackgroundColor;
    this.CursorControlRectColor = clone.CursorControlRectColor;
    // Both cursor pens fall back to the same dark blue pen of width 1. A clone missing both still
    // yields two separate pen objects with identical settings.
    this.CursorPen1 = new ChartPen(clone.CursorPen1 ?? new ChartPen(this.m_messageWindowService)
    {
      Color = Color.DarkBlue,
      Width = 1f
    }, this.m_messageWindowService);
    this.CursorPen2 = new ChartPen(clone.CursorPen2 ?? new ChartPen(this.m_messageWindowService)
    {
      Color = Color.DarkBlue,
      Width = 1f
    }, this.m_messageWindowService);
    this.CursorHandleColor = clone.CursorHandleColor;
    this.CursorActiveHandleColor = clone.CursorActiveHandleColor;
    this.MeasuringValueMarkColor = clone.MeasuringValueMarkColor;
    this.MeasuringValueTextColor = clone.MeasuringValueTextColor;
    this.MeasuringValueTextFont = clone.MeasuringValueTextFont;
    // The trigger fallback is the red dashed pen of width 2, matching the constructor.
    this.TriggerPen = new ChartPen(clone.TriggerPen ?? new ChartPen(this.m_messageWindowService)
    {
      Color = Color.Red,
      DashStyle = DashStyle.Dash,
      Width = 2f
    }, this.m_messageWindowService);
    // Returning this rather than a new object means the caller's own style is the one changed in
    // place.
    return this;
  }
}
