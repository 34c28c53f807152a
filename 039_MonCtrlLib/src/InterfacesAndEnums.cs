using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using System.ComponentModel;
using System.IO.Abstractions;

/// <summary>
/// This is the main namespace of the MonitorControl component, which can be used in a Winforms Application.
/// </summary>
namespace MonCtrlLib
{
    /// <summary>
    /// Version of the Composer that controls the monitor.
    /// </summary>
    public enum ComposerVersion
    {
        /// <summary>
        /// Is used when the Composer is in Demo Version.
        /// </summary>
        Demo = 0,

        /// <summary>
        /// Is used when the Composer is in Entry Version.
        /// </summary>
        Entry = 1,

        /// <summary>
        /// Is used when the composer is in Pro Version or Project Version..
        /// </summary>
        Pro = 2
    }

    /// <summary>
    ///  Format of display results
    /// </summary>
    public enum DisplayFormat
    {
        /// <summary>
        /// Decimal value (signed), no decimal places
        /// </summary>
        INT0 = 0,

        /// <summary>
        /// Decimal value (signed), 1 decimal place
        /// </summary>
        INT1 = 1,

        /// <summary>
        /// Decimal value (signed), 2 decimal places
        /// </summary>
        INT2 = 2,

        /// <summary>
        /// Decimal value (signed), 3 decimal places
        /// </summary>
        INT3 = 3,

        /// <summary>
        /// Decimal value (signed), 4 decimal places
        /// </summary>
        INT4 = 4,

        /// <summary>
        /// Decimal value (signed), 5 decimal places
        /// </summary>
        INT5 = 5,

        /// <summary>
        /// Decimal value (signed), 6 decimal places
        /// </summary>
        INT6 = 6,

        /// <summary>
        /// Decimal value (signed), 7 decimal places
        /// </summary>
        INT7 = 7,

        /// <summary>Decimal value (signed), 8 decimal places</summary>
        INT8 = 8,

        /// <summary>Decimal value (signed), 9 decimal places</summary>
        INT9 = 9,

        /// <summary>Decimal value (signed), 10 decimal places</summary>
        INT10 = 10,

        /// <summary>Boolean as byte in bit-array format (e.g. for DOUT)</summary>
        PackedBooleanBinary = 20,

        /// <summary>Boolean as byte in hexadecimal format (e.g. for DOUT)</summary>
        PackedBooleanHex = 21,

        /// <summary>Signed binary value in 2's complement form</summary>
        Binary = 22,

        /// <summary>Hexadecimal representation of signed value</summary>
        Hex = 23,

        /// <summary>BitPointer: 0 - 31</summary>
        BitPointer = 27,

        /// <summary>Value as bit-pointer</summary>
        ValuePointer = 28,

        /// <summary>Parameter as index</summary>
        ParameterIndex = 29,

        /// <summary>Value as uint8 - mask</summary>
        Uint8mask = 30,

        /// <summary>Value as 8-bit hex - mask</summary>
        Hex8mask = 31,

        /// <summary>Passcode mask for Uint8 Passcode (0xFF)</summary>
        PassCodeMAsk = 32,

        /// <summary>Translated string (UTF-8-encoded)</summary>
        StringUTF8 = 35,

        /// <summary>Translated short string (UTF-8-encoded)</summary>
        ShortStringUTF8 = 36,

        /// <summary>TMCL Version</summary>
        Version = 37,

        /// <summary>ID of translated string</summary>
        StringID = 38,

        /// <summary>StringPointer</summary>
        StringPointer = 39,

        /// <summary>Date</summary>
        Date = 40,

        /// <summary>Date where year is onlu 2 digits</summary>
        DateShort = 41,

        /// <summary>Time_HM_12_24</summary>
        Time_12_24 = 42,

        /// <summary>Duration</summary>
        Duration = 43,

        // Decimal display formats the signal value converter names.
        optimized_dec = 44,
        scientific = 45,
        HH_MM_SS = 46,
        MM_SS_MS = 47,
        dd_HH_MM_SS = 48
    }

    /// <summary>
    /// Arithmetic Signal class
    /// </summary>
    public interface IArithmeticSignal
    {
        /// <summary>
        /// Alarm High
        /// </summary>
        double AlarmHigh { get; set; }
        /// <summary>
        /// Alarm Low
        /// </summary>
        double AlarmLow { get; set; }
        /// <summary>
        /// Arithmetic operator combining signal A and signal B
        /// </summary>
        ArithmeticOperator.Operator ArithmeticOper { get; set; }
        /// <summary>
        /// Max Value
        /// </summary>
        double MaxValue { get; set; }
        /// <summary>
        /// Min Value
        /// </summary>
        double MinValue { get; set; }
        /// <summary>Offset and scale the monitor file carries per arithmetic signal (written from the presenter's callers).</summary>
        double Offset { get; set; }
        double Scale { get; set; }
        /// <summary>
        /// Name
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Number of Decimals
        /// </summary>
        int NumberOfDecimals { get; set; }
        /// <summary>
        /// Signal A
        /// </summary>
        ISignal SignalA { get; set; }
        /// <summary>
        /// Signal B
        /// </summary>
        ISignal SignalB { get; set; }
        /// <summary>
        /// Signal Pen
        /// </summary>
        IChartPen SignalPen { get; set; }

        /// <summary>
        /// Get a string as a value. Return a non zero value if the string has a wrong format
        /// </summary>
        /// <param name="s">string</param>
        /// <param name="value">value</param>
        /// <returns>return code</returns>
        int GetStringAsValue(string s, out double value);

        /// <summary>
        /// Display a value as a string with according number of decimals
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>string</returns>
        string GetValueAsString(double value);
    }
    /// <summary>
    /// Thic Class is providing the Chart Style
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IChartPen : IDisposable
    {
        /// <summary>Gets or sets a color</summary>
        Color Color { get; set; }

        /// <summary>Gets or sets a DashStyle</summary>
        DashStyle DashStyle { get; set; }

        /// <summary>Get a pen</summary>
        Pen Pen { get; }

        /// <summary>Gets or sets a width</summary>
        float Width { get; set; }

        /// <summary>
        /// Return a string description of this object
        /// </summary>
        /// <returns>String description of this object</returns>
        // ReSharper disable once MethodOverloadWithOptionalParameter
        string ToString();
    }

    /// <summary>
    /// Data of a data logger
    /// </summary>
    public interface IDataLoggerData
    {
        /// <summary>
        /// Gets or sets Data Logger Configuration
        /// </summary>
        DataloggerConfiguration conf { get; set; }

        /// <summary>
        /// Gets or sets sample interval
        /// </summary>
        uint sampleInterval_us { get; set; }

        /// <summary>
        /// Gets or sets a sampleset
        /// </summary>
        DataloggerSampleSets samplesets { get; set; }
    }

    /// <summary>
    /// Interface IDialogAlignSignals
    /// </summary>
    public interface IDialogAlignSignals
    {
        /// <summary>
        /// Set alignment position 1
        /// </summary>
        /// <param name="seconds">seconds</param>
        void SetAlignmentPosition1(double seconds);

        /// <summary>
        /// Set alignment position 2
        /// </summary>
        /// <param name="seconds">seconds</param>
        void SetAlignmentPosition2(double seconds);

        /// <summary>
        /// Show Dialog
        /// </summary>
        /// <returns>DialogResult</returns>
        DialogResult ShowDialog();

        /// <summary>
        /// Show Dialog
        /// </summary>
        void Show();

        /// <summary>
        /// Hide dialog
        /// </summary>
        void Hide();
    }

