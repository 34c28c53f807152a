/*
 * Holds the shared state and injected services of a parameter browser view model, leaving drive
 * setup, the model-ready check, button refresh and the reset-to-default check to concrete
 * subclasses. The constructor stores the services and creates the browser's working objects: an
 * empty parameter collection, a copy context shared with the user-set menu model, print selection
 * defaults and a groups-and-parameters handler built by a factory from this instance. The
 * DriveParameterSource setter wraps each incoming source in a FilterableParameterSource that uses
 * the dispatcher proxy. UserSetViewModel reads back through that wrapper to reach the source it
 * holds.
 */
namespace Core.Modules.ParameterBrowser.ViewModel
{
    #region using
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO.Abstractions;
    using System.Windows.Media;
    using DRAVEVIO.Drives.DriveBase;
    using Core.Bluetooth;
    using Core.Events;
    using Core.Interfaces;
    using Core.Lib;
    using Core.Lib.App;
    using Core.Lib.BaseClass;
    using Core.Lib.Files;
    using Core.Lib.Interface;
    using Core.Lib.ViewModel;
    using Core.Modules.ParameterBrowser.GroupsAndParameters;
    using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
    using Core.Modules.ParameterBrowser.UserSets;
    using Core.Modules.ParameterBrowser.Views;
    using Core.Properties;
    using Core.Utils.Interfaces;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Unity;
    using Core.Lib.UserControls.MessageWindowServices;
    using Core.Lib.UsageAnalytics;
    using System.IO;
    using Core.Lib.Threading;
    #endregion

    public abstract partial class BaseParameterBrowserViewModel : BaseViewModel, IBaseParameterBrowserViewModel, IParameterBrowserDataSource
    {
        #region Constants

        /// <summary>
        /// Columnd ids
        /// </summary>
        public static readonly string ColumnDefaultId;
        public static readonly string ColumnExpanderId;
        public static readonly string ColumnIndexId;
        public static readonly string ColumnMaxId;
        public static readonly string ColumnMinId;
        public static readonly string ColumnNameId;
        public static readonly string ColumnOfflineValueId;
        public static readonly string ColumnUnitId;
        public static readonly string ColumnValueId;
        public static readonly string ColumnPinnedId;

        protected internal const int ScientificNotationThreshold = 12;

        /// <summary>
        /// Exponent part of the scientific notation format.
        /// </summary>
        protected internal const string ScientificNotationFormatSuffix = "E+0";

        #endregion

        #region Fields

        private readonly IFileNameGenerator fileNameGenerator;
        private readonly IGroupsAndParametersHandler groupsAndParametersHandler;
        private readonly IPumpMessage pumpMessage;
        /// <summary>
        /// Internal rather than private, so other code in the same assembly can read it; readonly,
        /// so it keeps the connection given to the constructor for the object's whole lifetime.
        /// </summary>
        internal readonly IBluetoothConnection bluetoothConnection;

        private readonly IUsageAnalyticsCollector usageAnalyticsCollector;
        /// <summary>
        /// Holds the FilterableParameterSource wrapper built by the DriveParameterSource setter,
        /// not the object the caller passed in. Setting the property to null disposes this wrapper.
        /// </summary>
        private FilterableParameterSource driveParameterSource;
        /// <summary>
        /// Created once in the constructor and handed to the user-set menu model, so both objects
        /// work on the same copy context instance.
        /// </summary>
        private IParameterCopyContext paramCopyContext;
        private bool isBluetoothDrive;
        private bool isFilteringAtDefault;
        private String filterString;
        /// <summary>
        /// Nullable, so it has three states; it stays null until a caller sets it, because the
        /// constructor leaves it alone.
        /// </summary>
        private Boolean? isEnableUpdatingOn;
        private bool isFiltering;
        private ParameterBrowserView_V2 parameterBrowserView;
        private ObservableCollection<BrowserParameterItem> parameters;
        private bool saveOfflineZipFile;
        private IBaseUserSetViewModel userSetMenuViewModel;
        private Guid windowId;
        /// <summary>
        /// Holds the tick-count string set once in the constructor; only this class can assign it.
        /// </summary>
        private String parCopyId;

        #region Protected fields

