/*
 * Builds a data logger screen entirely in code, stacking command buttons, logger settings, a
 * signal list and trigger editing controls into one vertical panel, and hands it to the host
 * through the IView contract. The constructor creates the controls first, then hooks up the
 * localization provider found in resources, then fills the view data, so InitializeComponent must
 * run before anything touches a control. Combo box and trigger collections are exposed as
 * properties so a view model can bind to them or replace them. The signal list also holds state:
 * its "group.index name" strings are parsed back into parameter requests, sent to the server or
 * the Bluetooth link, and rebuilt from the parameter dialog's result.
 */
using ActiproSoftware.Windows.Controls.Editors;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Modules.ParameterBrowser.ViewModel;
using Datalogger.ViewModel;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Core.Bluetooth;

namespace Datalogger.View
{
    /// <summary>
    /// Datalogger View class.
    /// The following pattern is used to connect this view
    /// with observers:
    /// 1.) Introduce a private member, containing data of the view
    ///     e.g. private ObservableCollection<TimelevelComboData> _timelevelComboData;
    /// 2.) Bind the local collection into the GUI
    /// 3.) Introduce a public property that connects the local collection to
    ///     i.e. observers
    /// </summary>
    public partial class DataloggerView : UserControl, IView
    {
        #region Fields

        /// <summary>
        /// Each combo collection starts as an empty instance, and the matching property below only
        /// swaps it while the field is non-null.
        /// </summary>
        private ObservableCollection<TimelevelComboData> _timelevelComboData = new ObservableCollection<TimelevelComboData>();       // timelevel ComboBox data
        private ObservableCollection<TriggerData> _triggerComboData = new ObservableCollection<TriggerData>();                      // triggers ComboBox
        private ObservableCollection<TriggerComboType> _triggerTypeCombo = new ObservableCollection<TriggerComboType>();             // trigger type ComboBox
        /// <summary>
        /// Readonly, so the instance handed out by TrgConfsColl stays the same for the view's
        /// lifetime; callers change its contents, not the collection itself.
        /// </summary>
        private readonly ObservableCollection<TriggerConfigurationItem> _trigConfsColl = new ObservableCollection<TriggerConfigurationItem>();
        /// <summary>
        /// Used instead of _server to read parameters when the view model reports a Bluetooth
        /// drive.
        /// </summary>
        private readonly IBluetoothConnection _bluetoothConnection;

        /// <summary>
        /// Last value given to IsActive; the setter writes it only after deciding whether to raise
        /// ActivityChanged.
        /// </summary>
        private bool _isActive;
        private readonly LocalizationProvider loc;
        private uint TimeLevel;

        #region iVIEW
        /// <summary>
        /// Backing fields for the IView properties below; they only store what the host sets.
        /// </summary>
        private int _channel;
        private Func<object> _dispose;
        private string _driveName;
        private int _driveNode;
        private bool _hasFocus;
        private string _moduleName;
        private Func<object> _reconnectDataSource;

        #endregion iVIEW

        private readonly Dictionary<uint, DataloggerChannelData> _dictChannel = new Dictionary<uint, DataloggerChannelData>();
        private readonly IServer _server;
        private readonly Dictionary<DataloggerType, int> _typeMapping = new Dictionary<DataloggerType, int>();
        private readonly IUnityContainer unityContainer;

        #endregion Fields

        #region Controls