    /// <summary>
    /// IDialogArithmeticSignals
    /// </summary>
    public interface IDialogArithmeticSignals
    {
        /// <summary>Update signals</summary>
        void UpdateSignals();

        /// <summary>Show dialog</summary>
        /// <returns>DialogResult</returns>
        DialogResult ShowDialog();
    }

    /// <summary>
    /// Chart setting dialog
    /// </summary>
    public interface IDialogChartSetting : IDisposable
    {
        /// <summary>
        /// Select a PropertyGrid with the given menu style entry.
        /// </summary>
        /// <param name="monCtrlStyle">menu style entry</param>
        void SelectPropertyGrid(IMonCtrlStyle monCtrlStyle);

        /// <summary>Set a MonitorControl</summary>
        /// <param name="value">value</param>
        void SetMonitorControl(IMonitorControl value);

        /// <summary>Show Dialog</summary>
        /// <returns>DialogResult</returns>
        DialogResult ShowDialog();

        /// <summary>Show Dialog</summary>
        void Show();

        /// <summary>Hide dialog</summary>
        void Hide();
    }

    /// <summary>Export Graph Dialog</summary>
    public interface IDialogExportGraph : IDisposable
    {
        /// <summary>Gets a RadioButton AllSamples</summary>
        RadioButton RadioButtonAllSamples { get; }

        /// <summary>Gets a RadioButton VisibleSamples</summary>
        RadioButton RadioButtonVisibleSamples { get; }

        /// <summary>Gets a TextBox Comment</summary>
        TextBox TextBoxComment { get; }

        /// <summary>Show Dialog</summary>
        /// <returns>DialogResult</returns>
        DialogResult ShowDialog();

        /// <summary>Show Dialog</summary>
        void Show();

        /// <summary>Hide dialog</summary>
        void Hide();
    }

    /// <summary>Monitor Settings Dialog</summary>
    public interface IDialogMonitorSettings : IDisposable
    {
        /// <summary>Set a MonitorControl</summary>
        /// <param name="value">value</param>
        void SetMonitorControl(IMonitorControl value);

        /// <summary>Show Dialog</summary>
        /// <returns>DialogResult</returns>
        DialogResult ShowDialog();

        /// <summary>Show Dialog</summary>
        void Show();

        /// <summary>Hide dialog</summary>
        void Hide();
    }

    /// <summary>IDialogSearchData</summary>
    public interface IDialogSearchData
    {
        /// <summary>Show Dialog</summary>
        /// <returns>DialogResult</returns>
        DialogResult ShowDialog();

        /// <summary>Show Dialog</summary>
        void Show();

        /// <summary>Hide dialog</summary>
        void Hide();
    }

    /// <summary>Provide Selecet Device Drive dialog</summary>
    public interface IDialogSelecetDrive : IDisposable
    {
        /// <summary>Gets or sets a drive list</summary>
        IList<IDeviceDrive> DriveList { get; set; }

        /// <summary>Gets or sets a selected drive</summary>
        string SelectedDrive { get; set; }

        /// <summary>Gets or sets the location of the form within the screen.</summary>
        // ReSharper disable once MethodOverloadWithOptionalParameter
        Point Location { get; set; }

        /// <summary>Show Dialog</summary>
        /// <returns>DialogResult</returns>
        DialogResult ShowDialog();

        /// <summary>Show Dialog</summary>
        void Show();

        /// <summary>Hide dialog</summary>
        void Hide();
    }

    /// <summary>Provides Dialog Signal Mask</summary>
    public interface IDialogSignalMask : IDisposable
    {
        /// <summary>Gets or sets a form start position</summary>
        FormStartPosition StartPosition { get; set; }

        /// <summary>
        /// Gets or sets the location of the form within the screen.
        /// </summary>
        // ReSharper disable once MethodOverloadWithOptionalParameter
        Point Location { get; set; }

        /// <summary>Show Dialog</summary>
        /// <returns>DialogResult</returns>
        DialogResult ShowDialog();

        /// <summary>Show Dialog</summary>
        void Show();

        /// <summary>Hide dialog</summary>
        void Hide();
    }

    /// <summary>Provides a wait dialog</summary>
    public interface IDialogWait : IDisposable
    {
        /// <summary>Gets or sets a progress value</summary>
        int Progress { get; set; }

        /// <summary>Gets or sets a value if abort is possible</summary>
        bool AbortPossible { get; set; }

        /// <summary>Gets or sets a info message</summary>
        string InfoMessage { get; set; }

        /// <summary>Gets or sets a value if dialog is aborted</summary>
        bool Aborted { get; set; }

        /// <summary>Gets or sets a running value</summary>
        bool Running { get; set; }

        /// <summary>Show the dialog</summary>
        /// <returns>DialogResult</returns>
        DialogResult ShowDialog();

        /// <summary>Show the dialog in an own thread</summary>
        /// <param name="tsDelegate">ThreadStart</param>
        void ShowModeless(ThreadStart tsDelegate);

        /// <summary>Show the dialog</summary>
        void Show();

        /// <summary>Hide the dialog</summary>
        void Hide();

        /// <summary>Close the dialog</summary>
        void Close();
    }

    /// <summary>
    /// Zoom dialog
    /// </summary>
    public interface IDialogZoom : IDisposable
    {
        /// <summary>
        /// Gets or sets Zoom Factor X
        /// </summary>
        double ZoomFactorX { get; set; }

        /// <summary>
        /// Gets or sets Zoom Factor Y
        /// </summary>
        double ZoomFactorY { get; set; }

        /// <summary>
        /// Gets or sets a IMonitorControl
        /// </summary>
        IMonitorControl MonitorCtrl { get; set; }

        /// <summary>
        /// Gets a ComboBox ZoomY
        /// </summary>
        ComboBox ComboZoomY { get; }

        /// <summary>Gets or sets the location of the form within the screen.</summary>
        // ReSharper disable once MethodOverloadWithOptionalParameter
        Point Location { get; set; }

        /// <summary>Show Dialog</summary>
        /// <returns>DialogResult</returns>
        DialogResult ShowDialog();

        /// <summary>Show Dialog</summary>
        void Show();

        /// <summary>Hide dialog</summary>
        void Hide();

        /// <summary>Reset Zoom</summary>
        void ResetZoom();
    }

    /// <summary>Wait Dialog</summary>
    public interface IDlgWait : IDisposable
    {
        /// <summary>Set wait text</summary>
        /// <param name="text">text</param>
        void SetWaitText(string text);

        /// <summary>Gets or sets the location of the form within the screen.</summary>
        // ReSharper disable once MethodOverloadWithOptionalParameter
        Point Location { get; set; }

        /// <summary>Show Dialog</summary>
        /// <returns>DialogResult</returns>
        DialogResult ShowDialog();

        /// <summary>Show Dialog</summary>
        void Show();

        /// <summary>Hide dialog</summary>
        void Hide();
    }

    /// <summary>Provides the MonCtrlStyle</summary>
    public interface IMonCtrlStyle
    {
        /// <summary>Gets or sets a alarmed signal pen</summary>
        IChartPen AlarmedSignalPen { get; set; }

        /// <summary>Gets or sets a color for chart background</summary>
        Color ChartBackGroundColor { get; set; }

        /// <summary>Gets or sets a Cursor Active Handle Color</summary>
        Color CursorActiveHandleColor { get; set; }

        /// <summary>Gets or sets a Cursor Control Background Color</summary>
        Color CursorControlBackgroundColor { get; set; }

        /// <summary>Gets or sets Cursor Control Rect Color</summary>
        Color CursorControlRectColor { get; set; }