        private readonly IActionWithProgressProvider actionWithProgressProvider;
        private IAppSettingsProvider appSettingsProvider;
        private bool cancellationPending;
        private int channel;
        private ParameterFilterEventArgs.FilteringCommandOriginator commandOriginator;
        private IDispatcherProxy dispatcherProxy;
        private IDriveAccessibilityService driveAccessibilityService;
        private IDeviceDrive driveInstance;
        private string driveName;
        private int driveNode;
        private readonly IEventAggregator eventAggregator;
        private readonly IFileSystem fileSystem;
        private bool isInitializingMacro;
        private readonly ILocalizationProvider localizationProvider;
        private readonly ICustomLogger logger;
        private IMessageWindowService messageWindowService;
        private IRepository repository;
        private IServer serverInstance;
        private readonly IUnityContainer unityContainer;
        private IWindowManager windowManager;
        /// <summary>
        /// Created in the constructor with the fault logger and event logger deselected and an
        /// empty group list.
        /// </summary>
        private readonly PrintContentSelectionData printContentSelectionData;
        private readonly ParameterPrintProgress printProgress;
        /// <summary>
        /// Stays null after construction until some code assigns print content.
        /// </summary>
        private ParamterBrowserPrintContent printProgressData;
        /// <summary>
        /// Opaque light grey, with alpha 255 and red, green and blue each 240; created once per
        /// instance.
        /// </summary>
        private readonly Brush bodyBrush;

        #endregion

        #endregion

        #region Constructors and Destructors
        static BaseParameterBrowserViewModel()
        {
            // The ids name the columns in saved layouts, so they stay the same across versions.
            ColumnDefaultId = "Default";
            ColumnExpanderId = "Expander";
            ColumnIndexId = "Index";
            ColumnMaxId = "Max";
            ColumnMinId = "Min";
            ColumnNameId = "Name";
            ColumnOfflineValueId = "OfflineValue";
            ColumnUnitId = "Unit";
            ColumnValueId = "Value";
            ColumnPinnedId = "Pinned";
        }

        /// <summary>
        /// A null userSetMenuViewModel skips both event subscriptions and the copy-context
        /// hand-over, and a null factory leaves groupsAndParametersHandler null. Callers that pass
        /// either as null must expect those members to be missing.
        /// </summary>
        protected BaseParameterBrowserViewModel(ParameterBrowserView_V2 view, IEventAggregator eventAggregator, IServer server, IFileNameGenerator fileNameGenerator, ICustomLogger logger, ILocalizationProvider localizationProvider, IDriveAccessibilityService driveAccessibilityService, IFileSystem fileSystem, IPumpMessage pumpMessage, IRepository repository, IWindowManager windowManager, IMessageWindowService messageWindowService, IAppSettingsProvider appSettingsProvider, IDispatcherProxy dispatcherProxy, IBaseUserSetViewModel userSetMenuViewModel, IUnityContainer unityContainer, IActionWithProgressProvider actionWithProgressProvider, IGroupsAndParametersHandlerFactory groupsAndParametersHandlerFactory, IUsageAnalyticsCollector usageAnalyticsCollector, IBluetoothConnection bluetoothConnection)
        {
            // Assigned before everything else. The DriveParameterSource setter passes this proxy
            // into every FilterableParameterSource it builds, so a null proxy here reaches every
            // wrapper.
            this.DispatcherProxy = dispatcherProxy;

            this.ParameterBrowserView = view;
            this.eventAggregator = eventAggregator;
            this.ServerInstance = server;
            this.fileNameGenerator = fileNameGenerator;
            this.logger = logger;
            this.localizationProvider = localizationProvider;
            this.DriveAccessibilityService = driveAccessibilityService;
            this.fileSystem = fileSystem;
            this.pumpMessage = pumpMessage;
            this.bluetoothConnection = bluetoothConnection;
            this.repository = repository;
            this.windowManager = windowManager;
            this.MessageWindowService = messageWindowService;
            this.AppSettingsProvider = appSettingsProvider;
            this.userSetMenuViewModel = userSetMenuViewModel;
            this.unityContainer = unityContainer;
            this.actionWithProgressProvider = actionWithProgressProvider;
            this.usageAnalyticsCollector = usageAnalyticsCollector;
            // The model's SourceConnectionChanged event now holds a reference to this instance for
            // as long as that model lives.
            if (this.userSetMenuViewModel != null)
            {
                this.userSetMenuViewModel.SourceConnectionChanged += this.OnUserSetViewModel_SourceConnectionChanged;
            }

            // The copy id is the tick count of the creation time, written as a decimal string, so it
            // is only as unique as that time.
            this.ParCopyId = DateTime.Now.Ticks.ToString();
            // The logger is null-checked here, so a null logger does not stop construction.
            if (this.Logger != null)
            {
                this.Logger.Error(string.Format("Parameter copy id: {0}", this.ParCopyId));
            }

            // Starts empty; the setter is private, so only code of this class can replace the
            // collection instance that bindings see.
            this.Parameters = new ObservableCollection<BrowserParameterItem>();
            this.SaveOfflineZipFile = false;

            this.IsInitializingMacro = false;

            // Created before the user-set model gets it in the next step. Reversing the order
            // would hand that model a null context.
            this.CopySrcList = new ParameterCopyContext();
            if (this.userSetMenuViewModel != null)
            {
                // The menu model receives the same object that CopySrcList returns, so changes
                // made through either one show up in the other.
                this.userSetMenuViewModel.SetCopyContext(this.CopySrcList);
                this.userSetMenuViewModel.PropertyChanged += this.OnUserSetMenuViewModel_PropertyChanged;
            }

            // The print selection starts with the fault and event loggers off and no groups
            // chosen. The groups list is a new, writable list that callers can add group numbers
            // to.
            this.printContentSelectionData = new PrintContentSelectionData();
            this.printContentSelectionData.SelectFaultLogger(false);
            this.printContentSelectionData.SelectEventLogger(false);
            this.printContentSelectionData.PrintGroups = new List<int>();
            this.printProgress = new ParameterPrintProgress();
            this.printProgressData = null;
            this.bodyBrush = new SolidColorBrush(Color.FromArgb(255, 240, 240, 240));
            
            // The factory gets this half-built instance, so it runs after every other field has
            // been set and sees them filled.
            if (groupsAndParametersHandlerFactory != null)
            {
                // A hard cast: if the factory returns an object that does not implement
                // IGroupsAndParametersHandler, the constructor throws InvalidCastException.
                this.groupsAndParametersHandler = (IGroupsAndParametersHandler)groupsAndParametersHandlerFactory.Create(this);
            }
        }

