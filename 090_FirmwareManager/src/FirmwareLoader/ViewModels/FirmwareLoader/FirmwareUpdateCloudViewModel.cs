using Core.Constants;
using Core.Lib.Common;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.Interfaces;
using Core.Modules.HelpAbout.ViewModel;
using Core.CyvoFen.Api;
using Core.CyvoFen.Client;
using Core.CyvoFen.Model.FirmwareDataModel;
using FirmwareManager.FirmwareLoader.Common;
using FirmwareManager.FirmwareLoader.Common.Constants;
using FirmwareManager.FirmwareLoader.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using XCore.Constants;

namespace FirmwareManager.FirmwareLoader.ViewModels.FirmwareLoader
{
    public partial class FirmwareUpdateCloudViewModel : BaseViewModel, IFirmwareUpdateCloudViewModel

    {
        /// <summary>
        /// The random number generator
        /// </summary>
        private static Random _random;
        /// <summary>
        /// The Localization provider
        /// </summary>
        private readonly ILocalizationProvider _localizationProvider;
        /// <summary>
        /// The cloud firmware details
        /// </summary>
        private ObservableCollection<FirmwareCloudUpdate> _cloudFirmwareDetails;
        /// <summary>
        /// The cloud firmware download information
        /// </summary>
        private string _cloudFirmwareDownloadInfo;
        /// <summary>
        /// The cloud firmware download status icon
        /// </summary>
        private string _cloudFirmwareDownloadStatusIcon;
        
        /// <summary>
        /// The code title
        /// </summary>
        private string _codeTitle;
        /// <summary>
        /// The drive file system
        /// </summary>
        private IDriveFileSystem _driveFileSystem;
        /// <summary>
        /// The firmware name title
        /// </summary>
        private string _firmwareNameTitle;
        /// <summary>
        /// Flag to know cloud select button status
        /// </summary>
        private bool _isCloudSelectButtonEnabled;
        /// <summary>
        /// Flag to know firmware available status
        /// </summary>
        private bool _isFirmwaresAvailable;
        /// <summary>
        /// Flag used to know user has been informed about non availability of firmwares
        /// </summary>
        private bool _isUserInfoSeen;
        /// <summary>
        /// Flag used to know user has been informed about login mandatory for firmware download
        /// </summary>
        private bool _isUserLoginInfoSeen;
        /// <summary>
        /// The local LP storage path
        /// </summary>
        private string _localLPStoragePath;
        /// <summary>
        /// The refresh button content
        /// </summary>
        private string _refreshButtonContent;
        /// <summary>
        /// The release date title
        /// </summary>
        private string _releaseDateTitle;
        /// <summary>
        /// The selected item
        /// </summary>
        private FirmwareCloudUpdate _selectedItem;
        /// <summary>
        /// The settings provider
        /// </summary>
        private IConfigurationSettingsProvider _settingsProvider;
        /// <summary>
        /// The settings view model
        /// </summary>
        private SettingsViewModel _settingsViewModel;
        /// <summary>
        /// The status title
        /// </summary>
        private string _statusTitle;
        /// <summary>
        /// The user login information
        /// </summary>
        private string _userLoginInfo;
        /// <summary>
        /// The version title
        /// </summary>
        private string _versionTitle;
        /// <summary>
        /// The local storage path
        /// </summary>
        private string _localStoragePath;
        /// <summary>
        /// The shared view model identifier
        /// </summary>
        private Guid _sharedViewModelIdentifier;
        /// <summary>
        /// The unity container
        /// </summary>
        private IUnityContainer _unityContainer;
        /// <summary>
        /// The drive service
        /// </summary>
        private IDriveService _driveService;

        /// <summary>
        /// The drive view model
        /// </summary>
        private IDriveViewModel _driveViewModel;

