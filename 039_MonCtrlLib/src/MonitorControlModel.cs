using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;
using System.Windows.Forms;
using System.IO;
using System.Linq;

namespace MonCtrlLib
{
   /// <summary>
   /// Holds the shared state that the monitor control and its reading, saving, converting and
   /// alignment threads exchange. The properties have no synchronisation of their own. Code that
   /// touches DataBuffer from more than one thread is expected to lock DatabufferLock.
   /// </summary>
   public class MonitorControlModel : IMonitorControlModel, IDisposable
   {
      /// <summary>
      /// Marker value for a measurement point without data
      /// </summary>
      internal const double NO_DATA = 9.87654321e+09;

      /// <summary>
      /// Marker value for a missing measurement point
      /// </summary>
      internal const double DATA_MISSING = 1.122334455667789e+17;

      /// <summary>
      /// True, if the model was already disposed
      /// </summary>
      private bool disposed;

      /// <summary>
      /// Pro is the default version, which gives MaxNumberOfSignals 26 until the version is
      /// changed. The mode starts as online data, and both signal lists start empty, not null, so
      /// they can be added to at once.
      /// </summary>
      public MonitorControlModel(IMessageWindowService messageWindowService)
      {
         ComposerVersion = ComposerVersion.Pro;
         this.MonitorMode = MonitorMode.OnLineData;
         // The style receives the message window service and is the only place the constructor
         // uses it. The service is not stored on the model.
         MonCtrlStyle = new MonCtrlStyle(messageWindowService);
         Signals = new List<ISignal>();
         ArithmeticSignals = new List<IArithmeticSignal>();
      }
      #region attributes
      /// <summary>
      /// Flag to demand to record the monitor data with the data logger 
      /// </summary>
      public bool UseMonitorLogger { get; set; } = false;
      /// <summary>
      /// Logger for monitor data
      /// </summary>
      public DataLogger DataLogger { get; set; } = null;
      /// <summary>
      /// Logger Id for monitor data
      /// </summary>
      public UInt16 LoggerId { get; set; } = new UInt16();

      /// <summary>
      /// The thread for saving the monitor data with the data monitor 
      /// </summary>
      public Thread DataSavingThread { get; set; } = null;
      /// <summary>
      /// Core.Lib.UserControls.frmCoverPicture have to shut down, so load data from monitor need to stop as soon as possible
      /// </summary>
      public bool IfApplicationIsShuttingDown { get; set; } = false;
      /// <summary>
      /// The event for stopping the execution of the thread Monitore.DataSavingThread
      /// </summary>
      public AutoResetEvent DataSavingEvent { get; set; } = null;

      /// <summary>
      /// In the Composer 2.0 the Monitor controle have to wait until the Composer is ready to run.
      /// </summary>
      public bool IsComposerReadyToRun { get; set; } = false;

      /// <summary>
      /// Versions for the composer.
      /// Pro: Composer 3.0 has more complete functionality than the entry list.
      /// Entry: Composer 2.0
      /// </summary>
      public ComposerVersion ComposerVersion { get; set; }
      /// <summary>
      /// True, If no communication with composer!
      /// </summary>
      public bool IsDemoOrOffLine { get; set; } = false;

      /// <summary>
      /// Specifies if the OPC server are demand to communicate the Composer to collect data.
      /// </summary>
      public IServer OPCServer { get; set; } = null;

      /// <summary>
      /// Dialog with composer version to be selected before monitor control starting.
      /// </summary>
      public LaunchSelectionDialog LaunchDialog { get; set; } = null;

      /// <summary>
      /// If it is true, the data reading of the Composer OPC will stop.
      /// </summary>
      public bool? PauseDataReading { get; set; }

      /// <summary>
      /// If the size of the monitor control is changed
      /// </summary>
      public int SizeChanging { get; set; }

      /// <summary>
      /// True, if the monitor is not demand to change the scale of the signals after using. Meaning it is locked  
      /// </summary>
      public bool IsLocked { get; set; }

