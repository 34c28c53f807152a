/*
 * Keeps a row of editing controls in step with the item chosen in DeviceSelector, where indexes
 * below the signal count address signals and higher indexes address channels offset by that count.
 * RefreshDisplay fills the value labels and lays out the row. ShowDashStyle and ShowPenWidth copy
 * the item's current line settings into their combo boxes, which the Fill methods populate.
 * ApplyDashStyle and ApplyValues write the combo text back to the item and invalidate graphBox so
 * the chart redraws. LoadColorNames and DrawColorItem fill and owner-draw the color list.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace MonCtrlLib
{
 public partial class MonitorControl : UserControl
 {
  /// <summary>
  /// Shows the selected item's scaled range values and its label captions, then lines the controls
  /// up left to right.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void
   RefreshDisplay()
  {
   int num = DeviceSelector.SelectedIndex;
   if(num < 0)
   {
    return;
   }
   // Valid indexes run from zero up to the signal count plus the combined channel count; with 3
   // signals and 2 channels, index 5 is rejected.
   if(num >= GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()))
   {
    return;
   }
   try
   {
    SetChecked(EnabledCheck, IsChecked(channelCheckBoxes[num]));
    string value3 = null;
    string value5 = null;
    string value;
    string value6;
    // A signal supplies four scaled values. A channel is looked up at num minus the signal count
    // (index 4 with 3 signals is channel 1) and supplies only two.
    if(num < GetSignalCount(GetSignals()))
    {
     value = (string)ScaleSampleValue(GetSignals()[num], LowerEstimates[num]);
     value6 = (string)ScaleSampleValue(GetSignals()[num], MaxValues[num]);
     value3 = (string)ScaleSampleValue(GetSignals()[num],
      GetSignalValue(GetSignals()[num]));
     value5 = (string)ScaleSampleValue(GetSignals()[num],
      GetSignalAverage(GetSignals()[num]));
    }else
    {
     value = (string)ScaleAlternateSample(
      GetChannels()[num - GetSignalCount(GetSignals())],
       LowerEstimates[num]);
     value6 = (string)ScaleAlternateSample(
      GetChannels()[num - GetSignalCount(GetSignals())],
       MaxValues[num]);
    }
    SetControlCaption(ValueLabel, JoinThree(
     ConvertValue(FormatItem(18552)), FormatItem(9048), value));
    SetControlCaption(NameLabel, JoinThree(
     ConvertValue(FormatItem(18570)), FormatItem(9048), value6));
    // value3 stays null for channels, so their current and average labels are hidden instead of
    // showing stale text.
    if(value3 != null)
    {
     SetControlVisible(StatusLabel, true);
     SetControlVisible(UnitLabel, true);
     SetControlCaption(StatusLabel,
      JoinThree(
       ConvertValue(
        FormatItem(18632)), FormatItem(9048),
         value3));
     SetControlCaption(UnitLabel,
      JoinThree(
       ConvertValue(
        FormatItem(18662)), FormatItem(9048),
         value5));
    }else
    {
     SetControlVisible(StatusLabel, false);
     SetControlVisible(UnitLabel, false);
    }
    SetControlCaption(CurrentLabel,
     JoinTwo(
      FormatItem(20724),
       GetControlCaption(valueLabels[num])));
    SetControlCaption(MaxLabel,
     JoinTwo(
      FormatItem(20736),
       GetControlCaption(valueLabels2[num])));
    SetControlCaption(MinLabel, JoinTwo(FormatItem(20748),
     GetControlCaption(nameLabels[num])));
    SetControlCaption(TitleLabel, JoinTwo(FormatItem(20766),
     GetControlCaption(statusLabels2[num])));
   }catch{};
   // Any exception in the captions above is swallowed, so this layout still runs. Each control is
   // placed 4 pixels right of the previous one's right edge, so the chain must run in this order
   // after the captions have changed the widths.
   SetControlLeft(ColorBox, GetControlRight(DeviceSelector) + 4);
   SetControlLeft(DashStyleBox, GetControlRight(ColorBox) + 4);
   SetControlLeft(FourthCombo, GetControlRight(DashStyleBox) + 4);
   SetControlLeft(EnabledCheck, GetControlRight(FourthCombo) + 4);
   SetControlLeft(ValueLabel, GetControlRight(EnabledCheck) + 4);
   SetControlLeft(NameLabel, GetControlRight(ValueLabel) + 4);
   SetControlLeft(StatusLabel, GetControlRight(NameLabel) + 4);
   SetControlLeft(UnitLabel, GetControlRight(StatusLabel) + 4);
   SetControlLeft(CurrentLabel, GetControlRight(UnitLabel) + 4);
   SetControlLeft(MaxLabel, GetControlRight(CurrentLabel) + 4);
   SetControlLeft(MinLabel, GetControlRight(MaxLabel) + 4);
   SetControlLeft(TitleLabel, GetControlRight(MinLabel) + 4);
  }
  /// <summary>
  /// Runs the refresh steps together so labels, dash style, width and colors all reflect the
  /// current selection.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void
   OnRefreshRequested(object o, System.EventArgs s)
  {
   RefreshDisplay();
   ShowDashStyle();
   ShowPenWidth();
   RecolorChangedItems();
  }
  /// <summary>
  /// Reads the dash style from the channel's result or from the signal's chart pen and shows its
  /// enum name in DashStyleBox.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void
   ShowDashStyle()
  {
   DashStyle style;
   int num2 = DeviceSelector.SelectedIndex;
   if(num2 < 0)
   {
    return;
   }
   if(num2 >= GetSignalCount(GetSignals()) +
    GetCombinedCount(GetChannels()))
   {
    return;
   }
   if(num2 >= GetSignalCount(GetSignals()))
   {
    style = GetTraceDashStyle(GetResult(GetChannels()
     [num2 - GetSignalCount(GetSignals())]));
   }else
   {
    style = GetPenDashStyle(GetChartPen(
     GetDisplayText(GetSignals()[num2])));
   }
   SetControlCaption(DashStyleBox, style.ToString());
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void
    ShowPenWidth()
  {
   float width;
   int num2 = DeviceSelector.SelectedIndex;
   if(num2 < 0)
   {
    return;
   }
   if(num2 >= GetSignalCount(GetSignals()) +
    GetCombinedCount(GetChannels()))
   {
    return;
   }
   if(num2 >= GetSignalCount(GetSignals()))
   {
    width = GetTraceWidth(GetResult(GetChannels()
     [num2 - GetSignalCount(GetSignals())]));
   }else
   {
    width =
    GetPenWidth(GetChartPen(
     GetDisplayText(GetSignals()[num2])));
   }
   // The width is truncated to an int and given the same suffix FillWidthValues uses, so the text
   // matches one of the list entries for widths 1 to 5.
   SetControlCaption(FourthCombo, JoinTwo(
    ((int)width).ToString(), FormatItem(20784)));
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void
   FillDashStyles()
  {
   ClearComboBoxItems(GetComboBoxItems(DashStyleBox));
   string [] items = (string[])GetEnumNames(typeof(DashStyle));
   // The loop stops one short, so the last enum name is never offered.
   for(int num = 0; num < items.Length - 1; num++)
   {
    AddComboBoxItem(GetComboBoxItems(DashStyleBox), items[num]);
   }
   ShowDashStyle();
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void
   FillWidthValues()
  {
   ClearComboBoxItems(GetComboBoxItems(FourthCombo));
   // Offers widths 1 through 5, each as the number followed by the suffix.
   for(int num = 1; num < 6; num++)
   {
    AddComboBoxItem(GetComboBoxItems(FourthCombo),
     JoinTwo(num.ToString(), FormatItem(20784)));
   }
   ShowPenWidth();
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void
   ApplyDashStyle(object o, System.EventArgs s)
  {
   int num2 = DeviceSelector.SelectedIndex;
   if(num2 < 0)
   {
    return;
   }
   if(num2 >= GetSignalCount(GetSignals()) +
    GetCombinedCount(GetChannels()))
   {
    return;
   }
   // The position of the matching name is cast to DashStyle, so this relies on the names being
   // listed in value order, as the DashStyle members are numbered from zero.
   string[] array = (string[])GetEnumNames(typeof(DashStyle));
   for(int num = 0; num < array.Length - 1; num++)
   {
    if(!IsEqualText(array[num], GetControlCaption(DashStyleBox)))
    {
     continue;
    }
    if(num2 >= GetSignalCount(GetSignals()))
    {
     SetDashStyle(GetResult(GetChannels()
       [num2 - GetSignalCount(GetSignals())]), (DashStyle)num);
    }else
    {
     SetDashStyle(GetDisplayText(GetSignals()[num2]),
      (DashStyle)num);
    }
   }
   // The graph is invalidated even when no name matched and nothing changed.
   InvalidateControl(graphBox);
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void
   ApplyValues(object o, System.EventArgs s)
  {
   int num2 = DeviceSelector.SelectedIndex;
   if(num2 < 0)
   {
    return;
   }
   if(num2 >= GetSignalCount(GetSignals()) +
    GetCombinedCount(GetChannels()))
   {
    return;
   }
   // Rebuilds each candidate text and compares it to the combo caption; the matching number
   // becomes the line width, so a typed value outside 1 to 5 applies nothing.
   for(int num = 1; num < 6; num++)
   {
    if(!IsEqualText(JoinTwo(num.ToString(),
     FormatItem(20784)), GetControlCaption(FourthCombo)))
    {
     continue;
    }
    if(num2 >= GetSignalCount(GetSignals()))
    {
     SetLineWidth(GetResult(GetChannels()
   [num2 - GetSignalCount(GetSignals())]), num);
    }else
    {
     SetLineWidth(GetDisplayText(GetSignals()[num2]), num);
    }
   }
   InvalidateControl(graphBox);
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void
   LoadColorNames()
  {
   // Reflects over the public static properties declared on Color, which include its named colors.
   PropertyInfo[] properties = typeof(Color).GetProperties(BindingFlags.DeclaredOnly
     |BindingFlags.Static|BindingFlags.Public);
   for(int num = 0; num < properties.Length; num++)
   {
    PropertyInfo property = properties[num];
    // Properties whose text contains this item string are left out of the list.
    if(!StringContains(property.ToString(), FormatItem(20794)))
    {
     AddComboBoxItem(GetComboBoxItems(ColorBox),
      property.Name);
    }
   }
   RecolorChangedItems();
  }
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void
   DrawColorItem(object o, System.Windows.Forms.DrawItemEventArgs s)
  {
   Graphics g = s.Graphics;
   Rectangle rectangle = s.Bounds;
   // A negative index means there is no item to draw.
   if(s.Index < 0)
   {
    return;
   }
   string text =
    ((System.Windows.Forms.ComboBox)o).Items[s.Index].ToString();
   Brush brush = new SolidBrush(Color.FromName(text));
   // Draws a swatch 20 pixels wide, inset 5 pixels at top and bottom, with the name starting 2
   // pixels to its right; Color.FromName turns the item text back into the color.
   FillGraphicsRectangle(g, brush, rectangle.X, rectangle.Y + 5,
    20, rectangle.Height - 10);
   DrawMeasuringString(g, text, labelFont, GetBlackBrush(),
    rectangle.X + 22, rectangle.Top);
   DisposeBrush(brush);
  }
 }
}