        internal Button RefreshTriggerList;
        internal Button DLogStart;
        internal Button DLogStop;
        internal Button DLogTrigger;
        internal Button DlogShowData;
        internal Button ApplyConfig;
        internal Label LabelLogger;
        internal ComboBox LoggerSelection;
        internal Label LabelSampleInt;
        internal ComboBox SamplingIntervalSelection;
        internal Int32EditBox intervalMultiplier;
        internal Label LabelPostTrigger;
        internal MaskedTextBox PostTriggerCount;
        internal TextBlock LoggerPropsText;
        internal TextBlock LoggerInfoText;
        internal Button AddParameterButton;
        internal ListBox SignalsList;
        internal Label TriggerConfigurationCaption;
        internal Button Configure_Trigger;
        internal Label labelTrigger;
        internal ComboBox TriggerIndex;
        internal Label labelTriggerType;
        internal ComboBox TriggerTypeSel;
        internal Label TriggerTimelevelTxt;
        internal ComboBox TriggerTimelevel;
        internal Label labelTriggerSignal;
        internal Button AddSignalButton;
        internal TextBox TriggerSignal;
        internal Label labelTriggerLevel;
        internal MaskedTextBox TriggerLevel;
        internal Button BitEditLevel;
        internal Label labelTriggerHyst;
        internal MaskedTextBox TriggerHysteresis;
        internal Button BitEditHysteresis;
        internal Label labelTriggersCaption;
        internal DataGrid TriggersList;
        internal DataGridTextColumn TriggerColumn1;
        internal DataGridTextColumn TriggerColumn2;
        internal DataGridTextColumn TriggerColumn3;
        internal DataGridTextColumn TriggerColumn4;
        internal DataGridTextColumn TriggerColumn5;
        internal DataGridTextColumn TriggerColumn6;
        internal DataGridTextColumn TriggerColumn7;
        internal DataGridTemplateColumn TriggerTemplateColumn;

        #endregion Controls

        /// <summary>
        /// Controls are built before any other step, so the localization provider and
        /// InitializeViewData run against a complete control tree.
        /// </summary>
        public DataloggerView(IEventAggregator eventAggregator, IServer server, IUnityContainer unityContainer, IBluetoothConnection bluetoothConnection)
        {
            InitializeComponent();

            this.unityContainer = unityContainer;
            _bluetoothConnection = bluetoothConnection;

            // TryFindResource returns null when no resource with that key is in scope, and
            // localization setup is then skipped; a resource of another type makes the cast throw.
            loc = (LocalizationProvider)TryFindResource("LocalizationProvider");
            if (null != loc)
            {
                loc.Initialize(eventAggregator, this);
                // This handler stays attached until UnregisterLanguageChangedEvent detaches it.
                loc.LanguageChanging += Loc_LanguageChanging;
            }

            InitializeViewData();
            _server = server;
        }

        #region Layout