      /// <summary>
      /// Buffer for sort and store the data of 9 signals. If a list is interrupted, it will replace the range is interrupted 
      /// in DataBuffer
      /// </summary>
      public double[,] DisplayBuffer { get; set; }

      /// <summary>
      /// Current index of the Display Buffer to fill up with the data to display
      /// </summary>
      public int DisplayBufferFillIndex { get; set; }
      /// <summary>
      /// Variable, where the displayed and stored datacount are be saved, to takte care, 
      /// that the data-displaying-process not being influenced by reading data process.
      /// </summary>
      public int DisplayBufferDataCounter { get; set; }
      /// <summary>
      /// Displayed/stored data
      /// </summary>
      public int DisplayBufferLen { get; set; }
      /// <summary>
      /// If the oll displayed signals are stored on the destination harddisk.
      /// </summary>
      public bool LoggerDataSaved { get; set; } = true;

      /// <summary>
      /// Buffer for sort and store the data of 9 signals.
      /// </summary>
      public double[][] DataBuffer { get; set; }
      /// <summary>
      /// Number of measurement values from the data channels contained in "DataBugger"
      /// </summary>
      public int DataBufferFillIndex { get; set; } = 0;

      /// <summary>
      /// Number of continuous files since the 0 file
      /// </summary>
      public int NumberOfFiles { get; set; }

      /// <summary>
      /// Number of date from the directory
      /// </summary>
      public string FileDirectory { get; set; }

      /// <summary>
      /// Number of all date
      /// </summary>
      public int NumberOfMeasurements { get; set; }

      /// <summary>
      /// Alarm to report, that the available harddisk space is not enought for saving the new file.
      /// </summary>
      public bool FreeDiskSpaceAlarm { get; set; }
      /// <summary>
      /// Action to remove a temporary directory for data saving which are in use.
      /// </summary>
      public bool RemoveDirectoryInUse { get; set; }

      /// <summary>
      /// Buffer of the data to save.
      /// </summary>
      public List<List<double>> SaveItemList { get; set; } = null;

      /// <summary>
      /// "lock"-object for the DataBuffer
      /// </summary>
      public object DatabufferLock { get; set; } = new object();

      /// <summary>
      /// The current level of the data in the file.
      /// </summary>
      public int LevelToConvertInto { get; set; } = 10;

      /// <summary>
      /// Catch the Exceptions in TimeLevelConverter
      /// </summary>
      public Exception TimeLevelConvertingException { get; set; } = null;
      /// <summary>
      /// Counter of data which are enlarged with the old enlarging function
      /// </summary>
      public int CounterOfEnlargedData { get; set; } = 0;

      /// <summary>
      /// Catch the Exceptions in data enlarging
      /// </summary>
      public Exception DataEnlargingException { get; set; } = null;

      /// <summary>
      /// Name of the file where the new data are added
      /// </summary>
      public string NameOfFileToAdd { get; set; } = "";

      /// <summary>
      /// Number of error which are occurs by file adding 
      /// </summary>
      public int FileAddingError { get; set; } = 0;

      /// <summary>
      /// Catch the exceptions in file adding
      /// </summary>
      public Exception AddException { get; set; } = null;

      /// <summary>
      /// Name of the file to that the data are saved
      /// </summary>
      public string NameOfFileToSave { get; set; } = "";

      /// <summary>
      /// Index of the measuring value in the monitor data buffer
      /// </summary>
      public int FirstSignalToAlign { get; set; } = 0;

      /// <summary>
      /// Ending index of the measuring value in the monitor data buffer
      /// </summary>
      public int LastSignalToAlign { get; set; } = 0;

      /// <summary>
      /// Number of the running threats
      /// </summary>
      public int AlignmentCount { get; set; } = 0;

      /// <summary>
      /// From which composer the data are sotred in the file
      /// </summary>
      public ComposerVersion MonVersion { get; set; }

      /// <summary>
      /// Catch the exceptions in saving process
      /// </summary>
      public Exception FileSavingException { get; set; } = null;