        /// <summary>Gets or sets Cursor Handle Color</summary>
        Color CursorHandleColor { get; set; }

        /// <summary>Gets or sets a cursor pen 1</summary>
        IChartPen CursorPen1 { get; set; }

        /// <summary>Gets or sets a cursor pen 2</summary>
        IChartPen CursorPen2 { get; set; }

        /// <summary>Gets or sets a number of horizontal grid lines</summary>
        int HorizontalGridLines { get; set; }

        /// <summary>Gets or sets a horizontal grid pen</summary>
        IChartPen HorizontalGridPen { get; set; }

        /// <summary>Gets or sets a legend background color</summary>
        Color LegendBackGroundColor { get; set; }

        /// <summary>Gets or sets a legend grid color</summary>
        Color LegendGridColor { get; set; }

        /// <summary>
        /// Gets or sets a background color for selected legend entry
        /// </summary>
        Color LegendSelectedSignalBackgroundColor { get; set; }

        /// <summary>Gets or sets a text color for selected legend entry</summary>
        Color LegendSelectedSignalTextColor { get; set; }

        /// <summary>Gets or sets a legend text color</summary>
        Color LegendTextColor { get; set; }

        /// <summary>Gets or sets a legend text font</summary>
        Font LegendTextFont { get; set; }

        /// <summary>Gets or sets a legend title font</summary>
        Font LegendTitleFont { get; set; }

        /// <summary>Gets or sets measure value markc color</summary>
        Color MeasuringValueMarkColor { get; set; }

        /// <summary>Gets or sets measuring value text color</summary>
        Color MeasuringValueTextColor { get; set; }

        /// <summary>Gets or sets measuring value text font</summary>
        Font MeasuringValueTextFont { get; set; }

        /// <summary>Gets or sets a time scale background color</summary>
        Color TimeScaleBackgroundColor { get; set; }

        /// <summary>Gets or sets a Time Scale Font</summary>
        Font TimeScaleFont { get; set; }

        /// <summary>Gets or sets a Time Scale Length</summary>
        int TimeScaleLength { get; set; }

        /// <summary>Gets or sets a time scale line pen</summary>
        IChartPen TimeScaleLinePen { get; set; }

        /// <summary>Gets or sets a time scale Text color</summary>
        Color TimeScaleTextColor { get; set; }

        /// <summary>Gets or sets a trigger pen</summary>
        IChartPen TriggerPen { get; set; }

        /// <summary>Gets or sets Number of Vertical grid lines</summary>
        int VerticalGridLines { get; set; }

        /// <summary>Gets or sets Vertical grid pen</summary>
        IChartPen VerticalGridPen { get; set; }

        /// <summary>Gets or sets Y scale background color</summary>
        Color YScaleBackgroundColor { get; set; }

        /// <summary>Gets or sets Y scale font</summary>
        Font YScaleFont { get; set; }

        /// <summary>Restore a MonCtrlStyle</summary>
        /// <param name="clone">clone</param>
        /// <returns>restored MonCtrlStyle</returns>
        IMonCtrlStyle Restore(IMonCtrlStyle clone);

        /// <summary>Make a Clone of actual value</summary>
        /// <returns>clone of the actual value</returns>
        IMonCtrlStyle Clone();
    }

    /// <summary>
    /// Provides a Monitor Configuration.
    /// </summary>
    public interface IMonitorConfiguration
    {
        /// <summary>
        /// Gets or sets a DateTime when monitor was started.
        /// </summary>
        DateTime StartTime { get; set; }

        /// <summary>
        /// Gets a MonitorControl Style entry.
        /// </summary>
        IMonCtrlStyle MonCtrlStyle { get; set; }

        /// <summary>
        /// Gets a monitor settings
        /// </summary>
        IMonitorSetting MonitorSettings { get; }

        /// <summary>
        /// Gets or sets a list of signals
        /// </summary>
        List<ISignal> Signals { get; set; }

        /// <summary>
        /// Max number of signals allowed for the monitor.
        /// </summary>
        int MaxNumberOfSignals { get; set; }

        /// <summary>
        /// List of arithmetic signals
        /// </summary>
        List<IArithmeticSignal> ArithmeticSignals { get; set; }

        /// <summary>
        /// CheckBoxSignals show status
        /// </summary>
        // ReSharper disable once InconsistentNaming
        CheckBox[] CheckBoxShowSignal { get; set; }

        /// <summary>
        /// CheckBox signal scale allowed
        /// </summary>
        CheckBox[] CheckBoxScaleValue { get; set; }

        /// <summary>
        /// returns configuration as string
        /// </summary>
        /// <returns>Monitor configuration</returns>
        string ToString();
    }

    /// <summary>
    /// Provides a monitor control interface
    /// </summary>
    public interface IMonitorControl
    {
        /// <summary>
        /// Update all the translations used in the monitor control based on a supplied
        /// dictionary of strings to strings. Keys are expected to be "en-US" strings,
        /// values the appropriate translations.
        /// </summary>
        /// <param name="translations"></param>
        void ChangeTranslations(Dictionary<string, string> translations);
        /// <summary>Gets or sets the Composer Version.</summary>
        ComposerVersion ComposerVersion { get; set; }

        /// <summary>
        /// The MonitorUpdated event is raised when a new monitor configuration got loaded.
        /// </summary>
        event EventHandler<MonitorUpdatedEventArgs> MonitorUpdated;
        
        /// <summary>Gets or sets a value if demo or offline</summary>
        bool IsDemoOrOffline { get; set; }

        /// <summary>Gets or sets an OPC CP Server</summary>
        IServer OPCServer { get; set; }

        /// <summary>Gets or sets a LaunchSelectionDialog</summary>
        LaunchSelectionDialog LaunchDialog { get; set; }

        /// <summary>Determine if the monitor control can be closed.</summary>
        /// <returns>true for monitor control can be closed else false.</returns>
        bool CanClose();

        /// <summary>Gets or sets a value if data reading shall be paused.</summary>
        bool? PauseDataReading { get; set; }

        /// <summary>Get a temporary file size in MB</summary>
        /// <returns>temporary file size in MB</returns>
        double GetTemporaryFileSizeMB();

        /// <summary>Gets a measurement time in seconds</summary>
        /// <returns>measurement time in seconds</returns>
        double GetMeasurementTimeInSeconds();

        /// <summary>Get minimal actual value in an array</summary>
        double[] ActualMin { get; set; }

        /// <summary>Get maximum actual value in an array</summary>
        double[] ActualMax { get; set; }

        /// <summary>Get a value if  measuring point are shown or not</summary>
        bool ShowMeasuringPoints { get; set; }

        /// <summary>Get a value if  measuring point values are shown or not</summary>
        bool ShowMeasuringPointValues { get; set; }

        /// <summary>
        ///  method to ShutDown Monitor (including DataLogger which has to be stopped programmatically)
        /// </summary>
        void ShutDown();

        /// <summary>Informs the monitor that the size of the main form has been changed</summary>
        void HostSizeChanged();

        /// <summary>Initialises the monitor to the state the previous saved monitor was in</summary>
        /// <returns>boolean indicating if initialisation was done completely</returns>
        // ReSharper disable once MethodOverloadWithOptionalParameter
        bool InitialiseMonitor();

        /// <summary>
        /// Open file for monitoring
        /// </summary>
        void OpenMonitorFile();

        /// <summary>
        /// Lock /UnlockMonitor monitor control to block or to enable all controls
        /// <para> </para>
        /// </summary>
        /// <param name="lockState">true for Lock false for Unlock</param>
        /// <returns></returns>
        bool LockMonitor(bool lockState);

