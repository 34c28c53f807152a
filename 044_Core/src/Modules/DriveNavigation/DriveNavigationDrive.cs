/*
 * Turns a drive into a navigation-tree entry and keeps its name, tooltip, background colour, icons
 * and connection state in step with events the drive raises. The device-backed constructor
 * subscribes to four drive events and runs UpdateDriveInfo once, so the entry starts filled in.
 * The file constructor only records a source type and leaves Drive null. Icon and colour changes
 * go to the UI thread, and each icon key comes from GetActionUri, which depends on SourceType,
 * Channel and DriveNode.
 */
namespace Core.Modules.DriveNavigation
{
    using Core.Lib.BaseClass;
    using Core.Lib.Events;
    using Core.Lib.Extensions;
    using Core.Lib.Interface;
    using Core.Lib.Threading;
    using Core.Lib.Utils;
    using Core.Utils;
    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Media;

    public class DriveNavigationDrive : DriveNavigationDriveItem, IDriveNavigationDrive, IDriveNavigationDriveItem, IDisposable
    {
        /// <summary>
        /// When set, this fixed source type wins over whatever the drive reports; only the file
        /// constructor sets it.
        /// </summary>
        private readonly DataSourceType? _sourceTypeOverride = null;
        private readonly IDispatcherProxy _dispatcher;
        private readonly IIconService _imageProvider;
        /// <summary>
        /// Action code placed in every icon URI built for this entry.
        /// </summary>
        private readonly int _upiDriveActionCode;
        /// <summary>
        /// Background of the name while the drive reports a fault or a warning; the white brush is
        /// used otherwise.
        /// </summary>
        private readonly SolidColorBrush _selectedBackgroundColor = new(Colors.Orange);
        private readonly SolidColorBrush _normalBackgroundColor = new(Colors.White);
        private bool _isDisposed;
        private string _faultCode;
        private bool _isConnected;
        private bool _isFault;
        private bool _isRunning;
        private bool _warning;
        private string _testAutomationId;
        private bool _isUserAuthenticated;
        private ObservableCollection<IDriveNavigationDriveItem> _items;
        private string _type;

        /// <summary>A drive found on a connection; its name, icons and state follow the drive's events.</summary>
        public DriveNavigationDrive(int upiDriveActionCode, IUiDrive drive, IIconService imageProvider, IDispatcherProxy dispatcher)
        {
            _upiDriveActionCode = upiDriveActionCode;
            _imageProvider = imageProvider;
            _dispatcher = dispatcher;
            _items = new ObservableCollection<IDriveNavigationDriveItem>();
            Drive = drive;
            // Dispose takes these handlers off again.
            Drive.DriveInfoChanged += OnDriveInfoChanged;
            Drive.DriveConnectionFailure += OnDriveConnectionFailureChanged;
            ((IAuthenticatedDrive)Drive).UserAuthenticationStateChanged += OnUserAuthenticationStateChanged;
            Drive.ConnectionChanged += OnConnectionChanged;
            // Must run after Drive is assigned, since it reads the drive's name, addresses,
            // properties and state directly.
            UpdateDriveInfo();
        }

        /// <summary>A drive with no device behind it (a file), of the given source type.</summary>
        public DriveNavigationDrive(int upiDriveActionCode, DataSourceType sourceTypeOverride)
        {
            _upiDriveActionCode = upiDriveActionCode;
            _sourceTypeOverride = sourceTypeOverride;
            // No Drive, dispatcher or icon service is set here, so Channel and DriveNode read as
            // -1 and no drive events are subscribed.
            _items = new ObservableCollection<IDriveNavigationDriveItem>();
        }

        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        public event EventHandler<DriveConnectionFailureEventArgs> DriveConnectionFailure;

        /// <summary>
        /// -1 stands for no drive, as for a file entry or after Dispose.
        /// </summary>
        public int Channel => Drive?.Channel ?? -1;

        public IUiDrive Drive
        {
            get;
            protected internal set;
        }

        public int DriveNode => Drive?.DriveNode ?? -1;

        public string ExportModuleData { get; set; }

        public string ExportModuleName { get; set; }