      /// <summary>
      /// Name of the file to read the data
      /// </summary>
      public string NameOfFileToRead { get; set; } = "";

      /// <summary>
      /// From which composer the data are stored in the file
      /// </summary>
      public ComposerVersion MonVersion_ { get; set; }

      /// <summary>
      /// Number of the reading file mistakes.
      /// </summary>
      public int FileReadingError { get; set; } = 0;

      /// <summary>
      /// Catch the exceptions in reading process
      /// </summary>
      public Exception ReadingException { get; set; } = null;

      /// <summary>
      /// Source file for the conversion process. An empty string means no conversion file has been
      /// chosen.
      /// </summary>
      public string NameOfFileToConvert { get; set; } = "";

      /// <summary>
      /// Target file the conversion writes to. Conversion errors are stored in
      /// FileConvertingException rather than thrown.
      /// </summary>
      public string NameOfConvertedFile { get; set; } = "";

      /// <summary>
      /// Catch the exceptions in convert process
      /// </summary>
      public Exception FileConvertingException { get; set; } = null;

      /// <summary>
      /// Number of the cursor
      /// </summary>
      public int CursorSelected { get; set; } = 0;

      /// <summary>
      /// Present left cursor position in percentage
      /// </summary>
      public double CursorLeftPercent { get; set; } = 100.0 / 6.0;

      /// <summary>
      /// Present right cursor position in percentage
      /// </summary>
      public double CursorRightPercent { get; set; } = 250.0 / 3.0;

      /// <summary>
      /// Coordinates of the cursor position with mouse down, after the first mouse move
      /// </summary>
      public Point PointNoZooming { get; set; } = new Point();

      /// <summary>
      /// Coordinates with mouse down at the start of zooming
      /// </summary>
      public Point PointZoomStart { get; set; } = new Point();

      /// <summary>
      /// Coordinates of the cursor positions while mouse down dragging
      /// </summary>
      public Point PointZooming { get; set; } = new Point();

      /// <summary>
      /// Coordinates of the cursor after mouse up
      /// </summary>
      public Point PointZoomEnd { get; set; } = new Point();

      /// <summary>
      /// Coordinates of the cursor after mouse down start for moving
      /// </summary>
      public Point PointMovingStart { get; set; } = new Point();

      /// <summary>
      /// Coordinates of the cursor after mouse up for moving
      /// </summary>
      public Point PointMovingEnd { get; set; } = new Point();

      /// <summary>
      /// Coordinates of the mouse, before the dragging of mouse are occurs.
      /// </summary>
      public Point PointNoMoving { get; set; } = new Point();

      /// <summary>
      /// Position of the mouse for the horizontal dragging
      /// </summary>
      public double MouseDragX { get; set; } = 0.0;

      /// <summary>
      /// Number of the steps to drag in horizontal position
      /// </summary>
      public double MovePositionX { get; set; } = 0.0;

      /// <summary>
      /// Number of the steps to drag in verticle position
      /// </summary>
      public double MovePositionY { get; set; } = 0.0;

      /// <summary>
      /// Number of the selected signal in the control
      /// </summary>
      public int SelectedSignal { get; set; } = 0;

      /// <summary>
      /// Number of the signal which Alarm
      /// </summary>
      public int AlarmedSignal { get; set; } = -1;

      /// <summary>
      /// One check box per signal switches that signal's display. The array is null until the
      /// control builds it, so readers must check for null before indexing.
      /// </summary>
      public CheckBox[] CheckBoxShowSignal { get; set; } = null;

      /// <summary>
      /// One check box per signal for the scale value. Unlike the others, this array has no
      /// initialiser, so it also starts as null.
      /// </summary>
      public CheckBox[] CheckBoxScaleValue { get; set; }

      /// <summary>
      /// The label arrays below hold the cursor readouts per signal: Y1 and Y2 at the two cursors,
      /// their difference, the time difference X2-X1, and the minimum, maximum and average. Each is
      /// null until the control creates it.
      /// </summary>
      public Label[] LabelY1 { get; set; } = null;