        /// <summary>Informs the monitor that the drives have been reconnected</summary>
        void DrivesReconnected();

        /// <summary>Gets the length of the data buffer</summary>
        int DataBufferLength { get; }

        /// <summary>Fetch the data of the given signal into the display buffer</summary>
        /// <param name="signal">signal index</param>
        void FetchDataIntoDisplayBuffer(int signal);

        /// <summary>Gets or sets a monitor state</summary>
        MonitorState MonitorState { get; set; }

        /// <summary>
        /// Get or set a monitor mode
        /// </summary>
        MonitorMode MonitorMode { get; set; }

        /// <summary>
        /// Max number of signals allowed for the monitor.
        /// </summary>
        int MaxNumberOfSignals { get; }

        /// <summary>
        /// Gets or sets signal list
        /// </summary>
        List<ISignal> Signals { get; set; }

        /// <summary>
        /// Gets or sets a list of arithmetic signals
        /// </summary>
        List<IArithmeticSignal> ArithmeticSignals { get; set; }

        /// <summary>
        /// Gets a HScrollButton
        /// </summary>
        HScrollBar HScrollBar { get; }

        /// <summary>
        /// Gets a VScrollButton
        /// </summary>
        VScrollBar VScrollBar { get; }

        /// <summary>Save a monitor settings (configuration) in an file</summary>
        /// <param name="fileName">file name</param>
        void SaveConfiguration(string fileName);

        /// <summary>Gets or sets the Logger for the monitor</summary>
        ICustomLogger Logger { get; set; }

        /// <summary>Gets or sets the X-Axis Length</summary>
        int XAxisLength { get; set; }

        /// <summary>
        /// Gets/ sets the IDeviceDrive reference.
        /// <para> </para>
        /// </summary>
        /// <returns></returns>
        IDeviceDrive DriveOfSignals { get; set; }

        /// <summary>
        ///  method to process a monitor configuration given as string.
        /// </summary>
        /// <param name="monitorConfiguration"></param>
        /// <returns></returns>
        void ProcessConfiguration(string monitorConfiguration);

        /// <summary>
        /// Provides a monitor settings
        /// <para> </para>
        /// </summary>
        /// <returns></returns>
        IMonitorSetting MonitorSettings { get; set; }

        /// <summary>Will be set for aborting the search backward/forward.</summary>
        bool AbortSearching { get; set; }

        /// <summary>
        /// Method for adding a list of parameters
        /// </summary>
        /// <param name="parameterDtoList"></param>
        /// <returns></returns>
        // ReSharper disable once MethodOverloadWithOptionalParameter
        void AddParameters(List<ParameterBaseDTO> parameterDtoList);

        /// <summary>
        /// Method for adding a single parameter - when used from Composer
        /// </summary>
        /// <param name="parameterBaseDTO">   all parameter informations</param>
        /// <param name="saveConfiguration"> Save configuration to XML file</param>
        /// <param name="parSource">         Reference to interface that supports class IDictDriveParameter for resolving parameter name</param>
        /// <returns></returns>
        ISignal AddParameter(ParameterBaseDTO parameterBaseDTO, bool saveConfiguration, IDriveParameterSource parSource = null);

        /// <summary>
        /// Sets the signal list to be monitored
        /// <para> </para>
        /// </summary>
        /// <param name="signalList"></param>
        void SetSignals(List<ISignal> signalList);

        /// <summary>Method for Function Aligning cancelled</summary>
        void AlignCancelled();

        /// <summary>Method for Align Signals Dialog Select position 1</summary>
        void SelectAlignmentPosition1();

        /// <summary>Method for Align Signals Dialog Select position 2</summary>
        void SelectAlignmentPosition2();

        /// <summary>
        /// Show data of DataLogger in Monitor. 
        /// This method is calling when datalogger dialog is closed by button ok or cancel
        /// <para> </para>
        /// </summary>
        /// <param name="sampleInterval_us"> </param>
        /// <param name="conf">              Configuration of Datalogger</param>
        /// <param name="samplesets">        Sampleset of Datalogger</param>
        /// <param name="startTime">         Start Time of the measurement</param>
        /// <returns>true, if data of DataLogger can be shown in monitor.</returns>
        bool ShowDataloggerData(uint sampleInterval_us, ref DataloggerConfiguration conf, ref DataloggerSampleSets samplesets, DateTime startTime);

        /// <summary>
        /// Method to Align two Signals using Data of Datalogger
        /// This method is a back call of align signals dialog
        /// </summary>
        void Align();

        /// <summary>
        /// Method to stop the monitor
        /// from external based on external conditions like battery voltage too low
        /// This calls Stop Monitor Event of Toolbox which will start animation of that button
        /// </summary>
        void StopMonitorExternal();

        /// <summary>
        /// Sets a control style to the given value.
        /// </summary>
        void SetStyle(ControlStyles userPaint, bool value);

        /// <summary>
        /// PaintTimer
        /// </summary>
        System.Windows.Forms.Timer PaintTimer { get; }

        /// <summary>
        /// Horizontal scale of the chart in seconds
        /// </summary>
        PictureBox HorzScale { get; }

        /// <summary>
        /// Cursor Control for left and right monitor cursor and for selecting a part of the chart to be zoomed
        /// </summary>
        PictureBox CursorCtrl { get; }

        /// <summary>
        /// max value of the selected signal (vertical scale)
        /// </summary>
        TextBox TextBoxMaxValue { get; }

        /// <summary>
        /// min value of the selected signal (vertical scale)
        /// </summary>
        TextBox TextBoxMinValue { get; }

        /// <summary>
        /// vertical scale of the selected signal on the left side of the chart
        /// </summary>
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once IdentifierTypo
        PictureBox VertScaleLeft { get; }

        /// <summary>
        /// alarm low value of the selected signal (vertical scale)
        /// </summary>
        TextBox TextBoxAlarmLow { get; }

        /// <summary>
        /// alarm high value of the selected signal (vertical scale)
        /// </summary>
        TextBox TextBoxAlarmHigh { get; }

        /// <summary>
        ///  List of all monitored signals.
        /// </summary>
        ListView ListViewLegend { get; }

        /// <summary>
        ///  Divider for switching between chart area and legend area
        /// </summary>
        PictureBox SplitCtrl { get; }

