/*
 * Helpers and event handlers for the parameter grid in this view. They turn the grid's selected
 * rows, or all of the data context's parameters, into lists for export or deletion and into a
 * printable two-page FixedDocument. They also handle keyboard input and the context menu on the
 * grid. State comes from `headerGrid.SelectedItems`, the `sortableColumns` settings and the
 * `DataContext`, which is cast to `IParameterBrowserDataSource`. `GridKeyDown` drives most of the
 * flow: Delete builds the export list through `GetSelectedParameters` and hands it to
 * `deleteParametersHandler`, and the plus keys reset a parameter through `ResetSettingsColumn`.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using ActiproSoftware.Windows.Controls.Grids;

using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;


namespace Core.Modules.ParameterBrowser.Views
{
    /// <summary>
    /// Interaction logic for ParameterBrowserView.xaml
    /// </summary>
    public partial class ParameterBrowserView_V2 : Core.UserControls.ViewControl, IParameterBrowserView
    {
        #region Conver parameter settings to list to export
        /// <summary>
        /// Width for a named column, 50 when the column has no entry in sortableColumns; custom
        /// parameter windows use the column's default width instead of the determined one.
        /// </summary>
        private double GetColumnWidth(string columnName)
        {
            double defaultWidth = 50;

            // The match is exact, case-sensitive string equality. If `sortableColumns` holds
            // several entries with the same name, only the first one counts.
            var existingColumn = sortableColumns.FirstOrDefault(i => i.ColumnName == columnName);

            if (existingColumn == null)
                return defaultWidth;

            // The custom width is chosen before the normal width. A custom parameter window
            // therefore never reads `Width`, even when `CustomWidth` is unset.
            if (this.IsCustomParameterWindow)
                return existingColumn.CustomWidth;

            return existingColumn.Width;
        }

        /// <summary>
        /// A column with no entry in sortableColumns stays visible; only a known column can be hidden.
        /// </summary>
        private Visibility GetColumnVisibility(string columnName)
        {
            Visibility visible = Visibility.Visible;
            // This uses the same first-match lookup as `GetColumnWidth`, so both methods agree on
            // which entry describes a column.
            var existingColumn = sortableColumns.FirstOrDefault(i => i.ColumnName == columnName);
            if (existingColumn == null)
                return visible;

            return existingColumn.Visibility;
        }

        /// <summary>
        /// Takes a grid's item collection, not its selection, despite the name. Entries that are
        /// not `BrowserParameterItem` are skipped, and a null collection gives an empty list rather
        /// than null.
        /// </summary>
        private List<BrowserParameterItem> GetAllSelectedParameter(ItemCollection items)
        {
            var selectedItems = items;
            var browserItems = new List<BrowserParameterItem>();
            if (selectedItems != null)
            {
                foreach (var item in selectedItems)
                {
                    if (item is BrowserParameterItem browserItem)
                    {
                        browserItems.Add(browserItem);
                    }
                }
            }
            return browserItems;
        }

        /// <summary>
        /// Follows the menu item's `DataContext` to its `ParameterViewModel`. It returns null in
        /// three cases: no sender, a context that is not a `BrowserParameterItem`, or a view model
        /// that is not the concrete `ParameterViewModel` type.
        /// </summary>
        private ParameterViewModel GetParameterViewModel(MenuItem sender)
        {
            if (sender == null)
                return null;

            //Get Datacontext (BrowserParameterItem) and get ParameterViewModel from there 
            var bParameter = sender.DataContext as BrowserParameterItem;
            if (bParameter == null)
                return null;
            var p = bParameter.ParameterViewModel as ParameterViewModel;
            if (p == null)
                return null;

            return p;
        }

        /// <summary>
        /// Builds `ParameterDTO` objects from the grid's current selection for export or deletion.
        /// Only rows that are visible, are not group headers and carry a concrete
        /// `ParameterViewModel` produce a DTO. For example, a selection of a group header plus two
        /// visible parameters yields two DTOs.
        /// </summary>
        private List<ParameterBaseDTO> GetSelectedParameters()
        {
            var parameterToExport = new List<ParameterBaseDTO>();
            var items = this.headerGrid.SelectedItems;
            if (items != null)
            {
                foreach (var item in items)
                {

                    if (item is BrowserParameterItem browserItem)
                    {
                        var p = browserItem.ParameterViewModel as ParameterViewModel;
                        var address = string.Empty;
                        var driveName = string.Empty;
                        var isBluethoothParameter = false;
                        // Address, name and Bluetooth flag stay at their defaults unless the whole
                        // chain from view model to drive properties is present.
                        if (p != null && p.ParentParameterSource != null && p.ParentParameterSource.DriveProperties != null)
                        {
                            address = p.ParentParameterSource.DriveProperties.Address;
                            driveName = p.ParentParameterSource.DriveProperties.Name;
                            if(p.ParentParameterSource.DriveProperties.SourceType == DataSourceType.Bluetooth)
                                isBluethoothParameter = true;
                        }
                        // An empty address from the drive, or no drive at all, falls back to the
                        // root path. Every DTO therefore gets a non-empty address.
                        if (string.IsNullOrEmpty(address))
                            address = "C:\\";
                        if (p != null && browserItem.IsVisible && !browserItem.IsGroup)
                        {
                            // The source label is the fixed text "User def". Both the object value
                            // and the value as shown are passed, so the DTO carries both forms.
                            var parameterToSave = new ParameterDTO(address, "User def", p.Name, p.Group, p.Index, p.ValueAsObject, p.Value);
                            if(isBluethoothParameter)
                            {
                                // A parameter from a Bluetooth drive marks both the drive flag and
                                // the parameter flag on the DTO.
                                parameterToSave.IsBluetoothDrive = true;
                                parameterToSave.IsBluetoothParam = true;
                            }
                            parameterToExport.Add(parameterToSave);
                        }
                    }
                }
            }
            return parameterToExport;
        }

        /// <summary>
        /// Same filtering of the selection as `GetAllSelectedParameter`, but it reads
        /// `headerGrid.SelectedItems` directly. Visibility and group rows are not checked, so group
        /// headers are included.
        /// </summary>
        private List<BrowserParameterItem> GetSelectedBrowserParameters()
        {
            var items = this.headerGrid.SelectedItems;
            List<BrowserParameterItem> parameters = new List<BrowserParameterItem>();
            if (items != null)
            {
                foreach (var item in items)
                {
                    if (item is BrowserParameterItem browserItem)
                    {
                        parameters.Add(browserItem);
                    }
                }
            }
            return parameters;
        }

        private FixedDocument CreateFixedPageWithListing()
        {
            // The data context must implement both `IParameterBrowserDataSource` and
            // `IDriveParameterSource`. Otherwise no document is built and the caller gets null.
            if (!(this.DataContext is IParameterBrowserDataSource pSource))
                return null;

            if (!(pSource is IDriveParameterSource drive))
                return null;

            FixedDocument document = new FixedDocument();
            PageContent pageContentDrive = new PageContent();
            FixedPage firstPageD = new FixedPage();
            // Each page's canvas takes the paginator's page size, so content is placed relative to
            // a full page.
            Canvas driveInfoPage = new Canvas() { Width = document.DocumentPaginator.PageSize.Width, Height = document.DocumentPaginator.PageSize.Height };
            TextBlock tbdrive = new TextBlock()
            {
                FontSize = 70,
                Text = $"{drive.DriveProperties.Name}\n\n" +
                $"{drive.DriveProperties.SystemSoftwareVersion}\n" +
                $"{drive.DriveProperties.DriveModel}"
            };
            driveInfoPage.Children.Add(tbdrive);
            firstPageD.Children.Add(driveInfoPage);
            pageContentDrive.Child = firstPageD;
            document.Pages.Add(pageContentDrive);

            PageContent pageContentParam = new PageContent();
            FixedPage firstPage = new FixedPage();
            Canvas paramPage = new Canvas() { Width = document.DocumentPaginator.PageSize.Width, Height = document.DocumentPaginator.PageSize.Height };
            IParameterBrowserDataSource dataSource = this.DataContext as IParameterBrowserDataSource;
            // The second page lists every parameter in the data source, not just the selected
            // rows.
            ObservableCollection<BrowserParameterItem> paramCollection = dataSource.Parameters;

            TextBlock tbTitle = new TextBlock()
            {
                Text = drive.DriveProperties.Name,
                FontSize = 36,
                Width = document.DocumentPaginator.PageSize.Width,
                Height = 50
            };
            paramPage.Children.Add(tbTitle);

            ListView lb = new ListView()
            {
                Width = 70,
                FontSize = 150,
                Height = document.DocumentPaginator.PageSize.Height

            };
            ListViewItem lbi = null;

            // Each parameter adds one `ListViewItem` holding its name. Items appear in the same
            // order as the `Parameters` collection.
            foreach (var p in paramCollection)
            {
                TextBlock txt = new TextBlock();
                txt.Text = p.ParameterViewModel.Name;
                lbi = new ListViewItem();
                lbi.Content = txt;
                lb.Items.Add(lbi);
            }
            paramPage.Children.Add(lb);
            firstPage.Children.Add(paramPage);
            pageContentParam.Child = firstPage;
            document.Pages.Add(pageContentParam);
            return document;
        }

        private List<BrowserParameterItem> SelectedItems()
        {
            // Lists parameters whose value is marked selected (shown in a custom display format, as
            // SetSelected marks it); a row without a view model throws here.
            return ((IParameterBrowserDataSource)this.DataContext).Parameters.Where(p => p.ParameterViewModel.UseCustomDisplayFormat).ToList();
        }
        #endregion

        /// <summary>
        /// Set to true by the minus keys in `GridKeyDown`; nothing in this part of the class sets
        /// it back.
        /// </summary>
        private bool IsKeyDown { get; set; }

        /// <summary>
        /// A null parameter, such as a key event raised away from a row, always counts as not
        /// selected.
        /// </summary>
        private bool IsWholeRowSelected(BrowserParameterItem parameter)
        {
            return parameter != null && headerGrid.SelectedItems.Contains(parameter);
        }

        /// <summary>
        /// Puts the parameter of the cell's row back to its default.
        /// </summary>
        private void ResetSettingsColumn(DataGridCell cell)
        {
            (cell?.DataContext as BrowserParameterItem)?.ParameterViewModel?.Parameter.SetToDefault();
        }
        #region Events
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var mi = sender as MenuItem;
                if (mi == null)
                    return;
                // Nothing happens unless the clicked item's context leads to a
                // `ParameterViewModel`. The same appendix PDF then opens whatever the header text
                // is.
                var p = GetParameterViewModel(mi);
                if (p == null)
                    return;
                string group = mi.Header.ToString().Replace("_", string.Empty);
                pdfManual.OpenAppDirPdfFile(@"Manuals\" + "Appendix B.pdf");
            }
            catch (Exception ex)
            {
                // Any failure, including one from opening the PDF, is logged with its message and
                // stack trace and not rethrown.
                _logger.Error(ex.Message + "\n" + ex.StackTrace);
            }
        }

        private void GridKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // At most one of `grid` and `cell` is non-null, depending on whether the key was
                // raised on the grid itself or on a cell.
                DataGrid grid = e.OriginalSource as DataGrid;
                DataGridCell cell = e.OriginalSource as DataGridCell;
                // The parameter is read from the event's data context and may be null.
                var parameter = this.GetDataContext<BrowserParameterItem>(e);

                // Keys that end with a selected whole row select the row's parameter.
                switch (e.Key)
                {
                    case Key.Left:
                        {
                            // Left moves the grid's selection to this row whenever a parameter is
                            // found, whether or not the row was already selected.
                            if (parameter != null)
                            {
                                headerGrid.SelectedItem = parameter;
                            }
                            break;
                        }
                    case Key.Right:
                    case Key.Return:
                        {
                            // Return with a parameter selects its row and leaves the key
                            // unhandled. Right, or Return with no parameter, falls through to be
                            // marked handled.
                            if (e.Key == Key.Return)
                            {
                                if (parameter != null)
                                {
                                    headerGrid.SelectedItem = parameter;
                                    break;
                                }
                            }
                            // Marking the event handled stops the grid's own Right or Return
                            // handling from running. Both remaining branches then leave the
                            // method.
                            e.Handled = true;
                            if (grid != null)
                            {
                                break;
                            }
                            return;
                        }
                    // Delete first raises deleteParametersHandler with the exportable selected parameters, then
                    // toggles the row like any other key.
                    case Key.Delete:
                        {
                            if (this.deleteParametersHandler != null)
                            {
                                List<ParameterBaseDTO> parameters = GetSelectedParameters();
                                this.deleteParametersHandler(this, new ParameterEventArgs { Parameters = parameters });
                            }
                            if (IsWholeRowSelected(parameter))
                            {
                                headerGrid.SelectedItem = parameter;
                            }
                            break;
                        }
                    case Key.Add:
                    case Key.OemPlus:
                        {
                            // Works from the grid's current cell. Its row index is looked up with
                            // `Items.IndexOf` and its column with `DisplayIndex`, and that cell's
                            // parameter is reset to default. Example: current cell in row 3,
                            // display column 2 resets the parameter shown in that row.
                            var currentSettingsCell = this.headerGrid.CurrentCell;
                            var columnIndex = currentSettingsCell.Column.DisplayIndex;
                            var gridCell = (DataGridCell)this.headerGrid.GetCell(this.headerGrid.Items.IndexOf(currentSettingsCell.Item), columnIndex);
                            this.ResetSettingsColumn(gridCell);
                            break;
                        }
                    case Key.Subtract:
                    case Key.OemMinus:
                        {
                            // Records that a minus key was pressed before the row is reselected.
                            this.IsKeyDown = true;
                            if (IsWholeRowSelected(parameter))
                            {
                                headerGrid.SelectedItem = parameter;
                            }
                            break;
                        }
                    default:
                        {
                            if (IsWholeRowSelected(parameter))
                            {
                                headerGrid.SelectedItem = parameter;
                            }
                            break;
                        }
                }
            }
            catch
            {
                // The exception is swallowed, and only the module name is logged, without the
                // exception's message.
                this._logger.Error($"Error with key down event in {ModuleName}");
            }
        }
        #endregion
    }
}