      public Label[] LabelY2 { get; set; } = null;

      public Label[] LabelY2Y1 { get; set; } = null;

      public Label[] LabelX2X1 { get; set; } = null;

      public Label[] LabelMin { get; set; } = null;

      public Label[] LabelMax { get; set; } = null;

      public Label[] LabelAvg { get; set; } = null;

      /// <summary>
      /// Number of the active signal
      /// </summary>
      public int ActiveSignal { get; set; } = 0;

      /// <summary>
      /// Current minimum and maximum per signal, kept separately from SignalMin and SignalMax,
      /// which hold the configured range. All four stay null until they are sized for the signals.
      /// </summary>
      public double[] ActualMin { get; set; } = null;

      public double[] ActualMax { get; set; } = null;

      /// <summary>
      /// When true, the scale follows the data instead of the fixed SignalMin and SignalMax values.
      /// </summary>
      public bool AutoScale { get; set; } = false;

      public double[] SignalMin { get; set; } = null;

      public double[] SignalMax { get; set; } = null;

      /// <summary>
      /// Drawing options for the measuring points and their values. Both are off by default.
      /// </summary>
      public bool ShowMeasuringPoints { get; set; } = false;

      public bool ShowMeasuringPointValues { get; set; } = false;

      /// <summary>
      /// When true, the display holds its current picture.
      /// </summary>
      public bool FreezeMonitor { get; set; } = false;

      /// <summary>
      /// Signals which are not be deleted from the display signals.
      /// </summary>
      public int SignalToRemove { get; set; } = 0;

      /// <summary>
      /// State of the monitor
      /// </summary>
      public MonitorState MonitorState { get; set; }

      /// <summary>
      /// Which data the monitor have to catch.
      /// </summary>
      public MonitorMode MonitorMode { get; set; }

      /// <summary>
      /// Interface for dialog window for zoom in signals function
      /// </summary>
      public IDialogZoom DialogZoom { get; set; }

      /// <summary>
      /// The files which are existed on the monitor or presented as data in the composer
      /// </summary>
      public List<string> FilesOnMonitor { get; set; } = new List<string>();

      /// <summary>
      /// Starting time for the current measuring session
      /// </summary>
      public DateTime StartTime { get; set; } = DateTime.Now;

      /// <summary>
      /// Set in the constructor, so it is not null after construction despite the null initialiser.
      /// </summary>
      public IMonCtrlStyle MonCtrlStyle { get; set; } = null;

      /// <summary>
      /// Display settings start from a new MonitorSetting instance.
      /// </summary>
      public IMonitorSetting MonitorSettings { get; set; } = new MonitorSetting();

      /// <summary>
      /// Maximum of signal to color on the control
      /// </summary>
      public int MaxNumberOfSignals
      {
         get
         {
            // The Entry version is limited to 8 colourable signals and every other version to 26.
            // The value follows ComposerVersion on each read, so after a version change, arrays
            // sized from it must be rebuilt.
            return ComposerVersion == ComposerVersion.Entry ? 8 : 26;
         }
      }

      /// <summary>
      /// Cooperative stop flag for DataReadingThread. Dispose sets it, and it is never reset here.
      /// </summary>
      public bool StopDataReadingThread { get; set; } = false;

      /// <summary>
      /// Label is use for demonstrating the action of composer,
      /// especially when intiialisation all signals of
      /// the monitor.
      /// </summary>
      public Label MessageLabel { get; set; } = new Label();

      /// <summary>
      /// Dialog to show the message, when the composer 2.0 is not readdy for monitor.
      /// </summary>
      public IDialogWait WaitDialog { get; set; }

      /// <summary>
      /// List of signals except the arithmetic signals
      /// </summary>
      public List<ISignal> Signals { get; set; } = null;

      /// <summary>
      /// List of arthimetic signals
      /// </summary>
      public List<IArithmeticSignal> ArithmeticSignals { get; set; } = null;

      /// <summary>
      /// Path, where the data is to be saved
      /// </summary>
      public string FilePath { get; set; }

