using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Services;
using Core.UserControls;
using Core.UserControls.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Newtonsoft.Json;
using log4net;

namespace Core.Modules.ParameterBrowser.Views
{
    public partial class ParameterBrowserView_V2 
    {
        /// <summary>
        /// Shows the drive picker and, on a confirmed non-null pick, re-targets every listed
        /// parameter to that drive and raises the drive-changed event once with the whole list.
        /// </summary>
        public void DriveChange()
        {
            Core.UserControls.Dialogs.ChangeDriveDialog changeDriveDialog = new ChangeDriveDialog(BFOvSnuMsm, this.JtuvrC22yH);
            changeDriveDialog.Topmost = true;
            changeDriveDialog.Width = XIovAMahr8;
            // Dialog height steps with the number of connected drives: up to 4 uses the base
            // height, 5 to 8 uses 400, more than 8 uses 600.
            int itemCount = BFOvSnuMsm.GetAllConnectedDrives().Count;
            if (itemCount <= 4)
            {
                changeDriveDialog.Height = kjSvVp0752;
            }
            else if (itemCount > 4 && itemCount <= 8)
            {
                changeDriveDialog.Height = 400;
            }
            else if (itemCount > 8)
            {
                changeDriveDialog.Height = 600;
            }

            // ShowDialog returns a nullable bool, so a closed or cancelled dialog (false or null)
            // leaves the current drive untouched.
            if(changeDriveDialog.ShowDialog()== true)
            {
                if (changeDriveDialog.selectedDrive == null)
                    return;

                var selectedDrive1 = (IUiDrive)changeDriveDialog.selectedDrive;
                // The address string is the display identity joined to the device type with "~";
                // target address and system name are then read back from it.
                var address = new OpcServer.Wrapper.OpcAddresses.OpcAddress(selectedDrive1.DisplayIdentity + "~" + Constants.DEVICE_TYPE);
                // The chosen identity is stored before the event is raised, so it is kept even
                // when no handler is attached.
                JtuvrC22yH = selectedDrive1.DisplayIdentity;

                // The handler is copied to a local so an unsubscribe between the null check and
                // the call cannot cause a null invocation.
                var driveChanged = this.wJyfMyjWSZ;
                if (driveChanged != null)
                {
                    var parameters = new List<ParameterDTO>();
                    var offlineParameters = new List<ParameterViewModel>();
                    foreach (var parameter in GetParameterItems(this.headerGrid.Items))
                    {
                        // Grid items are renamed to the new drive in place, and their view models
                        // are handed over as the offline set.
                        parameter.DriveName = selectedDrive1.DriveName;
                        offlineParameters.Add((ParameterViewModel)parameter.ViewModel);
                        var newParameter = new ParameterDTO();
                        newParameter.Name = parameter.Definition.Name;
                        newParameter.Nickname = parameter.Definition.Nickname;
                        // The identity is group followed by index with no separator, e.g. group 2
                        // and index 15 give "215".
                        newParameter.UpdateIdentity("" + parameter.Group.ToString() + "" + parameter.Index.ToString() + "");
                        // Values start empty so nothing read from the previous drive is carried
                        // over to the new one.
                        newParameter.DataValue = "";
                        newParameter.Group = parameter.Group;
                        newParameter.Index = parameter.Index;
                        // Only parameters whose source is online are marked online and polled; a
                        // missing source or data source counts as not online.
                        if (parameter.Definition.Source?.DataSource?.SourceType == DataSourceType.Drive)
                        {
                            newParameter.IsOnline = true;
                            newParameter.IsPolled = true;
                        }

                        parameters.Add(newParameter);
                    }
                    var eventArgs = new ChangeDriveEventArgs();
                    eventArgs.TargetAddress = address.TargetAddress;
                    eventArgs.DriveName = address.System;
                    eventArgs.Parameters = parameters;
                    eventArgs.OfflineParameters = offlineParameters;
                    driveChanged(this, eventArgs);
                }
            }
        }

        public void Initialize()
        {
            InitializeColumns();
            InitializeBindings();
            dnNfJZD4f9 = false;
            InitializeColumnWidths();
            InitializeSorting();
            this.headerGrid.SizeChanged += this.Group_SizeChanged;
            this.headerGrid.ContextMenuOpening += HeaderGrid_ContextMenu;
            loc.LanguageChanging += Loc_LanguageChanging;
            this.headerGrid.LoadingRow += HeaderGrid_LoadingRow;
        }

        /// <summary>
        /// Raises the FilteringEvent with a new argument that has the filter text as originator (a.k.a. RaiseFilteringEvent)
        /// </summary>
        public void RaiseFilterTextEvent()
        {
            var raiseFilteringEvent = new ParameterFilterEventArgs()
            {
                OriginatedFilteringCommand = ParameterFilterEventArgs.FilteringCommandOriginator.FilterText
            };
            RaiseFilteringEvent(raiseFilteringEvent);
        }

