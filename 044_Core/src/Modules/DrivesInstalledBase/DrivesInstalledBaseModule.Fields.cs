/*
 * Declares the fields of the drives installed base module and the constructor that fills them from
 * the container. The constructor hands the shared services to the base class, stores the remaining
 * fourteen services and creates the register drive, search drive and service report commands bound
 * to their execute and can-execute methods. The window counters, the search window flag, the open
 * window list and the navigation item texts are not set here and start at their defaults.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Windows;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.UsageAnalytics;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Modules.DrivesInstalledBase.Providers;
using Core.Properties;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace Core.Modules.DrivesInstalledBase
{
    /// <summary>
    /// The services and state the module's other piece works with, handed in by the container, and
    /// its three menu commands.
    /// </summary>
    public partial class DrivesInstalledBaseModule
    {
        private IEventAggregator _eventAggregator;
        private IMenuBar _menubarItemCollection;
        private ICoreSettings _settings;
        private ICustomLogger _logger;
        private IDibDriveStructureProvider _driveStructureProvider;
        private IServiceEventDibSender _dibService;
        private IFileSystem _fileSystem;
        private IMessageWindowProvider _messageProvider;
        private IDibRestConnector _dibRestConnector;
        private IWizardConfigurationReader _wizardConfigurationService;
        private ISerialNumberWindowsProvider _serialNumberWindowProvider;
        private IDriveService _driveService;
        private IInternetConnectionValidator _internetConnectionValidator;
        private IUsageAnalyticsCollector _telemetryService;
        private DelegateCommand<object> _registerDriveCommand;
        private DelegateCommand<object> _searchDriveCommand;
        private DelegateCommand<object> _serviceReportCommand;
        /// <summary>
        /// Starts as an empty list, so it is not null at construction.
        /// </summary>
        private List<Window> _openWindows = new List<Window>();
        /// <summary>
        /// The four navigation item texts are not assigned in this constructor and stay null until
        /// set.
        /// </summary>
        private string _naviItemServiceReport;
        private string _naviItemDIP;
        private string _naviItemDIB;
        private string _naviItemBluetoothDrive;
        /// <summary>
        /// Counters start at 0, and the search window flag and _disposed at false.
        /// </summary>
        private int _serviceReportWindowCount;
        private int _registerDriveWindowCount;
        private bool _isSearchDriveWindowActive;
        private bool _disposed;

        /// <summary>
        /// The container, localization, navigation callback, window activator and icon service go
        /// to the base class with the module's name as its text; the other services are stored
        /// below.
        /// </summary>
        public DrivesInstalledBaseModule(IUnityContainer container, ILocalizationProvider localizationProvider,
            IDriveNavigationRegisterCallback driveNavigationRegisterCallback, IWindowActivator windowActivator,
            IIconService iconService, IEventAggregator eventAggregator, IMenuBar menuBar, ICoreSettings settings,
            ICustomLogger logger, IDibDriveStructureProvider driveStructureProvider, IServiceEventDibSender dibService,
            IFileSystem fileSystem, IMessageWindowProvider messageProvider, IDibRestConnector dibRestConnector,
            IWizardConfigurationReader wizardConfigurationService, ISerialNumberWindowsProvider serialNumberWindowProvider,
            IDriveService driveService, IInternetConnectionValidator internetConnectionValidator,
            IUsageAnalyticsCollector telemetryService)
            : base(container, localizationProvider, driveNavigationRegisterCallback, windowActivator, iconService, nameof(DrivesInstalledBaseModule))
        {
            // Each service is stored as given, with no null check.
            _eventAggregator = eventAggregator;
            _menubarItemCollection = menuBar;
            _settings = settings;
            _logger = logger;
            _driveStructureProvider = driveStructureProvider;
            _dibService = dibService;
            _fileSystem = fileSystem;
            _messageProvider = messageProvider;
            _dibRestConnector = dibRestConnector;
            _wizardConfigurationService = wizardConfigurationService;
            _serialNumberWindowProvider = serialNumberWindowProvider;
            _driveService = driveService;
            _internetConnectionValidator = internetConnectionValidator;
            _telemetryService = telemetryService;

            // Register drive and service report share CanExecuteConnectDibAsync, so both are
            // enabled under the same condition; search drive has its own check.
            _registerDriveCommand = new DelegateCommand<object>(ExecuteRegisterDriveCommand, CanExecuteConnectDibAsync);
            _searchDriveCommand = new DelegateCommand<object>(ExecuteSearchDriveCommand, CanExecuteSearchDriveCommand);
            _serviceReportCommand = new DelegateCommand<object>(ExecuteServiceReportCommand, CanExecuteConnectDibAsync);
        }
    }
}
