/*
 * A partial WinForms user control that holds the state of a signal monitor and gives its host a
 * public surface: text translation, a thread-safe update event, settable properties for server,
 * launch dialog and demo or offline mode, and lifecycle methods for closing, shutdown, resizing,
 * initialization, opening files and locking. The static m_dictionary written by ChangeTranslations
 * is shared by every instance and read by Translate. The monitorState field gates CanClose and
 * OpenMonitorFile: while the monitor is running or paused, CanClose asks the user before stopping
 * and OpenMonitorFile refuses with a message. ShutDown runs its steps in a fixed order: save
 * settings, raise the flag and signal, wait with a bound, abort the polling thread, then start
 * cleanup.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using Core.Lib;
using Core.Lib.Utils;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

using Alarms;
using App.Charting;
using App.Drives.Parameters;
using App.SignalDialogs;
using Charting;
using DocumentCache;
using StartupLoader;

namespace MonCtrlLib
{
	public partial class MonitorControl : UserControl
	{
		private bool isActive;
		private DataLogger dataLogger;
		private UInt16 statusWord;
		private Thread converterThread;
		private bool shutdownRequested;
		private AutoResetEvent conversionSignal;
		internal bool isInitialized;
		/// <summary>
		/// Static, so a ChangeTranslations call on any instance replaces the lookup table for all
		/// of them, and the last call wins.
		/// </summary>
		public static Dictionary<string, string> m_dictionary;
		private ComposerVersion composerVersion;
		/// <summary>
		/// Backing delegate for MonitorUpdated; the event accessors change it only through
		/// compare-exchange loops.
		/// </summary>
		private System.EventHandler<MonitorUpdatedEventArgs> monitorUpdated;
		private bool isDemoOrOffline;
		private IServer opcServer;
		private LaunchSelectionDialog launchDialog;
		private bool pauseDataReading;
		/// <summary>
		/// HostSizeChanged raises this to at least 10.
		/// </summary>
		private int hostSizeStep;
		/// <summary>
		/// Written and returned by LockMonitor; it is a separate field from IsBusy, which differs
		/// only in case.
		/// </summary>
		private bool isBusy;
		private double[,] sampleGrid;
		private int rowCount;
		private int visibleRows;
		private int columnStep;
		private bool allowClose;
		private double[][] samples;
		private int bufferIndex;
		private int blockCount;
		private string basePath;
		private int clickCount;
		private bool aborted;
		private bool isSelectionChanged;
		private List<List<double>> columns;
		private object syncLock;
		private int channelCount;
		private Exception lastError;
		private int deadline;
		private Exception loadException;
		private string inputPath;
		private int lastResult;
		private Exception threadException;
		private string filePath;
		private int columnCount;
		private int rangeEnd;
		private int paddingCount;
		private ComposerVersion previousVersion;
		private Exception connectException;
		private string loadPath;
		private ComposerVersion lastComposerVersion;
		private int loadState;
		private Exception saveException;
		private string currentFile;
		private string labelText;
		private Exception dialogException;
		private int dataOffset;
		private double minValue;
		private double maxValue;
		private Point dragAnchor;
		private Point dragStart;
		private Point dragOrigin;
		private Point currentPoint;
		private Point dragEndPosition;
		private Point cursorPoint;
		private Point anchorPosition;
		private double axisStep;
		private double axisMin;
		private double accumulatedOffset;
		private int currentIndex;
		private int ActiveRowIndex;
		private CheckBox[] channelCheckBoxes;
		private CheckBox[] secondaryCheckBoxes;
		private Label[] valueLabels;
		private Label[] valueLabels2;
		private Label[] nameLabels;
		private Label[] statusLabels2;
		private Label[] maxLabels;
		private Label[] maxLabels2;
		private Label[] statusLabels;
		private int labelCount;
		internal double[] LowerEstimates;
		internal double[] MaxValues;
		private bool isAlarmActive;
		private double[] minLevels;
		private double[] currentValues;
		internal bool blinkOn;
		internal bool isArmed;
		private bool autoStart;
		private int pendingIndex;
		/// <summary>
		/// CanClose and OpenMonitorFile treat both running and paused as an active monitor.
		/// </summary>
		public MonitorState monitorState;
		private MonitorMode currentMode;
		private DialogZoom zoomDialog;
		private List<string> fileNames;
		private DateTime lastUpdateTime;
		private ChartAppearance conversionSettings;
		private DocumentCacheSettings tickCounter;
		private static Mutex fileMutex;
		private bool isClosing;
		private Label statusLabel;
		private LoaderForm progressWorker;
		private List<DriveParameterView> signals;
		private List<ChannelSettings> alarmItems;
		private static string languageCode;
		private int displayMode;
		private int columnCount2;
		private bool isReady;
		private int buttonMode;
		private Thread pollingThread;
		private ToolTip toolTip;
		private Cursor currentCursor;
		private MonitorSampleList sampleList;
		private bool isDirty;
		private SolidBrush BackgroundBrush;
		private int hoverIndex;
		private bool isFrozen;
		internal int progressPercent;
		private int trendCount;
		private int trendIndex;
		private PerformanceMeasure performanceMeter;
		private int lastTrendIndex;
		private double lastPosition;
		private int lastIndex;
		private double lastRate;
		private int savedCount;
		private SignalConfigDialog cursorInfo;
		private NumericSignalList signalList;
		private int pixelStep;
		private Rectangle plotArea;
		private int lastItemCount;
		private int lastViewWidth;
		private int plotWidth;
		private int plotHeight;
		private bool IsDragging;
		internal bool IsBusy;
		private int lastPosition2;
		private MonitorDialogForm monitorGraph;
		internal IOpcDrive opcDrive;
		private bool ShowSelection;
		private Font labelFont;
		private bool allowKeyPress;
		private bool alignPending;
		private double alignStartPosition;
		private double alignEndPosition;
		private DialogAlignSignals alignDialog;
		private CaptureSession currentCapture;
		private double elapsedSeconds;
		private bool isAborted;
		private IContainer components;
		private PictureBox graphBox;
		private System.Windows.Forms.Timer refreshTimer;
		private HScrollBar timeScrollBar;
		private PictureBox OverlayBox;
		private PictureBox RulerBox;
		private TextBox titleTextBox;
		private TextBox subtitleTextBox;
		private VScrollBar verticalScroll;
		private PictureBox legendPicture;
		private TextBox minTextBox;
		private TextBox maxTextBox;
		private ListView itemList;
		private PictureBox bottomPicture;
		private Panel FirstPanel;
		private ToolboxButton ToolButton01;
		private ToolboxButton saveButton;
		private ToolboxButton ToolButton03;
		private ToolboxButton ToolButton04;
		private ToolboxButton ToolButton05;
		private ToolboxButton ToolButton06;
		private ToolboxButton ToolButton07;
		private ToolboxButton ToolButton08;
		private ToolboxButton ToolButton09;
		private ToolboxButton ToolButton10;
		private ToolboxButton ToolButton11;
		private ToolboxButton SnapshotButton;
		private ToolboxButton ToolButton13;
		private ToolboxButton ToolButton14;
		private ComboBox FirstCombo;
		private Label titleLabel;
		private PictureBox iconPicture;
		private ToolboxButton ToolButton15;
		private Label minLabel;
		private Label scaleLabel;
		private Panel SecondPanel;
		private Panel ControlPanel;
		private Label noteLabel;
		private ToolboxButton applyButton;
		private ToolboxButton StopButton;
		private ComboBox EndComboBox;
		private TextBox ValueTextBox;
		private Label averageLabel;
		private ComboBox DeviceSelector;
		private ComboBox DashStyleBox;
		private ComboBox FourthCombo;
		private Panel detailPanel;
		private CheckBox EnabledCheck;
		private Label MinLabel;
		private Label MaxLabel;
		private Label CurrentLabel;
		private Label UnitLabel;
		private Label StatusLabel;
		private Label NameLabel;
		private Label ValueLabel;
		private ComboBox ColorBox;
		private Label maxLabel;
		private Label footerLabel;
		private ToolboxButton ToolButton18;
		private Label legendLabel;
		private ToolboxButton ToolButton19;
		private Label caption;
		private ToolboxButton ToolButton20;
		private ToolboxButton refreshButton;
		private ToolboxButton clearButton;
		private Panel footerPanel;
		private Panel headerPanel;
		private ToolboxButton ToolButton21;
		private ToolboxButton ToolButton22;
		private ToolboxButton ToolButton23;
		private ToolboxButton ToolButton24;
		private Label TitleLabel;
		private ToolboxButton ToolButton25;
		private CheckBox autoCheckBox;
		private ToolboxButton ToolButton26;
		private ToolboxButton ToolButton27;
		private TextBox noteTextBox;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ChangeTranslations(Dictionary<string, string> translations)
		{
			// The caller's dictionary object is stored by reference, so later changes the caller
			// makes to it show up in Translate.
			m_dictionary = translations;
			isReady = true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string Translate(object o)
		{
			// With no table set, every input comes back unchanged.
			if (m_dictionary == null)
			{
				// The argument must be a string or null; any other type makes the cast throw
				// InvalidCastException.
				return ((string)o);
			}

			// A null argument reaches ContainsKey when a table is set, and Dictionary throws
			// ArgumentNullException for a null key. For example, with a table of {"Stop": "Halt"},
			// "Stop" returns "Halt" and "Go" falls through to return "Go".
			if (m_dictionary.ContainsKey((string)o))
			{
				return (m_dictionary[((string)o)]);
			}


			return ((string)o);
		}
		public ComposerVersion ComposerVersion
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (composerVersion);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				composerVersion = value;
			}
		}

		public event System.EventHandler<MonitorUpdatedEventArgs> MonitorUpdated
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				EventHandler<MonitorUpdatedEventArgs> eventHandler2;
				// Lock-free add: the loop builds a combined delegate from a snapshot of the field
				// and installs it only if the field still holds that snapshot. If another thread
				// changed the field in between, it retries with the newer value, so no concurrent
				// subscription is lost.
				EventHandler<MonitorUpdatedEventArgs> eventHandler = monitorUpdated;
				do
				{
					eventHandler2 = eventHandler;
					System.EventHandler<MonitorUpdatedEventArgs> value2 = (System.EventHandler<MonitorUpdatedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref monitorUpdated, value2, eventHandler2);
				} while (eventHandler != eventHandler2);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				EventHandler<MonitorUpdatedEventArgs> eventHandler2;
				EventHandler<MonitorUpdatedEventArgs> eventHandler = monitorUpdated;
				do
				{
					eventHandler2 = eventHandler;
					// Delegate.Remove returns the list unchanged when the handler is absent, and
					// returns null when the last handler is removed. The same compare-exchange
					// retry keeps concurrent removals from overwriting each other.
					System.EventHandler<MonitorUpdatedEventArgs> value2 = (System.EventHandler<MonitorUpdatedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref monitorUpdated, value2, eventHandler2);
				} while (eventHandler != eventHandler2);
			}
		}
		public bool IsDemoOrOffline
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (isDemoOrOffline);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// ResolveFileCount runs only on a change from true to false; setting true, or
				// setting false when the value is already false, skips it. Because the field is
				// updated only after the call, IsDemoOrOffline still reads true while
				// ResolveFileCount runs.
				if (isDemoOrOffline && !value)
				{
					ResolveFileCount();
				}
				isDemoOrOffline = value;
			}
		}
		public IServer OPCServer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (opcServer);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				opcServer = value;
			}
		}
		public LaunchSelectionDialog LaunchDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (launchDialog);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				launchDialog = value;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CanClose()
		{
			// If the user answers No, the method returns false and leaves the state as it was. If
			// the user answers Yes, the state is set to stopped before LoadServerItems is called.
			if (monitorState == MonitorState.running || monitorState == MonitorState.paused)
			{
				if (DialogResult.No == ShowMessageWithOptions(ConvertValue(FormatItem(12048)), ConvertValue(FormatItem(12098)), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
				{
					return (false);
				}
				this.monitorState = MonitorState.stopped;
				this.LoadServerItems();
			}
			// Every path that returns true reaches this call, including the case where the monitor
			// was already stopped or idle.
			this.ConfirmStopMonitor(false);
			return (true);
		}
		public bool PauseDataReading
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (pauseDataReading);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				pauseDataReading = value;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShutDown()
		{
			// Settings are saved before any shutdown flag or signal is raised.
			this.SaveSettings();
			this.shutdownRequested = true;
			// The flag is set before the event is signalled, so anything woken by the signal can
			// already read it as true.
			SignalEvent(conversionSignal);
			SetLockedValue(true);
			// Polls at most 30 times with a 100 ms sleep each, about 3 seconds in total. The loop
			// leaves early once GetLockedValue returns false. Since SetLockedValue(true) was
			// called just before, the loop only ends early if something else clears that value.
			int waitCount = 0;
			while (GetLockedValue() && waitCount < 30)
			{
				waitCount++;
				SleepThread(100);
			}
			// The abort runs whether the wait loop ended early or timed out, and only when a
			// polling thread exists.
			if (pollingThread != null)
			{
				AbortThread(pollingThread);
			}
			// Cleanup is the last step and runs on every ShutDown call.
			StartTemporaryFileCleanup(true, true);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HostSizeChanged()
		{
			// Hides the control first, then clamps the step so it is at least 10. For example, a
			// step of 3 becomes 10, while a step of 15 stays 15.
			SetVisible(this, false);
			if (hostSizeStep < 10)
			{
				hostSizeStep = 10;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool InitialiseMonitor()
		{
			// Only sets the flag, and the method always returns true.
			this.isInitialized = true;
			return (true);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OpenMonitorFile()
		{
			// An active monitor blocks loading: the user sees an OK message with a Hand icon, and
			// LoadDataFile is not called.
			if (monitorState == MonitorState.paused || monitorState == MonitorState.running)
			{
				ShowMessageWithOptions(ConvertValue(FormatItem(12098)), ConvertValue(FormatItem(12146)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			this.LoadDataFile();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LockMonitor(bool lockState)
		{
			// The return value always equals lockState. This writes isBusy, not the internal
			// IsBusy field.
			this.isBusy = lockState;
			return (isBusy);
		}
	}
}