      /// <summary>
      /// Number of the digits on left to demand the editing/validating value of signals.
      /// </summary>
      public int CurWidthOnLeft { get; set; } = 1;
      /// <summary>
      /// Number of the digits on right to demand the editing/validating value of signals.
      /// </summary>
      public int CurWidthOnRight { get; set; } = 1;

      /// <summary>
      /// True, if the language in MonCtrlStyle were changed.
      /// </summary>
      public bool LanguageChanged { get; set; } = true;

      /// <summary>
      /// the flag for aking to search
      /// </summary>
      public int AskedToSearch { get; set; } = 0;

      /// <summary>
      /// The thread to read the online data from Composer or MonitorServer
      /// </summary>
      public Thread DataReadingThread { get; set; } = null;

      /// <summary>
      /// Tooltip object to show the description of controls
      /// </summary>
      public ToolTip ToolTip { get; set; } = new ToolTip();

      /// <summary>
      /// Cursor which use for panning process
      /// </summary>
      public Cursor PanCursor { get; set; } = null;

      /// <summary>
      /// List wih one sclae value
      /// </summary>
      public MonitorSampleList Samples { get; set; } = null;

      /// <summary>
      /// True, if the monitor control completely initialise 
      /// </summary>
      public bool IsInitialized { get; set; } = false;

      /// <summary>
      /// Brush for drawing the background of the control
      /// </summary>
      public SolidBrush MonitorBackBrush { get; set; } = null;

      /// <summary>
      /// Recent index of the signal, which alarm on monitor.
      /// </summary>
      public int LastAlarmedSignal { get; set; } = -1;

      /// <summary>
      /// True, if form load firt time
      /// </summary>
      public bool FirstTime { get; set; } = true;

      /// <summary>
      /// Width of the horzontal axis
      /// </summary>
      public int XAxisLength { get; set; } = 0;

      /// <summary>
      /// Position of scrolling bar, if the monitor control has store the oll data already.
      /// </summary>
      public int HScrollChart { get; set; } = 0;

      /// <summary>
      /// Width of the time scale
      /// </summary>
      public int TimeScalelength { get; set; }

      /// <summary>
      /// Performance measurement object, created together with the model.
      /// </summary>
      public PerformanceMeasure PrfMeas { get; set; } = new PerformanceMeasure();

      /// <summary>
      /// Height of the control
      /// </summary>
      public int OldHeight { get; set; } = 0;

      /// <summary>
      /// The Old* values start at -1, which cannot be a valid position. The first comparison
      /// against the current cursor therefore always counts as a change.
      /// </summary>
      public double OldSecondsLeft { get; set; } = -1;

      public int OldCursorLeft { get; set; } = -1;

      public double OldSecondsRight { get; set; } = -1;

      public int OldCursorRight { get; set; } = -1;

      /// <summary>
      /// Control for the arithmetic signals
      /// </summary>
      public IDialogArithmeticSignals DlgArithmeticSignals { get; set; } = null;

      /// <summary>
      /// Store the new caculated numeric signalc
      /// </summary>
      public NumericSignalList NumericSignals { get; set; } = null;

      /// <summary>
      /// Select signal with context menu strip for zooming of the signal.
      /// </summary>
      public int IMenuSignal { get; set; } = 0;

      /// <summary>
      /// Rectangle of the list view
      /// </summary>
      public Rectangle ListViewRect { get; set; }

      /// <summary>
      /// Height of the signal list view
      /// </summary>
      public int ListViewHeight { get; set; }

      /// <summary>
      /// Width of the signal list view
      /// </summary>
      public int ListViewWidth { get; set; }

      /// <summary>
      /// Number of the rows exept to the header rows.
      /// </summary>
      public int NumberOfListViewRows { get; set; } = 0;

      /// <summary>
      /// Selected index of the signal before selecting in list view
      /// </summary>
      public int OldSelectedSignal { get; set; } = 0;

      /// <summary>
      /// Flags shared with the search: one marks that a search is running, the other asks it to
      /// stop early.
      /// </summary>
      public bool SearchingInProgress { get; set; } = false;

