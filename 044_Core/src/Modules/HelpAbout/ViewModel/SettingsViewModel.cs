/*
 * Backs a settings dialog. Initialize copies stored application settings into plain fields and
 * fills the lists the view chooses from: application languages, DIB regions, drive languages and
 * serial ports. SaveSettingsButtonHandler copies the fields back and saves them. It then publishes
 * a LanguageChange event and, when telemetry consent was newly given, republishes application
 * info. The setters only store values and raise no change event. Initialize should therefore run
 * before the view reads the properties and before any save; otherwise the unset false flags are
 * written over the stored settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Core.Lib.Utils;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Radius.RadiusConfig;
using Core.Radius.RadiusConfig.ViewModels;
using Core.Radius.RadiusConfig.Views;
using Core.UserControls.WindowServices;
using Core.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
namespace Core.Modules.HelpAbout.ViewModel
{
    public class SettingsViewModel : ISettingsViewModel
    {
        #region Variables

        /// <summary>
        /// Registry value name that TemporaryFileLocation reads, and rewrites when the stored
        /// folder no longer exists.
        /// </summary>
        private const string TemporaryFileLocationRegistryKey = @"TemporaryFileLocation";

        /// <summary>
        /// Injected services, set once in the constructor. The radius authorization is queried on
        /// every read of the button state and again before the dialog opens.
        /// </summary>
        private readonly IDibSettingsProvider _dibSettingsProvider;
        private readonly IEventAggregator _eventAggregator;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly IRadiusConfigurationAuthorization _radiusConfigurationAuthorization;
        private readonly IUsageAnalyticsCollector _usageAnalyticsCollector;
        private readonly IWindowService _windowService;

        /// <summary>
        /// Loaded in Initialize as true only when the stored consent equals UserConsent.Accepted,
        /// and written back as Accepted or Declined on save.
        /// </summary>
        private bool _appInsightUserConsent;

        private ObservableCollection<LanguageDTO> _applicationLanguages;

        /// <summary>
        ///     Represents the list of Com Ports.
        /// </summary>
        private List<ComPortId> _comPorts;

        /// <summary>
        ///     Represents the command for configure radius button.
        /// </summary>
        private DelegateCommand<object> _configureRadiusAuthenticationButtonClickCommand;

        /// <summary>
        /// Copied straight from and back to the DisableLocalControl setting, with no inversion.
        /// </summary>
        private bool _disableLocalControl;

        /// <summary>
        /// Drive language whose Locale equals the shared default language. On save its Locale
        /// becomes that default; when null, the default is left as it was.
        /// </summary>
        private DriveLanguage _driveDefaultSelectedLanguage;

        /// <summary>
        ///     Drive languages.
        /// </summary>
        private ObservableCollection<DriveLanguage> _driveLanguages;

        /// <summary>
        /// Application language whose Id equals the provider's current language. On save its Id is
        /// stored as the Language setting.
        /// </summary>
        private LanguageDTO _driveUserSelectedLanguage;

        /// <summary>
        ///     Represents the learn more hyperlink command.
        /// </summary>
        private readonly DelegateCommand<object> _learnMoreHyperLinkClickCommand;

        /// <summary>
        ///     Localization config dib regions.
        /// </summary>
        private ObservableCollection<LocalizationDibRegion> _localizationDibRegionData;

        /// <summary>
        /// Region picked from LocalizationDibRegionData. Null when the stored DIB server location
        /// matches no enum value.
        /// </summary>
        private LocalizationDibRegion _localizationDibRegionSelected;

        /// <summary>
        /// Numeric port parsed from the SerialComPort setting. GetConfigPorts uses it to choose
        /// SelectedPort.
        /// </summary>
        private int _portNumber;

        /// <summary>
        /// Mirrors the QuickParameterBackup setting one to one.
        /// </summary>
        private bool _quickParameterBackup;

        private readonly DelegateCommand<object> _saveSettingsClickCommand;
        /// <summary>
        /// Mirrors the SaveWorkSpaceOnExiting setting, with no inversion.
        /// </summary>
        private bool _saveWorkSpaceOnExit;

        /// <summary>
        /// Port chosen in the view. Its Number is stored only when it is not null.
        /// </summary>
        private ComPortId _selectedPort;

        /// <summary>
        /// Both notification flags are shown as the inverse of stored "don't remind" settings and
        /// inverted again on save.
        /// </summary>
        private bool _showSelfSignedCertificateNotification;
        private bool _showServiceReportNotification;

        /// <summary>
        /// Empty until the TemporaryFileLocation getter fills it, so the registry is read lazily on
        /// first access.
        /// </summary>
        private string _temporaryFileLocation = string.Empty;

        /// <summary>
        /// Settings window hosting this model. Its Owner becomes the parent of the radius dialog.
        /// </summary>
        private Window _view;

        #endregion

        #region Constructor

        /// <summary>
        ///     This is the default constructor which is used to initialize the default values for the settings view.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public SettingsViewModel(IWindowService windowService, ILocalizationProvider localizationProvider,
            IDibSettingsProvider dibSettingsProvider, IRadiusConfigurationAuthorization radiusConfigurationAuthorization,
            IEventAggregator eventAggregator, IUsageAnalyticsCollector usageAnalyticsCollector)
        {
            // Collections start empty, not null, so the Clear calls in Initialize and any early
            // binding find an instance.
            _windowService = windowService;
            _localizationProvider = localizationProvider;
            ComPorts = new List<ComPortId>();
            ApplicationLanguages = new ObservableCollection<LanguageDTO>();
            _dibSettingsProvider = dibSettingsProvider;
            _radiusConfigurationAuthorization = radiusConfigurationAuthorization;
            _eventAggregator = eventAggregator;
            LocalizationDibRegionData = new ObservableCollection<LocalizationDibRegion>();
            DriveLanguages = new ObservableCollection<DriveLanguage>();
            // Each command wraps a private handler, so the view and SaveSettings trigger the same
            // code paths.
            ConfigureRadiusAuthenticationButtonClickCommand =
                new DelegateCommand<object>(ShowAuthenticationServerConfigurationView);
            _saveSettingsClickCommand = new DelegateCommand<object>(SaveSettingsButtonHandler);
            _learnMoreHyperLinkClickCommand = new DelegateCommand<object>(LearnMoreText_HyperLinkClick);
            _usageAnalyticsCollector = usageAnalyticsCollector;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the AppInsightLearnMoreHyperText.
        /// </summary>
        public string AppInsightLearnMoreHyperText
        {
            // Like the other text properties, this asks the localization provider on every read
            // instead of caching the result.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"AppInsightLearnMoreHyperText"); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether AppInsightUserConsent.
        /// </summary>
        public bool AppInsightUserConsent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _appInsightUserConsent; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _appInsightUserConsent = value; }
        }

        /// <summary>
        ///     Gets or sets the AppInsightUserConsentText.
        /// </summary>
        public string AppInsightUserConsentText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"AppInsightUserConsentCheckBoxText"); }
        }

        /// <summary>
        ///     Gets or sets the application Language.
        /// </summary>
        public ObservableCollection<LanguageDTO> ApplicationLanguages
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _applicationLanguages; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _applicationLanguages = value; }
        }

        /// <summary>
        ///     Gets the browse button text.
        /// </summary>
        public string BrowseButtonText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"Browse"); }
        }

        /// <summary>
        ///     Gets or sets the Com Ports.
        /// </summary>
        public List<ComPortId> ComPorts
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _comPorts; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _comPorts = value; }
        }

        /// <summary>
        ///     Gets or sets the Radius Configuration command.
        /// </summary>
        public DelegateCommand<object> ConfigureRadiusAuthenticationButtonClickCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _configureRadiusAuthenticationButtonClickCommand; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set { _configureRadiusAuthenticationButtonClickCommand = value; }
        }

        /// <summary>
        ///     Gets or sets the ConfigureRadiusAuthenticationText.
        /// </summary>
        public string ConfigureRadiusAuthenticationText
        {
            // String.Format is called with no arguments, so the translation is returned as is,
            // except that doubled braces collapse to one. A lone brace in the translation throws
            // FormatException.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return string.Format(CultureInfo.InvariantCulture, _localizationProvider.GetTranslation(@"ConfigureRadiusAuthentication")); }
        }

        /// <summary>
        ///     Gets or sets Dib region select label text.
        /// </summary>
        public string DibRegionLabelText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"SelectRegionLabel"); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether DisableLocalControl.
        /// </summary>
        public bool DisableLocalControl
        {
            // Loaded from and saved to the DisableLocalControl setting without conversion.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _disableLocalControl; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _disableLocalControl = value; }
        }

        /// <summary>
        ///     Gets or sets the DisableLocalControlText.
        /// </summary>
        public string DisableLocalControlText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"DisableLocalControl"); }
        }

        /// <summary>
        ///     Gets the DriveDefaultLanguage text.
        /// </summary>
        public string DriveDefaultLanguageText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"DriveDefaultLanguage"); }
        }

        /// <summary>
        ///     Gets or sets to Selected Drive Language.
        /// </summary>
        public DriveLanguage DriveDefaultSelectedLanguage
        {
            // Assigned inside GetDriveLanguages and never reset there, so a default missing from
            // the new list keeps the earlier choice.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _driveDefaultSelectedLanguage; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _driveDefaultSelectedLanguage = value; }
        }

        /// <summary>
        ///     Gets tor sets Drive Languages.
        /// </summary>
        public ObservableCollection<DriveLanguage> DriveLanguages
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _driveLanguages; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set { _driveLanguages = value; }
        }

        /// <summary>
        ///     Gets the DriveUserDefaultLanguage text.
        /// </summary>
        public string DriveUserDefaultLanguageText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"DriveUserDefaultLanguage"); }
        }

        /// <summary>
        ///     Gets or sets to Selected Drive Language.
        /// </summary>
        public LanguageDTO DriveUserSelectedLanguage
        {
            // Set only when a listed language matches the provider's current language. Initialize
            // does not clear it first.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _driveUserSelectedLanguage; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _driveUserSelectedLanguage = value; }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether IsAuthenticationServerConfigurationButtonEnabled.
        /// </summary>
        public bool IsAuthenticationServerConfigurationButtonEnabled
        {
            // Evaluated on each read, so the state follows the authorization at that moment.
            // ShowAuthenticationServerConfigurationView repeats the same check before it opens
            // anything.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _radiusConfigurationAuthorization.IsPrivilegedToShowRadiusConfigurationView(); }
        }

        /// <summary>
        ///     Gets the learn more hyperlink click command.
        /// </summary>
        public DelegateCommand<object> LearnMoreHyperLinkClickCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _learnMoreHyperLinkClickCommand; }
        }

        /// <summary>
        ///     Gets or sets the localizationDibRegion as a collection.
        /// </summary>
        public ObservableCollection<LocalizationDibRegion> LocalizationDibRegionData
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationDibRegionData; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _localizationDibRegionData = value; }
        }

        /// <summary>
        ///     Gets or sets the selected LocalizationDibRegion.
        /// </summary>
        public LocalizationDibRegion LocalizationDibRegionSelected
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationDibRegionSelected; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _localizationDibRegionSelected = value; }
        }

        /// <summary>
        ///     Gets or sets the port number.
        /// </summary>
        public int PortNumber
        {
            // Holds 0 when the setting is null, because Convert.ToInt32 maps a null string to 0.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _portNumber; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _portNumber = value; }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether QuickParameterBackup.
        /// </summary>
        public bool QuickParameterBackup
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _quickParameterBackup; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _quickParameterBackup = value; }
        }

        /// <summary>
        ///     Gets or sets the QuickParameterBackupText.
        /// </summary>
        public string QuickParameterBackupText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"QuickParameterBackup"); }
        }

        /// <summary>
        ///     Gets or sets the save settings click command.
        /// </summary>
        public DelegateCommand<object> SaveSettingsClickCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _saveSettingsClickCommand; }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the SaveWorkSpaceOnExit.
        /// </summary>
        public bool SaveWorkSpaceOnExit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _saveWorkSpaceOnExit; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _saveWorkSpaceOnExit = value; }
        }

        /// <summary>
        ///     Gets or sets the text of SaveWorkSpaceOnExit.
        /// </summary>
        public string SaveWorkSpaceOnExitText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"SaveWorkSpaceOnExit"); }
        }

        /// <summary>
        ///     Gets or sets the selected COM port.
        /// </summary>
        public ComPortId SelectedPort
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _selectedPort; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _selectedPort = value; }
        }

        /// <summary>
        ///     Gets the serial port text.
        /// </summary>
        public string SerialPortText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"SerialPort"); }
        }

        /// <summary>
        ///     Gets the share connection text.
        /// </summary>
        public string ShareConnectionText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"ShareConnection"); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether ShowSelfSignedCertificateNotification.
        /// </summary>
        public bool ShowSelfSignedCertificateNotification
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _showSelfSignedCertificateNotification; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _showSelfSignedCertificateNotification = value; }
        }

        /// <summary>
        ///     Gets or sets the ShowSelfSignedCertificateNotificationText.
        /// </summary>
        public string ShowSelfSignedCertificateNotificationText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"ShowSelfSignedCertificateNotification"); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether ShowServiceReportNotification.
        /// </summary>
        public bool ShowServiceReportNotification
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _showServiceReportNotification; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _showServiceReportNotification = value; }
        }

        /// <summary>
        ///     Gets or sets the ShowServiceReportNotificationText.
        /// </summary>
        public string ShowServiceReportNotificationText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"ShowServiceReportNotification"); }
        }

        /// <summary>
        ///     Gets the temporary file location text.
        /// </summary>
        public string TempFileLocationText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _localizationProvider.GetTranslation(@"TemporaryFileLocation"); }
        }

        /// <summary>
        ///     Gets or sets the temporary file Location.
        /// </summary>
        public string TemporaryFileLocation
        {
            // Resolves the folder lazily in three steps. A non-blank cached value wins. Otherwise
            // a blank registry value gives the composer documents folder. An existing registry
            // folder is used as is. A registry folder that no longer exists is replaced in the
            // registry by the composer documents folder.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Whitespace-only values count as unset, so "  " also falls through to the
                // registry lookup.
                if (!string.IsNullOrWhiteSpace(_temporaryFileLocation))
                {
                    return _temporaryFileLocation;
                }

                // Both candidates are read before branching. The documents folder is fetched even
                // when the registry value is used.
                var previouslyUsedDirectory = RegistryUtils.ReadFromRegister(TemporaryFileLocationRegistryKey);
                var composerDocumentFolder = ApplicationFoldersProvider.Instance.ComposerDocuments;

                // A blank registry value is not written back here. Only the missing-directory
                // branch rewrites the registry.
                if (string.IsNullOrWhiteSpace(previouslyUsedDirectory))
                {
                    TemporaryFileLocation = composerDocumentFolder;

                    return _temporaryFileLocation;
                }

                // Directory.Exists returns false for missing paths, invalid paths and paths it
                // cannot access. All of them lead to the documents fallback.
                if (Directory.Exists(previouslyUsedDirectory))
                {
                    TemporaryFileLocation = previouslyUsedDirectory;

                    return _temporaryFileLocation;
                }

                // Writes the fallback so the next lookup takes the existing-folder branch instead
                // of failing the check again.
                RegistryUtils.WriteToRegister(TemporaryFileLocationRegistryKey, composerDocumentFolder);
                TemporaryFileLocation = composerDocumentFolder;

                return _temporaryFileLocation;
            }

            // Stores only the cached field. A value set here is not written to the registry, and
            // setting it to blank makes the next read resolve again.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _temporaryFileLocation = value; }
        }

        /// <summary>
        ///     Gets or sets the View.
        /// </summary>
        public Window View
        {
            // Set from outside. While it is null, the radius dialog opens with no owner and
            // nothing is closed.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _view; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _view = value; }
        }

        #endregion

        #region Event Handler

        /// <summary>
        ///     This Method handles the click event of Learn More webpage.
        /// </summary>
        private void LearnMoreText_HyperLinkClick(object obj)
        {
            // Opening the telemetry usage document is left to the analytics collector. This
            // handler ignores its command parameter.
            _usageAnalyticsCollector.OpenTelemetryDataUsageDocument();
        }

        #endregion

        #region Functions/Methods

        /// <summary>
        ///     This method is an Initialize method which is used to initialize the values for Settings.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void Initialize()
        {
            // Cleared before refilling so that calling Initialize again does not duplicate
            // languages.
            ApplicationLanguages.Clear();
            // The server is resolved through the shared container on each call and asked to update
            // its language list before the provider's client languages are read.
            var _server = InstanceContainer.UnityContainer.Resolve(typeof(IServer)) as IServer;
            _server.UpdateServerLanguageList();
            // Each client language id becomes a DTO whose display name is looked up under the key
            // "LanguageName" plus the id. For an id of de the key is LanguageNamede.
            foreach (var item in _localizationProvider.ClientApplicationLanguages)
            {
                var languageDTO = new LanguageDTO
                {
                    Id = item,
                    Name = _localizationProvider.GetTranslation(@"LanguageName" + item)
                };
                ApplicationLanguages.Add(languageDTO);
                // When no id equals the provider's current language, DriveUserSelectedLanguage
                // keeps its earlier value or stays null, and saving then leaves the Language
                // setting unchanged.
                if (languageDTO.Id == _localizationProvider.Language)
                {
                    DriveUserSelectedLanguage = languageDTO;
                }
            }

            // Regions are rebuilt from the enum on every Initialize, with the current DIB location
            // preselected.
            BindLocalizationDibRegionSetting();
            // A new collection replaces the old one instead of clearing it. The setter raises no
            // event, so a view already bound to the old collection keeps showing it.
            DriveLanguages = new ObservableCollection<DriveLanguage>();
            GetDriveLanguages(DriveLanguages);
            // The setting is a string. Null gives 0, and text that is not a whole number throws
            // FormatException and stops Initialize before the remaining settings load.
            PortNumber = Convert.ToInt32(Core.Properties.Settings.Default.SerialComPort);
            SaveWorkSpaceOnExit = Core.Properties.Settings.Default.SaveWorkSpaceOnExiting;
            QuickParameterBackup = Core.Properties.Settings.Default.QuickParameterBackup;
            // The stored setting means "don't remind", so it is inverted for the check box; true
            // in storage shows as unchecked.
            ShowServiceReportNotification = !Core.Properties.Settings.Default.DontRemindServiceReportNotification;
            ShowSelfSignedCertificateNotification = !Core.Properties.Settings.Default.DontRemindSelfSignedCertificateNotification;
            DisableLocalControl = Core.Properties.Settings.Default.DisableLocalControl;
            // Any stored consent other than Accepted, including Declined, shows as unchecked.
            AppInsightUserConsent = Core.Properties.Settings.Default.AppInsightUserConsent == UserConsent.Accepted;
            // Runs last because it compares each port with PortNumber, which must already be
            // loaded.
            GetConfigPorts();
        }

        /// <summary>
        ///     Checks whether the user newly consented to telemetry data collection.
        /// </summary>
        private static bool HasAppInsightUserConsentChanged(UserConsent oldUserConsent, bool newUserConsent)
        {
            // True only for a change from Declined to given. Accepted to given, any other stored
            // value to given, and every case where consent is not given return false.
            return oldUserConsent == UserConsent.Declined && newUserConsent;
        }

        /// <summary>
        ///     Bind the LocalizationDibRegion's type values and setup the localizationDibRegion collection with its values.
        /// </summary>
        private void BindLocalizationDibRegionSetting()
        {
            // One entry is made for each RegionDib value. The display name is translated from the
            // key made of the value's name plus " Dib Server"; a value named X uses the key "X Dib
            // Server".
            LocalizationDibRegionData.Clear();
            foreach (RegionDib dibRegion in Enum.GetValues(typeof(RegionDib)))
            {
                LocalizationDibRegion localizationDibRegion = new LocalizationDibRegion()
                {
                    Name = _localizationProvider.GetTranslation($"{dibRegion} Dib Server"),
                    Value = dibRegion,
                };
                LocalizationDibRegionData.Add(localizationDibRegion);
            }

            // FirstOrDefault returns null when the provider's location matches none of the enum
            // values, leaving nothing selected. The provider's location is read once per element
            // while searching.
            LocalizationDibRegionSelected = LocalizationDibRegionData.Where(x => x.Value == _dibSettingsProvider.DibServerLocation).FirstOrDefault();
        }

        /// <summary>
        /// Fills the given collection from the shared drive language codes. It uses each culture's
        /// native name when there is one and the raw code otherwise, and marks the entry whose code
        /// equals the shared default language.
        /// </summary>
        private void GetDriveLanguages(ObservableCollection<DriveLanguage> driveLanguages)
        {
            // The default is read once before the loop, so matching uses the value as it was when
            // the call started.
            var defaultLanguage = InstanceContainer.DriveLanguages.DefaultLanguage;
            foreach (var langCode in InstanceContainer.DriveLanguages.LanguageCodes)
            {
                // The code is kept as Locale even when it differs in case from the culture's own
                // name, because the default is matched against this exact string.
                var driveLanguage = new DriveLanguage { Locale = langCode };

                try
                {
                    // CultureInfo.GetCultureInfo throws CultureNotFoundException, a subclass of
                    // ArgumentException, for codes it does not know. The catch below then skips
                    // that code, so it is never added or selected.
                    var cultureInfo = CultureInfo.GetCultureInfo(langCode);
                    // NativeName is the culture's name in its own language, for example Deutsch
                    // (Deutschland) for de-DE.
                    string langName = cultureInfo.NativeName;
                    if (!string.IsNullOrEmpty(langName))
                    {
                        driveLanguage.Name = langName;
                    }
                    else
                    {
                        driveLanguage.Name = langCode;
                    }

                    driveLanguages.Add(driveLanguage);
                    // Plain string equality is used, so a default differing only in case from the
                    // listed code is not selected.
                    if (defaultLanguage == driveLanguage.Locale)
                    {
                        DriveDefaultSelectedLanguage = driveLanguage;
                    }
                }
                catch (ArgumentException ex)
                {
                    // The failure only goes to the console. The user sees the language missing
                    // from the list and no error.
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        ///     Save settings using view data.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public bool SaveSettings()
        {
            // Returns false only when the command reports it cannot run. Otherwise the handler
            // runs synchronously and true is returned; an exception from the handler reaches the
            // caller instead of a false result.
            if (!SaveSettingsClickCommand.CanExecute(null))
            {
                return false;
            }

            SaveSettingsClickCommand.Execute(null);
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void ShowAuthenticationServerConfigurationView(object window)
        {
            // Repeats the privilege check so that running the command directly, without the
            // enabled button state, still opens nothing for users without access.
            if (_radiusConfigurationAuthorization.IsPrivilegedToShowRadiusConfigurationView())
            {
                // The owner is captured before Close because the radius dialog must still be
                // parented to the window that owned the settings dialog once that dialog is gone.
                var owner = View?.Owner;
                View?.Close();
                // No data is passed to the dialog. This model does not reopen the settings window
                // after the dialog returns.
                _windowService.ShowDialog<RadiusSettingsWindow, RadiusSettingsViewModel>(null, owner);
            }
        }

        private void SaveSettingsButtonHandler(object obj)
        {
            // Read before the consent setting is overwritten further down, so the change check
            // compares against the stored value and not the new one.
            var oldUserConsent = Core.Properties.Settings.Default.AppInsightUserConsent;

            // Avoiding exceptions when only settings data is NULL
            if (SelectedPort != null)
            {
                // Stored as invariant digits so that Initialize can parse the value back with
                // Convert.ToInt32.
                Core.Properties.Settings.Default.SerialComPort = SelectedPort.Number.ToString(CultureInfo.InvariantCulture);
            }

            // Computed from the saved old value and the check box state before assignment, because
            // afterwards both would be equal.
            var isAppInsightUserConsentChanged = HasAppInsightUserConsentChanged(oldUserConsent, AppInsightUserConsent);
            Core.Properties.Settings.Default.SaveWorkSpaceOnExiting = SaveWorkSpaceOnExit;
            Core.Properties.Settings.Default.QuickParameterBackup = QuickParameterBackup;
            // Inverted back to the stored "don't remind" meaning; an unchecked box stores true.
            Core.Properties.Settings.Default.DontRemindServiceReportNotification = !ShowServiceReportNotification;
            Core.Properties.Settings.Default.DontRemindSelfSignedCertificateNotification = !ShowSelfSignedCertificateNotification;
            // Set on every save, whatever the notification choice was.
            InstanceContainer.IsSelfSignedCertificateErrorMessageShown = true;
            Core.Properties.Settings.Default.DisableLocalControl = DisableLocalControl;
            Core.Properties.Settings.Default.AppInsightUserConsent = AppInsightUserConsent ? UserConsent.Accepted : UserConsent.Declined;
            // A null selection leaves the stored Language unchanged. The event below still
            // publishes the stored value.
            if (DriveUserSelectedLanguage != null)
            {
                Core.Properties.Settings.Default.Language = DriveUserSelectedLanguage.Id;
            }

            if (DriveDefaultSelectedLanguage != null)
            {
                // The drive default goes to the shared drive language object, not to the saved
                // settings, so Save below does not cover it.
                InstanceContainer.DriveLanguages.DefaultLanguage = DriveDefaultSelectedLanguage.Locale;
            }

            // Saved before publishing so that subscribers reading the settings see the new values.
            Core.Properties.Settings.Default.Save();
            // Published on every save, even when the language did not change.
            _eventAggregator.GetEvent<LanguageChange>().Publish(Core.Properties.Settings.Default.Language);
            // Application info is published only after a Declined-to-given change and only when a
            // collector exists; withdrawing consent publishes nothing.
            if (isAppInsightUserConsentChanged && _usageAnalyticsCollector != null)
            {
                _usageAnalyticsCollector.PublishApplicationInfo();
            }
        }

        /// <summary>
        /// Merges the serial port names reported by the system into ComPorts, selects the port
        /// whose Number equals PortNumber, and replaces the list with a copy sorted by Number.
        /// </summary>
        private void GetConfigPorts()
        {
            // SerialPort.GetPortNames can return an empty array. Then nothing is added or
            // selected, and the existing list is still re-sorted.
            var comports = SerialPort.GetPortNames();
            if (comports.Any())
            {
                foreach (var comport in comports)
                {
                    var port = new ComPortId(comport);
                    // Duplicates are found by ordinal name comparison. Because ComPorts is never
                    // cleared, this also stops repeated Initialize calls from adding the same port
                    // twice.
                    if (!ComPorts.Any(ComPort =>
                        string.Equals(ComPort.Name, port.Name)))
                    {
                        ComPorts.Add(port);
                    }

                    // When no port matches PortNumber, for example when it is 0 because the
                    // setting was null, SelectedPort keeps its earlier value or stays null.
                    if (port.Number == PortNumber)
                    {
                        SelectedPort = port;
                    }
                }
            }

            // OrderBy is stable and compares numbers, not names, so Number 3 sorts before Number
            // 10. The result is a new list, which the setter stores without raising an event.
            ComPorts = ComPorts.OrderBy(p => p.Number).ToList();
        }

        #endregion
    }
}
