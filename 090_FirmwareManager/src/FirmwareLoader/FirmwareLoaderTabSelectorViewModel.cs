/*
 * Backs a firmware loader view with its localized titles and error texts, progress display,
 * selected tab and whether the loaded package's details are shown. The constructor hooks language
 * changes and package selector state events. Initialize must then be called with the drive view
 * model: it passes settings and logger to the cloud update view model and subscribes to property
 * changes of the package details and uploading process view models reached through that drive view
 * model. RefreshSelectedDrive copies a chosen drive's data into the drive view model, clears any
 * package selection and, when a cloud access token exists, fetches cloud data in the background.
 * Selecting the first tab or running the edit command resets the loaded package state, and Dispose
 * removes the language and package details subscriptions.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using FirmwareManager.FirmwareLoader.ViewModels.FirmwareLoader;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Threading.Tasks;
using Core.Lib.ViewModel;
using System.Windows;
using Core.Interfaces;
using Core.Lib.Drive;
using System.ComponentModel;

namespace FirmwareManager.FirmwareLoader
{
    public class FirmwareLoaderTabSelectorViewModel : BaseViewModel, IFirmwareLoaderTabSelectorViewModel
    {
        readonly IEventAggregator eventAggregator;
        readonly ILocalizationProvider localizationProvider;
        /// <summary>
        /// Mirrors ProcedureProgressVisible of the uploading process view model and is kept in step
        /// by OnProgressbarChangedOnWorkflowsDetails.
        /// </summary>
        bool hasProgressbarLoaded;
        /// <summary>
        /// Follows IsPackageLoaded of the package details view model. RefreshSelectedDrive and
        /// EditSelectedFirmware set it back to false.
        /// </summary>
        bool isFirmwareDisplayTextVisible;
        bool isPackageLoadingFailed;
        string loadingPackageErrorReasonText1;
        string loadingPackageErrorReasonText2;
        string loadingPackageErrorReasonText3;
        string loadingPackageErrorSummaryText;
        string loginExpiryErrorInfoText;
        string progressbarPercentage;
        /// <summary>
        /// Backing index for SelectedTabIndex. Every write through the property is also stored in
        /// the application settings.
        /// </summary>
        int selectedTabIndex;
        string cloudUpdateTitle;
        string firmWareLoaderTitle;
        string loadFirmwarePackageTitle;
        string loadFirmwareText;
        string offlineUpdateTitle;
        string selectFirmwareTitle;

        /// <summary>
        /// Every method that reads this casts it to DriveFirmwareLoaderViewModel to reach the
        /// package selector and uploading process view models, so other implementations give those
        /// methods nothing to work on.
        /// </summary>
        IDriveViewModel driveViewModel;
        DelegateCommand editSelectedFirmwareCommand;
        IFirmwareUpdateCloudViewModel firmwareUpdateCloudViewModel;
        double loadingPercentageValue;

        public string CloudUpdateTitle
        {
            // Returns an empty string instead of null before a translation has been assigned. The
            // setter raises a change only when the text actually differs, and the other title
            // properties below follow the same pattern.
            get => cloudUpdateTitle ?? string.Empty;
            set
            {
                if (cloudUpdateTitle != value)
                {
                    cloudUpdateTitle = value;
                    NotifyPropertyChanged(nameof(CloudUpdateTitle));
                }
            }
        }

        /// <summary>
        /// Property to named the format that show or loaded the viewmodel
        /// </summary>
        public IDriveViewModel DriveViewModel
        {
            get { return driveViewModel; }
            // Raises no change notification, so a view bound to this keeps the old value when it
            // is replaced. In practice it is set in Initialize.
            set { driveViewModel = value; }
        }

        public DelegateCommand EditSelectedFirmwareCommand
        {
            get { return editSelectedFirmwareCommand; }
            private set { editSelectedFirmwareCommand = value; }
        }

        public string FirmWareLoaderTitle
        {
            get => firmWareLoaderTitle ?? string.Empty;
            set
            {
                if (firmWareLoaderTitle != value)
                {
                    firmWareLoaderTitle = value;
                    NotifyPropertyChanged(nameof(FirmWareLoaderTitle));
                }
            }
        }

        public IFirmwareUpdateCloudViewModel FirmwareUpdateCloudViewModel
        {
            get => firmwareUpdateCloudViewModel;
            private set => firmwareUpdateCloudViewModel = value;
        }

        public bool HasProgressBarLoaded
        {
            get { return hasProgressbarLoaded; }
            // Raises PropertyChanged on every assignment, even when the value is unchanged, unlike
            // the title properties.
            set
            {
                hasProgressbarLoaded = value;
                NotifyPropertyChanged(nameof(HasProgressBarLoaded));
            }
        }

        public bool IsFirmwareDisplayTextVisible
        {
            get { return isFirmwareDisplayTextVisible; }
            set
            {
                isFirmwareDisplayTextVisible = value;
                NotifyPropertyChanged(nameof(IsFirmwareDisplayTextVisible));
            }
        }

        public bool IsPackageLoadingFailed
        {
            get { return isPackageLoadingFailed; }
            set
            {
                isPackageLoadingFailed = value;
                NotifyPropertyChanged(nameof(IsPackageLoadingFailed));
            }
        }

        public string LoadFirmwarePackageTitle
        {
            get => loadFirmwarePackageTitle ?? string.Empty;
            set
            {
                if (loadFirmwarePackageTitle != value)
                {
                    loadFirmwarePackageTitle = value;
                    NotifyPropertyChanged(nameof(LoadFirmwarePackageTitle));
                }
            }
        }

        public string LoadFirmwareText
        {
            get => loadFirmwareText ?? string.Empty;
            set
            {
                if (loadFirmwareText != value)
                {
                    loadFirmwareText = value;
                    NotifyPropertyChanged(nameof(LoadFirmwareText));
                }
            }
        }

        public string LoadingPackageErrorReasonText1
        {
            get { return loadingPackageErrorReasonText1; }
            set
            {
                loadingPackageErrorReasonText1 = value;
                NotifyPropertyChanged(nameof(LoadingPackageErrorReasonText1));
            }
        }

        public string LoadingPackageErrorReasonText2
        {
            get { return loadingPackageErrorReasonText2; }
            set
            {
                loadingPackageErrorReasonText2 = value;
                NotifyPropertyChanged(nameof(LoadingPackageErrorReasonText2));
            }
        }

        public string LoadingPackageErrorReasonText3
        {
            get { return loadingPackageErrorReasonText3; }
            set
            {
                loadingPackageErrorReasonText3 = value;
                NotifyPropertyChanged(nameof(LoadingPackageErrorReasonText3));
            }
        }

        public string LoadingPackageErrorSummaryText
        {
            get { return loadingPackageErrorSummaryText; }
            set
            {
                loadingPackageErrorSummaryText = value;
                NotifyPropertyChanged(nameof(LoadingPackageErrorSummaryText));
            }
        }

        /// <summary>
        /// Property to get value of loading progressbar status.
        /// </summary>
        public double LoadingPercentageValue
        {
            get
            {
                return loadingPercentageValue;
            }
            set
            {
                // Stores the value without raising PropertyChanged. The displayed text comes from
                // ProgressBarPercentage, which SetLoadingProgressBar fills.
                loadingPercentageValue = value;
            }
        }

        public string LoginExpiryErrorInfoText
        {
            get { return loginExpiryErrorInfoText; }
            set
            {
                loginExpiryErrorInfoText = value;
                NotifyPropertyChanged(nameof(LoginExpiryErrorInfoText));
            }
        }

        public string OfflineUpdateTitle
        {
            get => offlineUpdateTitle ?? string.Empty;
            set
            {
                if (offlineUpdateTitle != value)
                {
                    offlineUpdateTitle = value;
                    NotifyPropertyChanged(nameof(OfflineUpdateTitle));
                }
            }
        }

        /// <summary>
        /// Property to show loading progressbar percentage
        /// </summary>
        public string ProgressBarPercentage
        {
            get
            {
                return progressbarPercentage;
            }
            set
            {
                progressbarPercentage = value;
                NotifyPropertyChanged(nameof(ProgressBarPercentage));
            }
        }

        /// <summary>
        /// Property for view selected index
        /// </summary>
        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set
            {
                // The reset runs only on a real move to the first tab. For example, going from 1
                // to 0 calls HandleEditBtnClicked, while setting 0 again when the index is already
                // 0 does not. The check reads the old index, so it has to come before the
                // assignment below.
                if (selectedTabIndex != value && value == 0)
                {
                    HandleEditBtnClicked();
                }

                selectedTabIndex = value;
                // Writes the index to the application settings and saves them at once on every
                // set, so the last chosen tab is kept even when the value did not change.
                Settings.Default.LastSelectedTabIndex = value;
                Settings.Default.Save();
                NotifyPropertyChanged(nameof(SelectedTabIndex));
            }
        }

        public string SelectFirmwareTitle
        {
            get => selectFirmwareTitle ?? string.Empty;
            set
            {
                if (selectFirmwareTitle != value)
                {
                    selectFirmwareTitle = value;
                    NotifyPropertyChanged(nameof(SelectFirmwareTitle));
                }
            }
        }

        public FirmwareLoaderTabSelectorViewModel(ILocalizationProvider localizationProvider, IFirmwareUpdateCloudViewModel firmwareUpdateCloudViewModel, IEventAggregator eventAggregator)
        {
            this.localizationProvider = localizationProvider;
            FirmwareUpdateCloudViewModel = firmwareUpdateCloudViewModel;
            // Must follow the assignment of localizationProvider above, because SubsribeEvent
            // attaches OnLanguageChanged to it.
            SubsribeEvent();
            this.eventAggregator = eventAggregator;
            // Starts the display at "0%" so the bound text is never empty before any progress is
            // reported.
            SetLoadingProgressBar(0);
            IsFirmwareDisplayTextVisible = false;
            // Writes the field directly, so no change notification is raised during construction.
            isPackageLoadingFailed = false;
            selectedTabIndex = 0;
            // Without an event aggregator the view model still works, but it receives no package
            // selector state changes.
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<PackageSelectorStateChangedEvent>().Subscribe(HandlePackageSelectorStateChanged);
            }

            // The command can always execute. It does nothing about the drive view model until
            // Initialize has set one.
            EditSelectedFirmwareCommand = new DelegateCommand(EditSelectedFirmware, () => true);
        }

        /// <summary>
        /// This is used to dispose the events and the instances.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Detaches the handler added in SubsribeEvent so the localization provider stops
            // calling into this instance.
            localizationProvider.LanguageChanging -= OnLanguageChanged;
            if (DriveViewModel != null)
            {
                // Walks the same chain HandleWorkFlowDetailsText used when it subscribed, so the
                // handler is removed from the same package details object it was added to.
                var driveFirmwareloaderViewModel = DriveViewModel as DriveFirmwareLoaderViewModel;
                var driveUploadingProcessViewModel = driveFirmwareloaderViewModel.PackageSelectorViewModel as PackageSelectorViewModel;
                var packageDetailsViewModel = driveUploadingProcessViewModel?.PackageDetailsViewModel as PackageDetailsViewModel;
                if (packageDetailsViewModel != null)
                {
                    packageDetailsViewModel.PropertyChanged -= workflowdetails_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// This method is used to initialize the required the drive data and the viewmodels
        /// </summary>
        /// <param name="driveViewModel"></param>
        /// <param name="provider"></param>
        /// <param name="logger"></param>
        public void Initialize(IDriveViewModel driveViewModel, IConfigurationSettingsProvider provider, ICustomLogger logger)
        {
            this.DriveViewModel = driveViewModel;
            // Settings provider and logger are passed only when the cloud view model is the
            // concrete FirmwareUpdateCloudViewModel. RefreshSelectedDrive later reads
            // SettingsProvider from it.
            if (FirmwareUpdateCloudViewModel is FirmwareUpdateCloudViewModel ucl)
            {
                ucl.SettingsProvider = provider;
                ucl.Logger = logger;
            }

            // The steps after this read DriveViewModel, so it has to be assigned first, as done on
            // the first line of this method.
            FirmwareUpdateCloudViewModel.Initialize(driveViewModel);
            // Fills every localized text once now. Later updates arrive through OnLanguageChanged.
            HandleLanguageChange();
            HandleWorkFlowDetailsText();
            HandleProgressbarDetails();
        }

        /// <summary>
        /// This method is used to display the values that we have selected during the firmware procedure 
        /// </summary>
        /// <param name="driveListUpdate"></param>
        public void RefreshSelectedDrive(IUiDrive driveListUpdate)
        {
            // A null drive leaves every value, the selection and the cloud data untouched.
            if (driveListUpdate is not null)
            {
                var driveFirmwareloaderViewModel = DriveViewModel as DriveFirmwareLoaderViewModel;

                driveFirmwareloaderViewModel.DriveType = driveListUpdate.Type;
                driveFirmwareloaderViewModel.ControlBoardType = driveFirmwareloaderViewModel.GetDriveControlBoardType(driveListUpdate);
                driveFirmwareloaderViewModel.SerialNumber = driveFirmwareloaderViewModel.GetDriveSerialNumber(driveListUpdate);
                if (!string.IsNullOrEmpty(driveListUpdate.DriveProperties?.SystemSoftwareVersion))
                {
                    // Splitting with an empty separator array splits on white space. For example,
                    // "V1 R2)" gives ["V1", "R2)"], which becomes "V1 (R2)". A version with only
                    // one token leaves CurrentFirmwareVersion unchanged, and any tokens after the
                    // second are dropped.
                    string[] split = driveListUpdate.DriveProperties.SystemSoftwareVersion.Split(Array.Empty<char>());
                    if (split.Length > 1)
                    {
                        driveFirmwareloaderViewModel.CurrentFirmwareVersion = split[0] + " (" + split[1];
                    }
                }
                if (driveListUpdate.DriveProperties != null)
                {
                    driveFirmwareloaderViewModel.CurrentLoadingPackageVersion = driveListUpdate.DriveProperties.LoadingPackageVersion;
                }

                driveFirmwareloaderViewModel.UpdateStatusAvailable = driveFirmwareloaderViewModel.UpdateAvailableText;
                driveFirmwareloaderViewModel.UpdateStatusAvailableImage = "Images\\SupportDetails.png";
                // Attaches the drive view model to the drive's channel and node before the package
                // selector is configured from its driveContainer on the lines below.
                driveFirmwareloaderViewModel.AttachToDrive(driveListUpdate.Channel, driveListUpdate.DriveNode);
                var packageSelectorViewModel = driveFirmwareloaderViewModel.PackageSelectorViewModel as PackageSelectorViewModel;
                if (packageSelectorViewModel is not null)
                {
                    // Clears the previous drive's package choice before the device details are set
                    // for the new drive, and hides the loaded package text to match.
                    packageSelectorViewModel.HandleClearSelection();
                    packageSelectorViewModel.ConfigureDeviceDetails(driveFirmwareloaderViewModel.driveContainer);
                    IsFirmwareDisplayTextVisible = false;
                }

                var ucl = FirmwareUpdateCloudViewModel as FirmwareUpdateCloudViewModel;
                // Builds a new API client for each refresh. Its base path comes from the settings
                // provider given in Initialize, and its access token is copied from the cloud view
                // model's existing client.
                var apiInstance = new Core.CyvoFen.Api.DefaultApi();
                apiInstance.Configuration = new Core.CyvoFen.Client.ClientConfiguration();
                apiInstance.Configuration.BasePath = ucl.SettingsProvider[Core.Lib.Constants.Constants.CyvoFenClientUrlSettingItem];
                apiInstance.Configuration.AccessToken = ucl.Api.Configuration.AccessToken;
                // Without a token no cloud request is started, so the cloud data stays as it was.
                if (!string.IsNullOrEmpty(apiInstance.Configuration.AccessToken))
                {
                    // Runs on a thread pool task that is not awaited, so this method returns
                    // before PopulateDataFromCloud finishes.
                    Task.Factory.StartNew(()
                        => ucl.PopulateDataFromCloud(apiInstance, driveListUpdate.Type));
                }
            }
        }

        /// <summary>
        /// This method is used to calculate the progress percentage based upon the loading package steps
        /// </summary>
        /// <param name="loadingProgressBar"></param>
        public void SetLoadingProgressBar(double loadingProgressBar)
        {
            // Formats with the current culture and adds a percent sign. For example, 42.5 gives
            // "42.5%", or "42,5%" where the decimal separator is a comma.
            ProgressBarPercentage = loadingProgressBar.ToString() + "%";
        }

        /// <summary>
        /// This is used to subscribe the event when the app is loaded
        /// </summary>
        private void SubsribeEvent()
        {
            // Called from the constructor and undone in Dispose.
            localizationProvider.LanguageChanging += OnLanguageChanged;
        }

        /// <summary>
        /// This method is used to update the texts when the language is changed
        /// </summary>
        private void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            // Reloads every translated text for the new language.
            HandleLanguageChange();
        }

        private void HandlePackageSelectorStateChanged(IdentifiableEventArgs<PackageSelectorStateChanged> e)
        {
            // An event without a payload is ignored.
            if (e?.Payload == null)
            {
                return;
            }

            // Each state and trigger combination checked below returns here without changing any
            // value of this view model.
            var state = e.Payload.State;
            var trigger = e.Payload.Trigger;

            if (state == PackageSelectionState.CompatibilityAcknowledgementNeeded &&
                (trigger == PackageSelectionTrigger.OlderPackage ||
                 trigger == PackageSelectionTrigger.IncompatiblePackage ||
                 trigger == PackageSelectionTrigger.NoMetadataInPackage ||
                 trigger == PackageSelectionTrigger.CustomizedDevice))
            {
                return;
            }

            if (state == PackageSelectionState.CompatibilityAcknowledgementNotNeeded &&
                trigger == PackageSelectionTrigger.Identical)
            {
                return;
            }

            if (trigger == PackageSelectionTrigger.PackageInvalid ||
                trigger == PackageSelectionTrigger.PackageValid ||
                trigger == PackageSelectionTrigger.Clear)
            {
                return;
            }
        }

        /// <summary>
        /// This method is used to check whether the progress bar is loaded or not?
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnProgressbarChangedOnWorkflowsDetails(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to a change of the progress visibility raised by the uploading
            // process view model. It then copies its progress visibility.
            if (e != null && e.PropertyName == nameof(DriveUploadingProcessViewModel.ProcedureProgressVisible))
            {
                // The value is read again from the uploading process view model instead of the
                // event sender, so it matches what the drive view model currently holds.
                var driveFirmwareloaderViewModel = DriveViewModel as DriveFirmwareLoaderViewModel;
                if (driveFirmwareloaderViewModel != null)
                {
                    var packageBusyViewModel = driveFirmwareloaderViewModel.UploadingProcessViewModel as DriveUploadingProcessViewModel;
                    if (packageBusyViewModel != null)
                    {
                        HasProgressBarLoaded = packageBusyViewModel.ProcedureProgressVisible;
                    }
                }
            }
        }

        /// <summary>
        /// This method is used to reset the loaded package state when the first tab gets selected.
        /// </summary>
        private void HandleEditBtnClicked()
        {
            // Setting IsPackageLoaded to false puts the package details back to their unloaded
            // state. If that raises PropertyChanged, workflowdetails_PropertyChanged then hides
            // the loaded package text.
            var driveFirmwareloaderViewModel = DriveViewModel as DriveFirmwareLoaderViewModel;
            var driveUploadingProcessViewModel = driveFirmwareloaderViewModel.PackageSelectorViewModel as PackageSelectorViewModel;
            var packageDetailsViewModel = driveUploadingProcessViewModel.PackageDetailsViewModel as PackageDetailsViewModel;
            packageDetailsViewModel.IsPackageLoaded = false;
        }

        /// <summary>
        /// This is used to handle the side effect after language changd
        /// </summary>
        private void HandleLanguageChange()
        {
            // Each translation is cast to string, so the provider has to return strings for these
            // keys.
            SelectFirmwareTitle = (string)localizationProvider.GetTranslation(Core.Lib.Constants.Constants.SelectFirmwareTitleText);
            // Assigns the field directly, so no notification for LoadFirmwareText is raised here.
            loadFirmwareText = (string)localizationProvider.GetTranslation(FirmwareManager.Constants.Constants.LoadFirmwareTextString);
            FirmWareLoaderTitle = (string)localizationProvider.GetTranslation(Core.Lib.Constants.Constants.FirmwareLoaderText);
            CloudUpdateTitle = (string)localizationProvider.GetTranslation(Core.Lib.Constants.Constants.CloudUpdateTitleTabText);
            OfflineUpdateTitle = (string)localizationProvider.GetTranslation(Core.Lib.Constants.Constants.OfflineUpdateTitleTabText);
            LoadFirmwarePackageTitle = (string)localizationProvider.GetTranslation(Core.Lib.Constants.Constants.LoadFirmwarePackageTitleText);
            LoadingPackageErrorSummaryText = (string)localizationProvider.GetTranslation(Core.Lib.Constants.Constants.LoadingPackageErrorSummaryText);
            LoadingPackageErrorReasonText1 = (string)localizationProvider.GetTranslation(Core.Lib.Constants.Constants.LoadingPackageErrorReasonText1);
            LoadingPackageErrorReasonText2 = (string)localizationProvider.GetTranslation(Core.Lib.Constants.Constants.LoadingPackageErrorReasonText2);
            LoadingPackageErrorReasonText3 = (string)localizationProvider.GetTranslation(Core.Lib.Constants.Constants.LoadingPackageErrorReasonText3);
            // Every assignment here goes through its property, apart from the field noted above,
            // so bound text changes appear in the view when the language changes.
            LoginExpiryErrorInfoText = (string)localizationProvider.GetTranslation(Core.Lib.Constants.Constants.InfoForLoginExpiredErrorText);
        }

        /// <summary>
        /// This is used to handle the side effect after firmware loading process completed.
        /// </summary>
        private void HandleWorkFlowDetailsText()
        {
            var driveFirmwareloaderViewModel = DriveViewModel as DriveFirmwareLoaderViewModel;
            var driveUploadingProcessViewModel = driveFirmwareloaderViewModel.PackageSelectorViewModel as PackageSelectorViewModel;
            var packageDetailsViewModel = driveUploadingProcessViewModel.PackageDetailsViewModel as PackageDetailsViewModel;
            // Subscribes to the package details object found through DriveViewModel at Initialize
            // time. Dispose removes this handler from the object it finds through the same chain.
            packageDetailsViewModel.PropertyChanged += new PropertyChangedEventHandler(workflowdetails_PropertyChanged);
        }

        /// <summary>
        /// This is used to follow the progress bar state of the uploading process.
        /// </summary>
        private void HandleProgressbarDetails()
        {
            var driveFirmwareloaderViewModel = DriveViewModel as DriveFirmwareLoaderViewModel;
            if (driveFirmwareloaderViewModel != null)
            {
                var packageBusyViewModel = driveFirmwareloaderViewModel.UploadingProcessViewModel as DriveUploadingProcessViewModel;
                if (packageBusyViewModel != null)
                {
                    packageBusyViewModel.PropertyChanged += new PropertyChangedEventHandler(OnProgressbarChangedOnWorkflowsDetails);
                }
            }
        }

        /// <summary>
        /// This method is used to handle the side effects when the workflow completes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void workflowdetails_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to IsPackageLoaded and copies its current value, so the loaded package
            // text is shown exactly while a package is loaded.
            if(e != null && e.PropertyName == nameof(PackageDetailsViewModel.IsPackageLoaded))
            {
                var driveFirmwareloaderViewModel = DriveViewModel as DriveFirmwareLoaderViewModel;
                var driveUploadingProcessViewModel = driveFirmwareloaderViewModel.PackageSelectorViewModel as PackageSelectorViewModel;
                var packageDetailsViewModel = driveUploadingProcessViewModel?.PackageDetailsViewModel as PackageDetailsViewModel;
                IsFirmwareDisplayTextVisible = packageDetailsViewModel.IsPackageLoaded;
            }
        }

        /// <summary>
        /// This is used to action for the edit button click
        /// </summary>
        private void EditSelectedFirmware()
        {
            var driveFirmwareloaderViewModel = DriveViewModel as DriveFirmwareLoaderViewModel;
            if (driveFirmwareloaderViewModel != null)
            {
                var driveUploadingProcessViewModel = driveFirmwareloaderViewModel.PackageSelectorViewModel as PackageSelectorViewModel;
                if (driveUploadingProcessViewModel != null)
                {
                    // Clears the chosen package and resets the failed flag so an earlier loading
                    // error is no longer shown.
                    driveUploadingProcessViewModel.HandleClearSelection();
                    IsPackageLoadingFailed = false;
                }
            }

            // Runs even when the drive view model casts fail, so the loaded package text is always
            // hidden after an edit.
            IsFirmwareDisplayTextVisible = false;
        }
    }
}