      public bool AbortSearching { get; set; } = false;

      /// <summary>
      /// Starts at -100, away from any real cursor position, so the first search position always
      /// counts as new.
      /// </summary>
      public int OldCursorPosition { get; set; } = -100;

      /// <summary>
      /// Control for searching and showing values of cursor position.
      /// </summary>
      public IDialogSearchData DlgSearchData { get; set; } = null;

      /// <summary>
      /// Interface which demandt the method to read and save the signals on hard disk
      /// </summary>
      public IDeviceDrive DriveOfSignals { get; set; }

      /// <summary>
      /// Active or disable split control.
      /// </summary>
      public bool SplitCtrlActive { get; set; } = false;

      #region Cobo box color with own datasource in draw item event
      /// <summary>
      /// Font descroption for the item string in the combo box, which draw item event with own datasource.
      /// </summary>
      public Font ComboColor_DrawItem_Font { get; set; } = new Font("", 9, FontStyle.Regular);

      #endregion Combo box color with own datasource in draw item event

      /// <summary>
      /// Set when a non-numeric entry is typed into a value field.
      /// </summary>
      public bool NonNumberEntered { get; set; } = false;

      /// <summary>
      /// State of the signal alignment: whether an alignment is running, the two positions it works
      /// between, and the dialog that drives it.
      /// </summary>
      public bool AlignmentRunning { get; set; } = false;

      public double AlignmentPosition1 { get; set; } = 0.0;

      public double AlignmentPosition2 { get; set; } = 0.0;

      public IDialogAlignSignals DlgAlignSignals { get; set; } = null;

      /// <summary>
      /// Interface to read the data logger from the destination on the computer.
      /// </summary>
      public IDataLoggerData DataLoggerData { get; set; } = null;

      /// <summary>
      /// Time which the user select as the start time for the evaluation of the measured values.
      /// </summary>
      public double TriggerTimeInSeconds { get; set; } = 0;

