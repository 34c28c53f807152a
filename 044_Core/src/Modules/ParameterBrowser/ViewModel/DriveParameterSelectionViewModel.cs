/*
 * Holds the drive list and parameter-group state that the single- and multi-parameter selection
 * dialogs receive as their view model. At construction and on every user-authentication change
 * reported by the drive service, it reloads the connected and authenticated drives. It then
 * rebinds the previously selected drive if that drive is still listed, and otherwise binds the
 * first one. Binding a drive fetches its parameter source, from the storage communication core or,
 * for Bluetooth drives, from the device drive itself, and rebuilds GroupList from that source.
 * Dispose detaches the authentication handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.UserControls.Dialogs;
using Core.Utils;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    public class DriveParameterSelectionViewModel : PropertyNotifyingViewModel, IDisposable
    {
        private bool isDisposed;
        private IDriveService driveService;
        /// <summary>
        /// The drive whose parameter source is currently loaded; it is null after
        /// ClearParameterDataSource, and ShowParameterSelectionDialog reads it to flag Bluetooth
        /// parameters.
        /// </summary>
        private IUiDrive selectedDrive;
        private IServer storageCommunicationCore;
        private bool bitSelectionVisibility;
        private IDriveParameterSource driveParameterSource;
        private List<IUiDrive> drives;
        /// <summary>
        /// CreateGroupList replaces this collection rather than clearing it, so views learn of a
        /// new list only through the GroupList change notification.
        /// </summary>
        private ObservableCollection<BitPointerGroup> groupList;
        private ObservableCollection<ParameterBaseDTO> selectedParameters;

        /// <summary>
        /// The handler is subscribed before the first refresh so that later authentication changes
        /// reselect drives. The refresh casts the service to IAuthenticatedDriveService, so the
        /// service must implement that interface, and it may already bind the first drive's
        /// parameter source.
        /// </summary>
        public DriveParameterSelectionViewModel(IDriveService driveService, IServer storageCommunicationCore)
        {
            this.driveService = driveService;
            this.storageCommunicationCore = storageCommunicationCore;
            SelectedParameters = new ObservableCollection<ParameterBaseDTO>();
            this.driveService.UserAuthenticationStateChanged += this.OnUserAuthenticationStateChanged;
            this.UpdateAndChangeSelectableDrives();
        }

        /// <summary>
        /// These setters raise no change notification themselves; GroupList and Drives are
        /// announced by explicit FirePropertyChanged calls. BitSelectionVisibility is copied onto
        /// the multi-selection dialog when it opens.
        /// </summary>
        public bool BitSelectionVisibility
        {
            get => bitSelectionVisibility;
            set => bitSelectionVisibility = value;
        }

        public IDriveParameterSource DriveParameterSource
        {
            get => driveParameterSource;
            set => driveParameterSource = value;
        }

        public List<IUiDrive> Drives
        {
            get => drives;
            set => drives = value;
        }

        public ObservableCollection<BitPointerGroup> GroupList
        {
            get => groupList;
            set => groupList = value;
        }

        public ObservableCollection<ParameterBaseDTO> SelectedParameters
        {
            get => selectedParameters;
            set => selectedParameters = value;
        }

        /// <summary>
        /// Resets to the no-drive state; GroupList becomes an empty collection, not null, and its
        /// change is announced.
        /// </summary>
        public void ClearParameterDataSource()
        {
            selectedDrive = null;
            DriveParameterSource = null;
            CreateGroupList(null);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Returns false and clears all state when the drive is null or not authenticated. The
        /// drive is cast to IAuthenticatedDrive and IBaseDrive, so it must implement both. A
        /// non-Bluetooth source is looked up by channel and drive node; a Bluetooth source comes
        /// from the device drive instance.
        /// </summary>
        public bool SetParameterDataSource(IUiDrive drive)
        {
            if (drive == null)
            {
                ClearParameterDataSource();
                return false;
            }
            if (!((IAuthenticatedDrive)drive).IsUserAuthenticated)
            {
                ClearParameterDataSource();
                return false;
            }
            selectedDrive = drive;
            IBaseDrive baseDrive = (IBaseDrive)selectedDrive;
            if (selectedDrive.DriveProperties.SourceType != DataSourceType.Bluetooth)
            {
                DriveParameterSource = (IDriveParameterSource)storageCommunicationCore.GetParameterSource(baseDrive.Channel, baseDrive.DriveNode);
            }
            else
            {
                IDeviceDrive deviceDrive = baseDrive.GetDriveInstance() as IDeviceDrive;
                DriveParameterSource = (IDriveParameterSource)deviceDrive.GetParameterSource();
            }
            this.CreateGroupList(DriveParameterSource);
            return true;
        }

        /// <summary>
        /// The dialog edits SelectedParameters through its DataContext. On confirm, this returns a
        /// new list holding the same parameter objects, each marked as Bluetooth when the selected
        /// drive is Bluetooth. On cancel, it returns originalParameters and notifies views that
        /// SelectedParameters changed.
        /// </summary>
        public List<ParameterBaseDTO> ShowParameterSelectionDialog(Window element, List<ParameterBaseDTO> originalParameters, uint maxSelection, bool showSort = true)
        {
            DriveMultiParameterSelectionDialog dialog = new DriveMultiParameterSelectionDialog(maxSelection, showSort){
                ParentWindow = element, 
                DataContext = this
            };
            dialog.BitSelectionVisible = this.BitSelectionVisibility;
            // The existing collection is cleared and refilled instead of replaced, so the instance
            // the dialog binds to stays the same.
            SelectedParameters.Clear();
            foreach (ParameterBaseDTO parameter in originalParameters)
            {
                this.SelectedParameters.Add(parameter);
            }
            if (dialog.CreateCustomWindow(null, true, true))
            {
                List<ParameterBaseDTO> newParameters = new List<ParameterBaseDTO>();
                foreach (ParameterBaseDTO parameter in this.SelectedParameters)
                {
                    // This relies on SetParameterDataSource having set a drive, because
                    // selectedDrive is read for every entry.
                    if (this.selectedDrive.DriveProperties.SourceType == DataSourceType.Bluetooth)
                    {
                        parameter.IsBluetoothDrive = true;
                    }
                    newParameters.Add(parameter);
                }
                return newParameters;
            }
            FirePropertyChanged(nameof(this.SelectedParameters));
            return originalParameters;
        }

        /// <summary>
        /// Function to open the parameter selection dialog to select one parameter of one drive.
        /// this.setParameteeDataSource() must be called up until now to set the correct drive in the viewmodel.
        /// </summary>
        /// <param name="parentWnd">Parent window of this dialog.</param>
        /// <param name="selectedBit">(optional) Index of selected bit if bit selection is enabled. Otherwise <c>null</c>.</param>
        /// <param name="drive">Drive of the parameters. If <c>null</c> the ParameterDataSource is used.</param>
        /// <param name="allowedParameterTypes">A list of <see cref="DriveParameterType"/>s that shall be selectable. Parameters with other types will not be shown.</param>
        /// <param name="filterWriteProtected">true to filter out write protected parameters</param>
        /// <returns>The selected parameter on success or <c>null</c>.</returns>
        public ParameterBaseDTO ShowSingleParameterSelectionDialog(Window parentWnd, out int? selectedBit, IUiDrive drive = null, List<DriveParameterType> allowedParameterTypes = null, bool filterWriteProtected = false, ParameterNativeDataType? nativeType = default, string preSelParAddr = null)
        {
            // selectedBit stays null unless the dialog is confirmed with an item and reports a
            // bit. The result is null on cancel or when no item is chosen.
            ParameterBaseDTO selectedParameter = null;
            selectedBit = null;
            var dlg = new DriveParameterSelectionDialog(this, drive, allowedParameterTypes, filterWriteProtected, nativeType, preSelParAddr) { ParentWindow = parentWnd };
            if (dlg.CreateCustomWindow(null, true, true))
            {
                ParameterDTO selectedParameterDTO = dlg.SelectedItem;
                if (selectedParameterDTO != null)
                {
                    selectedParameter = selectedParameterDTO;
                    if (dlg.SelectedItemBit != null)
                        selectedBit = dlg.SelectedItemBit;
                }
            }
            return selectedParameter;
        }

        /// <summary>
        /// The isDisposed guard makes repeated calls do nothing. Unsubscribing removes the drive
        /// service's reference to this view model.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    if (this.driveService != null)
                    {
                        this.driveService.UserAuthenticationStateChanged -= this.OnUserAuthenticationStateChanged;
                    }
                    this.driveService = null;
                }
                this.isDisposed = true;
            }
        }

        private void OnUserAuthenticationStateChanged(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            this.UpdateAndChangeSelectableDrives();
        }

        /// <summary>
        /// Each group of the source is wrapped in a BitPointerGroup tied to that same source; a
        /// null source yields an empty list.
        /// </summary>
        private void CreateGroupList(IDriveParameterSource driveParameters)
        {
            GroupList = new ObservableCollection<BitPointerGroup>();
            if (driveParameters != null)
            {
                foreach (IDriveParameterGroup parameterGroup in driveParameters.GroupList)
                {
                    GroupList.Add(new BitPointerGroup(parameterGroup, driveParameters));
                }
            }
            FirePropertyChanged(nameof(GroupList));
        }

        /// <summary>
        /// Drives is a copy of the service's list. For example, with drives A and B connected and B
        /// selected, B is rebound so its source is refetched; if B disappears, A is bound. With
        /// zero drives, everything is cleared.
        /// </summary>
        private void UpdateAndChangeSelectableDrives()
        {
            List<IUiDrive> selectableDrives = ((IAuthenticatedDriveService)driveService).GetAllConnectedAndAuthenticatedDrives();
            Drives = new List<IUiDrive>(selectableDrives);
            if (selectableDrives.Count <= 0)
            {
                this.ClearParameterDataSource();
            }
            else if (this.selectedDrive != null && selectableDrives.Contains(this.selectedDrive))
            {
                this.SetParameterDataSource(this.selectedDrive);
            }
            else
            {
                // Reached when nothing was selected or the selected drive is no longer available.
                // Either way selection moves to the first drive.
                this.SetParameterDataSource(selectableDrives[0]);
            }
            FirePropertyChanged(nameof(Drives));
        }
    }
}