        #endregion

        #region Properties

        public IParameterCopyContext CopySrcList
        {
            get
            {
                return this.paramCopyContext;
            }

            private set
            {
                this.paramCopyContext = value;
            }
        }

        public bool IsBluetoothDrive
        {
            get
            {
                return this.isBluetoothDrive;
            }

            set
            {
                this.isBluetoothDrive = value;
            }
        }

        /// <summary>
        /// The getter returns the wrapper, not the value last set. For example, after assigning
        /// source S, DriveParameterSource is a new FilterableParameterSource built around S, so a
        /// reference-equality check against S is false.
        /// </summary>
        public virtual IDriveParameterSource DriveParameterSource
        {
            get
            {
                return this.driveParameterSource;
            }

            set
            {
                // A null value disposes the current source, clears the field and raises a change
                // notification.
                if (value == null)
                {
                    // Setting null when the field is already null does nothing and raises no
                    // notification.
                    if (this.driveParameterSource != null)
                    {
                        this.driveParameterSource.Dispose();
                        this.driveParameterSource = null;
                        this.NotifyPropertyChanged("DriveParameterSource");
                    }

                    return;
                }

                try
                {
                    // Each non-null assignment builds a new wrapper around the value, even if the
                    // same source is assigned twice.
                    this.driveParameterSource = new FilterableParameterSource(this.DispatcherProxy, value);
                    this.NotifyPropertyChanged("DriveParameterSource");
                }
                catch (Exception exception)
                {
                    // When the wrapper constructor throws, the exception is logged and the field
                    // keeps its previous value, and no change notification is raised. This call
                    // does not check Logger for null, unlike the constructor.
                    this.Logger.Error(string.Format("Failed to set drive parameter source: {0}", exception));
                }
            }
        }

        public bool FilteringAtDefault
        {
            get
            {
                return this.isFilteringAtDefault;
            }

            protected set
            {
                this.isFilteringAtDefault = value;
            }
        }

        public String FilterString
        {
            get
            {
                return this.filterString;
            }

            protected set
            {
                this.filterString = value;
            }
        }

        public bool? IsEnableUpdatingOn
        {
            get
            {
                return this.isEnableUpdatingOn;
            }

            set
            {
                this.isEnableUpdatingOn = value;
            }
        }

        public bool IsFiltering
        {
            get
            {
                return this.isFiltering;
            }

            protected set
            {
                this.isFiltering = value;
            }
        }

        public ParameterBrowserView_V2 ParameterBrowserView
        {
            get
            {
                return this.parameterBrowserView;
            }
            private set
            {
                this.parameterBrowserView = value;
            }
        }

        public ObservableCollection<BrowserParameterItem> Parameters
        {
            get
            {
                return this.parameters;
            }
            private set
            {
                this.parameters = value;
            }
        }

        public bool SaveOfflineZipFile
        {
            get
            {
                return this.saveOfflineZipFile;
            }

            set
            {
                this.saveOfflineZipFile = value;
            }
        }

        /// <summary>
        /// Virtual with a protected setter, so a subclass can override it or swap in another menu
        /// model. The event subscriptions made in the constructor stay on the original model.
        /// </summary>
        public virtual IBaseUserSetViewModel UserSetMenuViewModel
        {
            get
            {
                return this.userSetMenuViewModel;
            }

            protected set
            {
                this.userSetMenuViewModel = value;
            }
        }