      /// <summary>
      /// True, if the DlogDataRead thread is running and use the file on the local computer.
      /// </summary>
      public bool DlogDataRead_running { get; set; } = false;
      // State the presenter's pieces read and write (written from those callers).
      public double ScrollSlack { get; set; }
      public NumericSignalList SignalListForm { get; set; }
      public Label[] ValueLabels { get; set; }
      public Label[] DefaultLabels { get; set; }
      public Label[] Variables { get; set; }
      public Label[] CursorLabels { get; set; }
      public Label[] Labels { get; set; }
      public Label[] UnitsLabels { get; set; }
      public Label[] ScaleLabels { get; set; }
      public Label[] UnitLabels { get; set; }
      public Label[] MinimumLabels { get; set; }
      public Label[] MaximumLabels { get; set; }
      public Label[] NameLabels { get; set; }
      public Label[] TimeLabels { get; set; }
      public Label[] DeltaLabels { get; set; }
      public Label[] Cursor1Labels { get; set; }
      public Label[] Cursor2Labels { get; set; }
      public Label[] TopLabels { get; set; }
      public Label[] MiddleLabels { get; set; }
      public Label[] BottomLabels { get; set; }
      public Label WiredSymbolUnits { get; set; }
      public CheckBox[] Rectangles { get; set; }
      public CheckBox[] CheckBoxControl { get; set; }
      public CheckBox[] CheckBoxColor { get; set; }
      public CheckBox[] CheckBoxes { get; set; }
      public Control[] StatusIcons { get; set; }
      public Control[] AlarmIcons { get; set; }
      public int Position { get; set; }
      public bool SettingsAreLoading { get; set; }
      public int ControlCheckedCheckBoxId { get; set; }
      public double VerticalFraction { get; set; }
      public double HorizontalFraction { get; set; }
      public Point MouseLocation { get; set; }
      public Point LastMouseLocation { get; set; }
      public Point RightDownLocation { get; set; }
      public Point LeftDragLocation { get; set; }
      public Point LeftDownLocation { get; set; }
      public Point NoLocation { get; set; }
      public Point MouseDownPosition { get; set; }
      public Point LastMousePosition { get; set; }
      public int HorizontalScale { get; set; }
      public int SampleCount { get; set; }
      public double LockDownTime { get; set; }
      public double MonitorPosition { get; set; }
      public bool IsPrinting { get; set; }
      public int DataCount { get; set; }
      public int CurrentRightPanel { get; set; }
      public int AdditionalTriggerSkipIndex { get; set; }
      public int SearchPosition { get; set; }
      public double ProgressP { get; set; }
      public double Progress { get; set; }
      public int CurrentSampleSet { get; set; }
      public int BufferSize { get; set; }
      public int BufferLength { get; set; }
      public bool StopWriting { get; set; }
      public Cursor SignCursor { get; set; }
      public double MeasurementTime { get; set; }
      public int DefaultMonitorUpdateInterval { get; set; }
      public int MonitorUpdateInterval { get; set; }
      public int PlotUpdateInterval { get; set; }
      public int TableUpdateInterval { get; set; }
      public double DefaultTimeWindow { get; set; }
      public double TimeWindow { get; set; }
      public double DisplayedTimeWindow { get; set; }
      public string BackupFolder { get; set; }
      public int WriteIndex { get; set; }
      public Thread UpdateThread { get; set; }
      public string TildeFileName { get; set; }
      public AutoResetEvent TermEvent { get; set; }
      public AutoResetEvent SaveEvent { get; set; }
      public bool TVIsTimeBase { get; set; }
      public string SerializedConfig { get; set; }
      public string RecentExportSaveAs { get; set; }
      public int PlotOffset { get; set; }
      public int PanelSizeMonitor { get; set; }
      public double MeasurementTimeInSeconds { get; set; }
      public int LoadStatus { get; set; }
      public bool LegendUpdateSuspended { get; set; }
      public int LastSignalCount { get; set; }
      public int LastSelectedIndex { get; set; }
      public Rectangle LastItemBounds { get; set; }
      public bool IsMonitoring { get; set; }
      public bool IsEmptyVertScale { get; set; }
      public bool DesignMode { get; set; }
      public int IndexMeasurement { get; set; }
      public int IndexCurrentDataBatch { get; set; }
      public bool DeleteCurrentTemporaryDirectory { get; set; }
      public IDisposable DataReader { get; set; }
      public bool DataLoggerAvailable { get; set; }
      public int DataBuffersCount { get; set; }
      public int CurrentIndex { get; set; }
      public int ContextMenuIndex { get; set; }
      public int ValidLength { get; set; }
      public DateTime TriggerTime { get; set; }
      public string SelectedSignalName { get; set; }
      public int ScrollPosition { get; set; }
      public int ScrollOffset { get; set; }
      public bool ScaleXExpanded { get; set; }
      public double[] ScaleValues { get; set; }
      public double[] OffsetValues { get; set; }
      public double[] SignalScales { get; set; }
      public double[] SignalOffsets { get; set; }
      public double[] Offsets { get; set; }
      public double[] Factors { get; set; }
      public double SampleRate { get; set; }
      public double[] RmsValues { get; set; }
      public double[] PeakValues { get; set; }
      public double[] AverageValues { get; set; }
      public double[] CurrentValues { get; set; }
      public double[] LeftCursorValues { get; set; }
      public double[] RightCursorValues { get; set; }
      public int RecordedLength { get; set; }
      public int PATFileVersion { get; set; }
      public string PATFileName { get; set; }
      public int PATFileFlags { get; set; }
      public int NumberCurves { get; set; }
      public string NewFilePath { get; set; }
      public int NewDataBufferLength { get; set; }
      public bool Monochrome { get; set; }
      public string MemoryPath { get; set; }
      public int MemoryFileCount { get; set; }
      public DateTime MeasurementDate { get; set; }
      public double MeasureTime { get; set; }
      public int MaxRows { get; set; }
      public int MarkerCount { get; set; }
      public bool LoggingFinished { get; set; }
      public bool LockDown { get; set; }
      public int LegendSplitterDistance { get; set; }
      public int FirstSignalToDisplay { get; set; }
      public int LastSignalToDisplay { get; set; }
      public bool IsUpdatingList { get; set; }
      public bool IsUpdatingLegend { get; set; }
      public bool IsSplitterHovered { get; set; }
      public bool IsReadOnly { get; set; }
      public bool IsDisposing { get; set; }
      public bool IsConnected { get; set; }
      public bool IsComparing { get; set; }
      public bool IsChannelLimitReached { get; set; }
      public double[][] ImportedData { get; set; }
      public bool IdleState { get; set; } = true;
      public bool HideCursors { get; set; }
      public bool HasNewDataloggerData { get; set; }
      public int GraphRightMargin { get; set; }
      public Font Font { get; set; }
      public string FolderPath { get; set; }
      public FileReadingState ReadingState { get; set; }
      public int FileSize { get; set; }
      public int FileNumbers { get; set; }
      public int Format { get; set; }
      public int FileVersion { get; set; }
      public string FileName { get; set; }
      public int FileLoops { get; set; }
      public int FileCount { get; set; }
      public bool DiskSpaceExceeded { get; set; }
      public int DataPointCount { get; set; }
      public int CurrentBufferCount { get; set; }
      public double[][] CurrentBuffer { get; set; }
      public bool CanShowValues { get; set; }
      public bool AutoScan { get; set; }
      public int ActiveBufferLength { get; set; }