        /// <summary>
        /// The event aggregator
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// The firmware filters
        /// </summary>
        private FirmwareFilters _firmwareFilters;
        /// <summary>
        /// The logger
        /// </summary>
        private ICustomLogger _logger;
        /// <summary>
        /// The drives
        /// </summary>
        private List<IUiDrive> _drives;

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareUpdateCloudViewModel"/> class.
        /// </summary>
        /// <param name="localizationProvider">The localization provider.</param>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="driveFileSystem">The drive file system.</param>
        public FirmwareUpdateCloudViewModel(ILocalizationProvider localizationProvider, IUnityContainer unityContainer, IDriveFileSystem driveFileSystem)
        {
            // The collection starts empty instead of null, so views can bind to it before any list
            // is loaded.
            _cloudFirmwareDetails = new ObservableCollection<FirmwareCloudUpdate>();

            // Both path parts start empty, so LocalLPstoragePath never joins a null part.
            _localLPStoragePath = string.Empty;

            _localStoragePath = string.Empty;

            _localizationProvider = localizationProvider;

            // Status messages are set up after the localization provider is stored, because the
            // localized text comes from that provider.
            InitializeStatusMessages();

            _unityContainer = unityContainer;

            // The field is static, so every new instance replaces the generator that all instances
            // share.
            _random = new Random();

            _driveFileSystem = driveFileSystem;
        }

        /// <summary>
        /// Gets or sets the API.
        /// </summary>
        /// <value>
        /// The API.
        /// </value>
        public DefaultApi Api { get; set; }

        /// <summary>
        /// Gets or sets the cloud firmware details.
        /// </summary>
        /// <value>
        /// The cloud firmware details.
        /// </value>
        public ObservableCollection<FirmwareCloudUpdate> CloudFirmwareDetails
        {
            get { return _cloudFirmwareDetails; }
            private set
            {
                // The change notice is raised even when the same collection is assigned again, so
                // a view that listens can refresh on request.
                if (_cloudFirmwareDetails != value)
                {
                    _cloudFirmwareDetails = value;
                }

                NotifyPropertyChanged(nameof(CloudFirmwareDetails));
            }
        }

        /// <summary>
        /// Gets or sets the cloud firmware download information.
        /// </summary>
        /// <value>
        /// The cloud firmware download information.
        /// </value>
        public string CloudFirmwareDownloadInfo
        {
            get { return _cloudFirmwareDownloadInfo; }
            set
            {
                _cloudFirmwareDownloadInfo = value;
                NotifyPropertyChanged(nameof(CloudFirmwareDownloadInfo));
            }
        }

        /// <summary>
        /// Gets or sets the cloud firmware download status icon.
        /// </summary>
        /// <value>
        /// The cloud firmware download status icon.
        /// </value>
        public string CloudFWDownloadStatusIcon
        {
            get { return _cloudFirmwareDownloadStatusIcon; }
            set
            {
                _cloudFirmwareDownloadStatusIcon = value;
                NotifyPropertyChanged(nameof(CloudFWDownloadStatusIcon));
            }
        }

        /// <summary>
        /// Gets or sets the code title.
        /// </summary>
        /// <value>
        /// The code title.
        /// </value>
        public string CodeTitle
        {
            get { return _codeTitle; }
            set
            {
                _codeTitle = value;
                NotifyPropertyChanged(nameof(CodeTitle));
            }
        }

        /// <summary>
        /// Gets or sets the connected drives.
        /// </summary>
        /// <value>
        /// The connected drives.
        /// </value>
        public List<IUiDrive> ConnectedDrives
        {
            get { return _drives; }
            set { _drives = value; }
        }

        /// <summary>
        /// Gets or sets the drive service.
        /// </summary>
        /// <value>
        /// The drive service.
        /// </value>
        public IDriveService DriveService
        {
            get { return _driveService; }
            set { _driveService = value; }
        }

        /// <summary>
        /// Gets or sets the drive view model.
        /// </summary>
        /// <value>
        /// The drive view model.
        /// </value>
        public IDriveViewModel DriveViewModel
        {
            get { return _driveViewModel; }
            set { _driveViewModel = value; }
        }

        /// <summary>
        /// Gets or sets the event aggregator.
        /// </summary>
        /// <value>
        /// The event aggregator.
        /// </value>
        public IEventAggregator EventAggregator
        {
            get { return _eventAggregator; }
            set { _eventAggregator = value; }
        }

