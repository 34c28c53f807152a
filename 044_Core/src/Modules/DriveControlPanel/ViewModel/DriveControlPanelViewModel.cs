using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Core.Interfaces;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.DriveControlPanel.View;
using Core.Properties;
using Core.Services;
using Core.UserControls;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;

namespace Core.Modules.DriveControlPanel.ViewModel
{
    /// <summary>
    /// Provides the view model for handling and displaying drive control panel information.
    /// </summary>
    /// <remarks>Tracks the active drive, its status, and related information, and responds to changes in drive selection or authentication state. Implements IDisposable to release event subscriptions when no longer
    /// needed. Intended for use as the backing view model in scenarios where drive status and control are managed
    /// through a UI.</remarks>
    public class DriveControlPanelViewModel : ViewModelBase<DriveControlPanelView>, IDisposable
    {
        #region private fields
        private readonly IFb14DriveService fb14DriveService;
        private readonly IIconService iconService;
        private readonly ILocalizationProvider localizationProvider;
        private readonly INoDriveFoundDialogProvider noDriveFoundDialogProvider;
        private readonly IPumpMessage pumpMessage;
        private IActiveDrive activeDrive;
        private object activeDriveIcon;
        private bool disposedValue;
        private IDriveService DriveService;
        #endregion


        #region constructors
        public DriveControlPanelViewModel(DriveControlPanelView view, IDriveService driveService, IFb14DriveService fb14DriveService,
            IIconService iconService, ILocalizationProvider localizationProvider,
            INoDriveFoundDialogProvider noDriveFoundDialogProvider, IPumpMessage pumpMessage)
            : base(view)
        {
            this.DriveService = driveService;
            this.fb14DriveService = fb14DriveService;
            this.iconService = iconService;
            this.localizationProvider = localizationProvider;
            this.noDriveFoundDialogProvider = noDriveFoundDialogProvider;
            this.pumpMessage = pumpMessage;

            // Dispose takes these handlers off again.
            this.DriveService.ActiveDriveChanged += this.HandleActiveDriveChanged;
            this.DriveService.UserAuthenticationStateChanged += this.HandleUserAuthenticationStateChanged;
            this.TryConnectToDrive();
        }
        #endregion


        #region public properties
        /// <summary>
        /// Gets or sets the active drive.
        /// </summary>
        public IActiveDrive ActiveDrive
        {
            get => this.activeDrive;
            set
            {
                // Detach from the outgoing drive first, otherwise it would keep raising
                // DriveInfoChanged and authentication events into this panel after being replaced.
                this.UnsubscribeDriveEvents(this.activeDrive);

                this.activeDrive = value;
                if (this.activeDrive != null)
                {
                    // Removing the handlers before adding them keeps one subscription per drive,
                    // so assigning the same drive again does not make each event fire the handlers
                    // twice.
                    this.UnsubscribeDriveEvents(this.activeDrive);
                    this.activeDrive.DriveInfoChanged += this.HandleDriveOptionsChanged;
                    this.activeDrive.UserAuthenticationStateChanged += this.HandleUserAuthenticationStateChanged;
                    // The service is told about the new drive only when it is non-null; assigning
                    // null clears the panel but leaves the service's active drive as it was.
                    this.DriveService.ChangeActiveDrive(this.activeDrive);
                }

                this.FirePropertyChanged(nameof(this.ActiveDrive));
                this.FirePropertyChanged(nameof(this.ActiveDriveName));
                // Refreshes the icon and raises change notifications for name, drive and fault
                // code, so the view also updates when the value becomes null.
                this.HandleDriveInfo();
            }
        }

