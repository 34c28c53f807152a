/*
 * A Windows Forms dialog for picking a board and a data logger on the connected drive, editing
 * that logger's settings in a property grid, and showing recorded signals in a plot with a legend.
 * The service constructor builds the view model, wires up the plot and legend, and subscribes to
 * language events. SetIndex must be called next: it creates the presenter, subscribes to
 * connection changes and fixes the per-index data file. Picking a board refills the logger list,
 * and picking a logger configures the view model and, unless it reports being synchronized, loads
 * plot data from that file in the background. Mask and UnMask show or hide a full-size panel with
 * a message and a progress image.
 */
using DRAVEVIO.Configuration.Settings.Storage;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using DRAVEVIO.DriveStartup.Controls.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.Controls.Ploting;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
using Core.Lib.BaseClass;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SplitContainer = DRAVEVIO.DriveStartup.Forms.SplitContainer;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
	/// <summary>
	/// A dialog for configuring and reading datalogger data
	/// </summary>
	public class DataLoggerDialog : ScalableForm, IDataLoggerDialogView, IMaskControl, IPlotDialogView, IComponentTextInitialization, IDataLoggerModelSource
	{
		readonly ApplicationLanguageChangedEvent _applicationLanguageChangedEvent;
		readonly DriveDefaultLanguageChangedEvent _driveDefaultLanguageChangedEvent;
		readonly IDataLoggersManager _dataLoggerManager;
		IDeviceConnectivityService _deviceConnectivityService;
		readonly IDriveConnectivityService _driveConnectivityService;
		readonly IFileSystem _fileSystem;
		readonly IDSLoggerManager _loggerManager;
		readonly DRAVEVIO.DriveStartup.Parameters.IParametersSelector _parametersSelectorForChannel;
		readonly IUIService _uiService;
		readonly IVersionedProductAppDataSettingsStorageProvider _versionedDsAppDataSettingsStorageProvider;
		/// <summary>
		/// Starts as true and is changed only inside RefreshBoardsOnGui. There it mirrors the real
		/// connection state, so selection changes raised while the lists are refilled skip loading
		/// when no device is connected.
		/// </summary>
		bool _deviceConnected;
		/// <summary>
		/// Zero means the dialog has no number. Any other value is added to the window title and to
		/// the data file suffix.
		/// </summary>
		int _index;
		SignalsPlotPathProvider _plotDataFilePathProvider;
		DataLoggerPlotMeasurements _plotMeasurements;
		IDataLoggerViewModel _viewModel;
		PlotDialogPresenter _plotPresenter;
		/// <summary>
		/// The main data file from the path provider, set by SetIndex. Loading and saving both use
		/// it.
		/// </summary>
		string _filename;

		IContainer components = null;
		DRAVEVIO.DriveStartup.Forms.Panel PnMask;
		System.Windows.Forms.Label LblMask;
		SplitContainer ScDataLogger;
		DataLoggerPlotLegend LegDataLoggerData;
		DRAVEVIO.DriveStartup.Forms.Panel PnSideBar;
		DRAVEVIO.DriveStartup.Forms.Button BtnToggleSettings;
		VerticalLabel LblViewVertical;
		DRAVEVIO.DriveStartup.Forms.Panel PnSelection;
		DRAVEVIO.DriveStartup.Forms.PictureBox PbProgress;
		DRAVEVIO.DriveStartup.Forms.ComboBox CbDataLoggers;
		DRAVEVIO.DriveStartup.Forms.ComboBox CbBoards;
		DataLoggerSettingsPropertiesGrid PgDataLoggerConfiguration;
		DRAVEVIO.DriveStartup.Forms.Panel PnSettingsHeader;
		DRAVEVIO.DriveStartup.Forms.Label LblSettings;
		DataLoggerPlot GrDataLogger;

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Virtual methods called from constructor are there for inheritance and made virtual to comply rules.")]
		public DataLoggerDialog(
			IDeviceConnectivityService deviceConnectivityService, 
			IParametersSelectorForChannel parametersSelector, 
			IUIService uiService, 
			IAddSignalManager addSignalManager, 
			IFileSystem fileSystem, 
			IMemoryInterruptManager memoryInterruptManager, 
			IPlotSerializationManager plotSerializationManager,
			IDriveConnectivityService driveConnectivityService,
			ApplicationLanguageChangedEvent applicationLanguageChangedEvent,
			DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent,
			IMemoryUtils memoryUtils, 
			IVersionedProductAppDataSettingsStorageProvider versionedDsAppDataSettingsStorageProvider, 
			IDataLoggerViewModelConverter dataLoggerViewModelConverter, 
            IDataLoggersManager dataLoggersManager,
			IBoardProspector boardProspector,
			DataLoggerChangedGlobalEvent dataLoggerChangedEvent,
			IDSLoggerManager loggerManager)
		{
			_deviceConnected = true;
			_loggerManager = loggerManager;
			_dataLoggerManager = dataLoggersManager;
			// The grid, the plot and the combo box handlers all share this view model.
			Model = new DataLoggerViewModel(driveConnectivityService, parametersSelector, uiService, dataLoggerViewModelConverter, dataLoggersManager, boardProspector, dataLoggerChangedEvent, _loggerManager, true, true);
			// Lets a settings change flagged RefreshUI rebind the property grid.
			Model.PropertiesChanged += ViewModelPropertiesChanged;
			_uiService = uiService;
			_versionedDsAppDataSettingsStorageProvider = versionedDsAppDataSettingsStorageProvider;
			_fileSystem = fileSystem;
			_applicationLanguageChangedEvent = applicationLanguageChangedEvent;
			_driveDefaultLanguageChangedEvent = driveDefaultLanguageChangedEvent;
			_deviceConnectivityService = deviceConnectivityService;
			_parametersSelectorForChannel = parametersSelector;
			_driveConnectivityService = driveConnectivityService;
			// Must run before the following lines, which use controls created here.
			InitializeComponent();
			PgDataLoggerConfiguration.OverrideUIService(uiService);
			PgDataLoggerConfiguration.PropertySort = PropertySort.NoSort;
            // The grid edits Model.Settings in place.
            PgDataLoggerConfiguration.SelectedObject = Model.Settings;
			LegDataLoggerData.LoggerManager = _loggerManager;
			GrDataLogger.Initialize(_uiService, _fileSystem, memoryInterruptManager, memoryUtils, deviceConnectivityService, plotSerializationManager, Model, loggerManager);
			// Replaces the designer's Flat style on both combo boxes.
			CbBoards.FlatStyle = FlatStyle.Standard;
			CbDataLoggers.FlatStyle = FlatStyle.Standard;
			// Keeps the progress image beside the mask text whenever the image size or the message
			// changes.
			PbProgress.Resize += (s, e) => PositionProgressPictureBox();
			LblMask.TextChanged += (s, e) => PositionProgressPictureBox();
			// With Prism's strong-reference flag set to true, these subscriptions keep the dialog
			// alive until Dispose unsubscribes them.
			_applicationLanguageChangedEvent.Subscribe(UpdateComponentTextWhenLanguageChanges, ThreadOption.UIThread, true);
			driveDefaultLanguageChangedEvent.Subscribe(DriveConnectivityService_DriveDefaultLanguageChanged, ThreadOption.UIThread, true);
        }

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Virtual methods called from constructor are there for inheritance and made virtual to comply rules.")]
		public DataLoggerDialog()
		{
			// Builds only the controls. No view model or services are set, so members that use
			// them need the other constructor.
			_deviceConnected = true;
			InitializeComponent();
		}

		/// <summary>
		/// Gets whether plot data is unloading
		/// </summary>
		/// <value>
		/// <code>true</code> if plot data is unloading otherwise,<code>false</code>
		/// </value>
		public virtual bool IsDataUnloading => GrDataLogger.IsUnLoadingData;

		/// <summary>
		/// Gets whether plot data is loading
		/// </summary>
		/// <value>
		/// <code>true</code> if plot data is loading otherwize,<code>false</code>
		/// </value>
		public virtual bool IsLoadingData => GrDataLogger.IsLoadingData;

		/// <summary>
		/// Gets the DataLogger view model interface
		/// </summary>
		/// <value>
		/// Data logger view model interface
		/// </value>
		public virtual IDataLoggerViewModel Model
		{
			get => _viewModel;
			private set => _viewModel = value;
		}

		public virtual PlotDialogPresenter Presenter
		{
			get => _plotPresenter;
			private set => _plotPresenter = value;
		}

		string Filename
		{
			get => _filename;
			set => _filename = value;
		}

		/// <summary>
		/// Clears the whole plot
		/// </summary>
		public virtual void Clear()
		{
			GrDataLogger.ClearWholePlot();
		}

		public virtual void ClearBeforeLoad()
		{
			// Queued on the GUI thread. It selects the first entry, which is the Empty item after
			// EnsureDataLoggers, and raises the selection handler only if the index actually
			// changes.
			this.BeginInvokeOnGui(() => { CbDataLoggers.SelectedIndex = 0; });
		}

		/// <summary>
		/// Initializes text and default values of all visible non-resource components.As common practice this method should be called from the view constructor or before component is being shown (the component should be first initialized, and then displayed) But it also can be called whenever an application changed.
		/// </summary>
		public virtual void InitializeComponentText()
		{
			// Language events can arrive after the form is disposed, when its controls can no
			// longer be updated.
			if (IsDisposed)
				return;
			// Index 0 gives the plain translated title. Index 2 gives the title followed by " 2".
			// The plot title is never numbered.
			if (_index == 0)
			{
				Text = Translator.Translate(@"STR_GENERIC_DATALOGGER");
				GrDataLogger.SetTitle(Translator.Translate(@"STR_GENERIC_DATALOGGER"));
			}
			else
			{
				Text = string.Format(@"{0} {1}", Translator.Translate(@"STR_GENERIC_DATALOGGER"), _index);
				GrDataLogger.SetTitle(Translator.Translate(@"STR_GENERIC_DATALOGGER"));
			}
			GrDataLogger.InitializeComponentText();
			LblViewVertical.Text = Translator.Translate(@"STR_GENERIC_DATALOGGER_OUTPUT");
			LblSettings.Text = Translator.Translate(@"STR_GENERIC_DATALOGGER_SETTINGS");
			// Stays null until SetIndex has run.
			if (_plotMeasurements != null)
			{
				_plotMeasurements.InitializeComponentText();
			}
		}

		/// <summary>
		/// Loads the data asynchronous.
		/// </summary>
		[SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
		public virtual void LoadDataAsync(Action<Exception> onError, Action completed)
		{
			try
			{
				// Runs on the GUI thread and refills the board list. A failure here goes to
				// onError and stops the load.
				RefreshBoards();
				// When the model is synchronized, no file is read and completion is reported at
				// once.
				if (Model.Synchronized)
				{
					if (completed != null) completed();
					return;
				}
			}
			catch (Exception exception)
			{
				if (onError != null) onError(exception);
				return;
			}
            // A load or unload is already in progress, so no second one starts and the caller just
            // gets completion.
            if (GrDataLogger.IsLoadingData || GrDataLogger.IsUnLoadingData)
            {
                if (completed != null) completed();
                return;
            }
			// Reads Filename in the background. The plot reports errors and completion through the
			// callbacks.
			GrDataLogger.DeserializeAsync(new DeserializeArgument()
			{
				Filename = Filename,
				OnError = onError,
				OnCompleted = completed
			});
		}

		/// <summary>
		/// Masks whole logger with translated message.
		/// </summary>
		/// <param name="message">The message used to explain why logger is masked.</param>
		public virtual void Mask(string message)
		{
			// Queued to the GUI thread, so it may run after the caller returns. The panel is
			// brought above the split container before it is shown.
			this.BeginInvokeOnGui(d =>
			{ 
				d.PnMask.BringToFront();
				// The TextChanged handler repositions the progress image for the new message.
				d.LblMask.Text = message;
				d.PnMask.Visible = true;
			});
		}

		/// <summary>
		/// Saves data to file.
		/// </summary>
		public virtual void SaveData()
		{
			// Writes synchronously to the file chosen in SetIndex.
			GrDataLogger.SerializeTo(Filename);
		}

		public virtual void SaveDataAsync(Action<Exception> onError, Action completed)
		{
			GrDataLogger.SerializeAsync(new SerializeArgument()
			{
				Filename = Filename,
				OnError = onError,
				OnCompleted = completed
			});
		}

		/// <summary>
		/// Set the index of the data-logger. This method should be called prior to call to <see cref="InitializeComponentText"/>
		/// </summary>
		///
		/// <param name="index">The new index</param>		
		public virtual void SetIndex(int index)
		{
			// Must be set before InitializeDataLogger, which derives the title and the file suffix
			// from it.
			_index = index;
			InitializeDataLogger();
		}

		/// <summary>
		/// Unmask logger.
		/// </summary>
		public virtual void UnMask()
		{
			PnMask.BeginInvokeOnGui(_ => _.Visible = false);
		}

		/// <summary>
		/// Waits until data is unloaded.
		/// </summary>
		public virtual void WaitUntilDataIsSaved()
		{
			// With no read-only data items there is nothing to save. Otherwise the loop polls
			// every 100 ms and pumps messages so queued GUI work keeps running.
			if (!GrDataLogger.ReadOnlyDataItems.Any())
				return;
			while (IsDataUnloading)
			{
				Application.DoEvents();
				Thread.Sleep(100);
			}
		}

		#region disposing
		/// <summary>
		/// Disposes
		/// </summary>
		/// <param name="disposing"></param>
		/// 
		protected override void Dispose(bool disposing)
        {
            // The base form is disposed first. Everything below runs only for managed disposal.
            base.Dispose(disposing);

            if (!disposing)
                return;

            // The null checks allow for the parameterless constructor, which leaves these fields
            // unset.
            if (_applicationLanguageChangedEvent != null)
                _applicationLanguageChangedEvent.Unsubscribe(UpdateComponentTextWhenLanguageChanges);

            if (_driveDefaultLanguageChangedEvent != null)
                _driveDefaultLanguageChangedEvent.Unsubscribe(DriveConnectivityService_DriveDefaultLanguageChanged);

            if (_deviceConnectivityService != null)
            {
                _deviceConnectivityService.ConnectionStatusChanged -= DeviceConnectivityService_ConnectionStatusChanged;
                // Cleared so that a later Dispose call skips this step.
                _deviceConnectivityService = null;
            }

            if (_plotMeasurements != null)
            {
                _plotMeasurements.Dispose();
                _plotMeasurements = null;
            }

            if (components != null)
            {
                components.Dispose();
                components = null;
            }

            if (LegDataLoggerData != null)
            {
                LegDataLoggerData.Dispose();
                LegDataLoggerData = null;
            }

            if (Model != null)
            {
                // Detached before disposal so that no late notification reaches a disposed dialog.
                Model.PropertiesChanged -= ViewModelPropertiesChanged;
                Model.Dispose();
            }

            this.Model = null;
        }

        #endregion
        #region Events
        /// <inheritdoc />
        protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// The grid items are expanded only once the form is on screen.
			PgDataLoggerConfiguration.ExpandAllGridItems();
		}

		void CbBoards_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (IsDisposed) return;
			var item = CbBoards.SelectedItem as BoardComboBoxItem;
			// The Empty item yields a null board, which the logger count then receives as a null
			// drive.
			Model.Settings.Board = item?.Board;
			// Rebuilding the logger list selects its Empty item, which in turn triggers a load.
			EnsureDataLoggers();
		}

		void CbDataLoggers_SelectedIndexChanged(object sender, EventArgs e)
		{
			LoadSelectedDataLogger();
		}

		void BtnToggleSettings_Click(object sender, EventArgs e)
		{
			ToggleSettings();
		}

		void ViewModelPropertiesChanged(object sender, DataloggerChangedEventArgs e)
		{
			// Only changes marked RefreshUI rebind the grid. Assigning SelectedObject again makes
			// the grid rebuild from the current settings, on the GUI thread.
			if (e.RefreshUI)
				this.BeginInvokeOnGui(() =>
				{
					PgDataLoggerConfiguration.SelectedObject = Model.Settings;
					PgDataLoggerConfiguration.ExpandAllGridItems();
				});
		}

		void DeviceConnectivityService_ConnectionStatusChanged(object sender, EventArgs e)
		{
			// Ignored once the form is disposed or hidden.
			if (IsDisposed || !Visible) return;
			RefreshBoards();
        }

        #endregion

        #region Private methods

        void UpdateComponentTextWhenLanguageChanges(ApplicationLanguageChangedEventArgument _)
		{
			InitializeComponentText();
			// Nested controls with their own translated text are refreshed after the dialog's own
			// text.
			foreach (IComponentTextInitialization control in this.GetAllSubControls<IComponentTextInitialization>())
			{
				control.InitializeComponentText();
			}
		}

		void DriveConnectivityService_DriveDefaultLanguageChanged(DriveLanguageChangedEventArgument e)
		{
			if (IsDisposed) return;
			// A drive language change affects only the plot's texts.
			GrDataLogger.RefreshTranslatedTexts();
		}

		void InitializeDataLogger()
		{
			// Disconnects first so that repeated SetIndex calls do not leave the legend connected
			// twice.
			LegDataLoggerData.DisconnectAll();
			LegDataLoggerData.Connect(GrDataLogger, _loggerManager);
			Presenter = new PlotDialogPresenter(this, _uiService);
			UpdateComboBoxesEnabled();
			// Removing before adding keeps exactly one subscription, however often SetIndex runs.
			_deviceConnectivityService.ConnectionStatusChanged -= DeviceConnectivityService_ConnectionStatusChanged;
			_deviceConnectivityService.ConnectionStatusChanged += DeviceConnectivityService_ConnectionStatusChanged;
			Text = _index == 0 ? Translator.Translate(@"STR_GENERIC_DATALOGGER") : string.Format(@"{0} {1}", Translator.Translate(@"STR_GENERIC_DATALOGGER"), _index);
			// The suffix separates each dialog's files. Index 0 gives no suffix and index 3 gives
			// "_3", both under the versioned app-data path.
			_plotDataFilePathProvider 
				= new SignalsPlotPathProvider(_fileSystem, 
															_versionedDsAppDataSettingsStorageProvider.GetVersionedAppDataSettingsStoragePath(),
															_index == 0 ? "" : $@"_{(_index)}");
			// The folder must exist before the main data file path is used.
			_plotDataFilePathProvider.EnsureDirectoryExists();
			Filename = _plotDataFilePathProvider.GetMainDataFile();
			_plotMeasurements = new DataLoggerPlotMeasurements(GrDataLogger, _plotDataFilePathProvider, _fileSystem, this);
			_plotMeasurements.Initialize();
			InitializeComponentText();
		}

		void RefreshBoards()
		{
			// Runs synchronously on the plot's GUI thread and passes the plot to the callback.
			GrDataLogger.InvokeOnGui(RefreshBoardsOnGui);
		}

		void RefreshBoardsOnGui(DataLoggerPlot plot)
		{
			try
			{
				// The real state is used only for the refresh. The finally block restores true
				// even if the refresh throws, so later user selections are never blocked.
				_deviceConnected = _deviceConnectivityService.IsConnectedToDevice;
				EnsureBoardsList();
				UpdateComboBoxesEnabled();
				plot.RefreshTranslatedTexts();
			}
			finally
			{
				_deviceConnected = true;
			}
		}

		void UpdateComboBoxesEnabled()
		{
			// Both lists follow the drive connection state, not the device connection state used
			// for _deviceConnected.
			CbBoards.Enabled = _driveConnectivityService.IsConnectedToDevice;
			CbDataLoggers.Enabled = _driveConnectivityService.IsConnectedToDevice;
		}

		void EnsureBoardsList()
		{
			// After Clear the index is -1. Setting it to 0 below therefore always raises the
			// selection handler, which rebuilds the logger list.
			CbBoards.Items.Clear();
			if (_driveConnectivityService.IsConnectedToDevice)
			{
				foreach (var board in _driveConnectivityService.Boards)
				{
					CbBoards.Items.Add(new BoardComboBoxItem(board));
				}
			}
			// The Empty placeholder keeps index 0 valid when no boards are available.
			if (CbBoards.Items.Count == 0)
				CbBoards.Items.Add(BoardComboBoxItem.Empty);
			CbBoards.SelectedIndex = 0;
		}

		void EnsureDataLoggers()
		{
			CbDataLoggers.Items.Clear();
			// Empty always sits at position 0, ahead of the real loggers.
			CbDataLoggers.Items.Add(DataLoggerComboBoxItem.Empty);
			// A null model, settings or board passes a null drive to the manager. Only data
			// loggers are counted.
			var count = _dataLoggerManager.GetDataloggersCount((Model?.Settings)?.Board?.Drive, DataloggerType.DataLogger);
			for (var i = 0; i < count; i++)
			{
				// Item indexes are zero-based while names are requested one-based. A count of 2
				// gives Empty, then (0, name 1), then (1, name 2).
				CbDataLoggers.Items.Add(new DataLoggerComboBoxItem((ushort)i, Model.GetDataLoggerName(i+1)));
			}
			CbDataLoggers.SelectedIndex = 0;
		}

		void LoadSelectedDataLogger()
		{
			// Skipped while the form is disposed or hidden, or during a refresh that found no
			// device.
			if (IsDisposed || !Visible || !_deviceConnected) return;
			try
			{
				// Mask and UnMask are both queued on the GUI thread, and the finally block queues
				// UnMask even if loading throws.
				Mask(Translator.Translate(@"STR_DATALOGGER_RECORDS_TITLE"));
				LoadDataOnGui();
			}
			finally
			{
				UnMask();
			}
		}

		void LoadDataOnGui()
		{
			// Runs synchronously on the GUI thread.
			this.InvokeOnGui(LoadData);
		}

		void LoadData()
		{
			var item = CbDataLoggers.SelectedItem as DataLoggerComboBoxItem;
			// Both no selection and Empty map to ushort.MaxValue, the same index the Empty item
			// carries.
			Model.Settings.Index = item == null || item == DataLoggerComboBoxItem.Empty ? ushort.MaxValue : item.Index;
			// The model must be configured for the new index before Synchronized is checked.
			Model.ConfigureViewModel();
			if (Model.Synchronized) return;
			// A load or unload is already running, so no second load starts.
			if (GrDataLogger.IsLoadingData || GrDataLogger.IsUnLoadingData) return;
			GrDataLogger.DeserializeAsync(new DeserializeArgument { Filename = Filename });
		}

		void ToggleSettings()
		{
			// The button shows "<" while the settings panel is collapsed and ">" while it is
			// visible.
			ScDataLogger.Panel2Collapsed = !ScDataLogger.Panel2Collapsed;
			BtnToggleSettings.Text = ScDataLogger.Panel2Collapsed ? "<" : ">";
		}

		/// <summary>
		/// Wraps a board for the list. Empty holds a null board and is compared by reference.
		/// </summary>
		class BoardComboBoxItem
		{
			static BoardComboBoxItem()
			{
				Empty = new BoardComboBoxItem(null);
			}

			public BoardComboBoxItem(Board board)
			{
				Board = board;
			}

			public virtual Board Board { get; private set; }

			public override string ToString()
			{
				// Shows the board's channel name, or "[Empty]" when there is no board or channel.
				return Board?.Channel?.Name ?? @"[Empty]";
			}
			public static readonly object Empty;
		}

		/// <summary>
		/// Pairs a zero-based logger index with its display name. Empty uses ushort.MaxValue as its
		/// index.
		/// </summary>
		class DataLoggerComboBoxItem
		{
			static DataLoggerComboBoxItem()
			{
				Empty = new DataLoggerComboBoxItem(ushort.MaxValue, @"[Empty]");
			}

			public DataLoggerComboBoxItem(ushort index, string name)
			{
				Index = index;
				Name = name;
			}

			public virtual ushort Index { get; private set; }

			public virtual string Name { get; private set; }

			public override string ToString()
			{
				// A null or empty name is shown as "[Empty]".
				return string.IsNullOrEmpty(Name) ? @"[Empty]" : Name;
			}

			public static readonly object Empty;
		}

		#endregion

		#region PictureBox auto move as PnMask movement

		void PositionProgressPictureBox()
		{
			using (var g = CreateGraphics())
			{
				// The text is measured wrapped to the panel width, which matches how the filled
				// label lays it out.
				var labelSize = g.MeasureString(LblMask.Text, LblMask.Font, PnMask.Width);
				// The image sits 10 px left of the centred text. With a 763 px panel, 200 px of
				// text and a 32 px image: 381 - 100 - 32 - 10 = 239.
				var x = (int)(PnMask.Width / 2 - labelSize.Width / 2f - PbProgress.Width - 10f);
				// Centred vertically. A 372 px panel and a 32 px image give 186 - 16 = 170.
				var y = PnMask.Height / 2 - PbProgress.Height / 2;
				PbProgress.Location = new Point(x, y);
			}
		}
		#endregion

		#region Designer

		/// <summary>
		/// Builds the control tree. The mask panel is added after the split container and starts
		/// hidden, and Mask brings it to the front when needed.
		/// </summary>
		void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(DataLoggerDialog));
			ScDataLogger = new SplitContainer();
			GrDataLogger = new DataLoggerPlot();
			PnSelection = new DRAVEVIO.DriveStartup.Forms.Panel();
			CbBoards = new DRAVEVIO.DriveStartup.Forms.ComboBox();
			CbDataLoggers = new DRAVEVIO.DriveStartup.Forms.ComboBox();
			PnSideBar = new DRAVEVIO.DriveStartup.Forms.Panel();
			LblViewVertical = new VerticalLabel();
			BtnToggleSettings = new DRAVEVIO.DriveStartup.Forms.Button();
			PgDataLoggerConfiguration = new DataLoggerSettingsPropertiesGrid();
			PnSettingsHeader = new DRAVEVIO.DriveStartup.Forms.Panel();
			LblSettings = new DRAVEVIO.DriveStartup.Forms.Label();
			LegDataLoggerData = new DataLoggerPlotLegend();
			PnMask = new DRAVEVIO.DriveStartup.Forms.Panel();
			PbProgress = new DRAVEVIO.DriveStartup.Forms.PictureBox();
			LblMask = new System.Windows.Forms.Label();
			((ISupportInitialize)ScDataLogger).BeginInit();
			ScDataLogger.Panel1.SuspendLayout();
			ScDataLogger.Panel2.SuspendLayout();
			ScDataLogger.SuspendLayout();
			PnSelection.SuspendLayout();
			PnSideBar.SuspendLayout();
			PnSettingsHeader.SuspendLayout();
			PnMask.SuspendLayout();
			((ISupportInitialize)PbProgress).BeginInit();
			SuspendLayout();
			// 
			// ScDataLogger
			// 
			ScDataLogger.Dock = DockStyle.Fill;
			ScDataLogger.Location = new Point(0, 0);
			ScDataLogger.Name = "ScDataLogger";
			ScDataLogger.Panel1.Controls.Add(GrDataLogger);
			ScDataLogger.Panel1.Controls.Add(PnSelection);
			ScDataLogger.Panel1.Controls.Add(PnSideBar);
			ScDataLogger.Panel1MinSize = 100;
			ScDataLogger.Panel2.Controls.Add(PgDataLoggerConfiguration);
			ScDataLogger.Panel2.Controls.Add(PnSettingsHeader);
			ScDataLogger.Panel2.Controls.Add(LegDataLoggerData);
			ScDataLogger.Panel2MinSize = 10;
			ScDataLogger.Size = new Size(763, 372);
			ScDataLogger.SplitterDistance = 414;
			ScDataLogger.SplitterWidth = 6;
			ScDataLogger.TabIndex = 0;
			// 
			// GrDataLogger
			// 
			GrDataLogger.ControllerEnabled = true;
			GrDataLogger.ControlSwitchVisible = true;
			GrDataLogger.DisplayController = true;
			GrDataLogger.Dock = DockStyle.Fill;
			GrDataLogger.DriveLanguageTranslationsProvider = null;
			GrDataLogger.Location = new Point(0, 21);
			GrDataLogger.Name = "GrDataLogger";
			new Palette().Add(Color.Black);
			new Palette().Add(Color.Red);
			new Palette().Add(Color.Blue);
			new Palette().Add(Color.Magenta);
			new Palette().Add(Color.FromArgb(0, 198, 0));
			new Palette().Add(Color.FromArgb(0, 198, 198));
			new Palette().Add(Color.Yellow);
			new Palette().Add(Color.FromArgb(119, 0, 255));
			new Palette().Add(Color.FromArgb(132, 0, 0));
			new Palette().Add(Color.FromArgb(255, 128, 0));
			GrDataLogger.Size = new Size(383, 351);
			GrDataLogger.Stamp = new DateTime(0L);
			GrDataLogger.TabIndex = 0;
			GrDataLogger.Title = "Data logger";
			GrDataLogger.Tooltip = "";
			GrDataLogger.XAxisLength = 10000;
			// 
			// PnSelection
			// 
			PnSelection.Controls.Add(CbBoards);
			PnSelection.Controls.Add(CbDataLoggers);
			PnSelection.Dock = DockStyle.Top;
			PnSelection.Location = new Point(0, 0);
			PnSelection.Name = "PnSelection";
			PnSelection.Size = new Size(383, 21);
			PnSelection.TabIndex = 2;
			// 
			// CbBoards
			// 
			CbBoards.Dock = DockStyle.Fill;
			CbBoards.DropDownStyle = ComboBoxStyle.DropDownList;
			CbBoards.FlatStyle = FlatStyle.Flat;
			CbBoards.FormattingEnabled = true;
			CbBoards.Location = new Point(0, 0);
			CbBoards.Margin = new Padding(3, 3, 10, 3);
			CbBoards.Name = "CbBoards";
			CbBoards.Size = new Size(233, 21);
			CbBoards.TabIndex = 0;
			CbBoards.SelectedIndexChanged += CbBoards_SelectedIndexChanged;
			// 
			// CbDataLoggers
			// 
			CbDataLoggers.Dock = DockStyle.Right;
			CbDataLoggers.DropDownStyle = ComboBoxStyle.DropDownList;
			CbDataLoggers.FlatStyle = FlatStyle.Flat;
			CbDataLoggers.FormattingEnabled = true;
			CbDataLoggers.Location = new Point(233, 0);
			CbDataLoggers.Margin = new Padding(10, 3, 3, 3);
			CbDataLoggers.Name = "CbDataLoggers";
			CbDataLoggers.Size = new Size(150, 21);
			CbDataLoggers.TabIndex = 1;
			CbDataLoggers.SelectedIndexChanged += CbDataLoggers_SelectedIndexChanged;
			// 
			// PnSideBar
			// 
			PnSideBar.Controls.Add(LblViewVertical);
			PnSideBar.Controls.Add(BtnToggleSettings);
			PnSideBar.Dock = DockStyle.Right;
			PnSideBar.Location = new Point(383, 0);
			PnSideBar.Name = "PnSideBar";
			PnSideBar.Size = new Size(31, 372);
			PnSideBar.TabIndex = 1;
			// 
			// LblViewVertical
			// 
			LblViewVertical.BackColor = SystemColors.ControlDarkDark;
			LblViewVertical.BackgroundImage = (Image)resources.GetObject("LblViewVertical.BackgroundImage");
			LblViewVertical.Dock = DockStyle.Fill;
			LblViewVertical.ForeColor = Color.White;
			LblViewVertical.Location = new Point(0, 0);
			LblViewVertical.Name = "LblViewVertical";
			LblViewVertical.Size = new Size(31, 344);
			LblViewVertical.TabIndex = 1;
			// 
			// BtnToggleSettings
			// 
			BtnToggleSettings.Dock = DockStyle.Bottom;
			BtnToggleSettings.FlatStyle = FlatStyle.Flat;
			BtnToggleSettings.Location = new Point(0, 344);
			BtnToggleSettings.Name = "BtnToggleSettings";
			BtnToggleSettings.Size = new Size(31, 28);
			BtnToggleSettings.TabIndex = 0;
			BtnToggleSettings.Text = ">";
			BtnToggleSettings.UseVisualStyleBackColor = true;
			BtnToggleSettings.Click += BtnToggleSettings_Click;
			// 
			// PgDataLoggerConfiguration
			// 
			PgDataLoggerConfiguration.CategoryForeColor = SystemColors.InactiveCaptionText;
			PgDataLoggerConfiguration.Dock = DockStyle.Fill;
			PgDataLoggerConfiguration.HelpVisible = false;
			PgDataLoggerConfiguration.Location = new Point(0, 210);
			PgDataLoggerConfiguration.Name = "PgDataLoggerConfiguration";
			PgDataLoggerConfiguration.Size = new Size(343, 162);
			PgDataLoggerConfiguration.TabIndex = 2;
			// 
			// PnSettingsHeader
			// 
			PnSettingsHeader.BackColor = SystemColors.ControlDarkDark;
			PnSettingsHeader.Controls.Add(LblSettings);
			PnSettingsHeader.Dock = DockStyle.Top;
			PnSettingsHeader.Location = new Point(0, 180);
			PnSettingsHeader.Name = "PnSettingsHeader";
			PnSettingsHeader.Size = new Size(343, 30);
			PnSettingsHeader.TabIndex = 3;
			// 
			// LblSettings
			// 
			LblSettings.AutoSize = true;
			LblSettings.DisabledColor = null;
			LblSettings.ForeColor = Color.White;
			LblSettings.Location = new Point(0, 8);
			LblSettings.Name = "LblSettings";
			LblSettings.Size = new Size(51, 13);
			LblSettings.TabIndex = 0;
			LblSettings.Text = "Settings";
			// 
			// LegDataLoggerData
			// 
			LegDataLoggerData.Dock = DockStyle.Top;
			LegDataLoggerData.Location = new Point(0, 0);
			LegDataLoggerData.Name = "LegDataLoggerData";
			LegDataLoggerData.Size = new Size(343, 180);
			LegDataLoggerData.TabIndex = 0;
			// 
			// PnMask
			// 
			PnMask.BackColor = SystemColors.Control;
			PnMask.Controls.Add(PbProgress);
			PnMask.Controls.Add(LblMask);
			PnMask.Dock = DockStyle.Fill;
			PnMask.ForeColor = Color.Black;
			PnMask.Location = new Point(0, 0);
			PnMask.Name = "PnMask";
			PnMask.Size = new Size(763, 372);
			PnMask.TabIndex = 1;
			PnMask.Visible = false;
			// 
			// PbProgress
			// 
			PbProgress.Anchor = AnchorStyles.None;
			PbProgress.Image = Properties.Resources.ProgressBig;
			PbProgress.Location = new Point(281, 136);
			PbProgress.Name = "PbProgress";
			PbProgress.Size = new Size(32, 32);
			PbProgress.SizeMode = PictureBoxSizeMode.CenterImage;
			PbProgress.TabIndex = 0;
			PbProgress.TabStop = false;
			// 
			// LblMask
			// 
			LblMask.Dock = DockStyle.Fill;
			LblMask.Location = new Point(0, 0);
			LblMask.Name = "LblMask";
			LblMask.Padding = new Padding(10);
			LblMask.Size = new Size(763, 372);
			LblMask.TabIndex = 1;
			LblMask.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// DataLoggerDialog
			// 
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(700, 400);
			Controls.Add(ScDataLogger);
			Controls.Add(PnMask);
			Name = "DataLoggerDialog";
			Text = "Data logger";
			ScDataLogger.Panel1.ResumeLayout(false);
			ScDataLogger.Panel2.ResumeLayout(false);
			((ISupportInitialize)ScDataLogger).EndInit();
			ScDataLogger.ResumeLayout(false);
			PnSelection.ResumeLayout(false);
			PnSideBar.ResumeLayout(false);
			PnSettingsHeader.ResumeLayout(false);
			PnSettingsHeader.PerformLayout();
			PnMask.ResumeLayout(false);
			((ISupportInitialize)PbProgress).EndInit();
			ResumeLayout(false);
		}

		#endregion

	}
}