        /// <summary>
        /// Does nothing when there is no data source; otherwise each language and filter step is
        /// logged on failure so one failing step does not stop the rest.
        /// </summary>
        public void RefreshView(bool nullCursor = true)
        {
            if(this.DataSource==null)
            {
                return;
            }

            // Clearing ItemsSource first makes the grid rebuild its rows even when the same
            // collection is assigned again.
            this.headerGrid.ItemsSource = null;
            this.headerGrid.ItemsSource = ((IParameterBrowserDataSource)this.DataSource).Parameters;
            try
            {
                this.headerGrid.RefreshLanguage();
            }
            catch (Exception ex)
            {
                ixHv2NvJLh.LogError("It is not possible to refresh the language for the columns: " + SymbolsFactory.ExceptionToMessageString(ex));
            }
            try
            {
                this.headerGrid.InitializeCollectionLangauge();
            }
            catch (Exception ex)
            {
                ixHv2NvJLh.LogError("It is not possible to initialize the language for the columns: " + SymbolsFactory.ExceptionToMessageString(ex));
            }
            try
            {

                ((CollectionView)this.headerGrid.Items).Filter = this.HowvRMrZjg;
            }
            catch (Exception ex)
            {
                ixHv2NvJLh.LogError("It is not possible to refresh the parameter filter: " + SymbolsFactory.ExceptionToMessageString(ex));
            }
            if (nullCursor)
                this.Cursor = null;
            List<BrowserParameterItem> q = GetFilteredData();
            UpdateParameterRowsAlignment(q);
        }

        public void SaveColumnDetails()
        {
            ParametersDataGrid parametersDataGrid = this.headerGrid;

            // The last column is skipped, so only the first Count - 1 column widths are stored as
            // fractions.
            for (var i = 0; i < parametersDataGrid.Columns.Count - 1; i++)
            {
                var column = parametersDataGrid.Columns[i];
                this.SaveColumnFractionWidth((string)((ExtDataGridColumn)column)._ColumnTempName, column.ActualWidth);
            }

            // A custom window keeps the current widths as its saved values; any other window gets
            // the saved custom widths put back.
            if (IsCustomParameterWindow)
            {
                SaveCustomColumnWidth();
            }
            else
            {
                RestoreCustomColumnWidth();
            }

            SetRestoreButtonVisibility(Visibility.Visible);
            // The width list is stored in the user settings as JSON and saved right away.
            Properties.Settings.Default.CustomColumnWidth = JsonConvert.SerializeObject(bkUvjnM178);
            Properties.Settings.Default.Save();
        }

        public void SaveCustomColumnWidth()
        {
            // An empty list is skipped; when not empty, at least nine entries are required, or
            // indexing throws.
            if (bkUvjnM178.Count > 0)
            {
                vbcvs74bLg = bkUvjnM178[0].Width;
                Wylv7xNexZ = bkUvjnM178[1].Width;
                tD3vCA5sYe = bkUvjnM178[2].Width;
                XVLvGyX4k5 = bkUvjnM178[3].Width;
                e4IvffCTrD = bkUvjnM178[4].Width;
                opkvxNv2vF = bkUvjnM178[5].Width;
                dMnvL9eN5i = bkUvjnM178[6].Width;
                sUivBP9MGP = bkUvjnM178[7].Width;
                yJbvvG8qRB = bkUvjnM178[8].Width;
            }
        }

        public void RestoreCustomColumnWidth()
        {
            // The same nine-entry rule applies here as in SaveCustomColumnWidth.
            if (bkUvjnM178.Count > 0)
            {
                bkUvjnM178[0].Width = vbcvs74bLg;
                bkUvjnM178[1].Width = Wylv7xNexZ;
                bkUvjnM178[2].Width = tD3vCA5sYe;
                bkUvjnM178[3].Width = XVLvGyX4k5;
                bkUvjnM178[4].Width = e4IvffCTrD;
                bkUvjnM178[5].Width = opkvxNv2vF;
                bkUvjnM178[6].Width = dMnvL9eN5i;
                bkUvjnM178[7].Width = sUivBP9MGP;
                bkUvjnM178[8].Width = yJbvvG8qRB;
            }
        }

        public static void ResetCustomColumnWidth()
        {
            // An empty string in the setting stands for no saved custom widths.
            Properties.Settings.Default.CustomColumnWidth = "";
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Targets the single connected drive automatically; with zero or several drives, or no
        /// handler, nothing is sent.
        /// </summary>
        public void SelectTheOnlyDrive()
        {
            List<IUiDrive> drives = BFOvSnuMsm.GetAllConnectedDrives();
            if (drives.Count != 1)
                return;

            var address = new OpcServer.Wrapper.OpcAddresses.OpcAddress(drives[0].DisplayIdentity + "~" + Constants.DEVICE_TYPE);
            var driveChanged = this.wJyfMyjWSZ;
            if (driveChanged == null)
                return;

            var parameters = new List<ParameterDTO>();

            // Unlike DriveChange, this path sets no online or polling flags and sends no offline
            // view models.
            foreach (var parameter in GetParameterItems(this.headerGrid.Items))
            {
                var newParameter = new ParameterDTO();
                newParameter.Name = parameter.Definition.Name;
                newParameter.Nickname = parameter.Definition.Nickname;
                newParameter.UpdateIdentity("" + parameter.Group.ToString() + "" + parameter.Index.ToString() + "");
                newParameter.DataValue = "";
                newParameter.Group = parameter.Group;
                newParameter.Index = parameter.Index;
                parameters.Add(newParameter);
            }

            var eventArgs = new ChangeDriveEventArgs();
            eventArgs.TargetAddress = address.TargetAddress;
            eventArgs.DriveName = address.System;
            eventArgs.Parameters = parameters;
            driveChanged(this, eventArgs);
        }

        public void StopPollingParameters()
        {
            PollingService.Instance.StopPolling(yprfKltOpR);
        }
    }
}
