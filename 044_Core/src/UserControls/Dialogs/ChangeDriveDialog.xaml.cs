/*
 * Backs a modal dialog in which the user picks one drive from a list supplied by a drive service.
 * The drive list and the chosen drive are change-notifying properties, and on Loaded the dialog
 * sets itself as DataContext, so the XAML binds to them. Replacing the list drops any selection
 * that is no longer in it. The authentication-state handler refreshes that list, and Dispose
 * detaches the handler once. ShowDialog pre-selects a drive by name before it opens the window.
 */
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Core.UserControls.Dialogs
{
    public partial class ChangeDriveDialog : ModalDialogControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Guards Dispose so that base disposal and detaching the handler run only once per
        /// instance.
        /// </summary>
        bool ChangeDriveDialog_IsDisposed = false;

        private IDriveService DriveService;
        private ILocalizationProvider loc;

        List<IUiDrive> selectableDrives = null;
        public List<IUiDrive> SelectableDrives
        {
            get { return selectableDrives; }
            set
            {
                // Reference comparison: assigning the same list instance raises no notification,
                // even if its contents changed.
                if (selectableDrives == value)
                {
                    return;
                }

                selectableDrives = value;
                OnPropertyChanged(nameof(SelectableDrives));

                // Contains uses the drives' equality, so a selection survives a refresh only if an
                // equal drive is in the new list; a null list always clears it.
                if (SelectedDrive != null && (selectableDrives == null || !selectableDrives.Contains(selectedDrive)))
                {
                    SelectedDrive = null;
                }
            }
        }

        IUiDrive selectedDrive = null;
        public IUiDrive SelectedDrive
        {
            get
            {
                return selectedDrive;
            }
            set
            {
                if (selectedDrive != value)
                {
                    selectedDrive = value;
                    OnPropertyChanged(nameof(SelectedDrive));
                }
            }
        }

        /// <summary>
        /// Hides the base class's PropertyChanged; OnPropertyChanged raises only this event, so
        /// bindings see changes through it.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        #region Constructor / Dispose / Loaded / OnPropertyChanged

        string startSelectDriveName = null;

        public ChangeDriveDialog()
        {
            ChangeDriveDialog_IsDisposed = false;
            InitializeComponent();
            Loaded += ChangeDriveDialog_Loaded;


        }

        public bool ShowDialog()
        {
            // Pre-selection runs before the window is created, so the bound list can open with
            // that drive already chosen.
            SetDriveToBeSelectedOnDialogLoad(startSelectDriveName);

            return CreateCustomWindow(null, true, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (ChangeDriveDialog_IsDisposed)
            {
                return;
            }

            base.Dispose(disposing);

            // Detaches the authentication handler and drops the service reference, so this dialog
            // no longer receives its events.
            if (DriveService != null)
            {
                ((IAuthenticatedDriveService)DriveService).UserAuthenticationStateChanged -= ChangeDriveDialog_UserAuthenticationStateChanged;
                DriveService = null;
            }

            ChangeDriveDialog_IsDisposed = true;
        }

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
        {
            var handler = PropertyChanged;

            if (handler == null)
            {
                return;
            }

            handler(this, new PropertyChangedEventArgs(name));
        }

        private void ChangeDriveDialog_UserAuthenticationStateChanged(object sender, Lib.Events.UserAuthenticationStateChangedEventArgs e)
        {
            UpdateAvailableDrives();
        }

        private void ChangeDriveDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Init localization
            loc = (LocalizationProvider)FindResource("Localization");
            loc.Initialize(InstanceContainer.EventAggregator, this);

            // Get localized strings
            DialogTitle = (string)loc.GetTranslation("common_selectNewDrive");
            DialogOkButtonText = (string)loc.GetTranslation("common_NextOrConfirm");
            DialogCancelButtonText = (string)loc.GetTranslation("common_Cancel");

            if (TextMessage != null)
            {
                TextMessage.Text = (string)loc.GetTranslation("changeDrive_Dialog_InfoSelectStartupNewDrive");
            }

            // Init dialog
            DataContext = this;
            // Resizing by grip is turned off here. The DataContext set just above is what makes
            // the XAML bindings to SelectableDrives and SelectedDrive resolve.
            SetValue(ModalDialogControl.CanResizeWithGripProperty, false);
        }

        #endregion Constructor / Dispose / Loaded / OnPropertyChanged

        #region Private methods

        private void UpdateAvailableDrives()
        {
            // The fetched list replaces the old one through the property setter, which notifies
            // bindings and clears a selection the new list lacks.
            List<IUiDrive> DrivesToDisplay = ((IAuthenticatedDriveService)DriveService).GetAllConnectedAndAuthenticatedDrives();

            SelectableDrives = DrivesToDisplay;
        }

        private void SetDriveToBeSelectedOnDialogLoad(string driveName)
        {
            if (string.IsNullOrEmpty(driveName))
            {
                return;
            }

            if (this.SelectableDrives == null)
            {
                return;
            }

            // Any exception during the scan, such as from a drive with a null Name, is swallowed
            // and leaves the earlier selection unchanged.
            try
            {
                // Picks the first drive whose Name contains driveName, case-sensitively: with
                // "Data" and drives "Backup", "Data (D:)", "Data2", the drive "Data (D:)" is
                // chosen.
                foreach (IUiDrive drive in SelectableDrives)
                {
                    if (drive.Name.Contains(driveName))
                    {
                        SelectedDrive = drive;
                        break;
                    }
                }
            }
            catch
            {
                // ignore
            }

        }
        #endregion Private methods
    }
}
