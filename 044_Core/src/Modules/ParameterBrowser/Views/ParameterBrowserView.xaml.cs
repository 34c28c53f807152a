using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.UserControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Core.Modules.ParameterBrowser.Views
{
    /// <summary>
    /// This class provides the appropriate UI and functionality to view and update parameters.
    /// </summary>
    /// <extends cref="ViewControl"/>
    /// <implements cref="IParameterBrowserView"/>
    public partial class ParameterBrowserView_V2 : ViewControl, IParameterBrowserView, IViewWithClosing, IView, INotifyPropertyChanged
    {
        #region Event handler

        /// <summary>
        /// Handles the context menu event of the parameter list.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void DataGridContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // When the first check holds, the context menu state is forced to false. Otherwise it
            // depends on the second check.
            if (!IsProjectLocked())
            {
                UpdateResetMenuItem(CanEditSelection());
            }
            else
            {
                UpdateResetMenuItem(false);
            }
        }

        /// <summary>
        /// Handles parameter list mouse double click event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void DataGridDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                // Only a double click on a text cell acts. A click on the scrollbar, header or
                // padding does nothing and stays unhandled.
                if (e.OriginalSource is TextBlock)
                {
                    e.Handled = true;
                    DataGrid_MouseDoubleClick(sender, e);
                }
            }
            catch
            {
                _logger.Error(ModuleName + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(90644));
            }
        }

        /// <summary>
        /// Handles the drag of the scrollbar in datagrid to keep mousedown on datagrid until mouseup.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void DataGridPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The press position is taken relative to the window (null), so it can be compared
                // with later mouse positions taken the same way.
                savedPoint = e.GetPosition(null);
                Header_PreviewMouseLeftButtonDown(sender, e);
            }
            catch
            {
                _logger.Error(ModuleName + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(90692));
            }
        }

        /// <summary>
        /// Handles the selection changing of the parameter list.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid == null)
            {
                return;
            }

            if (GetViewModel() == null)
            {
                return;
            }

            List<BrowserParameterItem> selectedItems = new List<BrowserParameterItem>();
            // An empty or missing selection is reported as three nulls, not empty lists. Receivers
            // must handle null for all three arguments.
            if (dataGrid.SelectedItems == null || dataGrid.SelectedItems.Count <= 0)
            {
                GetViewModel().HandleSelectedParameters(null, null, null);
                return;
            }

            // The full current selection is rebuilt from the grid on each change. Items that are
            // not BrowserParameterItem, or are null-marked, are dropped from all three lists.
            foreach (object selected in dataGrid.SelectedItems)
            {
                BrowserParameterItem selectedItem = selected as BrowserParameterItem;
                if (selectedItem != null && !selectedItem.IsNull())
                {
                    selectedItems.Add(selectedItem);
                }
            }

            List<BrowserParameterItem> removedItems = new List<BrowserParameterItem>();
            if (e.RemovedItems != null && e.RemovedItems.Count > 0)
            {
                foreach (object removed in e.RemovedItems)
                {
                    BrowserParameterItem removedItem = removed as BrowserParameterItem;
                    if (removedItem != null && !removedItem.IsNull())
                    {
                        removedItems.Add(removedItem);
                    }
                }
            }

            List<BrowserParameterItem> addedItems = new List<BrowserParameterItem>();
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                foreach (object added in e.AddedItems)
                {
                    BrowserParameterItem addedItem = added as BrowserParameterItem;
                    if (addedItem != null && !addedItem.IsNull())
                    {
                        addedItems.Add(addedItem);
                    }
                }
            }

            GetViewModel().HandleSelectedParameters(addedItems, removedItems, selectedItems);
            // This is marked handled only after the data source has been notified. The early
            // returns leave the event unhandled.
            e.Handled = true;
        }

        #endregion

        #region Private method

        /// <summary>
        /// Passes the parameters of the view to the subscribers of the parameter selected event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void SelectParametersClick(object sender, RoutedEventArgs e)
        {
            List<ParameterBaseDTO> parameters = GetGridParameters();
            // The flag is set only when there is at least one subscriber. Without listeners the
            // parameters are gathered and then dropped.
            if (deleteParametersHandler != null)
            {
                deleteParametersHandler.Invoke(this, new ParameterEventArgs { Parameters = parameters });
                isCustomWindowModified = true;
            }
        }

        /// <summary>
        /// Handles the event when the user clicks the update button.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void UpdateButtonClick(object sender, RoutedEventArgs e)
        {
            ReconnectDataSource?.Invoke();
        }

        /// <summary>
        /// Handles the event when the user clicks the update button of a drive or parameter data source.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void UpdateDataSourceButtonClick(object sender, RoutedEventArgs e)
        {
            // A direct cast: this throws if the DataContext is not an IParameterBrowserDataSource.
            // Only Drive and Parameter sources start an update. Any other type makes the click do
            // nothing.
            IParameterBrowserDataSource parameterBrowserDataSource = (IParameterBrowserDataSource)DataContext;
            if (parameterBrowserDataSource.DriveParameterSource.DriveProperties.SourceType == DataSourceType.Drive
                || parameterBrowserDataSource.DriveParameterSource.DriveProperties.SourceType == DataSourceType.File)
            {
                ReconnectDataSource?.Invoke();
            }
        }

        /// <summary>
        /// Check all selected checkbox.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void SelectAllCheckBoxClick(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null && checkBox.IsChecked.HasValue)
            {
                if (checkBox.IsChecked.Value)
                {
                    // Content and tooltip are bound one-way to the localization source, so the
                    // label follows later language changes instead of keeping a fixed string. The
                    // checked and unchecked states bind different keys.
                    var bindingItem = new Binding() { Path = new PropertyPath(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(90770)), Source = loc, Mode = BindingMode.OneWay };
                    BindingOperations.SetBinding(checkBox, ContentControl.ContentProperty, bindingItem);
                    var bindingItem1 = new Binding() { Path = new PropertyPath(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(90804)), Source = loc, Mode = BindingMode.OneWay };
                    BindingOperations.SetBinding(checkBox, FrameworkElement.ToolTipProperty, bindingItem1);
                }
                else
                {
                    var bindingItem = new Binding() { Path = new PropertyPath(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(90852)), Source = loc, Mode = BindingMode.OneWay };
                    BindingOperations.SetBinding(checkBox, ContentControl.ContentProperty, bindingItem);
                    var bindingItem1 = new Binding() { Path = new PropertyPath(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(90884)), Source = loc, Mode = BindingMode.OneWay };
                    BindingOperations.SetBinding(checkBox, FrameworkElement.ToolTipProperty, bindingItem1);
                }

                if (GetViewModel() != null)
                {
                    // The checkbox state goes to the data source first and then to the updating
                    // listeners, so both hold the same flag before the items are changed.
                    GetViewModel().IsEnableUpdatingOn = checkBox.IsChecked;
                }

                if (continuesItemUpdatingHandler != null)
                {
                    continuesItemUpdatingHandler.Invoke(this, new ItemsUpdatingEventArgs { IsUpdating = checkBox.IsChecked.Value });
                }

                // Updating is set only on the items yielded from the grid's items, never on every
                // source item. Null-marked items are skipped.
                foreach (BrowserParameterItem browserParameterItem in GetAllSelectedParameter(headerGrid.Items))
                {
                    if (!browserParameterItem.IsNull())
                    {
                        browserParameterItem.IsUpdating = checkBox.IsChecked.Value;
                    }
                }
            }

            // After the selection changes, only the rows in the visible part of the grid are
            // passed on before the view refreshes.
            List<BrowserParameterItem> visibleItems = GetVisibleItems();
            VisibilityUpdate(visibleItems);
            RefreshView(true);
        }

        /// <summary>
        /// Handles the event when the header grid expended or condensed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void ExpandButtonClick(object sender, RoutedEventArgs e)
        {
            var toggleButton = sender as ToggleButton;
            if (toggleButton == null)
            {
                return;
            }

            if (expandingCollapsingParametersHandler != null)
            {
                // The wait cursor is set here but not reset in this method. It stays until a
                // listener resets it. Without listeners the cursor is left unchanged.
                SetValue(CursorProperty, Cursors.Wait);
                Core.Events.ParameterFilterEventArgs parameterFilterEventArgs = new Core.Events.ParameterFilterEventArgs();
                // The view model expands every group when an expand/collapse event says IsFiltering.
                // IsChecked is read with .Value. A three-state toggle in its indeterminate state
                // would throw here.
                parameterFilterEventArgs.CommandOriginator = Core.Events.ParameterFilterEventArgs.FilteringCommandOriginator.ExpandCollapse;
                parameterFilterEventArgs.IsFiltering = toggleButton.IsChecked.Value;
                expandingCollapsingParametersHandler.Invoke(this, parameterFilterEventArgs);
            }
        }

        /// <summary>
        /// Handles the event when the user clicks the filter checkbox.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void FilterCheckboxClick(object sender, RoutedEventArgs e)
        {
            Core.Events.ParameterFilterEventArgs parameterFilterEventArgs = new Core.Events.ParameterFilterEventArgs();
            parameterFilterEventArgs.CommandOriginator = Core.Events.ParameterFilterEventArgs.FilteringCommandOriginator.FilterText;
            UpdateSearchSelection(parameterFilterEventArgs);
            // Unchecking the filter also collapses the expand toggle, so the expanded state never
            // outlives the filter.
            if (FilterCheckbox.IsChecked == true)
            {
                AddSearchTextToHistory();
            }
            else
            {
                ExpandButton.IsChecked = false;
            }
        }

        private void UpdateSearchSelection(Core.Events.ParameterFilterEventArgs e)
        {
            // The search box showed its search mode here; those mode entries stand nowhere in this
            // version, so the box keeps its text.
            FilterChanged(e);
        }
        #endregion

        #region Support method

        /// <summary>
        /// Values are locked while the drive does not take writes.
        /// </summary>
        private bool IsProjectLocked() => !IsTransferToDriveEnabled;

        /// <summary>
        /// True when rows are selected and each of them can be edited.
        /// </summary>
        private bool CanEditSelection()
        {
            List<BrowserParameterItem> selected = GetSelectedBrowserParameters();
            return selected.Count > 0 && selected.TrueForAll(CanEditParameter);
        }

        /// <summary>
        /// Gets the items in the visible part of the list.
        /// </summary>
        /// <returns>List of visible BrowserParameterItem</returns>
        private List<BrowserParameterItem> GetVisibleItems()
        {
            List<BrowserParameterItem> retList = new List<BrowserParameterItem>();
            if (_gridScrollviewer != null)
            {
                // The vertical scrollbar is found by its template part name. The lookup assumes
                // the template defines it, because vs is used without a null check.
                ScrollBar vs = _gridScrollviewer.Template.FindName("PART_VerticalScrollBar", _gridScrollviewer) as ScrollBar;
                double scrollBarPosition = vs.Value;
                double actualListHeigth = _gridScrollviewer.ExtentHeight;
                double viewporstSize = vs.ViewportSize;
                List<BrowserParameterItem> tmpList = GetAllSelectedParameter(headerGrid.Items);
                int totalRecords = tmpList.Count;
                // Average row height in extent units, e.g. an extent of 500 over 100 items gives 5
                // per row. With zero items this divides by zero and yields Infinity or NaN, and
                // the range check below then leaves the list empty.
                double rateOfOutPutRecord = actualListHeigth / totalRecords;
                // Index of the first visible row, e.g. a scroll offset of 40 at 5 per row gives
                // row 8. It is truncated to int when used as an index.
                double startRecord = scrollBarPosition / rateOfOutPutRecord;
                double totalRecordForEachPortpsizeBar = viewporstSize / rateOfOutPutRecord;
                // Two extra rows cover the partly shown rows at the top and bottom of the
                // viewport, so items cut off at either edge still count as visible.
                totalRecordForEachPortpsizeBar += 2;

                // A negative offset, or a start at or past the end, leaves the result empty rather
                // than letting GetRange throw.
                if (startRecord >= 0
                    && startRecord < totalRecords)
                {
                    // If the window would run past the end, the count is shortened to the rows
                    // that remain, so GetRange never reads beyond the list.
                    if ((startRecord + totalRecordForEachPortpsizeBar) < totalRecords)
                    {
                        retList = tmpList.GetRange((int)startRecord, (int)totalRecordForEachPortpsizeBar);
                    }
                    else
                    {
                        retList = tmpList.GetRange((int)startRecord, totalRecords - (int)startRecord);
                    }
                }
            }

            return retList;
        }

        /// <summary>
        /// Gets the parameters in the data grid.
        /// </summary>
        /// <returns>List of parameter</returns>
        private List<ParameterBaseDTO> GetGridParameters()
        {
            List<ParameterBaseDTO> modifiedParams = new List<ParameterBaseDTO>();
            var items = headerGrid.Items;
            if (items != null)
            {
                foreach (var item in items)
                {
                    BrowserParameterItem browserParameterItem = item as BrowserParameterItem;
                    if (browserParameterItem != null)
                    {
                        ParameterViewModel parameter = browserParameterItem.ParameterViewModel;
                        string name = string.Empty;
                        // The drive address is the DTO's target name. Parameters without an
                        // address, or group rows, are left out of the result.
                        if (parameter != null && parameter.ParentParameterSource != null && parameter.ParentParameterSource.DriveProperties != null)
                        {
                            name = parameter.ParentParameterSource.DriveProperties.Address;
                        }

                        if (parameter != null
                            && !string.IsNullOrEmpty(name)
                            && !browserParameterItem.IsGroup)
                        {
                            var dto = new ParameterDTO(name, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9108), parameter.Name, parameter.Group, parameter.Index, parameter.ValueAsObject, parameter.Value) { Channel = browserParameterItem.Channel, Node = browserParameterItem.DriveNode };
                            ParameterDTO _data = dto;
                            // This repeats the null checks that already had to pass for name to be
                            // non-empty, so the two Bluetooth flags are set on every DTO added.
                            if (parameter.ParentParameterSource != null && parameter.ParentParameterSource.DriveProperties != null)
                            {
                                _data.IsBluetoothDrive = true;
                                _data.IsBluetoothParam = true;
                            }

                            modifiedParams.Add(_data);
                        }
                    }
                }
            }

            return modifiedParams;
        }

        #endregion
    }
}