        /// <summary>
        /// Creates every control and nests them into five stacked panels, where the order of the
        /// Add calls is the display order. Only AddParameterButton gets a Click handler in this
        /// method. The grid columns are added as TriggerColumn1 to TriggerColumn7 followed by the
        /// template column, which fixes their left-to-right order.
        /// </summary>
        private void InitializeComponent()
        {
            RefreshTriggerList = new Button();
            DLogStart = new Button();
            DLogStop = new Button();
            DLogTrigger = new Button();
            DlogShowData = new Button();
            ApplyConfig = new Button();

            LabelLogger = new Label();
            LoggerSelection = new ComboBox();
            LabelSampleInt = new Label();
            SamplingIntervalSelection = new ComboBox();
            intervalMultiplier = new Int32EditBox();
            LabelPostTrigger = new Label();
            PostTriggerCount = new MaskedTextBox();
            LoggerPropsText = new TextBlock();
            LoggerInfoText = new TextBlock();

            AddParameterButton = new Button();
            AddParameterButton.Click += AddParameterButton_Click;
            SignalsList = new ListBox();

            TriggerConfigurationCaption = new Label();
            Configure_Trigger = new Button();
            labelTrigger = new Label();
            TriggerIndex = new ComboBox();
            labelTriggerType = new Label();
            TriggerTypeSel = new ComboBox();
            TriggerTimelevelTxt = new Label();
            TriggerTimelevel = new ComboBox();
            labelTriggerSignal = new Label();
            AddSignalButton = new Button();
            TriggerSignal = new TextBox();
            labelTriggerLevel = new Label();
            TriggerLevel = new MaskedTextBox();
            BitEditLevel = new Button();
            labelTriggerHyst = new Label();
            TriggerHysteresis = new MaskedTextBox();
            BitEditHysteresis = new Button();

            labelTriggersCaption = new Label();
            TriggersList = new DataGrid();
            TriggerColumn1 = new DataGridTextColumn();
            TriggerColumn2 = new DataGridTextColumn();
            TriggerColumn3 = new DataGridTextColumn();
            TriggerColumn4 = new DataGridTextColumn();
            TriggerColumn5 = new DataGridTextColumn();
            TriggerColumn6 = new DataGridTextColumn();
            TriggerColumn7 = new DataGridTextColumn();
            TriggerTemplateColumn = new DataGridTemplateColumn();
            TriggersList.Columns.Add(TriggerColumn1);
            TriggersList.Columns.Add(TriggerColumn2);
            TriggersList.Columns.Add(TriggerColumn3);
            TriggersList.Columns.Add(TriggerColumn4);
            TriggersList.Columns.Add(TriggerColumn5);
            TriggersList.Columns.Add(TriggerColumn6);
            TriggersList.Columns.Add(TriggerColumn7);
            TriggersList.Columns.Add(TriggerTemplateColumn);

            // command buttons
            StackPanel commandPanel = new StackPanel { Orientation = Orientation.Horizontal };
            commandPanel.Children.Add(RefreshTriggerList);
            commandPanel.Children.Add(DLogStart);
            commandPanel.Children.Add(DLogStop);
            commandPanel.Children.Add(DLogTrigger);
            commandPanel.Children.Add(DlogShowData);
            commandPanel.Children.Add(ApplyConfig);

            // logger configuration
            StackPanel loggerPanel = new StackPanel();
            loggerPanel.Children.Add(LabelLogger);
            loggerPanel.Children.Add(LoggerSelection);
            loggerPanel.Children.Add(LabelSampleInt);
            loggerPanel.Children.Add(SamplingIntervalSelection);
            loggerPanel.Children.Add(intervalMultiplier);
            loggerPanel.Children.Add(LabelPostTrigger);
            loggerPanel.Children.Add(PostTriggerCount);
            loggerPanel.Children.Add(LoggerPropsText);
            loggerPanel.Children.Add(LoggerInfoText);

            // signals
            StackPanel signalsPanel = new StackPanel();
            signalsPanel.Children.Add(AddParameterButton);
            signalsPanel.Children.Add(SignalsList);

            // trigger configuration
            StackPanel triggerPanel = new StackPanel();
            triggerPanel.Children.Add(TriggerConfigurationCaption);
            triggerPanel.Children.Add(Configure_Trigger);
            triggerPanel.Children.Add(labelTrigger);
            triggerPanel.Children.Add(TriggerIndex);
            triggerPanel.Children.Add(labelTriggerType);
            triggerPanel.Children.Add(TriggerTypeSel);
            triggerPanel.Children.Add(TriggerTimelevelTxt);
            triggerPanel.Children.Add(TriggerTimelevel);
            triggerPanel.Children.Add(labelTriggerSignal);
            triggerPanel.Children.Add(AddSignalButton);
            triggerPanel.Children.Add(TriggerSignal);
            triggerPanel.Children.Add(labelTriggerLevel);
            triggerPanel.Children.Add(TriggerLevel);
            triggerPanel.Children.Add(BitEditLevel);
            triggerPanel.Children.Add(labelTriggerHyst);
            triggerPanel.Children.Add(TriggerHysteresis);
            triggerPanel.Children.Add(BitEditHysteresis);

            // trigger list
            StackPanel triggersListPanel = new StackPanel();
            triggersListPanel.Children.Add(labelTriggersCaption);
            triggersListPanel.Children.Add(TriggersList);

            StackPanel rootPanel = new StackPanel();
            rootPanel.Children.Add(commandPanel);
            rootPanel.Children.Add(loggerPanel);
            rootPanel.Children.Add(signalsPanel);
            rootPanel.Children.Add(triggerPanel);
            rootPanel.Children.Add(triggersListPanel);

            Content = rootPanel;
        }

        #endregion Layout

        #region IView

        /// <summary>
        /// Raised by the IsActive setter, either directly or through the dispatcher.
        /// </summary>
        public event EventHandler<ContentActiveEventArgs> ActivityChanged;

        public int Channel
        {
            get
            {
                return _channel;
            }

            set
            {
                _channel = value;
            }
        }

        public Func<object> Dispose
        {
            get { return _dispose; }
            set { _dispose = value; }
        }

        public string DriveName
        {
            get { return _driveName; }
            set { _driveName = value; }
        }