      #endregion attributes

      #region dispose function 
      protected virtual void Dispose(bool disposing)
      {
         // Guard against a second call: once disposed is set, every later call returns here, so
         // the resources below are released only once.
         if (disposed)
         {
            return;
         }

         // Managed resources are released only on the explicit path. Called with false, nothing is
         // released and disposed stays false, so a later Dispose(true) still does the work.
         if (disposing)
         {
            // Sets the stop flag first, before any resource is disposed. This flag is the signal
            // the reading thread is given to finish. The method does not wait for that thread, so
            // the thread may still run while the objects below are disposed.
            StopDataReadingThread = true;

            if (PanCursor != null)
            {
               PanCursor.Dispose();
            }
            // The property is set to null after disposing so that a later access fails with a null
            // check, not on a disposed cursor. The same pattern repeats for every resource below.
            PanCursor = null;

            if (ComboColor_DrawItem_Font != null)
            {
               ComboColor_DrawItem_Font.Dispose();
            }
            ComboColor_DrawItem_Font = null;

            // The event used to stop DataSavingThread is disposed here without being set first. A
            // thread still waiting on it would get an ObjectDisposedException, not a wake-up.
            if (DataSavingEvent != null)
            {
               DataSavingEvent.Dispose();
            }
            DataSavingEvent = null;

            if (MonitorBackBrush != null)
            {
               MonitorBackBrush.Dispose();
            }
            MonitorBackBrush = null;

            // The zoom dialog, wait dialog, label and tooltip belong to this model and are
            // disposed here. The CheckBox and Label arrays are not touched, so whoever fills them
            // must dispose those controls.
            if (this.DialogZoom != null)
            {
               this.DialogZoom.Dispose();
            }
            this.DialogZoom = null;

            if (MessageLabel != null)
            {
               MessageLabel.Dispose();
            }
            MessageLabel = null;

            if (ToolTip != null)
            {
               ToolTip.Dispose();
            }
            ToolTip = null;

            if (WaitDialog != null)
            {
               WaitDialog.Dispose();
            }
            WaitDialog = null;

            // The flag is set only at the end of the disposing branch. If one of the Dispose calls
            // above throws, the model stays not disposed, and a later call retries the resources
            // that are still non-null.
            disposed = true;
         }
      }

      /// <summary>
      /// Public entry point for IDisposable. There is no finalizer and no GC.SuppressFinalize call,
      /// so resources are released only when this is called.
      /// </summary>
      public void Dispose() => Dispose(true);

      #endregion
   }
}
