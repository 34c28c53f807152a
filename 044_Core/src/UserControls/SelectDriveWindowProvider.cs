/*
 * Offers a dialog in which the user picks one connected drive, with the first drive in the list
 * preselected. The drive list comes either from SetDrives, which marks the data as loaded, or from
 * the drive service when the window is shown, optionally narrowed by source type. Show, ShowDialog
 * and ShowOnce all run Initialize before the base class displays the window. Initialize refreshes
 * the caption and loads drives only if SetDrives has not supplied them. Changing Selected
 * re-queries both commands, so Done is enabled only while a drive is selected.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.UserControls.Dialogs;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;

namespace Core.UserControls
{
    public class SelectDriveWindowProvider : BaseWindowProvider<SelectDriveWindow>, ISelectDriveWindowProvider
    {
        public ActiproSoftware.Windows.Input.DelegateCommand<object> CancelCommand { get; private set; }

        public string Caption
        {
            get => caption; 
            set => SetField(ref this.caption, value, nameof(Caption));
        }

        private string caption;

        public ActiproSoftware.Windows.Input.DelegateCommand<object> DoneCommand { get; private set; }

        public ObservableCollection<IUiDrive> Drives
        {
            get => drives;
            set => this.drives = value;
        }

        private ObservableCollection<IUiDrive> drives;

        private IDriveService driveService;

        public DataSourceType[] Filter { get; set; }

        /// <summary>
        /// Only SetDrives sets this, and nothing in this class clears it, so once a list has been
        /// supplied, later shows keep that list rather than querying the drive service.
        /// </summary>
        private bool dataLoaded = false;

        public IUiDrive Selected 
        { 
            get => selected;
            set 
            {
                SetField(ref this.selected, value);
                // Tells bound buttons to re-query DoneAction, which depends on whether a drive is
                // selected.
                this.CancelCommand?.RaiseCanExecuteChanged();
                this.DoneCommand?.RaiseCanExecuteChanged();
            }
        }

        private IUiDrive selected;

        public void SetDrives(List<IUiDrive> drives) 
        { 
            this.dataLoaded = true;
            // A null list becomes an empty collection, so Drives is never left null and Selected
            // ends up null.
            if (drives == null)
            {
                this.Drives = new ObservableCollection<IUiDrive>();
            }
            else
            {
                this.Drives = new ObservableCollection<IUiDrive>(drives);
            }
            this.Selected = this.Drives?.FirstOrDefault();
        }


        public override Window Show(Window owner)
        {
            this.Initialize();
            return base.Show(owner);
        }


        public override bool ShowDialog(Window owner)
        {
            this.Initialize();
            return base.ShowDialog(owner);
        }


        public override void ShowOnce(Window owner)
        {

            // Initialize is skipped while the window is already visible, so a repeated ShowOnce
            // keeps the user's current selection and list.
            if (!this.IsShownOnceVisible)
            {
                this.Initialize();
            }

            base.ShowOnce(owner);
        }

        private void Initialize()
        {
            this.Caption = this.localizationProvider.GetTranslation("HINT / FOLDER_SELECT");

            // The caption is refreshed on every show, but the drive list is left untouched when
            // SetDrives supplied it.
            if (dataLoaded)
            {
                return;
            }

            if (this.Filter != null)
            {
                // A null or empty Filter lists all connected drives. Otherwise only drives whose
                // SourceType appears in Filter are kept; for example, a one-type filter over three
                // drives of which two have that type yields two entries.
                if (this.Filter.Length == 0)
                {
                    this.Drives = new ObservableCollection<IUiDrive>(this.driveService.GetAllConnectedDrives());
                }
                else
                {
                    this.Drives = new ObservableCollection<IUiDrive>(this.driveService.GetAllConnectedDrives()?.Where(x => this.Filter.Contains(x.DriveProperties.SourceType)));

                }
            }
            else
            {

                this.Drives = new ObservableCollection<IUiDrive>(this.driveService.GetAllConnectedDrives());
            }

            this.Selected = this.Drives?.FirstOrDefault();
        }

        protected override SelectDriveWindow CreateWindow()
        {
            return new SelectDriveWindow(this.eventAggregator);
        }

        private bool CancelAction(object arg)
        {
            return true;
        }

        private bool DoneAction(object arg)
        {
            return this.Selected != null;
        }

        private void CancelCommandHandler(object obj)
        {
            // Clearing Selected lets the caller detect a cancel by reading a null selection, and
            // the window closes with a false result.
            this.Selected = null;
            this.Filter = null;
            this.CloseWindow(obj as SelectDriveWindow, false);
        }

        private void DoneCommandHandler(object obj)
        {
            // Selected is kept for the caller to read, and only Filter is cleared, so a later show
            // without a new filter lists every drive.
            this.Filter = null;
            this.CloseWindow(obj as SelectDriveWindow, true);
        }

        protected override void Dispose(bool disposing)
        {
            this.Selected = null;
            this.Filter = null;
            this.driveService = null;

            base.Dispose(disposing);
        }

    }
}