        public int DriveNode
        {
            get { return _driveNode; }
            set { _driveNode = value; }
        }

        public bool HasFocus
        {
            get { return _hasFocus; }
            set { _hasFocus = value; }
        }

        public bool IsActive
        {
            get
            {
                return _isActive;
            }

            // On the UI thread the event fires synchronously, and only when a handler exists and
            // the value differs from the stored one. From another thread the comparison and the
            // event are posted to the dispatcher. In both cases the new value is stored at once.
            // For example, setting true from a worker thread while the value is false stores true
            // immediately, and ActivityChanged is raised later with IsActive true.
            set
            {
                if (Dispatcher.CheckAccess())
                {
                    if (null != this.ActivityChanged)
                    {
                        if (_isActive != value)
                        {
                            ActivityChanged(this, new Core.Lib.Events.ContentActiveEventArgs { IsActive = value });
                        }
                    }
                }
                else
                {
                    // Off the UI thread the comparison runs later on the dispatcher, after
                    // _isActive has already been set below. The check therefore uses the value
                    // stored before this assignment.
                    bool previousIsActive = _isActive;
                    // The lambda captures value and previousIsActive, so later assignments do not
                    // change what this queued call compares.
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        if (previousIsActive == value)
                        {
                            return;
                        }

                        if (null != this.ActivityChanged)
                        {
                            ActivityChanged(this, new Core.Lib.Events.ContentActiveEventArgs { IsActive = value });
                        }
                    }));
                }