        /// <summary>
        /// Gets the firmware filters.
        /// </summary>
        /// <value>
        /// The firmware filters.
        /// </value>
        public FirmwareFilters Filter
        {
            get { return _firmwareFilters; }
            set { _firmwareFilters = value; }
        }

        /// <summary>
        /// Gets or sets the firmware name title.
        /// </summary>
        /// <value>
        /// The firmware name title.
        /// </value>
        public string FirmwareNameTitle
        {
            get { return _firmwareNameTitle; }
            set
            {
                _firmwareNameTitle = value;
                NotifyPropertyChanged(nameof(FirmwareNameTitle));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is cloud select button enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is cloud select button enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsCloudSelectButtonEnabled
        {
            get { return _isCloudSelectButtonEnabled; }
            set
            {
                _isCloudSelectButtonEnabled = value;
                NotifyPropertyChanged(nameof(IsCloudSelectButtonEnabled));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is firmwares available.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is firmwares available; otherwise, <c>false</c>.
        /// </value>
        public bool IsFirmwaresAvailable
        {
            get { return _isFirmwaresAvailable; }
            set
            {
                _isFirmwaresAvailable = value;
                NotifyPropertyChanged(nameof(IsFirmwaresAvailable));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is user information seen.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is user information seen; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserInfoSeen
        {
            get { return _isUserInfoSeen; }
            set
            {
                _isUserInfoSeen = value;
                NotifyPropertyChanged(nameof(IsUserInfoSeen));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is user login information seen.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is user login information seen; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserLoginInfoSeen
        {
            get { return _isUserLoginInfoSeen; }
            set
            {
                _isUserLoginInfoSeen = value;
                NotifyPropertyChanged(nameof(IsUserLoginInfoSeen));
            }
        }

        /// <summary>
        /// Gets or sets the local lp storage path.
        /// </summary>
        /// <value>
        /// The local lp storage path.
        /// </value>
        public string LocalLPstoragePath
        {
            // The getter joins two fields with a backslash, but the setter writes only the base
            // path; the LP part starts empty, so right after construction this returns the base
            // path followed by a trailing backslash, for example "C:\Data\".
            get { return string.Concat(_localStoragePath, "\\", _localLPStoragePath); }
            // The value set here is not what the getter returns, because the getter adds a
            // separator and the LP part.
            set { _localStoragePath = value; }
        }

        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        /// <value>
        /// The logger.
        /// </value>
        public ICustomLogger Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        /// <summary>
        /// Gets or sets the refresh button content.
        /// </summary>
        /// <value>
        /// The refresh button content.
        /// </value>
        public string RefreshButtonContent
        {
            get
            {
                return _refreshButtonContent;
            }
            set
            {
                _refreshButtonContent = value;
                NotifyPropertyChanged(nameof(RefreshButtonContent));
            }
        }

        /// <summary>
        /// Gets the refresh command.
        /// </summary>
        /// <value>
        /// The refresh command.
        /// </value>
        public DelegateCommand RefreshCommand
        {
            get
            {
                // Each read of this property builds a new command object, so bindings that read it
                // again get a different instance.
                return new DelegateCommand(ReloadCloudFirmwareList);
            }
        }

        /// <summary>
        /// Gets or sets the release date title.
        /// </summary>
        /// <value>
        /// The release date title.
        /// </value>
        public string ReleaseDateTitle
        {
            get { return _releaseDateTitle; }
            set
            {
                _releaseDateTitle = value;
                NotifyPropertyChanged(nameof(ReleaseDateTitle));
            }
        }

        /// <summary>
        /// Gets the cloud firmware select command.
        /// </summary>
        /// <value>
        /// The cloud firmware select command.
        /// </value>
        public DelegateCommand SelectCloudFirmwareUpdateCommand
        {
            get
            {
                // Each read of this property also builds a new command object.
                return new DelegateCommand(SelectFirmwareCloudUpdate);
            }
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>
        /// The selected item.
        /// </value>
        public FirmwareCloudUpdate SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // The selection handler runs only when a different item is chosen; choosing the
                // same item again just raises the change notice.
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    // Setting the selection to null also calls the handler, with null.
                    SelectFirmwareCloudUpdate(_selectedItem);
                }

                NotifyPropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// Gets or sets the settings provider.
        /// </summary>
        /// <value>
        /// The settings provider.
        /// </value>
        public IConfigurationSettingsProvider SettingsProvider
        {
            get { return _settingsProvider; }
            set { _settingsProvider = value; }
        }

        /// <summary>
        /// Gets the settings view model.
        /// </summary>
        /// <value>
        /// The settings view model.
        /// </value>
        public SettingsViewModel SettingsViewModel
        {
            get { return _settingsViewModel; }
        }

        /// <summary>
        /// Gets or sets the status title.
        /// </summary>
        /// <value>
        /// The status title.
        /// </value>
        public string StatusTitle
        {
            get { return _statusTitle; }
            set
            {
                _statusTitle = value;
                NotifyPropertyChanged(nameof(StatusTitle));
            }
        }

        /// <summary>
        /// Gets or sets the user login information.
        /// </summary>
        /// <value>
        /// The user login information.
        /// </value>
        public string UserLoginInfo
        {
            get { return _userLoginInfo; }
            set
            {
                _userLoginInfo = value;
                NotifyPropertyChanged(nameof(UserLoginInfo));
            }
        }

        /// <summary>
        /// Gets or sets the version title.
        /// </summary>
        /// <value>
        /// The version title.
        /// </value>
        public string VersionTitle
        {
            get { return _versionTitle; }
            set
            {
                _versionTitle = value;
                NotifyPropertyChanged(nameof(VersionTitle));
            }
        }

        /// <summary>
        /// Parses the specified value to the given enum type, ignoring case.
        /// </summary>
        /// <typeparam name="T">The enum type.</typeparam>
        /// <param name="value">The value.</param>
        /// <returns>The parsed enum value.</returns>
        public static T ParseEnum<T>(string value)
        {
            // Parsing ignores case; a value that is null or does not match a member of the enum
            // throws.
            return (T)Enum.Parse(typeof(T), value, true);
        }

        /// <summary>
        /// Displays the login mandate to user.
        /// </summary>
        public void DisplayLoginMandateToUser()
        {
            // This sets up the login-required state: the login notice is shown as not yet seen,
            // the firmware list is marked unavailable, and the general info notice is marked seen
            // so the two messages do not appear together.
            IsUserLoginInfoSeen = false;

            IsFirmwaresAvailable = false;

            IsUserInfoSeen = true;

            CloudFirmwareDownloadInfo = _localizationProvider.GetLocalizedString(Resource.Message_NeedToLogin_Text);

            // The icon key is read from the current application's resources, so this needs a
            // running WPF Application that defines the key; without it the lookup returns null and
            // ToString throws.
            CloudFWDownloadStatusIcon = Application.Current.Resources[Resource.StatusIconRedKey].ToString();
        }

        /// <summary>
        /// Gets the limited firmware.
        /// </summary>
        public void GetLimitedFirmware()
        {
            // Both the firmware list and the per-item id lookup go through Api and Filter, so
            // InitializeApi must run before this call; Initialize(IDriveViewModel) runs it as its
            // last step.
            var firmwareDetails = Api.GetFirmwareDetails(filterby: Filter.ToString());

            var cloudFirmwareDetails = new ObservableCollection<FirmwareCloudUpdate>();

            // When the service returns nothing or an empty list, the collection bound to the view
            // stays as it was, so the last successful list stays on screen rather than being
            // cleared.
            if (firmwareDetails != null && firmwareDetails.Items.Count > 0)
            {
                // The loop walks a copy made by ToList, so changes to Items during the walk do not
                // affect it.
                foreach (FirmwareResponse item in firmwareDetails.Items.ToList())
                {
                    string codeTitle = string.Empty;

                    string releasedate = string.Empty;

                    // The Code column falls back to a localized title when the item's links yield
                    // no firmware id, so the column never shows an empty cell.
                    string firmwareid = Api.GetFirmwareId(item.Links);

                    if (!string.IsNullOrEmpty(firmwareid))
                    {
                        codeTitle = firmwareid;
                    }
                    else
                    {
                        codeTitle = _localizationProvider.GetLocalizedString(Resource.CodeTitle);
                    }

                    DateTime releaseDate;

                    // The release date must match the fixed format exactly and is read as
                    // universal time, so a shown date does not shift with the machine's time zone;
                    // the parse uses the current thread culture.
                    if (DateTime.TryParseExact(item.ReleaseDate, AppGlobalConstants.DateFormatForLimitedFirmware, System.Threading.Thread.CurrentThread.CurrentCulture,
                    System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal |
                    System.Globalization.DateTimeStyles.NoCurrentDateDefault, out releaseDate))
                    {
                        releasedate = releaseDate.ToShortDateString();
                    }
                    else
                    {
                        // When the date is missing or in another format, today's local date is
                        // shown, so such a package looks as if it was released today rather than
                        // having no date.
                        releasedate = DateTime.Now.ToShortDateString();
                    }

                    // Every item starts with the same remarks and status icons, ETag false and the
                    // localized "not critical" text; only name, id, date, code, file types, target
                    // type, links and availability come from the service.
                    cloudFirmwareDetails.Add(new FirmwareCloudUpdate()
                    {
                        ETag = false,
                        Name = item.Name,
                        FirmwareId = item.Id,
                        ReleaseDate = releasedate,
                        SupportedFileExtensions = item.AcceptedFileTypes,
                        RemarksIcon = "/FirmwareManager.FirmwareLoader;component/Resources/InfoDisableRed24x24.png",
                        StatusIcon = "/FirmwareManager.FirmwareLoader;component/Resources/GreenCheckMarkEnable24x24.png",
                        Code = codeTitle,
                        TargetPlatformType = item.DistinctTargetType,
                        IsCritical = _localizationProvider.GetLocalizedString(Resource.Message_MF_IsCritical_No),
                        Links = item.Links,
                        Availability = (item as FirmwarePatchBody).Availability.ToString()
                    });
                }

                // This check always passes here, because the enclosing block already requires a
                // non-empty list.
                if (firmwareDetails.Items.Count > 0)
                {
                    // The collection is replaced as a whole and then announced once, so bound
                    // views rebuild from the finished list instead of seeing items added one by
                    // one.
                    CloudFirmwareDetails = cloudFirmwareDetails;
                }
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="driveViewModel">The drive view model.</param>
        public void Initialize(IDriveViewModel driveViewModel)
        {
            DriveViewModel = driveViewModel;

            // Both casts use "as" and then access a member straight away, so a drive view model or
            // child view model of another type fails with a null reference, not a clear cast
            // error.
            PackageSelectorViewModel packageSelectorViewModel = (driveViewModel as DriveFirmwareLoaderViewModel).AssetSelectorViewModel as PackageSelectorViewModel;

            (packageSelectorViewModel.FileSelectorViewModel as PackageFileSelectorViewModel).Initialize();

            (packageSelectorViewModel.AssetDetailsViewModel as PackageDetailsViewModel).SettingsChanged += new EventHandler(OnSettingsChanged);

            // The titles are set before the service client is built, so the column headers are
            // filled even if reading the settings or building the client then fails.
            InitializeTitleNames();

            // SettingsProvider must be set before this call, because InitializeApi reads the
            // service base address from it.
            InitializeApi();
        }

        /// <summary>
        /// Initializes the specified shared view model identifer.
        /// </summary>
        /// <param name="sharedViewModelIdentifer">The shared view model identifer.</param>
        public void Initialize(Guid sharedViewModelIdentifer)
        {
            // This overload sets the titles only and does not build the service client, so Api and
            // Filter stay unset until InitializeApi is called.
            _sharedViewModelIdentifier = sharedViewModelIdentifer;
            InitializeTitleNames();
        }



        /// <summary>
        /// Initializes the API.
        /// </summary>
        public void InitializeApi()
        {
            // A new client and a new filter set are built on every call, so any filter changes
            // made earlier are lost.
            Api = new DefaultApi()
            {
                Configuration = new ClientConfiguration { BaseUrl = SettingsProvider.GetConfigValue(RegistrySectionKeys.CLOUD_SERVICE_API) }
            };

            Filter = new FirmwareFilters();
        }
    }
}