        public string FaultCode
        {
            get => _faultCode;
            set
            {
                // This setter and the similar state setters below raise PropertyChanged only when
                // the value changes, so repeating the same state from drive events does not
                // refresh bindings.
                if (value != _faultCode)
                {
                    _faultCode = value;
                    RaisePropertyChanged(nameof(FaultCode));
                }
            }
        }

        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                if (value != _isConnected)
                {
                    _isConnected = value;
                    RaisePropertyChanged(nameof(IsConnected));
                }
            }
        }

        public bool IsFault
        {
            get => _isFault;
            set
            {
                if (value != _isFault)
                {
                    _isFault = value;
                    RaisePropertyChanged(nameof(IsFault));
                }
            }
        }

        public bool IsRunning
        {
            get => _isRunning;
            set
            {
                if (value != _isRunning)
                {
                    _isRunning = value;
                    RaisePropertyChanged(nameof(IsRunning));
                }
            }
        }

        public bool IsUserAuthenticated
        {
            // Plain stored value set from authentication events; unlike the other state
            // properties, it raises no PropertyChanged.
            get => _isUserAuthenticated; set => _isUserAuthenticated = value;
        }

        public bool IsWarning
        {
            get => _warning;
            set
            {
                if (value != _warning)
                {
                    _warning = value;
                    RaisePropertyChanged(nameof(IsWarning));
                }
            }
        }

        public ObservableCollection<IDriveNavigationDriveItem> Items
        {
            get => _items;
            set => _items = value;
        }

        public DataSourceType SourceType
        {
            get
            {
                // Precedence is the override first, then the drive's reported source type, then
                // Drive when there is no drive or no properties; after Dispose, a device entry
                // therefore reads as Drive.
                if (_sourceTypeOverride != null)
                {
                    return _sourceTypeOverride.Value;
                }

                return Drive?.DriveProperties?.SourceType ?? DataSourceType.Drive;
            }
        }

        public string TestAutomationId
        {
            get => _testAutomationId;

            private set
            {
                if (value != _testAutomationId)
                {
                    _testAutomationId = value;
                    RaisePropertyChanged(nameof(TestAutomationId));
                }
            }
        }

        public string Type
        {
            get => _type;
            set => _type = value;
        }

        /// <summary>
        /// With no drive, the result is the enum's default value rather than null.
        /// </summary>
        public AuthenticationFeatureEnabledState? UserAuthenticationFeatureEnabled => ((IAuthenticatedDrive)Drive)?.UserAuthenticationFeatureEnabled ?? default(AuthenticationFeatureEnabledState);

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes every Dispose call after the first do nothing.
            if (!_isDisposed)
            {
                if (disposing)
                {
                    if (Drive != null)
                    {
                        Drive.DriveInfoChanged -= OnDriveInfoChanged;
                        Drive.DriveConnectionFailure -= OnDriveConnectionFailureChanged;
                        ((IAuthenticatedDrive)Drive).UserAuthenticationStateChanged -= OnUserAuthenticationStateChanged;
                        Drive.ConnectionChanged -= OnConnectionChanged;

                        // Clearing Drive makes Channel and DriveNode return -1 and lets SourceType
                        // fall back as described for that property.
                        Drive = null;
                    }
                }

                _isDisposed = true;
            }
        }

        private void OnDriveConnectionFailureChanged(object sender, DriveConnectionFailureEventArgs e)
        {
            // The icon is rebuilt on the UI thread at normal priority, and subscribers hear of the
            // failure only after the icon is set, inside the same callback.
            ThreadUtil.ExecuteInUiThread(delegate
            {
                Icon = _imageProvider?.GetIconToDrive(Drive, GetActionUri(_upiDriveActionCode));
                DriveConnectionFailure?.Invoke(this, e);
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void OnDriveInfoChanged(object sender, EventArgs e)
        {
            UpdateDriveInfo();
        }

        private string GetActionUri(int driveActionCode)
        {
            return SourceType switch
            {
                DataSourceType.Drive => string.Format("{0}/driveicon/{1}/Channel/{2}/DriveNode/{3}", "icon://iDrive", driveActionCode, Channel, DriveNode),
                DataSourceType.File => string.Format("{0}/{1}", "icon://PCDrive", driveActionCode),
                DataSourceType.OfflineDrive => string.Format("{0}/driveicon/{1}/Channel/{2}/DriveNode/{3}", "icon://iDrive", driveActionCode, Channel, DriveNode),
                _ => null,
            };
        }

        private void OnConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // A null argument is ignored, leaving both IsConnected and this entry's
            // ConnectionChanged untouched.
            if (e == null)
            {
                return;
            }
            IsConnected = e.IsConnected;
            // The event is raised again with this entry as sender, so listeners see the navigation
            // item rather than the drive.
            this.ConnectionChanged?.Invoke(this, e);
        }

        private void OnDriveActionCommandChanged(int driveActionCode)
        {
            // The automation id is the same URI the icon lookup uses, built for the given code.
            TestAutomationId = GetActionUri(driveActionCode);
        }

        private void UpdateDriveInfo()
        {
            // When a Bluetooth full name is present, it is shown instead of the plain drive name.
            Name = Drive.BluetoothFullName ?? Drive.Name;
            if (Drive.IsFault || Drive.IsWarning)
            {
                // The colour is posted through the dispatcher without waiting, so it may be
                // applied after the rest of this method has run.
                _dispatcher.BeginInvoke(delegate
                {
                    NameBackgroundColor = _selectedBackgroundColor;
                });
            }
            else
            {
                _dispatcher.BeginInvoke(delegate
                {
                    NameBackgroundColor = _normalBackgroundColor;
                });
            }
            // Entry mode shows the drive name followed by the drive address. Other modes show the
            // drive address followed by the channel address. There is no separator in either case.
            Tooltip = FactoryInstanceContainer.ApplicationMode == DriveUserVersion.Entry
                ? string.Format("{0}{1}", Drive.Name, Drive.DriveAddress)
                : string.Format("{0}{1}", Drive.DriveAddress, Drive.DriveProperties.ChannelAddress);
            ActionParameter1 = Drive.Name;
            ActionParameter2 = string.Empty;
            // With no icon service, the icon keeps its current value.
            if (_imageProvider != null)
            {
                ThreadUtil.ExecuteInUiThread(delegate
                {
                    Icon = _imageProvider.GetIconToDrive(Drive, GetActionUri(_upiDriveActionCode));
                }, System.Windows.Threading.DispatcherPriority.Normal);
            }
            // The connection state is copied straight from the drive here, as well as being
            // updated by ConnectionChanged events.
            IsConnected = Drive.IsConnected;
        }

        private void OnUserAuthenticationStateChanged(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            // The event may concern a different drive; only an event matching this entry's drive
            // changes its state.
            if (!e.Drive.IsSameDrive(Drive))
            {
                return;
            }
            IsUserAuthenticated = e.IsUserAuthenticated;
            ThreadUtil.ExecuteInUiThread(delegate
            {
                Icon = _imageProvider.GetIconToDrive(Drive, GetActionUri(_upiDriveActionCode));
                // Both icons are rebuilt with the same action URI, so each reflects the new
                // authentication state.
                ConnectionTypeIcon = _imageProvider.GetDriveConnectionTypeIcon(Drive, GetActionUri(_upiDriveActionCode));
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }
    }
}