        /// <summary>
        /// Gets the current fault code from the active drive, if available.
        /// </summary>
        /// <remarks>Returns an empty string if there is no active drive or the fault code is not
        /// available.</remarks>
        public string ActiveDriveFaultCode
        {
            get
            {
                return this.ActiveDrive?.FaultCode ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the icon representing the active drive in the drive control panel.
        /// </summary>
        public object ActiveDriveIcon
        {
            get => this.activeDriveIcon;
            set
            {
                if (this.activeDriveIcon != value)
                {
                    this.activeDriveIcon = value;
                    this.FirePropertyChanged(nameof(this.ActiveDriveIcon));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the active drive is in a fault state.
        /// </summary>
        public bool ActiveDriveIsInFault
        {
            get
            {
                var isinfault = false;

                if (this.ActiveDrive != null)
                {
                    try
                    {
                        isinfault = this.ActiveDrive.IsFault;
                    }
                    catch
                    {
                        // Reading IsFault can throw, for example when the drive cannot be reached;
                        // the panel then shows no fault instead of letting the binding fail.
                        return isinfault;
                    }
                }

                return isinfault;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the active drive is currently in a warning state.
        /// </summary>
        public bool ActiveDriveIsInWarning
        {
            get
            {
                var isinfwarning = false;

                if (this.ActiveDrive != null)
                {
                    try
                    {
                        isinfwarning = this.ActiveDrive.IsWarning;
                    }
                    catch
                    {
                        // Same rule as the fault flag: a failed read counts as no warning.
                        return isinfwarning;
                    }
                }

                return isinfwarning;
            }
        }

        /// <summary>
        /// Gets the Bluetooth full name of the active drive, or its name if no Bluetooth name is set, or null if there is no active drive.
        /// </summary>
        public string ActiveDriveName
        {
            get
            {
                // The Bluetooth name wins whenever it is non-null, even if it is empty; Name is
                // used only when BluetoothFullName is null.
                if (this.activeDrive != null && this.activeDrive.BluetoothFullName != null)
                {
                    return this.activeDrive.BluetoothFullName;
                }

                if (this.activeDrive != null)
                {
                    return this.activeDrive.Name;
                }

                return null;
            }
        }
        #endregion


        #region public methods
        /// <summary>
        /// Releases all resources used by the current instance of the class.
        /// </summary>
        /// <remarks>Call this method when you are finished using the object to free unmanaged and
        /// managed resources. After calling Dispose, the object should not be used further. This method also
        /// suppresses finalization to optimize garbage collection.</remarks>
        public void Dispose()
        {
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion


        #region protected methods
        /// <summary>
        /// Releases the unmanaged resources used by the object and optionally releases the managed resources.
        /// </summary>
        /// <remarks>Call this method from derived classes to implement custom disposal logic. When
        /// disposing is true, the event subscriptions on the drive service are released.</remarks>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // DriveService is cleared after detaching, so a second Dispose call, or a call
                    // when the service was never set, does nothing.
                    if (this.DriveService != null)
                    {
                        this.DriveService.ActiveDriveChanged -= this.HandleActiveDriveChanged;
                        this.DriveService.UserAuthenticationStateChanged -= this.HandleUserAuthenticationStateChanged;
                        this.DriveService = null;
                    }
                }

                this.disposedValue = true;
            }
        }
        #endregion


        #region private methods
        private void HandleActiveDriveChanged(object sender, System.EventArgs e)
        {
            // The service result is cast directly, so a drive that does not implement IActiveDrive
            // throws InvalidCastException here.
            this.ActiveDrive = (IActiveDrive)this.DriveService.GetActiveDrive();
        }
        private void HandleDriveOptionsChanged(object sender, DriveItemChangedEventArgs e)
        {
            // Drive info events can arrive on a non-UI thread; the refresh is marshalled because
            // it sets bound properties.
            Core.Utils.ThreadUtil.ExecuteInUiThread(this.HandleDriveInfo, DispatcherPriority.Normal);
        }
        private void UnsubscribeDriveEvents(IActiveDrive drive)
        {
            if (drive == null)
            {
                return;
            }

            drive.DriveInfoChanged -= this.HandleDriveOptionsChanged;
            drive.UserAuthenticationStateChanged -= this.HandleUserAuthenticationStateChanged;
        }
        private void TryConnectToDrive()
        {
            // In offline mode no search runs; only the Bluetooth link is closed.
            if (Core.Utils.InstanceContainer.ConnectionOptions == ConnectionEnum.Offline)
            {
                this.DriveService.CloseBluetoothCommunication();
                return;
            }

            // An already active drive in the service ends the method before any splash screen is
            // shown.
            this.ActiveDrive = (IActiveDrive)this.DriveService.GetActiveDrive();
            if (this.ActiveDrive != null)
            {
                return;
            }

            IUiDrive firstDrive = null;
            Window window = null;
            TorvimexSplashScreen splashScreen = null;
            string localizedMessage = (string)this.localizationProvider.GetTranslation("WarnInformDownLoad");

            // Indicate the search to the user, a splash screen will be shown.
            splashScreen = TorvimexSplashScreen.Show(Application.Current.MainWindow, Core.Lib.Utils.Helpers.ApplicationTitle, localizedMessage, out window);
            // Set while the search screen is up and cleared after it closes; the early returns on
            // application close leave it set.
            Core.Utils.InstanceContainer.SupressClosingDialog = true;
            if (splashScreen != null)
            {
                splashScreen.SetProgressColor(new BrushConverter().ConvertFromString("#FFFFA500") as SolidColorBrush);
            }

            // Reload drives and try to connect
            BackgroundWorker searchWorker = new BackgroundWorker();
            searchWorker.WorkerSupportsCancellation = false;
            searchWorker.DoWork += (sender, e) =>
            {
                // Outside demo mode with a Bluetooth connection configured, the worker returns at
                // once, so firstDrive stays null and the method ends after closing the splash
                // without switching to offline.
                if (Core.Utils.InstanceContainer.ConnectionOptions != ConnectionEnum.Demo)
                {
                    if (Settings.Default.BluetoothConnection)
                    {
                        return;
                    }

                    ((System.Threading.Tasks.Task)this.DriveService.CloseBluetoothCommunication()).Wait();
                }

                firstDrive = (IUiDrive)this.DriveService.GetFirstDrive();
                // The fb14 service is cleared on every search; when no drive is found it is
                // disconnected and initialized again so IsFb14DriveConnected is current for the
                // check below.
                this.fb14DriveService.Clear();
                if (firstDrive == null)
                {
                    this.DriveService.Disconnect();
                    this.fb14DriveService.Initialize().Wait();
                }
            };
            searchWorker.RunWorkerAsync();

            // The UI thread polls instead of using RunWorkerCompleted so the method can return its
            // result in order; DoEvents keeps the splash screen painting, and each pass waits 50
            // ms.
            while (searchWorker.IsBusy)
            {
                if (Core.Utils.InstanceContainer.IsClosing)
                {
                    if (window != null)
                    {
                        window.Close();
                    }

                    // On application close the splash is closed and the method returns without
                    // setting a drive; the 200 ms pause gives the window time to close.
                    Thread.Sleep(200);
                    return;
                }

                this.pumpMessage.DoEvents();
                Thread.Sleep(50);
            }

            if (firstDrive != null)
            {
                if (splashScreen != null)
                {
                    splashScreen.SetProgressColor(new BrushConverter().ConvertFromString("#FF32CD32") as SolidColorBrush);
                    // The message adds the count of connected drives, e.g. two drives give the
                    // text, a blank line, "2", and another blank line.
                    splashScreen.SetMessage(localizedMessage + "\n\n" + this.DriveService.GetAllConnectedDrives().Count.ToString() + "\n\n");
                }

                BackgroundWorker readWorker = new BackgroundWorker();
                readWorker.WorkerSupportsCancellation = false;
                readWorker.DoWork += (sender, e) =>
                {
                    try
                    {
                        // Reading ReferenceUnit on the worker touches the drive once before it is
                        // made active; any failure is ignored so the drive is still selected.
                        _ = firstDrive.ReferenceUnit;
                    }
                    catch
                    {
                    }
                };
                readWorker.RunWorkerAsync();

                while (readWorker.IsBusy)
                {
                    if (Core.Utils.InstanceContainer.IsClosing)
                    {
                        if (window != null)
                        {
                            window.Close();
                        }

                        Thread.Sleep(200);
                        return;
                    }

                    this.pumpMessage.DoEvents();
                    Thread.Sleep(50);
                }

                // The as cast yields null for a drive that is not IActiveDrive, which leaves the
                // panel empty without the offline fallback, because firstDrive itself is non-null.
                this.ActiveDrive = firstDrive as IActiveDrive;
            }

            if (window != null)
            {
                window.Close();
            }

            Core.Utils.InstanceContainer.SupressClosingDialog = false;

            // Offline mode is entered only when no drive was found and Bluetooth is not
            // configured.
            if (firstDrive != null || Settings.Default.BluetoothConnection)
            {
                return;
            }

            // The no-drive dialog is skipped when an fb14 drive is connected, but offline mode is
            // still set.
            if (this.fb14DriveService.IsFb14DriveConnected == false)
            {
                this.noDriveFoundDialogProvider.Show();
            }

            Core.Utils.InstanceContainer.ConnectionOptions = ConnectionEnum.Offline;
        }
        private void HandleDriveInfo()
        {
            // "Big" selects the icon size; with no active drive the icon service receives null.
            this.ActiveDriveIcon = this.iconService.GetIconToActiveDrive(this.activeDrive, "Big");
            this.FirePropertyChanged(nameof(this.ActiveDriveName), nameof(this.ActiveDrive), nameof(this.ActiveDriveFaultCode));
        }
        private void HandleUserAuthenticationStateChanged(object sender, UserAuthenticationStateChangedEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                return;
            }

            if (this.ActiveDrive == null)
            {
                return;
            }

            // Authentication events for any other drive are ignored; only the shown drive triggers
            // a refresh, which is marshalled to the UI thread.
            if (this.ActiveDrive.IsSameDrive(eventArgs.Drive))
            {
                Core.Utils.ThreadUtil.ExecuteInUiThread(this.HandleDriveInfo, DispatcherPriority.Normal);
            }
            else
            {
                return;
            }
        }
        #endregion
    }
}