                _isActive = value;
            }
        }

        public LocalizationProvider Localization
        {
            get
            {
                return loc;
            }
        }

        public string ModuleName
        {
            get { return _moduleName; }
            set { _moduleName = value; }
        }

        public Func<object> ReconnectDataSource
        {
            get { return _reconnectDataSource; }
            set { _reconnectDataSource = value; }
        }

        public UserControl ToUserControl()
        {
            return this;
        }

        /// <summary>
        /// Counterpart to the subscription made in the constructor.
        /// </summary>
        public void UnregisterLanguageChangedEvent()
        {
            loc.LanguageChanging -= Loc_LanguageChanging;
        }

        #endregion IView

        #region ViewProperties
        /// <summary>
        /// LocalCollection TimelevelComboData.
        /// </summary>
        public ObservableCollection<TimelevelComboData> TimelevelComboData
        {
            // When the field is null, each call returns a new empty collection, so items added to
            // it are not kept.
            get
            {
                if (_timelevelComboData == null)
                    return new ObservableCollection<TimelevelComboData>();
                else
                    return _timelevelComboData;
            }

            // Only replaces a non-null field; once it has been set to null, later assignments are
            // ignored.
            set
            {
                if (null != _timelevelComboData)
                    _timelevelComboData = value;
            }
        }
        /// <summary>
        /// LocalCollection TriggerConfigurationItem.
        /// </summary>
        public ObservableCollection<TriggerConfigurationItem> TrgConfsColl
        {
            get
            {
                return _trigConfsColl;
            }
        }
        /// <summary>
        /// LocalCollection TriggerComboData.
        /// </summary>
        public ObservableCollection<TriggerData> TriggerComboData
        {
            // Follows the same null rules as TimelevelComboData.
            get
            {
                if (_triggerComboData == null)
                    return new ObservableCollection<TriggerData>();
                else
                    return _triggerComboData;
            }

            set
            {
                if (null != _triggerComboData)
                    _triggerComboData = value;
            }
        }
        /// <summary>
        /// LocalCollection TriggerTypeComboData.
        /// </summary>
        public ObservableCollection<TriggerComboType> TriggerTypeComboData
        {
            get
            {
                if (_triggerTypeCombo == null)
                    return new ObservableCollection<TriggerComboType>();
                else
                    return _triggerTypeCombo;
            }

            set
            {
                if (null != _triggerTypeCombo)
                    _triggerTypeCombo = value;
            }
        }

        #endregion ViewProperties

        #region Trigger Data

        /// <summary>
        /// Opens the parameter selection dialog for the current drive and refreshes the signals list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddParameterButton_Click(object sender, RoutedEventArgs e)
        {
            // Holds the parameter details read for each signal already chosen, in SignalsList
            // order, and is handed to the dialog as its starting data.
            List<ParameterBaseDTO> loParaPropAdditionalData = new List<ParameterBaseDTO>();

            // This placeholder is replaced by each lookup in the loop below.
            ParameterDTO loParamPropDataVar = new ParameterDTO();

            // get view model
            DataloggerViewModel loView = (DataloggerViewModel)DataContext;

            IUiDrive loSelectedDrive = null;
            // A new selection view model is resolved on each click, and its Drives list is
            // narrowed below before the dialog opens.
            DriveParameterSelectionViewModel selectionViewModel = unityContainer.Resolve<DriveParameterSelectionViewModel>();

            // Only a drive matching both the node and the channel of the view model is kept. If
            // several match, the last one wins, because continue does not end the loop.
            foreach (IUiDrive along in selectionViewModel.Drives)
            {
                if (loView.Node == along.DriveNode)
                {
                    if (loView.Channel == along.Channel)
                    {
                        loSelectedDrive = along;
                        continue;
                    }
                }
            }

            // After this replacement the dialog sees only the matched drive, or no drive at all
            // when none matched the view model's node and channel.
            selectionViewModel.Drives = new List<IUiDrive>();
            if (null != loSelectedDrive)
            {
                selectionViewModel.Drives.Add(loSelectedDrive);
            }

            selectionViewModel.BitSelectionVisibility = false;

            // Each entry has the form "<fwCompVersion>.<index> <name>", built further down, for
            // example "3.1042 Speed". The text before the first space is split on '.' to recover 3
            // and 1042. Entries without a space, or with non-numeric parts, throw here.
            foreach ( string loItem in SignalsList.Items)
            {
                string[] filterStr = loItem.Substring(0,loItem.IndexOf(' ')).Split('.');
                Int32 fwCompVersion = 0;
                Int32 index = 0;

                fwCompVersion = Int32.Parse(filterStr[0]);
                index = Int32.Parse(filterStr[1]);

                // The parameter is read from the Bluetooth connection or from the server depending
                // on the drive type, in both cases with the view model's channel and node.
                if (loView.IsBluetoothDrive)
                {
                    loParamPropDataVar = _bluetoothConnection.TestParameter(loView.Channel, loView.Node, fwCompVersion, index);
                }
                else
                {
                    loParamPropDataVar = _server.TestParameter(loView.Channel, loView.Node, fwCompVersion, index);
                }

                loParaPropAdditionalData.Add(loParamPropDataVar);
            }

            int loggerIndex = GetSelectedLoggerIndex();

            // Limit used when GetSelectedLoggerIndex gives a negative index. For example, with
            // logger 2 selected and its properties reporting 4 signals, 4 is passed to the dialog
            // instead of 8.
            uint musTimelevel = 8;

            if (loggerIndex >= 0)
            {
                DataloggerProperties loDlogProps = new DataloggerProperties();
                loDlogProps.TimeLevels = new List<uint>();

                // getProps fills the properties object for the selected logger through ref;
                // TimeLevels is given an empty list beforehand.
                loView.loggerConfContainer.getProps((uint)loggerIndex, ref loDlogProps);
                musTimelevel = loDlogProps.NumberOfSignals;
            }

            // Opens the dialog over the main window with the narrowed drive list, the current
            // signals' details and the limit; its result replaces the whole signal list.
            List<ParameterBaseDTO> selectedParameterList = selectionViewModel.ShowParameterSelectionDialog(Application.Current.MainWindow, loParaPropAdditionalData, musTimelevel, true);

            // OK Signal List from View
            SignalsList.Items.Clear();

            // The foreach casts each returned item to ParameterDTO. The string built here is the
            // exact format the parsing loop above reads back, so the two must change together.
            foreach (ParameterDTO item in selectedParameterList)
            {
                var filterStr = $"{item.Group}.{item.Index} {item.Name}";
                
                SignalsList.Items.Add(filterStr);
            }

            // Called only after the list is rebuilt, so it sees the new set of signals.
            updateDataloggerConfigInfo();
        }                       
        #endregion Trigger Data

    }
}
