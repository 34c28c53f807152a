/*
 * Sets up the safety settings module from the services the Unity container hands in, and keeps the
 * state its windows share. The constructor stores each of its ten services. It then subscribes to
 * language changes and to safety backup requests, builds the print command and puts it in the File
 * menu. Last, it adds a bootstrapper extension to the container.
 */
using System;
using System.Collections.Generic;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Core.Safety;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using SafetySetting2.ViewModel;

namespace SafetySetting2
{
    /// <summary>
    /// The module's services, handed in by the container, and the state its windows keep.
    /// </summary>
    public sealed partial class SafetySettingModule2
    {
        private readonly IUnityContainer container;
        private readonly IWindowManager windowManager;
        private readonly IWindowMetadataCollector windowMetadataCollector;
        private readonly IDriveNavigationRegisterCallback driveNavigationRegisterService;
        private readonly IFsoSupportVerifier fsoSupportVerifier;
        /// <summary>
        /// Holds the usage analytics collector argument under this field name; the event
        /// subscription in the constructor goes through backupEventAggregator.
        /// </summary>
        private readonly IUsageAnalyticsCollector eventAggregator;
        private readonly IEventAggregator backupEventAggregator;
        /// <summary>
        /// Window view models keyed by Guid. The dictionary is created with the module and is
        /// readonly, so the reference is never null and the same dictionary lasts for the module's
        /// whole life.
        /// </summary>
        private readonly Dictionary<Guid, ViewModelWindowModel> viewModels = new Dictionary<Guid, ViewModelWindowModel>();
        private ILocalizationProvider languageService;
        private IDriveService driveService;
        private IMenuBar safetySettingsMenu;
        private DelegateCommand<object> printCommand;
        private MainViewModel mainViewModel;
        private string driveName;

        public SafetySettingModule2(IUnityContainer container, ILocalizationProvider languageService,
            IDriveNavigationRegisterCallback driveNavigationRegisterService, IDriveService driveService,
            IWindowManager windowManager, IWindowMetadataCollector windowMetadataCollector,
            IFsoSupportVerifier fsoSupportVerifier, IEventAggregator backupEventAggregator,
            IUsageAnalyticsCollector eventAggregator, IMenuBar safetySettingsMenu)
            : base(container, nameof(SafetySettingModule2))
        {
            this.container = container;
            this.languageService = languageService;
            this.driveNavigationRegisterService = driveNavigationRegisterService;
            this.driveService = driveService;
            this.windowManager = windowManager;
            this.windowMetadataCollector = windowMetadataCollector;
            this.fsoSupportVerifier = fsoSupportVerifier;
            this.eventAggregator = eventAggregator;
            this.backupEventAggregator = backupEventAggregator;
            this.safetySettingsMenu = safetySettingsMenu;

            // From here on the localization provider holds a handler on this module.
            languageService.LanguageChanging += OnLanguageChanging;
            backupEventAggregator.GetEvent<SafetyBackupRequestEvent>().Subscribe(OnSafetyBackupRequest);
            // Built before the next line because the menu entry is handed this command; running
            // the entry calls OnPrint with the command parameter.
            printCommand = new DelegateCommand<object>(OnPrint);
            // Resources.StringResources.Print holds the text "Print", which is its own name.
            safetySettingsMenu.Add(ModuleName, Resources.StringResources.Print, printCommand, null, MenubarCategory.File, null);
            container.AddNewExtension<SafetySettingBootstrapperExtension>();
        }
    }
}