        /// <summary>
        /// Toolbox panel
        /// </summary>
        Panel PanelToolbox { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonOpenFile { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonSaveFile { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonChartConfiguration { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonMonitorConfiguration { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonArithmeticSignals { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonStartMonitor { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonPauseMonitor { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonStopMonitor { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonShowMeasuringPoints { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonShowValues { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonResetZoom { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonCopyToClipboard { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonOpenLegend { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonCloseLegend { get; }

        /// <summary>
        /// ComboBox ActiveSignal
        /// </summary>
        ComboBox ComboActiveSignal { get; }

        /// <summary>
        /// vertical scale of the selected signal on the right side of the chart
        /// </summary>
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once IdentifierTypo
        PictureBox VertScaleRight { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonAutoScale { get; }

        /// <summary>
        /// Cursor left x in seconds as label
        /// </summary>
        Label LabelLeftCursor { get; }

        /// <summary>
        /// Cursor right x in seconds as label
        /// </summary>
        Label LabelRightCursor { get; }

        /// <summary>
        /// Panel for the monitor controls
        /// </summary>
        Panel PanelMonitorControls { get; }

        /// <summary>
        /// Panel for Active Signal
        /// </summary>
        Panel PanelActiveSignal { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonSearchForwards { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonSearchBackwards { get; }

        /// <summary>
        /// Combobox for selecting the signal
        /// </summary>
        ComboBox ComboBoxSearch { get; }

        /// <summary>
        /// Tells the host that the monitors now read through another (serial) connection.
        /// </summary>
        void RestartSerialPort();

        /// <summary>
        ///  Textbox for entering a value to be searched
        /// </summary>
        TextBox TextBoxLevel { get; }

        /// <summary>
        /// Combobox for selecting the signal
        /// </summary>
        ComboBox ComboSignal { get; }

        /// <summary>
        /// Combobox for selecting the pen Line Style
        /// </summary>
        ComboBox ComboLineStyle { get; }

        /// <summary>
        /// Combobox for selecting the pen Line Width
        /// </summary>
        ComboBox ComboLineWidth { get; }

        /// <summary>
        /// Panel Signal
        /// </summary>
        Panel SignalPanel { get; }

        /// <summary>
        /// CheckBox to indicate if signal is visible or not
        /// </summary>
        CheckBox CheckBoxSignalVisible { get; }

        /// <summary>
        /// Label for Y2 - Y1
        /// </summary>
        Label LabelSignalY2Y1 { get; }

        /// <summary>
        /// Label for Y2
        /// </summary>
        Label LabelSignalY2 { get; }

        /// <summary>
        /// Label for Y1
        /// </summary>
        Label LabelSignalY1 { get; }

        /// <summary>
        /// Label for Alarm High
        /// </summary>
        Label LabelSignalAlarmHigh { get; }

        /// <summary>
        /// Label for Alarm Low
        /// </summary>
        Label LabelSignalAlarmLow { get; }

        /// <summary>
        /// Label for Signal Max Value
        /// </summary>
        Label LabelSignalMax { get; }

        /// <summary>
        /// Label for MinValue
        /// </summary>
        Label LabelSignalMin { get; }

        /// <summary>
        /// Combo Box for Color
        /// </summary>
        ComboBox ComboColor { get; }

        /// <summary>
        /// Cursor left x in seconds
        /// </summary>
        Label LabelLeftCursor2 { get; }

        /// <summary>
        /// Cursor right x in seconds
        /// </summary>
        Label LabelRightCursor2 { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonSignalList { get; }

        /// <summary>
        /// Horizontal scale label
        /// </summary>
        Label LabelScaleXUnit { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonAddSignal { get; }

        /// <summary>
        /// Monitor control title
        /// </summary>
        Label LabelTitle { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonExport { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonHideControls { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonShowControls { get; }

        /// <summary>
        /// Panel for horizontal and vertical scales
        /// </summary>
        Panel PanelScaleX { get; }

        /// <summary>
        /// Toobox with always visible control buttons
        /// </summary>
        Panel PanelMiniToolbox { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton MiniToolboxButtonStopMonitor { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton MiniToolboxButtonPauseMonitor { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton MiniToolboxButtonStartMonitor { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton MiniToolboxButtonResetZoom { get; }

        /// <summary>
        /// Label for X2 - X1 distance between cursor left x and right x
        /// </summary>
        Label LabelSignalX2X1 { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxAlignSignals { get; }

        /// <summary>
        /// CheckBox Disable polling
        /// </summary>
        CheckBox CheckBoxDisablePolling { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonZoom { get; }

        /// <summary>
        /// Toolbox with buttons for all actions to control the monitor
        /// </summary>
        ToolboxButton ToolboxButtonChangeDrive { get; }

        /// <summary>
        /// Trace length in seconds
        /// </summary>
        TextBox TextBoxScaleX { get; }

        /// <summary>
        /// Chart area for all signals to be displayed
        /// </summary>
        PictureBox ChartCtrl { get; }

        /// <summary>
        /// Label for Active Signal
        /// </summary>
        Label LabelActiveSignal { get; }

        /// <summary>
        /// Label for search
        /// </summary>
        Label LabelSearch { get; }

        /// <summary>
        /// Label for scale x
        /// </summary>
        Label LabelScaleX { get; }
        
        /// <summary>Gets a height value</summary>
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once IdentifierTypo
        int Height { get; }

        /// <summary>Gets a width value</summary>
        int Width { get; }

        /// <summary>Gets a left value</summary>
        int Left { get; }

        /// <summary>Gets a Right value</summary>
        int Right { get; }

        /// <summary>Gets or sets a cursor</summary>
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once IdentifierTypo
        Cursor Cursor { get; set; }

        /// <summary>Gets or sets a value if enabled</summary>
        bool Enabled { get; set; }

        /// <summary>Gets or sets a value if visible</summary>
        bool Visible { get; set; }

        /// <summary>Gets the font (the presenter sets the cursor labels with it)</summary>
        Font Font { get; }

        /// <summary>Gets the client area</summary>
        Rectangle ClientRectangle { get; }

        /// <summary>Converts the client coordinates of a given point to screen coordinates.</summary>
        Point PointToScreen(Point point);

        /// <summary>Invalidates the control.</summary>
        /// <param name="update">update needed</param>
        void Invalidate(bool update);
    }

    /// <summary>Provides a monitor control configuration provider.</summary>
    public interface IMonitorControlConfigurationProvider
    {
        /// <summary>Get a monitor configuration of the given monitor control.</summary>
        /// <param name="model">monitor control model</param>
        /// <returns>monitor configuration</returns>
        IMonitorConfiguration GetMonitorConfiguration(IMonitorControlModel model);

        /// <summary>Process a monitor configuration in string style</summary>
        /// <param name="serializedConfiguration">serialized configuration</param>
        /// <param name="model">monitor control model</param>
        /// <returns>monitor configuration</returns>
        IMonitorConfiguration ProcessConfiguration(string serializedConfiguration, IMonitorControlModel model);

        /// <summary>Read configuration from the given file and updates the monitor control</summary>
        /// <param name="sFileName">file name</param>
        /// <param name="reportErrorToUser">flag, that indicates if error shall be reported to user.</param>
        /// <param name="model">Monitor Control Model to determine if config is Pro or Demo</param>
        /// <returns>monitor configuration</returns>
        IMonitorConfiguration ReadConfiguration(string sFileName, bool reportErrorToUser, IMonitorControlModel model);

        /// <summary>
        /// Save configuration.
        /// </summary>
        /// <param name="fileName">file name to save</param>
        /// <param name="model">Monitor Control Model to determine if config is Pro or Demo</param>
        /// <param name="saveWhenNoSignals">boolean, if <code>true</code> when no signals exist save monitor configuration.</param>
        /// <returns>success state (true: ok, false: false occurred)</returns>
        bool SaveConfiguration(string fileName, IMonitorControlModel model, bool saveWhenNoSignals);
    }

    /// <summary>
    /// All properties, that are shared between monitor control hierarchy and monitor control.
    /// </summary>
    public interface IMonitorControlModel : IDisposable
    {
        /// <summary>Will be set for aborting the search backward/forward.</summary>
        bool AbortSearching { get; set; }

        /// <summary>Gets or sets a active signal</summary>
        int ActiveSignal { get; set; }

        /// <summary>Gets or sets a actual minimal values</summary>
        double[] ActualMin { get; set; }

        /// <summary>Gets or sets actual maximal values</summary>
        double[] ActualMax { get; set; }

        /// <summary>Exception as may be the case for internal errors as store in monitor control logfile.</summary>
        Exception AddException { get; set; }

        /// <summary>Gets or sets a alarmed signal</summary>
        int AlarmedSignal { get; set; }

        /// <summary>Gets or sets a alignment count</summary>
        int AlignmentCount { get; set; }

        /// <summary>Gets or sets a alignment position 1</summary>
        double AlignmentPosition1 { get; set; }

        /// <summary>Gets or sets a alignment position 2</summary>
        double AlignmentPosition2 { get; set; }

        /// <summary>Gets or sets a flag which indicates that data alignment is running.</summary>
        bool AlignmentRunning { get; set; }

        /// <summary>Gets or sets a count of signals to be searched</summary>
        int AskedToSearch { get; set; }

        /// <summary>Gets or sets a AutoScale value</summary>
        bool AutoScale { get; set; }

        /// <summary>Gets or sets CheckBoxScaleValue</summary>
        // ReSharper disable InconsistentNaming
        CheckBox[] CheckBoxScaleValue { get; set; }
        // ReSharper restore InconsistentNaming

        /// <summary>Gets or sets a show signal</summary>
        // ReSharper disable InconsistentNaming
        CheckBox[] CheckBoxShowSignal { get; set; }
        // ReSharper restore InconsistentNaming

        /// <summary>Gets or sets a ComboBox Font for ItemDraw</summary>
        Font ComboColor_DrawItem_Font { get; set; }

        /// <summary>Gets or sets a Composer Version</summary>
        ComposerVersion ComposerVersion { get; set; }

        /// <summary>Gets or sets a count of enlarged data</summary>
        int CounterOfEnlargedData { get; set; }

        /// <summary>Gets or sets a left cursor position in percent of width of chart</summary>
        // ReSharper disable once InconsistentNaming
        double CursorLeftPercent { get; set; }

        /// <summary>Gets or sets a right cursor position in percent of width of chart</summary>
        // ReSharper disable once InconsistentNaming
        double CursorRightPercent { get; set; }

        /// <summary>Gets or sets a selected cursor</summary>
        int CursorSelected { get; set; }

        /// <summary>Gets or sets width on the left side of cursor in pixel</summary>
        int CurWidthOnLeft { get; set; } // (CurPos - HScrollChart) gives the width of chart left of the cursor in pixel

        /// <summary>Gets or sets width on the right side of cursor in pixel</summary>
        int CurWidthOnRight { get; set; } // (CursorCtrl.Width - CurPos - HScrollChart) gives the width of chart right of the cursor in pixel

        /// <summary>Gets or sets a Data Buffer</summary>
        double[][] DataBuffer { get; set; }

        /// <summary>Gets or sets a data buffer fill index</summary>
        int DataBufferFillIndex { get; set; }

        /// <summary>Gets or sets a data buffer lock object</summary>
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once IdentifierTypo
        object DatabufferLock { get; set; }

        /// <summary>Gets or sets a data enlarging exception</summary>
        Exception DataEnlargingException { get; set; }

        /// <summary>Gets or sets a data logger</summary>
        DataLogger DataLogger { get; set; }

        /// <summary>Gets or sets a datalogger data</summary>
        IDataLoggerData DataLoggerData { get; set; }

        /// <summary>Gets or sets a data reading thread</summary>
        Thread DataReadingThread { get; set; }

        /// <summary>Gets or sets a data saving event</summary>
        AutoResetEvent DataSavingEvent { get; set; }

        /// <summary>Gets or sets a data saving thread</summary>
        Thread DataSavingThread { get; set; }

        /// <summary>Gets or sets a dialog of arithmetic signals</summary>
        IDialogArithmeticSignals DlgArithmeticSignals { get; set; }

        /// <summary>Gets or sets a search data Dialog</summary>
        IDialogSearchData DlgSearchData { get; set; }

        /// <summary>Gets or sets a dialog zoom</summary>
        IDialogZoom DialogZoom { get; set; }

        /// <summary>Gets or sets a display buffer</summary>
        double[,] DisplayBuffer { get; set; }

        /// <summary>Gets or sets a display buffer data counter</summary>
        int DisplayBufferDataCounter { get; set; }

        /// <summary>Gets or sets a display buffer fill index</summary>
        int DisplayBufferFillIndex { get; set; }

        /// <summary>Gets or sets a display buffer length</summary>
        int DisplayBufferLen { get; set; }

        /// <summary>Gets or sets a dialog to align signals</summary>
        IDialogAlignSignals DlgAlignSignals { get; set; }

        /// <summary>Gets or sets a value if download datalogger data is running</summary>
        bool DlogDataRead_running { get; set; }

        /// <summary>Gets or sets a device drive of signals</summary>
        IDeviceDrive DriveOfSignals { get; set; }

        /// <summary>Gets or sets a file adding error value</summary>
        int FileAddingError { get; set; }

        /// <summary>Gets or sets a file converting exception</summary>
        Exception FileConvertingException { get; set; }

        /// <summary>Gets or sets a file dirctory</summary>
        string FileDirectory { get; set; }

        /// <summary>Gets or sets a file path</summary>
        string FilePath { get; set; }

        /// <summary>Gets or sets file reading error value</summary>
        int FileReadingError { get; set; }

        /// <summary>Gets or sets a file saving exception</summary>
        Exception FileSavingException { get; set; }

        /// <summary>Gets or sets a list of files on monitor</summary>
        List<string> FilesOnMonitor { get; set; }

        /// <summary>Gets or sets a first signal to align</summary>
        int FirstSignalToAlign { get; set; }

        /// <summary>Gets or sets a first time value</summary>
        bool FirstTime { get; set; }

        /// <summary>Gets or sets a free disk space alarm value</summary>
        bool FreeDiskSpaceAlarm { get; set; }

        /// <summary>Gets or sets a freeze monitor value</summary>
        bool FreezeMonitor { get; set; }

        /// <summary>Gets or sets a flag to indicate HScroll bar is used</summary>
        int HScrollChart { get; set; }

        /// <summary>Gets or sets a flag if monitor is shutting now</summary>
        bool IfApplicationIsShuttingDown { get; set; }

        /// <summary>Gets or sets a flag - composer is ready to run (Project is Open).  It must be set/reset by Composer.</summary>
        bool IsComposerReadyToRun { get; set; }

        /// <summary>Gets or sets a demo or off line value</summary>
        bool IsDemoOrOffLine { get; set; }

        /// <summary>Gets or sets a value if monitor control is initialized.</summary>
        bool IsInitialized { get; set; }

        /// <summary>Gets or sets a Lock value</summary>
        bool IsLocked { get; set; }

        /// <summary>Gets or sets a signal selected by legend</summary>
        int IMenuSignal { get; set; }

        /// <summary>Gets or sets the LabelAverage label for each signal</summary>
        Label[] LabelAvg { get; set; }

        /// <summary>Gets or sets an array of max value labels</summary>
        Label[] LabelMax { get; set; }

        /// <summary>Gets or sets an array of min value labels</summary>
        Label[] LabelMin { get; set; }

        /// <summary>Gets or sets an array of X2 - X1 labels</summary>
        // ReSharper disable InconsistentNaming
        Label[] LabelX2X1 { get; set; }
        // ReSharper restore InconsistentNaming

        /// <summary>Gets or sets an array of Y1 value labels</summary>
        Label[] LabelY1 { get; set; }

        /// <summary>Gets or sets an array of Y2 value labels</summary>
        Label[] LabelY2 { get; set; }

        /// <summary>Gets or sets an array of Y2 - Y1 value labels</summary>
        Label[] LabelY2Y1 { get; set; }

        /// <summary>Gets or sets a value if user changed language. Update UI (like ToolTips, dialogs) when changed only.</summary>
        bool LanguageChanged { get; set; }

        /// <summary>Gets or sets the last alarmed signal</summary>
        int LastAlarmedSignal { get; set; }

        /// <summary>Gets or sets the last signal to align</summary>
        int LastSignalToAlign { get; set; }

        /// <summary>Gets or sets a launch selection dialog</summary>
        LaunchSelectionDialog LaunchDialog { get; set; }

        /// <summary>Gets or sets a value which level to convert into. This is used for resample a file.</summary>
        int LevelToConvertInto { get; set; }

        /// <summary>Gets or sets the height of the list view</summary>
        int ListViewHeight { get; set; }

        /// <summary>
        /// Gets or sets the size and location of the list view
        /// </summary>
        Rectangle ListViewRect { get; set; }

        /// <summary>Gets or sets the width of the list view</summary>
        int ListViewWidth { get; set; }

        /// <summary>Gets or sets a flag to record if the loggers data has been saved</summary>
        bool LoggerDataSaved { get; set; }

        /// <summary>Gets or sets an id for the logger.</summary>
        ushort LoggerId { get; set; }

        /// <summary>
        /// Max number of signals (graph channels).
        /// </summary>
        int MaxNumberOfSignals { get; }

        /// <summary> Gets or sets a label with the message.</summary>
        Label MessageLabel { get; set; }

        /// <summary>Gets or sets a list of signals to be monitored.</summary>
        List<ISignal> Signals { get; set; }

        /// <summary>Gets or sets a list of arithmetic signals.</summary>
        List<IArithmeticSignal> ArithmeticSignals { get; set; }

        /// <summary>Gets a MonitorBackBrush.</summary>
        SolidBrush MonitorBackBrush { get; set; }

        /// <summary>
        /// Gets a MonitorState
        /// <para> </para>
        /// </summary>
        MonitorState MonitorState { get; set; }

        /// <summary>
        /// Gets/ sets the Monitor Mode (Oscilloscope/Plotter)
        /// <para> </para>
        /// </summary>
        MonitorMode MonitorMode { get; set; }

        /// <summary>Gets or sets a Monitor and ComposerVersion</summary>
        ComposerVersion MonVersion { get; set; }

        /// <summary>Gets a flag for Monitor Version changed</summary>
        ComposerVersion MonVersion_ { get; set; }

        /// <summary>Gets or sets a mouse drag x</summary>
        double MouseDragX { get; set; }

        ///<summary> Gets or sets the moving X position.</summary>
        double MovePositionX { get; set; }

        ///<summary> Gets or sets the moving Y position.</summary>
        double MovePositionY { get; set; }

        /// <summary>Gets or sets a name of a converted file</summary>
        string NameOfConvertedFile { get; set; }

        /// <summary>Gets or sets a file name to add a saved monitor file</summary>
        string NameOfFileToAdd { get; set; }

        /// <summary>Gets or sets a file name to convert</summary>
        string NameOfFileToConvert { get; set; }

        /// <summary>Gets or sets a file name to read a saved monitor file</summary>
        string NameOfFileToRead { get; set; }

        /// <summary>Gets or sets a name of  file to save monitor data including signals</summary>
        string NameOfFileToSave { get; set; }

        /// <summary>Gets or sets a flag that a non number is entered</summary>
        bool NonNumberEntered { get; set; }

        /// <summary>Gets or sets a number of files for this monitor</summary>
        int NumberOfFiles { get; set; }

        /// <summary>Gets or sets number of ListView rows</summary>
        // ReSharper disable once IdentifierTypo
        int NumberOfListViewRows { get; set; }

        /// <summary>Gets or sets a number of measurements for this monitor</summary>
        int NumberOfMeasurements { get; set; }

        /// <summary>
        /// Gets or sets the signal properties class plus an index that enables specific membership queries
        /// </summary>
        NumericSignalList NumericSignals { get; set; }

        /// <summary>Gets or sets a old left cursor position</summary>
        int OldCursorLeft { get; set; }

        /// <summary>Gets or sets a old cursor position</summary>
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once IdentifierTypo
        int OldCursorPosition { get; set; }

        /// <summary>Gets or sets a old right cursor position</summary>
        int OldCursorRight { get; set; }

        /// <summary>Gets or sets a old height</summary>
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once IdentifierTypo
        int OldHeight { get; set; }

        /// <summary>Gets or sets a seconds left value</summary>
        double OldSecondsLeft { get; set; }

        /// <summary>Gets or sets a seconds right value</summary>
        double OldSecondsRight { get; set; }

        /// <summary>Gets or sets a old selected signal</summary>
        int OldSelectedSignal { get; set; }

        /// <summary>Gets or sets a OPC CP Server</summary>
        IServer OPCServer { get; set; }

        /// <summary>Gets or sets a PanCursor</summary>
        Cursor PanCursor { get; set; }

        /// <summary>Gets or sets a value if reading of data shall be paused</summary>
        bool? PauseDataReading { get; set; }

        /// <summary>Gets or sets a point if no zooming is active</summary>
        // ReSharper disable once IdentifierTypo
        Point PointNoZooming { get; set; }

        /// <summary>Gets or sets a zoom start point</summary>
        // ReSharper disable once IdentifierTypo
        Point PointZoomStart { get; set; }

        ///<summary> Gets or sets a point when zooming is active</summary>
        Point PointZooming  { get; set; }

        ///<summary> Gets or sets a zoom end point</summary>
        Point PointZoomEnd { get; set; }

        ///<summary> Gets or sets the start point of moving.</summary>
        Point PointMovingStart { get; set; }

        ///<summary> Gets or sets the end point of moving.</summary>
        Point PointMovingEnd { get; set; }

        ///<summary> Gets or sets the no moving point.</summary>
        Point PointNoMoving { get; set; }

        /// <summary>
        /// Gets or sets a process measure instance
        /// </summary>
        PerformanceMeasure PrfMeas { get; set; }

        /// <summary>
        /// Exception as may be the case for internal errors while reading.
        /// </summary>
        Exception ReadingException { get; set; }

        /// <summary>Gets or sets a value if directory is in use and can't be removed</summary>
        bool RemoveDirectoryInUse { get; set; }
        
        /// <summary>
        /// Gets or sets the signal samples used by the monitor control.
        /// </summary>
        MonitorSampleList Samples { get; set; }

        /// <summary>Gets or sets a SaveItems list</summary>
        List<List<double>> SaveItemList { get; set; }

        /// <summary>Is used when searching data is running</summary>
        bool SearchingInProgress { get; set; }

        /// <summary>Gets or sets the selected signal</summary>
        int SelectedSignal { get; set; }

        /// <summary>Gets or sets a value if  measure point are shown or not</summary>
        bool ShowMeasuringPoints { get; set; }

        /// <summary>Gets or sets a value if  measure point values are shown or not</summary>
        bool ShowMeasuringPointValues { get; set; }

        /// <summary>Gets or sets the signal max values</summary>
        double[] SignalMax { get; set; }

        /// <summary>Gets or sets the signal min values</summary>
        double[] SignalMin { get; set; }

        /// <summary>Gets or sets a signal to remove from legend dialog</summary>
        int SignalToRemove { get; set; }

        /// <summary>Gets or sets size or position changing value</summary>
        int SizeChanging { get; set; }

        /// <summary>Gets or sets a value if split control is active</summary>
        bool SplitCtrlActive { get; set; }

        /// <summary>Gets or sets the start time</summary>
        DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the style of the MonitorControl.
        /// </summary>
        IMonCtrlStyle MonCtrlStyle { get; set; }

        /// <summary>
        /// Gets or sets the settings for the monitor control
        /// </summary>
        IMonitorSetting MonitorSettings { get; set; }

        /// <summary>Gets or sets a value if data reading thread shall be stopped</summary>
        bool StopDataReadingThread { get; set; }

        /// <summary>Gets or sets a convert exception</summary>
        Exception TimeLevelConvertingException { get; set; }

        /// <summary>Gets or sets a time scale length</summary>
        int TimeScalelength { get; set; }

        /// <summary>Gets or sets a tool tip instance</summary>
        ToolTip ToolTip { get; set; }

        /// <summary>Gets or sets a time of trigger in seconds</summary>
        double TriggerTimeInSeconds { get; set; }

        /// <summary>Flags if to use the monitor logger</summary>
        bool UseMonitorLogger { get; set; }

        /// <summary>Gets or sets a wait dialog</summary>
        IDialogWait WaitDialog { get; set; }

        /// <summary>Gets or sets the x-axis length when transparent logging</summary>
        int XAxisLength { get; set; }

        // State the presenter's pieces read and write (written from those callers).
        double ScrollSlack { get; set; }
        NumericSignalList SignalListForm { get; set; }
        Label[] ValueLabels { get; set; }
        Label[] DefaultLabels { get; set; }
        Label[] Variables { get; set; }
        Label[] CursorLabels { get; set; }
        Label[] Labels { get; set; }
        Label[] UnitsLabels { get; set; }
        Label[] ScaleLabels { get; set; }
        Label[] UnitLabels { get; set; }
        Label[] MinimumLabels { get; set; }
        Label[] MaximumLabels { get; set; }
        Label[] NameLabels { get; set; }
        Label[] TimeLabels { get; set; }
        Label[] DeltaLabels { get; set; }
        Label[] Cursor1Labels { get; set; }
        Label[] Cursor2Labels { get; set; }
        Label[] TopLabels { get; set; }
        Label[] MiddleLabels { get; set; }
        Label[] BottomLabels { get; set; }
        Label WiredSymbolUnits { get; set; }
        CheckBox[] Rectangles { get; set; }
        CheckBox[] CheckBoxControl { get; set; }
        CheckBox[] CheckBoxColor { get; set; }
        CheckBox[] CheckBoxes { get; set; }
        Control[] StatusIcons { get; set; }
        Control[] AlarmIcons { get; set; }
        int Position { get; set; }
        bool SettingsAreLoading { get; set; }
        int ControlCheckedCheckBoxId { get; set; }
        double VerticalFraction { get; set; }
        double HorizontalFraction { get; set; }
        Point MouseLocation { get; set; }
        Point LastMouseLocation { get; set; }
        Point RightDownLocation { get; set; }
        Point LeftDragLocation { get; set; }
        Point LeftDownLocation { get; set; }
        Point NoLocation { get; set; }
        Point MouseDownPosition { get; set; }
        Point LastMousePosition { get; set; }
        int HorizontalScale { get; set; }
        int SampleCount { get; set; }
        double LockDownTime { get; set; }
        double MonitorPosition { get; set; }
        bool IsPrinting { get; set; }
        int DataCount { get; set; }
        int CurrentRightPanel { get; set; }
        int AdditionalTriggerSkipIndex { get; set; }
        int SearchPosition { get; set; }
        double ProgressP { get; set; }
        double Progress { get; set; }
        int CurrentSampleSet { get; set; }
        int BufferSize { get; set; }
        int BufferLength { get; set; }
        bool StopWriting { get; set; }
        Cursor SignCursor { get; set; }
        double MeasurementTime { get; set; }
        int DefaultMonitorUpdateInterval { get; set; }
        int MonitorUpdateInterval { get; set; }
        int PlotUpdateInterval { get; set; }
        int TableUpdateInterval { get; set; }
        double DefaultTimeWindow { get; set; }
        double TimeWindow { get; set; }
        double DisplayedTimeWindow { get; set; }
        string BackupFolder { get; set; }
        int WriteIndex { get; set; }
        Thread UpdateThread { get; set; }
        string TildeFileName { get; set; }
        AutoResetEvent TermEvent { get; set; }
        AutoResetEvent SaveEvent { get; set; }
        bool TVIsTimeBase { get; set; }
        string SerializedConfig { get; set; }
        string RecentExportSaveAs { get; set; }
        int PlotOffset { get; set; }
        int PanelSizeMonitor { get; set; }
        double MeasurementTimeInSeconds { get; set; }
        int LoadStatus { get; set; }
        bool LegendUpdateSuspended { get; set; }
        int LastSignalCount { get; set; }
        int LastSelectedIndex { get; set; }
        Rectangle LastItemBounds { get; set; }
        bool IsMonitoring { get; set; }
        bool IsEmptyVertScale { get; set; }
        bool DesignMode { get; set; }
        int IndexMeasurement { get; set; }
        int IndexCurrentDataBatch { get; set; }
        bool DeleteCurrentTemporaryDirectory { get; set; }
        IDisposable DataReader { get; set; }
        bool DataLoggerAvailable { get; set; }
        int DataBuffersCount { get; set; }
        int CurrentIndex { get; set; }
        int ContextMenuIndex { get; set; }
        int ValidLength { get; set; }
        DateTime TriggerTime { get; set; }
        string SelectedSignalName { get; set; }
        int ScrollPosition { get; set; }
        int ScrollOffset { get; set; }
        bool ScaleXExpanded { get; set; }
        double[] ScaleValues { get; set; }
        double[] OffsetValues { get; set; }
        double[] SignalScales { get; set; }
        double[] SignalOffsets { get; set; }
        double[] Offsets { get; set; }
        double[] Factors { get; set; }
        double SampleRate { get; set; }
        double[] RmsValues { get; set; }
        double[] PeakValues { get; set; }
        double[] AverageValues { get; set; }
        double[] CurrentValues { get; set; }
        double[] LeftCursorValues { get; set; }
        double[] RightCursorValues { get; set; }
        int RecordedLength { get; set; }
        int PATFileVersion { get; set; }
        string PATFileName { get; set; }
        int PATFileFlags { get; set; }
        int NumberCurves { get; set; }
        string NewFilePath { get; set; }
        int NewDataBufferLength { get; set; }
        bool Monochrome { get; set; }
        string MemoryPath { get; set; }
        int MemoryFileCount { get; set; }
        DateTime MeasurementDate { get; set; }
        double MeasureTime { get; set; }
        int MaxRows { get; set; }
        int MarkerCount { get; set; }
        bool LoggingFinished { get; set; }
        bool LockDown { get; set; }
        int LegendSplitterDistance { get; set; }
        int FirstSignalToDisplay { get; set; }
        int LastSignalToDisplay { get; set; }
        bool IsUpdatingList { get; set; }
        bool IsUpdatingLegend { get; set; }
        bool IsSplitterHovered { get; set; }
        bool IsReadOnly { get; set; }
        bool IsDisposing { get; set; }
        bool IsConnected { get; set; }
        bool IsComparing { get; set; }
        bool IsChannelLimitReached { get; set; }
        double[][] ImportedData { get; set; }
        bool IdleState { get; set; }
        bool HideCursors { get; set; }
        bool HasNewDataloggerData { get; set; }
        int GraphRightMargin { get; set; }
        Font Font { get; set; }
        string FolderPath { get; set; }
        FileReadingState ReadingState { get; set; }
        int FileSize { get; set; }
        int FileNumbers { get; set; }
        int Format { get; set; }
        int FileVersion { get; set; }
        string FileName { get; set; }
        int FileLoops { get; set; }
        int FileCount { get; set; }
        bool DiskSpaceExceeded { get; set; }
        int DataPointCount { get; set; }
        int CurrentBufferCount { get; set; }
        double[][] CurrentBuffer { get; set; }
        bool CanShowValues { get; set; }
        bool AutoScan { get; set; }
        int ActiveBufferLength { get; set; }

    }
}
