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
using System.Linq;
using System.Windows.Media;
using Core.Lib.Events;
using Core.Modules.ParameterBrowser.ViewModel;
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
            var changeDriveDialog = new ChangeDriveDialog { SelectableDrives = driveService.GetAllConnectedDrives() };
            // Dialog height steps with the number of connected drives: up to 4 keeps the dialog's
            // own height, 5 to 8 uses 400, more than 8 uses 600.
            int itemCount = changeDriveDialog.SelectableDrives.Count;
            if (itemCount > 4 && itemCount <= 8)
            {
                changeDriveDialog.Height = 400;
            }
            else if (itemCount > 8)
            {
                changeDriveDialog.Height = 600;
            }

            // A closed or cancelled dialog leaves the current drive untouched.
            if (changeDriveDialog.ShowDialog() && changeDriveDialog.SelectedDrive != null)
            {
                RaiseChangeDriveTarget(changeDriveDialog.SelectedDrive, true);
            }
        }

        /// <summary>
        /// Re-targets every listed parameter to the drive and raises the drive-changed event once
        /// with the whole list; with the offline set the parameters' view models go along.
        /// </summary>
        private void RaiseChangeDriveTarget(IUiDrive drive, bool withOfflineParameters)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            var driveChanged = this.changeDriveTargetHandler;
            if (driveChanged == null)
            {
                return;
            }

            var parameters = new List<ParameterDTO>();
            var offlineParameters = new List<ParameterViewModel>();
            foreach (var parameter in headerGrid.Items.OfType<BrowserParameterItem>().Where(item => !item.IsGroup))
            {
                offlineParameters.Add(parameter.ParameterViewModel);
                // Values start empty so nothing read from the previous drive is carried over to
                // the new one.
                parameters.Add(new ParameterDTO
                {
                    Name = parameter.ParameterViewModel.Name,
                    Group = parameter.ParameterViewModel.Group,
                    Index = parameter.ParameterViewModel.Index,
                    Channel = drive.Channel,
                    Node = drive.DriveNode
                });
            }

            var eventArgs = new ChangeDriveEventArgs
            {
                Channel = drive.Channel,
                Node = drive.DriveNode,
                Parameters = parameters,
                OfflineParameters = withOfflineParameters ? offlineParameters : null
            };
            driveChanged(this, eventArgs);
        }

        public void Initialize()
        {
            InitializeColumns();
            loc.LanguageChanging += Loc_LanguageChanging;
            this.headerGrid.LoadingRow += HeaderGrid_LoadingRow;
        }

        /// <summary>
        /// The columns of the grid: index, name, value, the user set values, the offline value when
        /// it is shown, unit, min, max and default, then a column that takes the space left.
        /// </summary>
        private void InitializeColumns()
        {
            // Clearing first lets this method run again without adding the columns twice.
            headerGrid.Columns.Clear();
            ParameterColumns.Clear();
            headerGrid.Columns.Add(parameterColumnCreator.CreateExtColumn("IndexText", BaseParameterBrowserViewModel.ColumnIndexId, 45, 25, Visibility.Visible, null, "column_index", HorizontalAlignment.Left));
            headerGrid.Columns.Add(parameterColumnCreator.CreateExtColumn("ParameterViewModel.Name", BaseParameterBrowserViewModel.ColumnNameId, 160, 25, Visibility.Visible, null, "column_name", HorizontalAlignment.Left));
            var valueColumn = parameterColumnCreator.CreateValueColumn("ParameterViewModel.Value", BaseParameterBrowserViewModel.ColumnValueId, 120, 25, Visibility.Visible, null, "column_value");
            headerGrid.Columns.Add(valueColumn);
            ParameterColumns.Add(valueColumn);

            // No user-set columns are added when either the view model or its UserSetViewModel is
            // null.
            var userSetColumns = GetViewModel()?.UserSetViewModel?.GetUserSetColumns(120, null);
            if (userSetColumns != null)
            {
                foreach (var userSetColumn in userSetColumns)
                {
                    headerGrid.Columns.Add(userSetColumn);
                    ParameterColumns.Add(userSetColumn);
                }
            }

            // The offline column exists only when IsOfflineValueColumnVisible is true at build
            // time. Changing that flag later needs a rebuild of the columns.
            if (IsOfflineValueColumnVisible)
            {
                headerGrid.Columns.Add(parameterColumnCreator.CreateOfflineValueColumn("OfflineParameterViewModel.Value", BaseParameterBrowserViewModel.ColumnOfflineValueId, 105, 25, Visibility.Visible, null, "offline"));
            }

            headerGrid.Columns.Add(parameterColumnCreator.CreateExtColumn("ParameterViewModel.Unit", BaseParameterBrowserViewModel.ColumnUnitId, 50, 25, Visibility.Visible, null, "column_unit", HorizontalAlignment.Center));
            headerGrid.Columns.Add(parameterColumnCreator.CreateExtColumn("ParameterViewModel.Min", BaseParameterBrowserViewModel.ColumnMinId, 60, 25, Visibility.Visible, null, "column_min", HorizontalAlignment.Right));
            headerGrid.Columns.Add(parameterColumnCreator.CreateExtColumn("ParameterViewModel.Max", BaseParameterBrowserViewModel.ColumnMaxId, 60, 25, Visibility.Visible, null, "column_max", HorizontalAlignment.Right));
            headerGrid.Columns.Add(parameterColumnCreator.CreateExtColumn("ParameterViewModel.Default", BaseParameterBrowserViewModel.ColumnDefaultId, 105, 25, Visibility.Visible, null, "default_to_uppercase", HorizontalAlignment.Right));
            headerGrid.Columns.Add(parameterColumnCreator.CreateEmptyColumn("FillColumn", 1, Visibility.Visible, null));
        }

        /// <summary>
        /// The column headers are translated when the columns are made, so a new language makes
        /// them again.
        /// </summary>
        private void Loc_LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            InitializeColumns();
        }

        /// <summary>
        /// The grid's first visual child is expected to be a Border wrapping the ScrollViewer. Before
        /// the template is applied there is no child, and the method tries again on the next row.
        /// </summary>
        private void HeaderGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (_gridScrollviewer == null && VisualTreeHelper.GetChildrenCount(headerGrid) > 0 && VisualTreeHelper.GetChild(headerGrid, 0) is Border border)
            {
                _gridScrollviewer = border.Child as ScrollViewer;
            }
        }

        /// <summary>
        /// Raises the FilteringEvent with a new argument that has the filter text as originator (a.k.a. RaiseFilteringEvent)
        /// </summary>
        public void RaiseFilterTextEvent()
        {
            var raiseFilteringEvent = new ParameterFilterEventArgs()
            {
                CommandOriginator = ParameterFilterEventArgs.FilteringCommandOriginator.FilterText,
                IsFiltering = FilterCheckbox.IsChecked == true,
                IsFilteringAtDefault = FilterNotAtDefault.IsChecked == true,
                SearchWord = ParameterSearchComboBox.Text
            };
            filterStatusChangedHandler?.Invoke(this, raiseFilteringEvent);
        }

        /// <summary>
        /// Does nothing when there is no data source; otherwise each language and filter step is
        /// logged on failure so one failing step does not stop the rest.
        /// </summary>
        public void RefreshView(bool nullCursor = true)
        {
            if(this.DataContext==null)
            {
                return;
            }

            // Clearing ItemsSource first makes the grid rebuild its rows even when the same
            // collection is assigned again.
            this.headerGrid.ItemsSource = null;
            this.headerGrid.ItemsSource = ((IParameterBrowserDataSource)this.DataContext).Parameters;
            try
            {
                // Only the rows the filters and the opened groups leave visible are shown.
                ((CollectionView)this.headerGrid.Items).Filter = item => (item as BrowserParameterItem)?.IsVisible == true;
            }
            catch (Exception ex)
            {
                _logger.Error("It is not possible to refresh the parameter filter: " + ex);
            }
            if (nullCursor)
                this.Cursor = null;
        }

        public void SaveColumnDetails()
        {
            ParametersDataGrid parametersDataGrid = this.headerGrid;

            // The last column is skipped, so only the first Count - 1 column widths are stored.
            for (var i = 0; i < parametersDataGrid.Columns.Count - 1; i++)
            {
                var column = (ExtDataGridColumn)parametersDataGrid.Columns[i];
                var details = sortableColumns.FirstOrDefault(item => item.ColumnName == column.ColumnName);
                if (details == null)
                {
                    details = new GridColumnDetails { ColumnName = column.ColumnName, Visibility = column.Visibility };
                    sortableColumns.Add(details);
                }

                details.Width = column.ActualWidth;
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

            RestoreButtonVisibility = Visibility.Visible;
            // The width list is stored in the user settings as JSON and saved right away.
            Properties.Settings.Default.CustomColumnWidth = JsonConvert.SerializeObject(sortableColumns);
            Properties.Settings.Default.Save();
        }

        public void SaveCustomColumnWidth()
        {
            foreach (var column in sortableColumns)
            {
                column.CustomWidth = column.Width;
            }
        }

        public void RestoreCustomColumnWidth()
        {
            foreach (var column in sortableColumns)
            {
                column.Width = column.CustomWidth;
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
            List<IUiDrive> drives = driveService.GetAllConnectedDrives();
            if (drives.Count != 1)
                return;

            // Unlike DriveChange, no offline view models are sent.
            RaiseChangeDriveTarget(drives[0], false);
        }

        public void StopPollingParameters()
        {
            foreach (var item in headerGrid.Items.OfType<BrowserParameterItem>())
            {
                item.IsUpdating = false;
            }
        }
    }
}