        /// <summary>
        /// Returns null when no drive source is set. Otherwise it reaches through the wrapper to
        /// the source that wrapper holds.
        /// </summary>
        public IUserSetRepositoryViewModel UserSetViewModel
        {
            get
            {
                object parameterSource = this.DriveParameterSource;
                if (parameterSource == null)
                {
                    return null;
                }

                // Two hard casts. A subclass override of DriveParameterSource that returns
                // something other than a FilterableParameterSource, or a held source that does not
                // implement IUserSetRepositoryViewModel, makes this getter throw
                // InvalidCastException.
                return (IUserSetRepositoryViewModel)((FilterableParameterSource)parameterSource).OriginalDataSource;
            }
        }

        /// <summary>
        /// Exposes the same view instance as ParameterBrowserView, typed as IView; it is null only
        /// if the constructor was given a null view.
        /// </summary>
        public IView View
        {
            get
            {
                return this.ParameterBrowserView;
            }
        }

        /// <summary>
        /// Guid.Empty until a caller assigns a value, because the constructor does not set it.
        /// </summary>
        public Guid WindowId
        {
            get
            {
                return this.windowId;
            }

            set
            {
                this.windowId = value;
            }
        }

        /// <summary>
        /// Internal and set only once, by the constructor, so the value is fixed for the lifetime
        /// of the instance.
        /// </summary>
        internal String ParCopyId
        {
            get
            {
                return this.parCopyId;
            }

            private set
            {
                this.parCopyId = value;
            }
        }

        #endregion

        #region Properties

        #region Protected properties

        protected IActionWithProgressProvider ActionWithProgressProvider
        {
            get
            {
                return this.actionWithProgressProvider;
            }
        }

        protected IAppSettingsProvider AppSettingsProvider
        {
            get
            {
                return this.appSettingsProvider;
            }

            private set
            {
                this.appSettingsProvider = value;
            }
        }

        /// <summary>
        /// A plain field with no locking. Code that reads and writes it on different threads gets
        /// no memory barrier from this property.
        /// </summary>
        protected bool CancellationPending
        {
            get
            {
                return this.cancellationPending;
            }

            set
            {
                this.cancellationPending = value;
            }
        }

        /// <summary>
        /// A plain integer that starts at 0; the constructor does not set it.
        /// </summary>
        protected int Channel
        {
            get
            {
                return this.channel;
            }
            set
            {
                this.channel = value;
            }
        }

        protected ParameterFilterEventArgs.FilteringCommandOriginator CommandOriginator
        {
            get
            {
                return this.commandOriginator;
            }

            set
            {
                this.commandOriginator = value;
            }
        }

        protected IDispatcherProxy DispatcherProxy
        {
            get
            {
                return this.dispatcherProxy;
            }
            private set
            {
                this.dispatcherProxy = value;
            }
        }

        protected IDriveAccessibilityService DriveAccessibilityService
        {
            get
            {
                return this.driveAccessibilityService;
            }
            private set
            {
                this.driveAccessibilityService = value;
            }
        }

        protected IDeviceDrive DriveInstance
        {
            get
            {
                return this.driveInstance;
            }

            set
            {
                this.driveInstance = value;
            }
        }

        protected string DriveName
        {
            get
            {
                return this.driveName;
            }

            set
            {
                this.driveName = value;
            }
        }

        protected int DriveNode
        {
            get
            {
                return this.driveNode;
            }

            set
            {
                this.driveNode = value;
            }
        }

        protected IEventAggregator EventAggregator
        {
            get
            {
                return this.eventAggregator;
            }
        }

        protected IFileSystem FileSystem
        {
            get
            {
                return this.fileSystem;
            }
        }

        protected bool IsInitializingMacro
        {
            get
            {
                return this.isInitializingMacro;
            }

            set
            {
                this.isInitializingMacro = value;
            }
        }

        protected ILocalizationProvider LocalizationProvider
        {
            get
            {
                return this.localizationProvider;
            }
        }

        protected ICustomLogger Logger
        {
            get
            {
                return this.logger;
            }
        }

        protected IMessageWindowService MessageWindowService
        {
            get
            {
                return this.messageWindowService;
            }

            private set
            {
                this.messageWindowService = value;
            }
        }

        #endregion

        #endregion

        #region Public methods

        /// <summary>
        /// Each concrete browser decides whether reset-to-default is available; the base class
        /// holds no logic for it.
        /// </summary>
        public abstract bool IsResetToDefaultEnabled();

        #endregion

        #region Methods

        #region Protected methods

        /// <summary>
        /// Each concrete browser supplies its own drive setup.
        /// </summary>
        protected abstract void InitDrive();

        /// <summary>
        /// Each concrete browser reports whether its model is ready; the base class keeps no flag
        /// for it.
        /// </summary>
        protected abstract bool IsModelInitialized();

        /// <summary>
        /// Each concrete browser updates its own button states.
        /// </summary>
        protected abstract void RefreshButtons();

        #endregion

        #endregion
    }
}
