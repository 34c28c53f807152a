/*
 * Saves the monitor's chart appearance, sampling settings, last update time, signals, channel
 * check box states and combined channels as indented XML text, and rebuilds them from such text.
 * The getter walks each settings object in a fixed order and writes one element per value, with
 * font and pen values grouped under wrapper elements. The setter reads the same element names with
 * a forward-only reader. It keeps each leaf's text and the latest font, pen and signal fields in
 * locals, and applies them when the enclosing element ends. Both halves use
 * GetConversionSettings(), GetSignals(), GetChannels() and tickCounter, so each FormatItem key
 * number must match between writer and reader.
 */
using Alarms;
using App.Charting;
using App.Drives.Parameters;
using Core.Lib;
using Core.Lib.BaseClass;
using StartupLoader;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        #region Properties

        /// <summary>
        /// Whole monitor setup as one XML string. Reading it builds a new document each time from
        /// the live settings. Assigning it replaces the current signals and combined channels, but
        /// only while the monitor is neither running nor paused.
        /// </summary>
        public string MonitorConfiguration
        {
            get
            {
                // The XML writer writes into this builder, and its text becomes the property value
                // once the writer has been flushed and disposed.
                StringBuilder builder = new StringBuilder();
                // Any exception from writing is rethrown unchanged by the catch below, so a caller
                // never gets partial XML, only the exception.
                try
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    // Indentation puts each element on its own line. The characters used for each
                    // indent level come from FormatItem(19310).
                    settings.Indent = true;
                    SetXmlIndentChars(settings, FormatItem(19310));
                    XmlWriter writer = (XmlWriter)CreateXmlWriter(builder, settings);
                    try
                    {
                        // Root element. The setter refuses any input whose first content element
                        // does not have this same name.
                        WriteXmlStartElement(writer, FormatItem(19322));
                        // Read back through ApplyIdentifier on tickCounter when this element ends.
                        WriteXmlElementString(writer, FormatItem(19356), ReadSamples(tickCounter));

                        // Wrapper around all appearance values. It is closed only after the
                        // measuring-value font group, by the second of the two end calls further
                        // down. The reader has no branch for this name, so its end tag is ignored
                        // on load.
                        WriteXmlStartElement(writer, FormatItem(19390));
                        // Colours are stored as the signed 32-bit ARGB value from Color.ToArgb. A
                        // fully opaque colour therefore gives a negative number: opaque red,
                        // 0xFFFF0000, is written as -65536.
                        WriteXmlElementString(writer, FormatItem(5616), GetLegendBackColor(GetConversionSettings()).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(19420), GetLegendSelectedSignalBackColor(GetConversionSettings()).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(19482), GetLegendSelectedSignalTextColor(GetConversionSettings()).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(5798), GetLegendGridColor(GetConversionSettings()).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(5832), GetLegendTextColor(GetConversionSettings()).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(6492), GetCursorControlBackgroundColor(GetConversionSettings()).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(6552), GetCursorControlRectColor(GetConversionSettings()).ToArgb().ToString());
                        // The time-scale length is written here and again under a second key
                        // further down. The reader sends both keys to SetTimeScaleLength, so on
                        // load the value read later in the document is the one that stays.
                        WriteXmlElementString(writer, FormatItem(19532), GetTimeScaleLength(GetConversionSettings()).ToString());

                        // Font groups hold four children: family name, size, bold flag and italic
                        // flag. The reader stores the children in shared locals and builds the
                        // Font only when this group's end tag arrives, so the children must come
                        // before the end tag.
                        WriteXmlStartElement(writer, FormatItem(5866));
                        WriteXmlElementString(writer, FormatItem(19560), GetFontFamilyName(GetFontFamily(GetLegendTextFont(GetConversionSettings()))));
                        WriteXmlElementString(writer, FormatItem(19580), GetFontSize(GetLegendTextFont(GetConversionSettings())).ToString());
                        WriteXmlElementString(writer, FormatItem(19600), GetFontBold(GetLegendTextFont(GetConversionSettings())).ToString());
                        WriteXmlElementString(writer, FormatItem(19620), GetFontItalic(GetLegendTextFont(GetConversionSettings())).ToString());
                        // Each font or pen group must be closed before the next sibling starts.
                        // Otherwise the next values would be nested inside it and still be read,
                        // but the XML shape would change for any other consumer.
                        WriteXmlEndElement(writer);

                        WriteXmlStartElement(writer, FormatItem(5898));
                        WriteXmlElementString(writer, FormatItem(19560), GetFontFamilyName(GetFontFamily(GetLegendTitleFont(GetConversionSettings()))));
                        WriteXmlElementString(writer, FormatItem(19580), GetFontSize(GetLegendTitleFont(GetConversionSettings())).ToString());
                        WriteXmlElementString(writer, FormatItem(19600), GetFontBold(GetLegendTitleFont(GetConversionSettings())).ToString());
                        WriteXmlElementString(writer, FormatItem(19620), GetFontItalic(GetLegendTitleFont(GetConversionSettings())).ToString());
                        WriteXmlEndElement(writer);

                        // Written as a plain element between groups. The reader applies it on its
                        // own end tag, independent of the font and pen locals.
                        WriteXmlElementString(writer, FormatItem(5932), GetChartBackgroundColor(GetConversionSettings()).ToArgb().ToString());

                        // Pen groups hold colour, dash style as its integer enum value, and width.
                        // The reader keeps these three in locals shared by every pen group and by
                        // signal and combined-channel elements, then builds a PenStyle when this
                        // group ends.
                        WriteXmlStartElement(writer, FormatItem(5976));
                        WriteXmlElementString(writer, FormatItem(19644), GetPenColor(GetChartPen(GetAlarmedSignalPen(GetConversionSettings()))).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(19664), ((int)GetPenDashStyle(GetChartPen(GetAlarmedSignalPen(GetConversionSettings())))).ToString());
                        WriteXmlElementString(writer, FormatItem(19692), GetPenWidth(GetChartPen(GetAlarmedSignalPen(GetConversionSettings()))).ToString());
                        WriteXmlEndElement(writer);

                        // Grid line counts are written as integers and restored through ParseInt.
                        WriteXmlElementString(writer, FormatItem(6012), GetVerticalGridLines(GetConversionSettings()).ToString());
                        WriteXmlElementString(writer, FormatItem(6050), GetHorizontalGridLines(GetConversionSettings()).ToString());

                        WriteXmlStartElement(writer, FormatItem(6092));
                        WriteXmlElementString(writer, FormatItem(19644), GetPenColor(GetChartPen(GetVerticalGridPen(GetConversionSettings()))).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(19664), ((int)GetPenDashStyle(GetChartPen(GetVerticalGridPen(GetConversionSettings())))).ToString());
                        WriteXmlElementString(writer, FormatItem(19692), GetPenWidth(GetChartPen(GetVerticalGridPen(GetConversionSettings()))).ToString());
                        WriteXmlEndElement(writer);

                        WriteXmlStartElement(writer, FormatItem(6126));
                        WriteXmlElementString(writer, FormatItem(19644), GetPenColor(GetChartPen(GetHorizontalGridPen(GetConversionSettings()))).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(19664), ((int)GetPenDashStyle(GetChartPen(GetHorizontalGridPen(GetConversionSettings())))).ToString());
                        WriteXmlElementString(writer, FormatItem(19692), GetPenWidth(GetChartPen(GetHorizontalGridPen(GetConversionSettings()))).ToString());
                        WriteXmlEndElement(writer);

                        WriteXmlStartElement(writer, FormatItem(19712));
                        WriteXmlElementString(writer, FormatItem(19560), GetFontFamilyName(GetFontFamily(GetTimeScaleFont(GetConversionSettings()))));
                        WriteXmlElementString(writer, FormatItem(19580), GetFontSize(GetTimeScaleFont(GetConversionSettings())).ToString());
                        WriteXmlElementString(writer, FormatItem(19600), GetFontBold(GetTimeScaleFont(GetConversionSettings())).ToString());
                        WriteXmlElementString(writer, FormatItem(19620), GetFontItalic(GetTimeScaleFont(GetConversionSettings())).ToString());
                        WriteXmlEndElement(writer);

                        WriteXmlElementString(writer, FormatItem(6194), GetTimeScaleBackgroundColor(GetConversionSettings()).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(6246), GetTimeScaleTextColor(GetConversionSettings()).ToArgb().ToString());

                        WriteXmlStartElement(writer, FormatItem(6286));
                        WriteXmlElementString(writer, FormatItem(19644), GetPenColor(GetChartPen(GetTimeScaleLinePen(GetConversionSettings()))).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(19664), ((int)GetPenDashStyle(GetChartPen(GetTimeScaleLinePen(GetConversionSettings())))).ToString());
                        WriteXmlElementString(writer, FormatItem(19692), GetPenWidth(GetChartPen(GetTimeScaleLinePen(GetConversionSettings()))).ToString());
                        WriteXmlEndElement(writer);

                        // Second copy of the time-scale length under a different key; see the
                        // first write above.
                        WriteXmlElementString(writer, FormatItem(5414), GetTimeScaleLength(GetConversionSettings()).ToString());

                        WriteXmlStartElement(writer, FormatItem(19750));
                        WriteXmlElementString(writer, FormatItem(19560), GetFontFamilyName(GetFontFamily(GetYScaleFont(GetConversionSettings()))));
                        WriteXmlElementString(writer, FormatItem(19580), GetFontSize(GetYScaleFont(GetConversionSettings())).ToString());
                        WriteXmlElementString(writer, FormatItem(19600), GetFontBold(GetYScaleFont(GetConversionSettings())).ToString());
                        WriteXmlElementString(writer, FormatItem(19620), GetFontItalic(GetYScaleFont(GetConversionSettings())).ToString());
                        WriteXmlEndElement(writer);

                        // Y-scale background colour, in the same signed ARGB form as the other
                        // colours.
                        WriteXmlElementString(writer, FormatItem(6346), GetYScaleBackgroundColor(GetConversionSettings()).ToArgb().ToString());

                        WriteXmlStartElement(writer, FormatItem(19782));
                        WriteXmlElementString(writer, FormatItem(19644), GetPenColor(GetChartPen(GetCursorPen1(GetConversionSettings()))).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(19664), ((int)GetPenDashStyle(GetChartPen(GetCursorPen1(GetConversionSettings())))).ToString());
                        WriteXmlElementString(writer, FormatItem(19692), GetPenWidth(GetChartPen(GetCursorPen1(GetConversionSettings()))).ToString());
                        WriteXmlEndElement(writer);

                        WriteXmlStartElement(writer, FormatItem(19818));
                        WriteXmlElementString(writer, FormatItem(19644), GetPenColor(GetChartPen(GetCursorPen2(GetConversionSettings()))).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(19664), ((int)GetPenDashStyle(GetChartPen(GetCursorPen2(GetConversionSettings())))).ToString());
                        WriteXmlElementString(writer, FormatItem(19692), GetPenWidth(GetChartPen(GetCursorPen2(GetConversionSettings()))).ToString());
                        WriteXmlEndElement(writer);

                        // Cursor handle, active handle and measuring-value colours are each
                        // applied directly on their own end tags when loaded.
                        WriteXmlElementString(writer, FormatItem(6648), GetCursorHandleColor(GetConversionSettings()).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(6686), GetCursorActiveHandleColor(GetConversionSettings()).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(6736), GetMeasuringValueMarkColor(GetConversionSettings()).ToArgb().ToString());
                        WriteXmlElementString(writer, FormatItem(6786), GetMeasuringValueTextColor(GetConversionSettings()).ToArgb().ToString());

                        WriteXmlStartElement(writer, FormatItem(6836));
                        WriteXmlElementString(writer, FormatItem(19560), GetFontFamilyName(GetFontFamily(GetMeasuringValueTextFont(GetConversionSettings()))));
                        WriteXmlElementString(writer, FormatItem(19580), GetFontSize(GetMeasuringValueTextFont(GetConversionSettings())).ToString());
                        WriteXmlElementString(writer, FormatItem(19600), GetFontBold(GetMeasuringValueTextFont(GetConversionSettings())).ToString());
                        WriteXmlElementString(writer, FormatItem(19620), GetFontItalic(GetMeasuringValueTextFont(GetConversionSettings())).ToString());
                        WriteXmlEndElement(writer);
                        // The first call closes the measuring-value font group, the second closes
                        // the appearance wrapper opened before the legend back colour.
                        WriteXmlEndElement(writer);

                        // Stored as an integer. On load it is raised to at least 100000 when
                        // ComposerVersion is Legacy.
                        WriteXmlElementString(writer, FormatItem(19854), GetSampleInterval(tickCounter).ToString());

                        // Date and time are split into six integer fields. The reader rebuilds the
                        // DateTime only when this group ends, from whatever fields it has
                        // collected by then.
                        WriteXmlStartElement(writer, FormatItem(19886));
                        WriteXmlElementString(writer, FormatItem(19908), lastUpdateTime.Year.ToString());
                        WriteXmlElementString(writer, FormatItem(19920), lastUpdateTime.Month.ToString());
                        WriteXmlElementString(writer, FormatItem(19934), lastUpdateTime.Day.ToString());
                        WriteXmlElementString(writer, FormatItem(19944), lastUpdateTime.Hour.ToString());
                        WriteXmlElementString(writer, FormatItem(19956), lastUpdateTime.Minute.ToString());
                        WriteXmlElementString(writer, FormatItem(19972), lastUpdateTime.Second.ToString());
                        WriteXmlEndElement(writer);

                        // Container for the signal elements. The reader has no branch for its
                        // name, so on load only the inner signal elements act.
                        WriteXmlStartElement(writer, FormatItem(2120));
                        // GetSignals() is called again on every step and every field, so each
                        // value comes from the list as it is at that moment.
                        for (int signalIndex = 0; signalIndex < GetSignalCount(GetSignals()); signalIndex++)
                        {
                            // One element per signal. On load this element's end tag triggers a
                            // parameter lookup and the signal rebuild, using the fields written
                            // inside it.
                            WriteXmlStartElement(writer, FormatItem(19988));
                            WriteXmlElementString(writer, FormatItem(20004), GetChannelName(GetSignals()[signalIndex]));
                            // The drive channel child is written only when the signal has a source
                            // object. On load, a missing channel leaves driveChannel at the value
                            // from the previous signal, or 0 for the first.
                            if (ReadSourceObject(GetSignals()[signalIndex]) != null)
                            {
                                WriteXmlElementString(writer, FormatItem(20016), GetParameterChannel(ReadSourceObject(GetSignals()[signalIndex])).ToString());
                            }
                            // The parameter name is written only when present. The reader has no
                            // branch for this key, so it is informational on load.
                            if (GetSignalParameter(GetSignals()[signalIndex]) != null)
                            {
                                WriteXmlElementString(writer, FormatItem(20034), GetParameterName(GetSignalParameter(GetSignals()[signalIndex])));
                            }
                            // Node, group and index are the lookup keys the reader passes to
                            // CallTestParameter to find the parameter again.
                            WriteXmlElementString(writer, FormatItem(20058), GetSignalDriveNode(GetSignals()[signalIndex]).ToString());
                            WriteXmlElementString(writer, FormatItem(20080), GetChannelGroup(GetSignals()[signalIndex]).ToString());
                            WriteXmlElementString(writer, FormatItem(20094), GetChannelIndex(GetSignals()[signalIndex]).ToString());
                            // Enums are written as their integer values and cast back on load. A
                            // saved number that is not a defined member still casts without error.
                            WriteXmlElementString(writer, FormatItem(20108), ((int)GetParDataType(GetSignals()[signalIndex])).ToString());
                            WriteXmlElementString(writer, FormatItem(20134), ((int)GetDisplayFormat(GetSignals()[signalIndex])).ToString());
                            WriteXmlElementString(writer, FormatItem(20164), GetChannelMinValue(GetSignals()[signalIndex]).ToString());
                            WriteXmlElementString(writer, FormatItem(20184), GetChannelMaxValue(GetSignals()[signalIndex]).ToString());
                            // Written under the same key that the reader turns into the signal
                            // scale. The next line's key becomes the signal offset. Combined
                            // channels reuse both keys for their alarm limits.
                            WriteXmlElementString(writer, FormatItem(20204), GetSignalValue(GetSignals()[signalIndex]).ToString());
                            WriteXmlElementString(writer, FormatItem(20234), GetSignalAverage(GetSignals()[signalIndex]).ToString());
                            // Unsigned 32-bit mask. On load it is parsed with ParseUInt32, and it
                            // defaults to uint.MaxValue, all bits set, if absent.
                            WriteXmlElementString(writer, FormatItem(20266), GetChannelMask(GetSignals()[signalIndex]).ToString());

                            // Pen group for this signal's line, taken from the pen of
                            // GetDisplayText's result. It is nested so the reader has filled
                            // penColor, dashStyle and penWidth before the signal element's end tag
                            // applies them.
                            WriteXmlStartElement(writer, FormatItem(20278));
                            WriteXmlElementString(writer, FormatItem(19644), GetPenColor(GetChartPen(GetDisplayText(GetSignals()[signalIndex]))).ToArgb().ToString());
                            WriteXmlElementString(writer, FormatItem(19664), ((int)GetPenDashStyle(GetChartPen(GetDisplayText(GetSignals()[signalIndex])))).ToString());
                            WriteXmlElementString(writer, FormatItem(19692), GetPenWidth(GetChartPen(GetDisplayText(GetSignals()[signalIndex]))).ToString());
                            WriteXmlEndElement(writer);
                            // Closes the signal element. Its end tag is what makes the reader
                            // build the signal.
                            WriteXmlEndElement(writer);
                        }
                        WriteXmlEndElement(writer);

                        // Container for the check box states, one entry per slot up to
                        // MaxNumberOfSignals whether or not a signal uses it.
                        WriteXmlStartElement(writer, FormatItem(20288));
                        // channelCheckBoxes and secondaryCheckBoxes must each hold at least
                        // MaxNumberOfSignals entries, or indexing throws here.
                        for (int checkBoxIndex = 0; checkBoxIndex < MaxNumberOfSignals; checkBoxIndex++)
                        {
                            WriteXmlStartElement(writer, FormatItem(20316));
                            WriteXmlElementString(writer, FormatItem(20338), checkBoxIndex.ToString());
                            // Booleans are written with bool.ToString, so the reader's
                            // ParseBoolean must accept that form.
                            WriteXmlElementString(writer, FormatItem(20360), IsChecked(channelCheckBoxes[checkBoxIndex]).ToString());
                            WriteXmlElementString(writer, FormatItem(20384), IsChecked(secondaryCheckBoxes[checkBoxIndex]).ToString());
                            WriteXmlEndElement(writer);
                        }
                        WriteXmlEndElement(writer);

                        // Combined channels are written directly under the root after the signal
                        // container. This order matters on load: they refer to signals by
                        // position, so the signals must already be rebuilt.
                        for (int channelIndex = 0; channelIndex < GetCombinedCount(GetChannels()); channelIndex++)
                        {
                            WriteXmlStartElement(writer, FormatItem(20418));
                            WriteXmlElementString(writer, FormatItem(20004), GetSignalName(GetChannels()[channelIndex]));
                            // The arithmetic operator is stored as its integer enum value.
                            WriteXmlElementString(writer, FormatItem(20454), ((int)GetArithmeticOperator(GetChannels()[channelIndex])).ToString());

                            WriteXmlStartElement(writer, FormatItem(20278));
                            WriteXmlElementString(writer, FormatItem(19644), GetPenColor(GetChartPen(GetResult(GetChannels()[channelIndex]))).ToArgb().ToString());
                            WriteXmlElementString(writer, FormatItem(19664), ((int)GetPenDashStyle(GetChartPen(GetResult(GetChannels()[channelIndex])))).ToString());
                            WriteXmlElementString(writer, FormatItem(19692), GetPenWidth(GetChartPen(GetResult(GetChannels()[channelIndex]))).ToString());
                            WriteXmlEndElement(writer);

                            // These four keys are the same ones used inside signal elements. On
                            // load they fill the same shared locals, and whichever element ends
                            // next consumes them.
                            WriteXmlElementString(writer, FormatItem(20164), GetSignalMinValue(GetChannels()[channelIndex]).ToString());
                            WriteXmlElementString(writer, FormatItem(20184), GetSignalMaxValue(GetChannels()[channelIndex]).ToString());
                            WriteXmlElementString(writer, FormatItem(20204), GetSignalAlarmLow(GetChannels()[channelIndex]).ToString());
                            WriteXmlElementString(writer, FormatItem(20234), GetSignalAlarmHigh(GetChannels()[channelIndex]).ToString());
                            WriteXmlElementString(writer, FormatItem(20494), GetNumberOfDecimals(GetChannels()[channelIndex]).ToString());

                            // A combined channel stores its two inputs as positions in
                            // GetSignals(). If an input matches no signal, its index stays 0, so
                            // on load it points at the first signal.
                            int signalAIndex = 0;
                            int signalBIndex = 0;
                            // Scans every signal, and a later match overwrites an earlier one, so
                            // if the same object appears twice the last position is saved.
                            for (int i = 0; i < GetSignalCount(GetSignals()); i++)
                            {
                                if (ObjectsEqual(GetSignals()[i], GetSignalA(GetChannels()[channelIndex])))
                                    signalAIndex = i;
                                if (ObjectsEqual(GetSignals()[i], GetSignalB(GetChannels()[channelIndex])))
                                    signalBIndex = i;
                            }
                            // Saved positions are used on load as indexes into the signals rebuilt
                            // up to that point.
                            WriteXmlElementString(writer, FormatItem(20530), signalAIndex.ToString());
                            WriteXmlElementString(writer, FormatItem(20548), signalBIndex.ToString());
                            WriteXmlEndElement(writer);
                        }
                        // Closes the root element.
                        WriteXmlEndElement(writer);
                        // Flushes buffered output into the StringBuilder before the writer is
                        // disposed and the builder is read.
                        FlushXmlWriter(writer);
                    }
                    finally
                    {
                        // The writer is disposed even when writing throws.
                        if (writer != null)
                            DisposeObject(writer);
                    }
                }
                catch (System.Exception)
                {
                    // Rethrows with the original stack trace. The builder's partial text is
                    // dropped because the return below is not reached.
                    throw;
                }
                return builder.ToString();
            }
            set
            {
                // While sampling is running or paused, a message box is shown and the assignment
                // is ignored, leaving signals and settings as they are.
                if (monitorState == MonitorState.running || monitorState == MonitorState.paused)
                {
                    ShowMessageBox(ConvertValue(FormatItem(17262)), ConvertValue(FormatItem(17342)), MessageBoxButtons.OK);
                    return;
                }
                // Set for the duration of the load and cleared again on both the success and the
                // failure path below.
                autoStart = true;
                // Existing signals and combined channels are cleared before parsing. Loaded ones
                // are added to empty lists, and on failure the lists are left empty.
                ClearSignals(GetSignals());
                ClearCombinedSignals(GetChannels());
                // A progress form is shown while loading. It is closed in the finally block
                // whether parsing succeeds or throws.
                LoaderForm loader = new LoaderForm();
                SetRunning(loader, false);
                SetWorkerName(loader, ConvertValue(FormatItem(20566)));
                ShowControl(loader);
                try
                {
                    // Forward-only reader over the given string. It is closed only on the success
                    // path, after the loop.
                    XmlReader reader = (XmlReader)CreateXmlReader(new StringReader(value));
                    // Text of the most recent text node. It is consumed when the next end tag
                    // arrives, and cleared by any other node kind.
                    string text = "";
                    // Font fields start from a default family and size 8. They are not reset
                    // between font groups, so a group missing a child keeps the previous group's
                    // value.
                    string fontName = (string)FormatItem(2606);
                    float fontSize = 8f;
                    int boldFlag = 0;
                    int italicFlag = 0;
                    // Default values for signal and combined-channel fields. Like the font and pen
                    // fields, they persist across elements, so an omitted child takes the last
                    // value read rather than this default.
                    DriveParameterView signal = null;
                    string signalName = "";
                    int driveChannel = 0;
                    int driveNode = -1;
                    int group = -1;
                    int index = -1;
                    ParameterDataType dataType = ParameterDataType.Word;
                    DisplayFormat displayFormat = DisplayFormat.INT0;
                    double minimum = 0d;
                    double maximum = 0d;
                    double scaleOrAlarmLow = 0d;
                    double offsetOrAlarmHigh = 0d;
                    // All bits set if a signal element has no mask child.
                    uint channelMask = uint.MaxValue;
                    int decimals = 0;
                    ArithmeticOprator arithmeticOperator = ArithmeticOprator.ADD;
                    int signalAIndex = 0;
                    int signalBIndex = 0;
                    int year = 0;
                    int month = 0;
                    int day = 0;
                    int hour = 0;
                    int minute = 0;
                    int second = 0;
                    int checkBoxIndex = 0;
                    bool channelChecked = false;
                    bool secondaryChecked = false;
                    // Pen defaults: black, width 1, solid. They are shared by every pen group,
                    // signal and combined channel read afterwards.
                    Color penColor = GetBlackColor();
                    int penWidth = 1;
                    DashStyle dashStyle = DashStyle.Solid;

                    // Skips any declaration and whitespace to reach the first content node, which
                    // must be the root element.
                    MoveXmlReaderToContent(reader);
                    // A document whose first element has a different name is rejected with an
                    // error message before anything is applied. The lists were already cleared
                    // above, so they stay empty.
                    if (IsNotEqual(GetXmlReaderName(reader), FormatItem(19322)))
                    {
                        ShowMessageWithOptions(ConvertValue(FormatItem(20586)), ConvertValue(FormatItem(770)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        autoStart = false;
                        return;
                    }
                    // Loop over nodes until the reader reports the end of input.
                    while (ReadXmlNode(reader))
                    {
                        XmlNodeType nodeType = GetXmlNodeType(reader);
                        // Keeps a leaf's value until its end tag. For example, after a start tag,
                        // the text 800 and the matching end tag, text is "800" when the end tag is
                        // handled.
                        if (nodeType == XmlNodeType.Text)
                        {
                            text = (string)GetXmlReaderValue(reader);
                            continue;
                        }
                        // Start tags and any other non-text node clear text, so an element with no
                        // text content is applied with an empty string.
                        if (nodeType != XmlNodeType.EndElement)
                        {
                            text = "";
                            continue;
                        }

                        // All handling happens on end tags, so group elements are applied only
                        // after all their children have been read.
                        string name = (string)GetXmlReaderName(reader);
                        // Names are matched one after another against the keys used by the getter,
                        // and unknown names are ignored. Leaf keys store values in locals; group
                        // keys build objects from those locals. Bold maps to 1 and italic to 2,
                        // the FontStyle bit values, so bold plus italic gives 3, which is Bold |
                        // Italic.
                        if (IsEqualText(name, FormatItem(20530)))
                            signalAIndex = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(20548)))
                            signalBIndex = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(20494)))
                            decimals = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(20454)))
                            arithmeticOperator = (ArithmeticOprator)ParseInt(text);
                        else if (IsEqualText(name, FormatItem(19356)))
                            ApplyIdentifier(tickCounter, text);
                        else if (IsEqualText(name, FormatItem(19644)))
                            penColor = CreateColor(ParseInt(text));
                        else if (IsEqualText(name, FormatItem(19664)))
                            dashStyle = (DashStyle)ParseInt(text);
                        else if (IsEqualText(name, FormatItem(19692)))
                            penWidth = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(5616)))
                            SetLegendBackColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(6492)))
                            SetCursorControlBackColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(6552)))
                            SetCursorControlRectColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(19532)))
                            SetTimeScaleLength(GetConversionSettings(), ParseInt(text));
                        else if (IsEqualText(name, FormatItem(19420)))
                            SetLegendSelectedSignalBackColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(19482)))
                            SetLegendSelectedSignalTextColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(5798)))
                            SetLegendGridColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(5832)))
                            SetLegendTextColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(19560)))
                            fontName = text;
                        else if (IsEqualText(name, FormatItem(19580)))
                            fontSize = (float)ParseDouble(text);
                        else if (IsEqualText(name, FormatItem(19600)))
                            boldFlag = ParseBoolean(text) ? 1 : 0;
                        else if (IsEqualText(name, FormatItem(19620)))
                            italicFlag = ParseBoolean(text) ? 2 : 0;
                        else if (IsEqualText(name, FormatItem(5866)))
                            SetLegendTextFont(GetConversionSettings(), new Font(fontName, fontSize, (FontStyle)(boldFlag | italicFlag)));
                        else if (IsEqualText(name, FormatItem(5898)))
                            SetLegendTitleFont(GetConversionSettings(), new Font(fontName, fontSize, (FontStyle)(boldFlag | italicFlag)));
                        else if (IsEqualText(name, FormatItem(5932)))
                            SetChartBackColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(5976)))
                            SetAlarmedSignalPen(GetConversionSettings(), new ChartAppearance.PenStyle(penColor, penWidth, dashStyle));
                        else if (IsEqualText(name, FormatItem(6012)))
                            SetVerticalGridLines(GetConversionSettings(), ParseInt(text));
                        else if (IsEqualText(name, FormatItem(6050)))
                            SetHorizontalGridLines(GetConversionSettings(), ParseInt(text));
                        else if (IsEqualText(name, FormatItem(6092)))
                            SetVerticalGridPen(GetConversionSettings(), new ChartAppearance.PenStyle(penColor, penWidth, dashStyle));
                        else if (IsEqualText(name, FormatItem(6126)))
                            SetHorizontalGridPen(GetConversionSettings(), new ChartAppearance.PenStyle(penColor, penWidth, dashStyle));
                        else if (IsEqualText(name, FormatItem(19712)))
                            SetTimeScaleFont(GetConversionSettings(), new Font(fontName, fontSize, (FontStyle)(boldFlag | italicFlag)));
                        else if (IsEqualText(name, FormatItem(6194)))
                            SetTimeScaleBackColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(6246)))
                            SetTimeScaleTextColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(6286)))
                            SetTimeScaleLinePen(GetConversionSettings(), new ChartAppearance.PenStyle(penColor, penWidth, dashStyle));
                        else if (IsEqualText(name, FormatItem(5414)))
                            SetTimeScaleLength(GetConversionSettings(), ParseInt(text));
                        else if (IsEqualText(name, FormatItem(19750)))
                            SetYScaleFont(GetConversionSettings(), new Font(fontName, fontSize, (FontStyle)(boldFlag | italicFlag)));
                        else if (IsEqualText(name, FormatItem(6346)))
                            SetYScaleBackColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(19782)))
                            SetCursorPen1(GetConversionSettings(), new ChartAppearance.PenStyle(penColor, penWidth, dashStyle));
                        else if (IsEqualText(name, FormatItem(19818)))
                            SetCursorPen2(GetConversionSettings(), new ChartAppearance.PenStyle(penColor, penWidth, dashStyle));
                        else if (IsEqualText(name, FormatItem(6648)))
                            SetCursorHandleColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(6686)))
                            SetCursorActiveHandleColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(6736)))
                            SetMeasuringValueMarkColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(6786)))
                            SetMeasuringValueTextColor(GetConversionSettings(), CreateColor(ParseInt(text)));
                        else if (IsEqualText(name, FormatItem(6836)))
                            SetMeasuringValueTextFont(GetConversionSettings(), new Font(fontName, fontSize, (FontStyle)(boldFlag | italicFlag)));
                        else if (IsEqualText(name, FormatItem(19854)))
                        {
                            // Sets the interval on tickCounter first, then reads it back for the
                            // Legacy check.
                            SetSampleInterval(tickCounter, ParseInt(text));
                            // Under the Legacy composer version, intervals below 100000 are raised
                            // to 100000. For example, a saved 50000 becomes 100000, while 250000
                            // is kept.
                            if (ComposerVersion == ComposerVersions.Legacy && GetSampleInterval(tickCounter) < 100000)
                                SetSampleInterval(tickCounter, 100000);
                        }
                        else if (IsEqualText(name, FormatItem(19908)))
                            year = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(19920)))
                            month = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(19934)))
                            day = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(19944)))
                            hour = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(19956)))
                            minute = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(19972)))
                            second = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(19886)))
                            lastUpdateTime = new DateTime(year, month, day, hour, minute, second);
                        else if (IsEqualText(name, FormatItem(19988)))
                        {
                            // Under the Legacy composer version, saved signals are skipped, and
                            // their field values stay in the locals for whatever element ends
                            // next.
                            if (ComposerVersion == ComposerVersions.Legacy)
                                continue;
                            // Cleared so that a failed lookup cannot reuse the previous element's
                            // signal.
                            signal = null;
                            // Looks up the parameter by the saved drive channel, node, group and
                            // index.
                            ParameterDTO parameter = (ParameterDTO)CallTestParameter(OPCServer, driveChannel, driveNode, group, index);
                            // If the saved address gives nothing and opcDrive is set, the lookup
                            // is retried with opcDrive's channel and node but the saved group and
                            // index.
                            if (parameter == null && opcDrive != null)
                                parameter = (ParameterDTO)CallTestParameter(OPCServer, GetDriveChannel(opcDrive), GetDriveNode(opcDrive), group, index);
                            // If neither lookup finds a parameter, this signal element is dropped.
                            // Later combined-channel indexes then count positions in a shorter
                            // list.
                            if (parameter != null)
                                signal = BuildSignal(parameter, false, null);
                            // Saved fields are applied to the rebuilt signal. The scale and offset
                            // come from the two keys shared with the combined-channel alarm
                            // limits.
                            if (signal != null)
                            {
                                SetDriveNode(signal, driveNode);
                                SetSignalGroup(signal, group);
                                SetSignalIndex(signal, index);
                                SetSignalScale(signal, scaleOrAlarmLow);
                                SetSignalOffset(signal, offsetOrAlarmHigh);
                                SetSignalMinimum(signal, minimum);
                                SetSignalMaximum(signal, maximum);
                                SetChannelMask(signal, channelMask);
                                SetDisplayFormat(signal, displayFormat);
                                // With useLegacyDataType set, a saved LongReal is stored as Real,
                                // and every other type is kept as saved.
                                if (useLegacyDataType && dataType == ParameterDataType.LongReal)
                                    dataType = ParameterDataType.Real;
                                SetParDataType(signal, dataType);
                                // The pen values come from the nested pen group read just before
                                // this end tag.
                                SetPenColor(GetChartPen(GetDisplayText(signal)), penColor);
                                SetPenDashStyle(GetChartPen(GetDisplayText(signal)), dashStyle);
                                SetPenWidth(GetChartPen(GetDisplayText(signal)), penWidth);
                                // Writes into the slot of the last entry in GetSignals(), so the
                                // newly built signal must be the last entry in that list at this
                                // point.
                                LowerEstimates[GetSignalCount(GetSignals()) - 1] = minimum;
                                MaxValues[GetSignalCount(GetSignals()) - 1] = maximum;
                            }
                        }
                        else if (IsEqualText(name, FormatItem(20338)))
                            checkBoxIndex = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(20360)))
                            channelChecked = ParseBoolean(text);
                        else if (IsEqualText(name, FormatItem(20384)))
                            secondaryChecked = ParseBoolean(text);
                        else if (IsEqualText(name, FormatItem(20316)))
                        {
                            // Out-of-range saved indexes are ignored, so a document written with a
                            // larger MaxNumberOfSignals does not index past the check box arrays.
                            if (checkBoxIndex >= 0 && checkBoxIndex < MaxNumberOfSignals)
                            {
                                SetChecked(channelCheckBoxes[checkBoxIndex], channelChecked);
                                SetChecked(secondaryCheckBoxes[checkBoxIndex], secondaryChecked);
                            }
                        }
                        else if (IsEqualText(name, FormatItem(20418)))
                        {
                            // Builds a new combined channel from the shared locals filled by this
                            // element's children, including the nested pen group.
                            ChannelSettings combined = new ChannelSettings();
                            SetCombinedName(combined, signalName);
                            SetOperator(combined, arithmeticOperator);
                            SetLineColor(GetResult(combined), penColor);
                            SetDashStyle(GetResult(combined), dashStyle);
                            SetLineWidth(GetResult(combined), penWidth);
                            SetCombinedMinimum(combined, minimum);
                            SetCombinedMaximum(combined, maximum);
                            // The two values that signal elements use as scale and offset become
                            // the alarm limits here.
                            SetAlarmLow(combined, scaleOrAlarmLow);
                            SetAlarmHigh(combined, offsetOrAlarmHigh);
                            SetNumberOfDecimals(combined, decimals);
                            // Saved positions index the signals rebuilt so far. If signals were
                            // skipped, a position can point to a different signal or past the end.
                            // Indexing past the end throws and takes the catch path, which clears
                            // everything.
                            SetSignalA(combined, GetSignals()[signalAIndex]);
                            SetSignalB(combined, GetSignals()[signalBIndex]);
                            // Added in document order, so the combined-channel list keeps the
                            // order in which the channels were saved.
                            GetChannels().Add(combined);
                        }
                        else if (IsEqualText(name, FormatItem(20004)))
                            signalName = text;
                        else if (IsEqualText(name, FormatItem(20016)))
                            driveChannel = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(20058)))
                            driveNode = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(20080)))
                            group = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(20094)))
                            index = ParseInt(text);
                        else if (IsEqualText(name, FormatItem(20108)))
                            dataType = (ParameterDataType)ParseInt(text);
                        else if (IsEqualText(name, FormatItem(20134)))
                            displayFormat = (DisplayFormat)ParseInt(text);
                        else if (IsEqualText(name, FormatItem(20164)))
                            minimum = ParseDouble(text);
                        else if (IsEqualText(name, FormatItem(20184)))
                            maximum = ParseDouble(text);
                        else if (IsEqualText(name, FormatItem(20204)))
                            scaleOrAlarmLow = ParseDouble(text);
                        else if (IsEqualText(name, FormatItem(20234)))
                            offsetOrAlarmHigh = ParseDouble(text);
                        else if (IsEqualText(name, FormatItem(20266)))
                            channelMask = ParseUInt32(text);
                    }
                    // Reached only when the whole document parsed.
                    CloseXmlReader(reader);
                }
                catch (System.Exception)
                {
                    // On any failure, loader state is reset and both lists are emptied before the
                    // exception is rethrown, so no partial configuration remains.
                    opcDrive = null;
                    autoStart = false;
                    ClearCombinedSignals(GetChannels());
                    ClearSignals(GetSignals());
                    throw;
                }
                finally
                {
                    // Closes the progress form on both the success and the failure path.
                    CloseForm(loader);
                }
                // Same reset as the failure path, but the loaded signals and combined channels are
                // kept.
                opcDrive = null;
                autoStart = false;
                // Refreshes the list columns and re-enables controls for the new signal set, then
                // repaints RulerBox.
                InitializeListColumns();
                SetControlsEnabled(true);
                InvalidateControl(RulerBox);
            }
        }
        #endregion
    }
}
