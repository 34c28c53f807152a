/*
 * Main view model of the safety-settings window. The constructor stores the injected services and
 * creates the helpers that need this view model: the parameter-properties reader and the sanity
 * checker. It sets up the password dialogs, subscribes to events, and creates each user command
 * with its own can-execute predicate. The drive, print and password commands all go through
 * ExecuteSynchronizedTaskAsync, and the view is bound last. Property setters return early when the
 * value is unchanged, and otherwise store it and raise PropertyChanged; CanConfigure also asks the
 * commands to re-evaluate whether they can run.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.UsageAnalytics;
using Core.UserControls;
using Microsoft.Practices.Prism.Commands;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Automation;
using System.Windows.Controls;
using SafetySetting2.Interfaces;
using SafetySetting2.Managers;
using SafetySetting2.Models;
using SafetySetting2.View;
using SafetySetting2.ViewModel.LedIndicator;
using SafetySetting2.ViewModel.Printing;
using DriveAccessibility = Core.Lib.BaseClass.DriveAccessibility;

namespace SafetySetting2.ViewModel
{
    internal partial class MainViewModel : ISafetySettingsViewModel, IDisposable, INotifyPropertyChanged
    {
        #region *** Fields ***

        private readonly IDispatcherProxy _dispatcherProxy;
        private readonly bool _IsSimulation;
        private readonly IDriveAccessibilityService _driveAccessibilityService;
        /// <summary>
        /// This readonly instance becomes the view's Errors.ItemsSource in the constructor, so the
        /// binding stays on this one collection; updates must change its contents, not replace it.
        /// </summary>
        private readonly ObservableCollection<SanityErrorItem> _sanityErrors = new ObservableCollection<SanityErrorItem>();
        private readonly IFilterViewModelFactory _filterViewModelFactory;
        private readonly ICustomLogger _logger;
        private readonly IProgressWindow _progressWindow;
        private readonly ISafetyConfigurationReader _safetyConfigurationReader;
        private readonly ISafetyPrinter _safetyPrinter;
        private readonly ISafetySettingsFileManager _safetySettingManager;
        private readonly UffSerializer _serializer;
        private readonly ITileViewModelFactory _tileViewModelFactory;
        private readonly IUnityContainer _unityContainer;
        private readonly IUsageAnalyticsCollector _usageAnalyticsCollector;
        private readonly IWindowManager _windowManager;


        private bool _canConfigure;
        private IChangePasswordWindowProvider _changePasswordWindowProvider;
        private SanityChecker _checker;
        private IUiDrive _currentUiDrive;
        private IDriveParameterSource _driveParameterSource;
        private IDriveService _driveService;
        /// <summary>
        /// Starts as an instance built with false, so the field is never null, even before the
        /// constructor calls UpdateDriveAccessibility.
        /// </summary>
        private DriveAccessibility _driveState = new DriveAccessibility(false);
        /// <summary>
        /// The tile filter starts at All, so no category is excluded until the user picks one.
        /// </summary>
        private TileFilterTypes _filter = TileFilterTypes.All;
        private ObservableCollection<FilterViewModel> _filterCategories = new ObservableCollection<FilterViewModel>();
        private bool _isConnectorReady;
        private bool _isControlledByUser;
        private bool _isErrorCorrectionFinished;
        private bool _isLoadingSettings;
        private bool _isReadyToUpdate;
        private bool _isUpdatingDrive;
        private ILocalizationProvider _localizationProvider;
        private IMessageWindowProvider _messageWindowProvider;
        private ParameterPropertiesReader _parameterPropertiesReader;
        private IPasswordWindowProvider _passwordProvider;
        private bool _PasswordRequestedBeforeSaving;
        private IRepository _repository;
        private SafetyFunctionsManager _safetyFunctionsManager;
        private string _safetySettingsAuthor = string.Empty;
        private IServer _server;
        private ObservableCollection<TileViewModel> tiles = new ObservableCollection<TileViewModel>();
        private IMainView _view;
        private IWelcomeWindowProvider _welcomeWindowProvider;

        private DelegateCommand<object> _applySettingsToDriveCommand;
        private string _applySettingsTooltip = string.Empty;
        private UserControl _cardView;
        private DelegateCommand<object> _changePasswordCommand;
        private string _fileName = string.Empty;
        private Guid _fsoGuid;
        private readonly IGridViewEditionHandler _gridViewEditionHandler;
        private IoDisplayStatusViewModel _ioDisplayStatusViewModel;
        /// <summary>
        /// True until it is changed elsewhere in the class; nothing in this constructor clears it.
        /// </summary>
        private bool _isInitialLoad = true;
        private bool _isLoadSettingsEnabled = true;
        private DelegateCommand<object> _loadSettingsCommand;
        private string _loadSettingsTooltip = string.Empty;
        private List<SafetyParameter> _parameters = new List<SafetyParameter>();
        private bool _passwordEnabled;
        private DelegateCommand<object> _printReportCommand;
        private string _printReportTooltip = string.Empty;
        private DelegateCommand<object> _readSettingsFromDriveCommand;
        private string _readSettingsTooltip = string.Empty;
        private DelegateCommand<object> _rebootFsoCommand;
        private string _rebootFsoTooltip = string.Empty;
        private DateTime _safetyConfigurationCreated;
        private int _numberOfSafetyFunctionGroups;
        private List<SafetyFunctionGrpIndex> _safetyFunctionGroupIndices = new List<SafetyFunctionGrpIndex>();
        private DelegateCommand<object> _saveSettingsCommand;
        private string _saveSettingsTooltip = string.Empty;
        private string _serialNumber;
        private int _viewTypeSelector;
        private ObservableCollection<SafetyParameter> _parametersView = new ObservableCollection<SafetyParameter>();
        /// <summary>
        /// All of these flags start as false through default initialization; the ones named for
        /// commands and view switches are not set in the constructor.
        /// </summary>
        private bool _disposed, _isApplySettingsToDriveCommandEnabled, _isReadSettingsFromDriveCommandEnabled, _isRebootFsoCommandEnabled, _isChangePasswordCommandEnabled, _isPrintReportCommandEnabled, _isUiBlockingOperationOngoing, _isRefreshingTiles, _isTilesViewSwitchEnabled, _isGridViewSwitchEnabled, _parametersInReadOnlyMode;
        private int _safetyFileVersion;
        private string _originalWindowTitle, _changePasswordTooltip = string.Empty;

        #endregion

        #region *** EventHandlers ***

        /// <summary>
        /// Raised by RaisePropertyChanged from the property setters, only after a new value has
        /// been stored.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        #region *** Constructors ***

        // passing message provider class to contructor since it was needed through sanity checker
        public MainViewModel(IMainView view, ICustomLogger logger, IDriveService driveService, IServer server,
            IRepository repository, ILocalizationProvider localizationProvider,
            ITileViewModelFactory tileViewModelFactory, IFilterViewModelFactory filterViewModelFactory,
            ISafetySettingsFileManager safetySettingsFileManager, UffSerializer serializer,
            SafetyFunctionsManager safetyFunctionsManager, IPasswordWindowProvider passwordWindowProvider,
            IMessageWindowProvider messageWindowProvider, IChangePasswordWindowProvider changePasswordWindowProvider,
            IWelcomeWindowProvider welcomeWindowProvider, IoDisplayStatusViewModel ioDisplayStatusViewModel,
            IDriveAccessibilityService driveAccessibilityService, IDispatcherProxy dispatcherProxy, IUnityContainer unityContainer,
            IGridViewEditionHandler gridViewEditionHandler, IUsageAnalyticsCollector usageAnalyticsCollector, ISafetyPrinter safetyPrinter, 
            ISafetyConfigurationReader safetyConfigurationReader, IProgressWindow progressWindow, IWindowManager windowManager)
        {
            _unityContainer = unityContainer;
            _gridViewEditionHandler = gridViewEditionHandler;
            _driveAccessibilityService = driveAccessibilityService;
            _dispatcherProxy = dispatcherProxy;
            _changePasswordWindowProvider = changePasswordWindowProvider;
            _welcomeWindowProvider = welcomeWindowProvider;
            _messageWindowProvider = messageWindowProvider;
            _safetyFunctionsManager = safetyFunctionsManager;
            _serializer = serializer;
            _safetySettingManager = safetySettingsFileManager;
            _logger = logger;
            _driveService = driveService;
            _server = server;
            _repository = repository;
            _localizationProvider = localizationProvider;

            // A single reader instance is created here and is later handed to both the
            // configuration reader and the printer, so all three work from the same parameter
            // properties.
            _parameterPropertiesReader = new ParameterPropertiesReader(this);
            // The checker receives this view model together with the logger, localization and
            // message providers, so it can show its own messages; its update event is wired right
            // after so its result reaches OnSanityErrorsUpdated.
            _checker = new SanityChecker(this, logger, localizationProvider, messageWindowProvider);
            _checker.UpdateUIRequestEvent += OnSanityErrorsUpdated;

            _passwordProvider = passwordWindowProvider;
            _windowManager = windowManager;

            // The password window and the change password window are both given the same maximum
            // length of 8, so the two dialogs accept the same passwords.
            passwordWindowProvider.MaxLength = 8;
            // The title comes from the localization provider at construction time.
            passwordWindowProvider.Title = localizationProvider.GetTranslation("STRING_14126");
            changePasswordWindowProvider.MaxLength = 8;
            // Both providers get the same localized validation error text in one chained assignment.
            _passwordProvider.ValidationErrorMessage = _changePasswordWindowProvider.ValidationErrorMessage = localizationProvider.GetTranslation("STRING_14192");

            // The provider now holds a reference to this view model through the handler, which is
            // called when the provider raises LanguageChanging.
            localizationProvider.LanguageChanging += LocalizationProvider_LanguageChanged;

            // Assigned through the property rather than the field, so the property's setter runs.
            IoDisplayStatusViewModel = ioDisplayStatusViewModel;
            _filterViewModelFactory = filterViewModelFactory;
            _tileViewModelFactory = tileViewModelFactory;
            _view = view;
            _usageAnalyticsCollector = usageAnalyticsCollector;
            _safetyPrinter = safetyPrinter;
            _safetyConfigurationReader = safetyConfigurationReader;
            _progressWindow = progressWindow;

            // Both consumers get the reader only after it has been built above; setting them
            // before that point would hand them null.
            _safetyConfigurationReader.ParameterPropertiesReader = _parameterPropertiesReader;
            safetyPrinter.ParameterPropertiesReader = _parameterPropertiesReader;

            // These two calls run before the commands below are created, so all command properties
            // are still null while they execute.
            SubscribeToEvents();
            UpdateDriveAccessibility();

            // Loading ignores the command parameter and is gated by CanConfigureSettings; saving
            // to a file is gated by IsCardViewClosed.
            LoadSettingsCommand = new DelegateCommand<object>(_ => Read(), CanConfigureSettings);
            SaveSettingsCommand = new DelegateCommand<object>(_ => ExportToFile(), IsCardViewClosed);
            // For the four asynchronous commands, the command parameter and the operation are both
            // passed to ExecuteSynchronizedTaskAsync, which runs the operation.
            ReadSettingsFromDriveCommand = new DelegateCommand<object>(o => ExecuteSynchronizedTaskAsync(o, DownloadSafetySettingsAsync), CanReadSettingsFromDrive);
            ApplySettingsToDriveCommand = new DelegateCommand<object>(o => ExecuteSynchronizedTaskAsync(o, UploadSafetySettingsAsync), CanApplySettingsToDrive);
            PrintReportCommand = new DelegateCommand<object>(o => ExecuteSynchronizedTaskAsync(o, PrintSafetySettings), CanPrintReport);
            ChangePasswordCommand = new DelegateCommand<object>(o => ExecuteSynchronizedTaskAsync(o, OnChangePasswordCommandAsync), CanChangePassword);
            // The reboot asks for the safety password first and shows the drive's refusal, if any.
            RebootFsoCommand = new DelegateCommand<object>(o =>
            {
                // The command parameter is cast to a Window to use as the dialog owner; any other
                // parameter becomes null. If the dialog returns false, no reboot is attempted.
                if (!_passwordProvider.ShowDialog(o as System.Windows.Window)) return;
                // The password is read from the provider after the dialog closes and is passed
                // straight to RebootFso.
                var message = RebootFso(_passwordProvider.Password);
                // RebootFso's returned text decides what the user sees: a null or empty result
                // shows nothing, and any other text appears in a message window.
                if (!string.IsNullOrEmpty(message)) _messageWindowProvider.Show(message);
            }, CanRebootFso);

            // Set through the property, not the field, so its setter runs with 0 as the starting
            // view type.
            ViewTypeSelector = 0;

            // A null view is accepted; the view model is then built without binding, automation id
            // or close handling.
            if (view != null)
            {
                //subscribe the closing event
                view.CanClose = CanCloseView;
                // Makes this view model the binding source, so the commands and properties above
                // become reachable from the view.
                view.DataContext = this;

                // The error list is optional on the view; without it, sanity errors are still
                // collected but not displayed here.
                if (view.Errors != null)
                {
                    view.Errors.ItemsSource = _sanityErrors;
                }

                // The view gets the constant key returned by AutomationId as its automation id.
                view.SetValue(AutomationProperties.AutomationIdProperty, AutomationId);
            }
        }

        #endregion


        #region *** Properties ***

        /// <summary>
        /// Only the constructor can assign the command; the reference check means assigning the
        /// same instance again raises no notification.
        /// </summary>
        public DelegateCommand<object> ApplySettingsToDriveCommand
        {
            get { return _applySettingsToDriveCommand; }
            private set
            {
                if (_applySettingsToDriveCommand == value)
                {
                    return;
                }

                _applySettingsToDriveCommand = value;
                RaisePropertyChanged(nameof(ApplySettingsToDriveCommand));
            }
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so changing "Apply" to "apply" counts as a
        /// change and raises PropertyChanged.
        /// </summary>
        public string ApplySettingsTooltip
        {
            get { return _applySettingsTooltip; }
            set
            {
                if (string.Equals(_applySettingsTooltip, value, StringComparison.Ordinal))
                {
                    return;
                }

                _applySettingsTooltip = value;
                RaisePropertyChanged(nameof(ApplySettingsTooltip));
            }
        }

        /// <summary>
        /// Returns the same constant key on every call; nothing translates it here.
        /// </summary>
        public string AutomationId
        {
            get { return "STRING_14392"; }
        }

        /// <summary>
        /// After a real change, NotifyCommandsCanExecuteChanged runs so command-bound controls
        /// query their can-execute predicates again; setting the same value does neither.
        /// </summary>
        public bool CanConfigure
        {
            get { return _canConfigure; }
            set
            {
                if (_canConfigure == value)
                {
                    return;
                }

                _canConfigure = value;
                RaisePropertyChanged(nameof(CanConfigure));
                NotifyCommandsCanExecuteChanged();
            }
        }

        /// <summary>
        /// Compared by reference, so a new control instance always notifies. Unlike CanConfigure,
        /// this setter does not ask the commands to re-evaluate.
        /// </summary>
        public UserControl CardView
        {
            get { return _cardView; }
            set
            {
                if (_cardView == value)
                {
                    return;
                }

                _cardView = value;
                RaisePropertyChanged(nameof(CardView));
            }
        }

        /// <summary>
        /// Same pattern as the other command properties: private setter, reference check, then
        /// notification.
        /// </summary>
        public DelegateCommand<object> ChangePasswordCommand
        {
            get { return _changePasswordCommand; }
            private set
            {
                if (_changePasswordCommand == value)
                {
                    return;
                }

                _changePasswordCommand = value;
                RaisePropertyChanged(nameof(ChangePasswordCommand));
            }
        }

        #endregion
    }
}
