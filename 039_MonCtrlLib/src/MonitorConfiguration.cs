/*
 * Gathers a monitor's style, settings, start time, signal lists and per-signal checkbox arrays
 * behind IMonitorConfiguration, and turns them into one tab-indented XML string through ToString.
 * The constructor only stores the references it is given, so the XML reflects those objects as
 * they are when ToString runs, not as they were at construction. ToString writes the data in a
 * fixed order: temporary-file path, a MonCtrlStyle block of colors, fonts and pens, sampling time,
 * start time, signals, checkbox states, then arithmetic signals. Any failure while writing is
 * logged through the injected logger and rethrown.
 */
#region using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Core.Lib.Interface;
using Core.Lib.Utils;
// ReSharper disable InconsistentNaming

#endregion

namespace MonCtrlLib
{
    internal class MonitorConfiguration : IMonitorConfiguration
    {
        /// <summary>
        /// Used only in the ToString catch block, to report a serialization failure before it is
        /// rethrown.
        /// </summary>
        private readonly ICustomLogger _logger;
        
        #region Construction and Destruction

        /// <summary>
        /// Assigns each argument to its property with no validation and no copying, so the lists
        /// and checkbox arrays stay shared with the caller. Later additions to signalList, or
        /// changes to a checkbox's Checked state, show up in the next ToString call. Nulls are
        /// accepted here and only fail later, when ToString dereferences them.
        /// </summary>
        internal MonitorConfiguration(ICustomLogger logger, DateTime startTime, 
                                      IMonCtrlStyle monCtrlStyle, 
                                      IMonitorSetting monitorSettings, 
                                      List<ISignal> signalList, 
                                      int maxNumberOfSignals, 
                                      List<IArithmeticSignal> arithmeticSignalList,
                                      CheckBox[] checkBoxShowSignal, CheckBox[] checkBoxScaleValue)
        {
            _logger = logger;
            
            StartTime = startTime;

            MonCtrlStyle = monCtrlStyle;
            MonitorSettings = monitorSettings;
            Signals = signalList;
            // Sets how many checkbox pairs ToString writes; nothing checks it against the lengths
            // of the two checkbox arrays.
            MaxNumberOfSignals = maxNumberOfSignals;
            ArithmeticSignals = arithmeticSignalList;
            CheckBoxShowSignal = checkBoxShowSignal;
            CheckBoxScaleValue = checkBoxScaleValue;
        }
        #endregion

        #region public methods

        // ReSharper disable LocalizableElement
        public DateTime StartTime { get; set; }

        public IMonCtrlStyle MonCtrlStyle { get; set; }

        public IMonitorSetting MonitorSettings { get; set; }

        public List<ISignal> Signals { get; set; }

        public int MaxNumberOfSignals { get; set; }

        public List<IArithmeticSignal> ArithmeticSignals { get; set; }

        /// <summary>
        /// Read in parallel with CheckBoxScaleValue, by position 0 to MaxNumberOfSignals-1, so both
        /// arrays need at least MaxNumberOfSignals entries.
        /// </summary>
        public CheckBox[] CheckBoxShowSignal { get; set; }

        public CheckBox[] CheckBoxScaleValue { get; set; }

