/*
 * Turns a monitor model into a MonitorConfiguration and writes its text to a file, and parses such
 * XML text back into a new MonitorConfiguration. Saving runs SaveConfiguration, then
 * GetMonitorConfiguration, then ToString. Reading runs ReadConfiguration, then
 * ProcessConfiguration, which builds the style, settings, start time, signals, check boxes and
 * arithmetic signals in turn, using the small Dbl, Col, Fnt and Pn parsers. Both entry points
 * catch every exception, log it as a warning and return false or null; only reading can show the
 * error to the user. The logger and message window service are called through ?. there, so either
 * may be null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;

namespace MonCtrlLib
{
    /// <summary>
    /// Reads and writes the monitor configurations in the form MonitorConfiguration.ToString
    /// writes. Its translations are shared by all monitor controls.
    /// </summary>
    public partial class MonitorControlConfigurationProvider : IMonitorControlConfigurationProvider
    {
        /// <summary>
        /// Static, so ChangeTranslations replaces the table for every provider at once, not just
        /// for one instance.
        /// </summary>
        private static Dictionary<string, string> translations;
        private readonly ICustomLogger logger;
        private readonly IMessageWindowService messageWindowService;

        public MonitorControlConfigurationProvider(ICustomLogger logger, IMessageWindowService messageWindowService)
        {
            this.logger = logger;
            this.messageWindowService = messageWindowService;
        }

        public static void ChangeTranslations(Dictionary<string, string> translations)
        {
            MonitorControlConfigurationProvider.translations = translations;
        }

        /// <summary>
        /// Builds a fresh configuration from the model's current state each time it is called.
        /// ProcessConfiguration fills the same constructor positions: the number of CheckBox
        /// elements in place of MaxNumberOfSignals, and the show and scale arrays in place of the
        /// two check box members.
        /// </summary>
        public IMonitorConfiguration GetMonitorConfiguration(IMonitorControlModel model)
        {
            return new MonitorConfiguration(logger, model.StartTime, model.MonCtrlStyle, model.MonitorSettings, model.Signals,
                model.MaxNumberOfSignals, model.ArithmeticSignals, model.CheckBoxShowSignal, model.CheckBoxes);
        }

        public bool SaveConfiguration(string fileName, IMonitorControlModel model, bool saveWhenNoSignals)
        {
            // A model with no signals is not written unless the caller asks for it. The method
            // returns false and leaves any existing file as it was.
            if (model.Signals.Count == 0 && !saveWhenNoSignals)
                return false;
            try
            {
                // WriteAllText replaces an existing file. Any failure is caught below: a bad path,
                // denied access, or an error while building the text.
                File.WriteAllText(fileName, GetMonitorConfiguration(model).ToString());
                return true;
            }
            catch (Exception exception)
            {
                logger?.Warn("SaveConfiguration: " + exception.Message);
                return false;
            }
        }

        public IMonitorConfiguration ReadConfiguration(string sFileName, bool reportErrorToUser, IMonitorControlModel model)
        {
            try
            {
                // Reading and parsing share this one catch. A missing element makes a cast or
                // Parse throw, and a missing container makes the next Element call throw. In every
                // such case the method returns null rather than a partial configuration.
                return ProcessConfiguration(File.ReadAllText(sFileName), model);
            }
            catch (Exception exception)
            {
                logger?.Warn("ReadConfiguration: " + exception.Message);
                if (reportErrorToUser)
                    ReportError(exception);
                return null;
            }
        }

        private void ReportError(Exception exception)
        {
            // The dialog is titled with the language string for ConfigFileRead and shows the
            // exception message as its text.
            messageWindowService?.ShowDialog(DialogType.Error, new DialogConfiguration(MonitorControl.GetLangString("ConfigFileRead"), exception.Message, Guid.Empty));
        }

        /// <summary>Reads the elements in the order and nesting the writer gives them.</summary>
        public IMonitorConfiguration ProcessConfiguration(string serializedConfiguration, IMonitorControlModel model)
        {
            // Text that is not well-formed XML throws XmlException here, before any object is
            // built.
            XElement root = XElement.Parse(serializedConfiguration);
            // Several element names differ from the property they fill; for example,
            // LegendSelectedSignalBackgroundColor comes from SelectedSignalBackgroundColor. The
            // mapping is kept only in this initializer.
            XElement st = root.Element("MonCtrlStyle");
            var style = new MonCtrlStyle(messageWindowService)
            {
                LegendBackGroundColor = Col(st, "LegendBackGroundColor"),
                LegendSelectedSignalBackgroundColor = Col(st, "SelectedSignalBackgroundColor"),
                LegendSelectedSignalTextColor = Col(st, "SelectedSignalTextColor"),
                LegendGridColor = Col(st, "LegendGridColor"),
                LegendTextColor = Col(st, "LegendTextColor"),
                CursorControlBackgroundColor = Col(st, "CursorControlBackgroundColor"),
                CursorControlRectColor = Col(st, "CursorControlRectColor"),
                LegendTextFont = Fnt(st.Element("LegendFont")),
                LegendTitleFont = Fnt(st.Element("LegendTitleFont")),
                ChartBackGroundColor = Col(st, "ChartBackGroundColor"),
                AlarmedSignalPen = Pn(st.Element("PenAlarmSignal")),
                VerticalGridLines = (int)st.Element("CheckBoxVerticalLines"),
                HorizontalGridLines = (int)st.Element("CheckBoxHorizontalLines"),
                VerticalGridPen = Pn(st.Element("PenVerticalGridLines")),
                HorizontalGridPen = Pn(st.Element("PenHorizontalGridLines")),
                TimeScaleFont = Fnt(st.Element("AxesFont")),
                TimeScaleBackgroundColor = Col(st, "AxesBackGroundColor"),
                TimeScaleTextColor = Col(st, "AxesScaleColor"),
                TimeScaleLinePen = Pn(st.Element("AxesLinePen")),
                TimeScaleLength = (int)st.Element("AxesTimeScaleLength"),
                YScaleFont = Fnt(st.Element("YScaleFont")),
                YScaleBackgroundColor = Col(st, "YAxesBackGroundColor"),
                CursorPen1 = Pn(st.Element("CursorPen1")),
                CursorPen2 = Pn(st.Element("CursorPen2")),
                CursorHandleColor = Col(st, "CursorHandleColor"),
                CursorActiveHandleColor = Col(st, "CursorActiveHandleColor"),
                MeasuringValueMarkColor = Col(st, "MeasuringValueMarkColor"),
                MeasuringValueTextColor = Col(st, "MeasuringValueTextColor"),
                MeasuringValueTextFont = Fnt(st.Element("MeasuringValueTextFont"))
            };

            var settings = new MonitorSetting
            {
                PathOfTemporaryFiles = (string)root.Element("PathOfTemporaryFiles"),
                SampleInterval = (int)root.Element("SamplingTime")
            };

            XElement t = root.Element("StartTime");
            // The start time has whole-second precision. An out-of-range part, such as month 13,
            // makes the DateTime constructor throw, and the read fails.
            var startTime = new DateTime((int)t.Element("StartTime_Year"), (int)t.Element("StartTime_Month"), (int)t.Element("StartTime_Day"),
                (int)t.Element("StartTime_Hour"), (int)t.Element("StartTime_Minute"), (int)t.Element("StartTime_Second"));

            // Signals keep their file order. The order matters because arithmetic signals refer to
            // their operands by position in this list.
            var signals = new List<ISignal>();
            foreach (XElement s in root.Element("Signals").Elements("Signal"))
            {
                signals.Add(new Signal((string)s.Element("Name"), Dbl(s, "MinValue"), Dbl(s, "MaxValue"), null, messageWindowService)
                {
                    DriveNode = (int)s.Element("DriveNode"),
                    Group = (int)s.Element("Group"),
                    Index = (int)s.Element("Index"),
                    ParDataType = (ParDataType)(int)s.Element("DataType"),
                    DisplayFormat = (DisplayFormat)(int)s.Element("DisplayFormat"),
                    AlarmLimitLow = Dbl(s, "AlarmLimitLow"),
                    AlarmLimitHigh = Dbl(s, "AlarmLimitHigh"),
                    Mask = (uint)s.Element("Mask"),
                    SignalPen = Pn(s.Element("PenSignal"))
                });
            }

            // One CheckBox element per signal slot. Their count becomes the configuration's
            // maximum number of signals.
            List<XElement> boxes = root.Element("CheckBoxes").Elements("CheckBox").ToList();
            // The check boxes are new, unparented controls that only carry their Checked state.
            // bool.Parse accepts True or False in any letter case and throws on anything else.
            CheckBox[] show = boxes.Select(b => new CheckBox { Checked = bool.Parse((string)b.Element("CheckBoxShowSignal")) }).ToArray();
            CheckBox[] scale = boxes.Select(b => new CheckBox { Checked = bool.Parse((string)b.Element("CheckBoxScaleValue")) }).ToArray();

            var arithmeticSignals = new List<IArithmeticSignal>();
            // Arithmetic signals sit directly under the root, not inside a container element as
            // the signals do.
            foreach (XElement a in root.Elements("ArithmeticSignal"))
            {
                arithmeticSignals.Add(new ArithmeticSignal(messageWindowService)
                {
                    Name = (string)a.Element("Name"),
                    ArithmeticOper = (ArithmeticOperator.Operator)(int)a.Element("ArithmeticOper"),
                    SignalPen = Pn(a.Element("PenSignal")),
                    MinValue = Dbl(a, "MinValue"),
                    MaxValue = Dbl(a, "MaxValue"),
                    AlarmLow = Dbl(a, "AlarmLimitLow"),
                    AlarmHigh = Dbl(a, "AlarmLimitHigh"),
                    NumberOfDecimals = (int)a.Element("NumberOfDecimals"),
                    SignalA = signals[(int)a.Element("SignalA")],
                    SignalB = signals[(int)a.Element("SignalB")]
                });
            }

            return new MonitorConfiguration(logger, startTime, style, settings, signals, boxes.Count, arithmeticSignals, show, scale);
        }

        // Numbers were written with the current culture's ToString: they are read back with it.
        private static double Dbl(XElement e, string name) => double.Parse((string)e.Element(name));

        /// <summary>
        /// A colour is stored as one ARGB integer; for example, -16777216 is 0xFF000000, which
        /// gives opaque black. int.Parse throws if the element is missing or not a number.
        /// </summary>
        private static Color Col(XElement e, string name) => Color.FromArgb(int.Parse((string)e.Element(name)));

        /// <summary>
        /// Bold and italic are ORed together: both true gives Bold | Italic, and both false gives
        /// Regular. The size uses the current culture, as Dbl does.
        /// </summary>
        private static Font Fnt(XElement e) => new Font((string)e.Element("FontFamily"), float.Parse((string)e.Element("FontSize")),
            (bool.Parse((string)e.Element("FontBold")) ? FontStyle.Bold : FontStyle.Regular)
            | (bool.Parse((string)e.Element("FontItalic")) ? FontStyle.Italic : FontStyle.Regular));

        /// <summary>
        /// Pen colour, dash style and width are read from child elements of the given pen element.
        /// The dash style number is cast without a check.
        /// </summary>
        private IChartPen Pn(XElement e) => new ChartPen(messageWindowService)
        {
            Color = Col(e, "PenColor"),
            DashStyle = (DashStyle)int.Parse((string)e.Element("PenDashStyle")),
            Width = float.Parse((string)e.Element("PenWidth"))
        };
    }
}