        /// <summary>
        /// Builds the XML into a StringBuilder through an XmlWriter and returns it as a snapshot.
        /// The element names and their order written below form the format, so any reader of this
        /// text must match them exactly.
        /// </summary>
        public override string ToString()
        {
            var stringBuilder = new System.Text.StringBuilder();
            try
            {
                // OmitXmlDeclaration stays at its default, so the text begins with an XML
                // declaration, which names utf-16 as the encoding because the target is a
                // StringBuilder.
                var settings = new XmlWriterSettings { Indent = true, IndentChars = "\t" };
                using (XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, settings))
                {
                    xmlWriter.WriteStartElement("MonitorConfiguration");

                    // MonitorSettings and MonCtrlStyle are dereferenced without null checks; a
                    // null here throws NullReferenceException, which the catch below logs and
                    // rethrows.
                    xmlWriter.WriteElementString("PathOfTemporaryFiles", MonitorSettings.PathOfTemporaryFiles);

                    // Style
                    xmlWriter.WriteStartElement("MonCtrlStyle");

                    // Colors are stored as the signed 32-bit integer from ToArgb, so opaque colors
                    // come out negative; opaque white, for example, is written as -1. Only the
                    // channel values survive, not the named-color identity.
                    xmlWriter.WriteElementString("LegendBackGroundColor", MonCtrlStyle.LegendBackGroundColor.ToArgb().ToString());
                    xmlWriter.WriteElementString("SelectedSignalBackgroundColor", MonCtrlStyle.LegendSelectedSignalBackgroundColor.ToArgb().ToString());
                    xmlWriter.WriteElementString("SelectedSignalTextColor", MonCtrlStyle.LegendSelectedSignalTextColor.ToArgb().ToString());
                    xmlWriter.WriteElementString("LegendGridColor", MonCtrlStyle.LegendGridColor.ToArgb().ToString());
                    xmlWriter.WriteElementString("LegendTextColor", MonCtrlStyle.LegendTextColor.ToArgb().ToString());

                    xmlWriter.WriteElementString("CursorControlBackgroundColor", MonCtrlStyle.CursorControlBackgroundColor.ToArgb().ToString());
                    xmlWriter.WriteElementString("CursorControlRectColor", MonCtrlStyle.CursorControlRectColor.ToArgb().ToString());

                    // The same TimeScaleLength value is written again further down as
                    // AxesTimeScaleLength, so both elements always carry equal values.
                    xmlWriter.WriteElementString("TimeScaleLength", MonCtrlStyle.TimeScaleLength.ToString());

                    // Each font is flattened into family name, size and the Bold and Italic flags.
                    // Underline, Strikeout and the font's Unit are not written, so the size is
                    // read in whatever unit the font used.
                    xmlWriter.WriteStartElement("LegendFont");
                    xmlWriter.WriteElementString("FontFamily", MonCtrlStyle.LegendTextFont.FontFamily.Name);
                    // Numbers go through the parameterless ToString, which uses the current
                    // culture, so a size of 8.25 is written as 8,25 on a system whose decimal
                    // separator is a comma.
                    xmlWriter.WriteElementString("FontSize", MonCtrlStyle.LegendTextFont.Size.ToString());
                    xmlWriter.WriteElementString("FontBold", MonCtrlStyle.LegendTextFont.Bold.ToString());
                    xmlWriter.WriteElementString("FontItalic", MonCtrlStyle.LegendTextFont.Italic.ToString());
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement("LegendTitleFont");
                    xmlWriter.WriteElementString("FontFamily", MonCtrlStyle.LegendTitleFont.FontFamily.Name);
                    xmlWriter.WriteElementString("FontSize", MonCtrlStyle.LegendTitleFont.Size.ToString());
                    xmlWriter.WriteElementString("FontBold", MonCtrlStyle.LegendTitleFont.Bold.ToString());
                    xmlWriter.WriteElementString("FontItalic", MonCtrlStyle.LegendTitleFont.Italic.ToString());
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteElementString("ChartBackGroundColor", MonCtrlStyle.ChartBackGroundColor.ToArgb().ToString());

                    // Each pen is written as its color, its DashStyle cast to an integer and its
                    // width; other Pen settings such as caps or a custom DashPattern are not part
                    // of the output.
                    xmlWriter.WriteStartElement("PenAlarmSignal");
                    xmlWriter.WriteElementString("PenColor", MonCtrlStyle.AlarmedSignalPen.Pen.Color.ToArgb().ToString());
                    xmlWriter.WriteElementString("PenDashStyle", ((int)MonCtrlStyle.AlarmedSignalPen.Pen.DashStyle).ToString());
                    xmlWriter.WriteElementString("PenWidth", MonCtrlStyle.AlarmedSignalPen.Pen.Width.ToString());
                    xmlWriter.WriteEndElement();

                    // Boolean flags are written with bool.ToString, which gives the text True or
                    // False.
                    xmlWriter.WriteElementString("CheckBoxVerticalLines", MonCtrlStyle.VerticalGridLines.ToString());
                    xmlWriter.WriteElementString("CheckBoxHorizontalLines", MonCtrlStyle.HorizontalGridLines.ToString());

                    xmlWriter.WriteStartElement("PenVerticalGridLines");
                    xmlWriter.WriteElementString("PenColor", MonCtrlStyle.VerticalGridPen.Pen.Color.ToArgb().ToString());
                    xmlWriter.WriteElementString("PenDashStyle", ((int)MonCtrlStyle.VerticalGridPen.Pen.DashStyle).ToString());
                    xmlWriter.WriteElementString("PenWidth", MonCtrlStyle.VerticalGridPen.Pen.Width.ToString());
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement("PenHorizontalGridLines");
                    xmlWriter.WriteElementString("PenColor", MonCtrlStyle.HorizontalGridPen.Pen.Color.ToArgb().ToString());
                    xmlWriter.WriteElementString("PenDashStyle", ((int)MonCtrlStyle.HorizontalGridPen.Pen.DashStyle).ToString());
                    xmlWriter.WriteElementString("PenWidth", MonCtrlStyle.HorizontalGridPen.Pen.Width.ToString());
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement("AxesFont");
                    xmlWriter.WriteElementString("FontFamily", MonCtrlStyle.TimeScaleFont.FontFamily.Name);
                    xmlWriter.WriteElementString("FontSize", MonCtrlStyle.TimeScaleFont.Size.ToString());
                    xmlWriter.WriteElementString("FontBold", MonCtrlStyle.TimeScaleFont.Bold.ToString());
                    xmlWriter.WriteElementString("FontItalic", MonCtrlStyle.TimeScaleFont.Italic.ToString());
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteElementString("AxesBackGroundColor",  MonCtrlStyle.TimeScaleBackgroundColor.ToArgb().ToString());
                    xmlWriter.WriteElementString("AxesScaleColor",       MonCtrlStyle.TimeScaleTextColor.ToArgb().ToString());

                    xmlWriter.WriteStartElement("AxesLinePen");
                    xmlWriter.WriteElementString("PenColor", MonCtrlStyle.TimeScaleLinePen.Pen.Color.ToArgb().ToString());
                    xmlWriter.WriteElementString("PenDashStyle", ((int)MonCtrlStyle.TimeScaleLinePen.Pen.DashStyle).ToString());
                    xmlWriter.WriteElementString("PenWidth", MonCtrlStyle.TimeScaleLinePen.Pen.Width.ToString());
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteElementString("AxesTimeScaleLength",  MonCtrlStyle.TimeScaleLength.ToString());

                    xmlWriter.WriteStartElement("YScaleFont");
                    xmlWriter.WriteElementString("FontFamily", MonCtrlStyle.YScaleFont.FontFamily.Name);
                    xmlWriter.WriteElementString("FontSize", MonCtrlStyle.YScaleFont.Size.ToString());
                    xmlWriter.WriteElementString("FontBold", MonCtrlStyle.YScaleFont.Bold.ToString());
                    xmlWriter.WriteElementString("FontItalic", MonCtrlStyle.YScaleFont.Italic.ToString());
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteElementString("YAxesBackGroundColor", MonCtrlStyle.YScaleBackgroundColor.ToArgb().ToString());

                    xmlWriter.WriteStartElement("CursorPen1");
                    xmlWriter.WriteElementString("PenColor", MonCtrlStyle.CursorPen1.Pen.Color.ToArgb().ToString());
                    xmlWriter.WriteElementString("PenDashStyle", ((int)MonCtrlStyle.CursorPen1.Pen.DashStyle).ToString());
                    xmlWriter.WriteElementString("PenWidth", MonCtrlStyle.CursorPen1.Pen.Width.ToString());
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement("CursorPen2");
                    xmlWriter.WriteElementString("PenColor", MonCtrlStyle.CursorPen2.Pen.Color.ToArgb().ToString());
                    xmlWriter.WriteElementString("PenDashStyle", ((int)MonCtrlStyle.CursorPen2.Pen.DashStyle).ToString());
                    xmlWriter.WriteElementString("PenWidth", MonCtrlStyle.CursorPen2.Pen.Width.ToString());
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteElementString("CursorHandleColor", MonCtrlStyle.CursorHandleColor.ToArgb().ToString());
                    xmlWriter.WriteElementString("CursorActiveHandleColor", MonCtrlStyle.CursorActiveHandleColor.ToArgb().ToString());

                    xmlWriter.WriteElementString("MeasuringValueMarkColor", MonCtrlStyle.MeasuringValueMarkColor.ToArgb().ToString());
                    xmlWriter.WriteElementString("MeasuringValueTextColor", MonCtrlStyle.MeasuringValueTextColor.ToArgb().ToString());

                    xmlWriter.WriteStartElement("MeasuringValueTextFont");
                    xmlWriter.WriteElementString("FontFamily", MonCtrlStyle.MeasuringValueTextFont.FontFamily.Name);
                    xmlWriter.WriteElementString("FontSize", MonCtrlStyle.MeasuringValueTextFont.Size.ToString());
                    xmlWriter.WriteElementString("FontBold", MonCtrlStyle.MeasuringValueTextFont.Bold.ToString());
                    xmlWriter.WriteElementString("FontItalic", MonCtrlStyle.MeasuringValueTextFont.Italic.ToString());
                    xmlWriter.WriteEndElement();

                    // Closes MonCtrlStyle, so SamplingTime and everything after it are direct
                    // children of the root element.
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteElementString("SamplingTime", MonitorSettings.SampleInterval.ToString());

                    // Start time
                    xmlWriter.WriteStartElement("StartTime");
                    // The start time is split into components down to whole seconds, so
                    // milliseconds and DateTimeKind are dropped; 10:15:30.750 is stored as hour
                    // 10, minute 15, second 30, with no time-zone information.
                    xmlWriter.WriteElementString("StartTime_Year", StartTime.Year.ToString());
                    xmlWriter.WriteElementString("StartTime_Month", StartTime.Month.ToString());
                    xmlWriter.WriteElementString("StartTime_Day", StartTime.Day.ToString());
                    xmlWriter.WriteElementString("StartTime_Hour", StartTime.Hour.ToString());
                    xmlWriter.WriteElementString("StartTime_Minute", StartTime.Minute.ToString());
                    xmlWriter.WriteElementString("StartTime_Second", StartTime.Second.ToString());
                    xmlWriter.WriteEndElement();

                    // Signals
                    xmlWriter.WriteStartElement("Signals");
                    // Signals are written in list order. That position is what the SignalA and
                    // SignalB indexes of the arithmetic signals refer to, so the order carries
                    // meaning.
                    for (var count = 0; count < Signals.Count; count++)
                    {
                        xmlWriter.WriteStartElement("Signal");

                        xmlWriter.WriteElementString("Name", Signals[count].Name);

                        // Channel and OpcAddress appear only when their DTO is present, so a
                        // Signal element may hold either, both or neither, and its number of
                        // children is not fixed.
                        if (Signals[count].ParameterDto != null)
                        {
                            xmlWriter.WriteElementString("Channel", Signals[count].ParameterDto.Channel.ToString());
                        }

                        if (Signals[count].AppParameterDto != null)
                        {
                            xmlWriter.WriteElementString("OpcAddress", Signals[count].AppParameterDto.OpcAddress);
                        }

                        xmlWriter.WriteElementString("DriveNode", Signals[count].DriveNode.ToString());
                        xmlWriter.WriteElementString("Group", Signals[count].Group.ToString());
                        xmlWriter.WriteElementString("Index", Signals[count].Index.ToString());
                        // The enum values are cast to int, so the output stores numbers, not
                        // member names. Changing the numeric values of ParDataType or
                        // DisplayFormat members changes the meaning of numbers already written.
                        xmlWriter.WriteElementString("DataType", ((int)Signals[count].ParDataType).ToString());
                        xmlWriter.WriteElementString("DisplayFormat", ((int)Signals[count].DisplayFormat).ToString());

                        // These values also use current-culture formatting, so their decimal
                        // separator depends on the machine that writes them.
                        xmlWriter.WriteElementString("MinValue", Signals[count].MinValue.ToString());
                        xmlWriter.WriteElementString("MaxValue", Signals[count].MaxValue.ToString());
                        xmlWriter.WriteElementString("AlarmLimitLow", Signals[count].AlarmLimitLow.ToString());
                        xmlWriter.WriteElementString("AlarmLimitHigh", Signals[count].AlarmLimitHigh.ToString());
                        xmlWriter.WriteElementString("Mask", Signals[count].Mask.ToString());

                        xmlWriter.WriteStartElement("PenSignal");
                        xmlWriter.WriteElementString("PenColor", Signals[count].SignalPen.Pen.Color.ToArgb().ToString());
                        xmlWriter.WriteElementString("PenDashStyle", ((int)Signals[count].SignalPen.Pen.DashStyle).ToString());
                        xmlWriter.WriteElementString("PenWidth", Signals[count].SignalPen.Pen.Width.ToString());
                        xmlWriter.WriteEndElement();

                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();

                    // Check boxes
                    xmlWriter.WriteStartElement("CheckBoxes");
                    // Loops up to MaxNumberOfSignals, not Signals.Count or the array lengths. If
                    // either array is shorter, the indexer throws IndexOutOfRangeException, which
                    // is logged and rethrown, and no XML is returned.
                    for (var count = 0; count < MaxNumberOfSignals; count++)
                    {
                        xmlWriter.WriteStartElement("CheckBox");
                        // Number is the zero-based array position; it pairs each show flag and
                        // scale flag with the signal slot of the same index.
                        xmlWriter.WriteElementString("Number", count.ToString());
                        xmlWriter.WriteElementString("CheckBoxShowSignal", CheckBoxShowSignal[count].Checked.ToString());
                        xmlWriter.WriteElementString("CheckBoxScaleValue", CheckBoxScaleValue[count].Checked.ToString());
                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();

                    // Arithmetic signals
                    for (var count = 0; count < ArithmeticSignals.Count; count++)
                    {
                        // ArithmeticSignal elements sit directly under the root, with no enclosing
                        // container like Signals or CheckBoxes; when the list is empty, none are
                        // written at all.
                        xmlWriter.WriteStartElement("ArithmeticSignal");

                        xmlWriter.WriteElementString("Name", ArithmeticSignals[count].Name);
                        xmlWriter.WriteElementString("ArithmeticOper", ((int)ArithmeticSignals[count].ArithmeticOper).ToString());

                        xmlWriter.WriteStartElement("PenSignal");
                        xmlWriter.WriteElementString("PenColor", ArithmeticSignals[count].SignalPen.Pen.Color.ToArgb().ToString());
                        xmlWriter.WriteElementString("PenDashStyle", ((int)ArithmeticSignals[count].SignalPen.Pen.DashStyle).ToString());
                        xmlWriter.WriteElementString("PenWidth", ArithmeticSignals[count].SignalPen.Pen.Width.ToString());
                        xmlWriter.WriteEndElement();

                        xmlWriter.WriteElementString("MinValue", ArithmeticSignals[count].MinValue.ToString());
                        xmlWriter.WriteElementString("MaxValue", ArithmeticSignals[count].MaxValue.ToString());
                        // AlarmLow and AlarmHigh are written under the same AlarmLimitLow and
                        // AlarmLimitHigh tags that ordinary signals use.
                        xmlWriter.WriteElementString("AlarmLimitLow", ArithmeticSignals[count].AlarmLow.ToString());
                        xmlWriter.WriteElementString("AlarmLimitHigh", ArithmeticSignals[count].AlarmHigh.ToString());
                        
                        xmlWriter.WriteElementString("NumberOfDecimals", ArithmeticSignals[count].NumberOfDecimals.ToString());

                        // Operands are stored as positions in Signals, matched by reference
                        // identity, not by name or Equals. Both start at 0, so an operand that is
                        // null or not in Signals is written as 0, the same as the first signal.
                        var indexSignalA = 0;
                        var indexSignalB = 0;
                        // The scan does not stop at the first match, so if the same object appears
                        // twice, the last position wins. Example: with Signals = [s0, s1, s2],
                        // SignalA = s2 and SignalB not in the list, the output is SignalA 2 and
                        // SignalB 0.
                        for (var index = 0; index < Signals.Count; index++)
                        {
                            if (ReferenceEquals(Signals[index], ArithmeticSignals[count].SignalA))
                            {
                                indexSignalA = index;
                            }

                            if (ReferenceEquals(Signals[index], ArithmeticSignals[count].SignalB))
                            {
                                indexSignalB = index;
                            }
                        }

                        xmlWriter.WriteElementString("SignalA", indexSignalA.ToString());
                        xmlWriter.WriteElementString("SignalB", indexSignalB.ToString());

                        xmlWriter.WriteEndElement();
                    }

                    xmlWriter.WriteEndElement();
                    // Flush pushes the buffered output into the StringBuilder. The builder is read
                    // only after the using block has disposed the writer.
                    xmlWriter.Flush();
                }
            }
            catch (Exception exception)
            {
                // Only the message is logged, as a warning. A throw with no argument rethrows the
                // same exception with its original stack trace, so callers still see the failure.
                _logger.Warn("MonitorConfiguration::ToString() exception: " + exception.Message);
                throw;
            }

            // Reached only when no exception occurred, and returns the complete document,
            // declaration included.
            return (stringBuilder.ToString());
        }
        #endregion
    }
}
