/*
 * Handles the parameter grid's filter, compare-with-default and reset actions, plus small helpers
 * for cells, columns and sort buttons. Filter state is gathered from the search box and two check
 * boxes and passed on through filterStatusChangedHandler. Compare and default actions are raised
 * as events that carry the chosen parameter DTOs. The reset menu entries call SetToDefault
 * directly on parameters taken from the grid selection. isCustomWindowModified is set when a
 * compare is raised and cleared when it is unchecked, and the column helpers find entries in
 * sortableColumns by name.
 */
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using log4net;
using Unity;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Core.UserControls;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using Core.Lib;
using Core.Lib.Events;

namespace Core.Modules.ParameterBrowser.Views
{
    public partial class ParameterBrowserView_V2 : ViewControl, IParameterBrowserView
    {
        // Raised by the compare and default menu entries; the view models of this version do not
        // subscribe.
        public event EventHandler<ParameterEventArgs> CompareWithDefault;
        public event EventHandler<EventArgs> CompareWithDefaultUnchecked;
        public event EventHandler<ParameterEventArgs> DefaultAll;

        /// <summary>
        /// Fills the passed filter args from the current control state and hands them to the
        /// registered handler; with no handler registered, the args are left untouched and the
        /// expand button keeps its state.
        /// </summary>
        private void FilterChanged(ParameterFilterEventArgs filterEventArgs)
        {
            if (filterStatusChangedHandler == null)
            {
                return;
            }

            // A null box text, the localized entry or an empty text all leave SearchWord empty.
            string searchText = string.Empty;
            if (ParameterSearchComboBox.Text != null)
            {
                // The box's text (typed or picked from the history) is forwarded as the search
                // text unless it equals this one localized entry.
                if (!ParameterSearchComboBox.Text.Equals(loc.GetTranslation(this, "137617")))
                {
                    if (ParameterSearchComboBox.Text.Length > 0)
                    {
                        searchText = ParameterSearchComboBox.Text;
                    }
                }
            }
            filterEventArgs.IsFiltering = FilterCheckbox.IsChecked.Value;
            filterEventArgs.IsFilteringAtDefault = FilterNotAtDefault.IsChecked.Value;
            filterEventArgs.SearchWord = searchText;

            filterStatusChangedHandler.Invoke(this, filterEventArgs);

            // The expand button is enabled only while neither filter is active; for example,
            // FilterCheckbox checked and FilterNotAtDefault unchecked disables it, and both
            // unchecked enables it.
            ExpandButton.IsEnabled = !(FilterCheckbox.IsChecked.Value || FilterNotAtDefault.IsChecked.Value);
        }

        /// <summary>
        /// A null list raises nothing and leaves the flag as it was; an empty list still raises the
        /// event and sets the flag.
        /// </summary>
        private void CallCompareModifiedParameters(List<ParameterBaseDTO> parameterObjects)
        {
            if (parameterObjects != null)
            {
                OnCompareWithDefault(parameterObjects);
                // The flag is set whether or not anyone subscribes, because the handler check
                // happens inside OnCompareWithDefault.
                isCustomWindowModified = true;
            }
        }

        private void OnCompareWithDefault(List<ParameterBaseDTO> parameterObjects)
        {
            if (CompareWithDefault != null)
            {
                CompareWithDefault.Invoke(this, new ParameterEventArgs { Parameters = parameterObjects });
            }
        }

        private void CompareWithDefault_Unchecked(object sender, RoutedEventArgs e)
        {
            OnCompareWithDefaultUnchecked();
        }

        private void OnCompareWithDefaultUnchecked()
        {
            if (CompareWithDefaultUnchecked != null)
            {
                CompareWithDefaultUnchecked.Invoke(this, new EventArgs());
                // Unlike the compare path, the flag is cleared only when a handler is subscribed.
                isCustomWindowModified = false;
            }
        }

        /// <summary>
        /// Sends a filter update that keeps only the FilterCheckbox state, with an empty search
        /// word and IsFilteringAtDefault not set; the search box text itself is not changed here.
        /// </summary>
        private void ResetFilter()
        {
            if (filterStatusChangedHandler != null)
            {
                filterStatusChangedHandler.Invoke(this, new ParameterFilterEventArgs { IsFiltering = FilterCheckbox.IsChecked.Value, SearchWord = string.Empty });
            }
        }

        private void ResetMenu_Click(object sender, RoutedEventArgs e)
        {
            IList selectedItems = headerGrid.SelectedItems;

            if (selectedItems == null)
            {
                return;
            }

            // A single selected group row resets every parameter in that group, with a wait cursor
            // shown during the loop; any other selection falls through to the per-item loop.
            if (selectedItems.Count == 1)
            {
                var param = selectedItems[0] as BrowserParameterItem;

                if (param != null && param.IsGroup)
                {
                    Cursor = Cursors.Wait;

                    foreach (var parameter in param.Group.ParameterList)
                    {
                        parameter.Parameter.SetToDefault();
                    }

                    Cursor = Cursors.Arrow;
                    return;
                }
            }

            // Group rows and entries that are not BrowserParameterItem are skipped, so a
            // multi-selection that contains a group resets only its plain parameter rows.
            foreach (var selectedItem in selectedItems)
            {
                var item = selectedItem as BrowserParameterItem;

                if (item != null && !item.IsGroup)
                {
                    item.ParameterViewModel.Parameter.SetToDefault();
                }
            }
        }

        private void ResetAllMenu_Click(object sender, RoutedEventArgs e)
        {
            // A No answer, a null selection, or a selection count other than exactly one leaves
            // every parameter untouched.
            if (MessageBox.Show(loc.GetTranslation(this, "139689"), string.Empty,
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                IList selectedItems = headerGrid.SelectedItems;

                if (selectedItems != null)
                {
                    if (selectedItems.Count == 1)
                    {
                        // The single item only has to be a BrowserParameterItem, so a group row
                        // also triggers the full reset.
                        var param = selectedItems[0] as BrowserParameterItem;

                        if (param != null)
                        {
                            // The reset is reached through any selected item, but it is not
                            // limited to that item: every listed parameter goes to its default.
                            foreach (var item in GetBrowserParameterItems())
                            {
                                item.ParameterViewModel.Parameter.SetToDefault();
                            }
                        }
                    }
                }
            }
        }

        private void HeaderGrid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ContextMenu contextMenu = null;
            // A sender that is not a DataGridCell, or a cell without its own context menu, marks
            // the event handled so no menu opens.
            DataGridCell gridCell = sender as DataGridCell;
            if (gridCell != null)
            {
                contextMenu = gridCell.ContextMenu;
            }

            if (contextMenu != null)
            {
                // Binding the menu to the cell's row data lets its entries act on that row before
                // UpdateContextMenuItems adjusts them.
                contextMenu.DataContext = gridCell.DataContext;
            }
            else
            {
                e.Handled = true;
                return;
            }

            UpdateContextMenuItems(contextMenu);
        }

        private void DefaultAllMenu_Click(object sender, RoutedEventArgs e)
        {
            // DefaultAll is raised only when a subscriber exists and GetSelectedParameters returns
            // at least one parameter.
            if (DefaultAll == null || headerGrid.SelectedItems == null)
            {
                return;
            }

            List<ParameterBaseDTO> parameterObjects = GetSelectedParameters();
            if (parameterObjects.Count > 0)
            {
                DefaultAll.Invoke(this, new ParameterEventArgs { Parameters = parameterObjects });
            }
        }

        private void SetResetColumnVisibility(Visibility visibility)
        {
            // Applies the same visibility to every entry in sortableColumns.
            sortableColumns.ForEach(item => item.Visibility = visibility);
        }

        private void UpdateResetMenuItem(bool isEnabled)
        {
            // Treats the first entry of the grid's context menu as the reset item; if that entry
            // is not a MenuItem, nothing changes, otherwise its header is re-localized on each
            // call.
            var menuItem = headerGrid.ContextMenu.Items[0] as MenuItem;
            if (menuItem != null)
            {
                menuItem.Header = loc.GetTranslation(this, "ResetMenuHeader");
                menuItem.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Focuses the cell in the row of cellInfo and in the current column, using display index 2
        /// when there is no current column.
        /// </summary>
        private void SetActiveCell(object cellInfo)
        {
            try
            {
                var rowindex = headerGrid.Items.IndexOf(cellInfo);
                var columnsindex = 2;
                if (headerGrid.CurrentCell.Column != null)
                {
                    columnsindex = headerGrid.CurrentCell.Column.DisplayIndex;
                }
                // An item that is not in the grid gives IndexOf -1, so nothing is focused.
                if (rowindex < 0) return;
                if (columnsindex < 0) return;
                if (columnsindex > headerGrid.Columns.Count) return;

                DataGridCell cell = (DataGridCell)headerGrid.GetCell(rowindex, columnsindex);
                if (cell == null) return;
                // Focus is set at once and queued twice more on the dispatcher, so the cell gets
                // focus again, including keyboard focus, after the work already queued there has
                // run.
                cell.Focus();
                cell.Dispatcher.BeginInvoke(new Action(() => cell.Focus()));
                cell.Dispatcher.BeginInvoke(new Action(() => Keyboard.Focus(cell)));
            }
            catch (Exception)
            {

            }
        }

        private void SetSortButtonsVisibility(bool isVisible)
        {
            // Shown sets the sort column's maximum width to 40; hidden sets it to 0 and hides the
            // button panel.
            if (isVisible)
            {
                colSort.MaxWidth = 40d;
                spSortButtons.Visibility = Visibility.Visible;
            }
            else
            {
                colSort.MaxWidth = 0d;
                spSortButtons.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Returns the DataContext of the element that first raised the event, cast to T; null
        /// args, a source that is not a FrameworkElement, or a context of another type all give
        /// null.
        /// </summary>
        private T GetDataContext<T>(RoutedEventArgs e) where T : class
        {
            try
            {
                var element = e?.OriginalSource as FrameworkElement;
                if (element == null)
                {
                    return default(T);
                }
                return element.DataContext as T;
            }
            catch
            {
                return default(T);
            }
        }

        private void SetColumnWidth(string columnName, double width)
        {
            // The first column with a matching name is used; an unknown name changes nothing.
            GridColumnDetails column = sortableColumns.FirstOrDefault(item => item.ColumnName == columnName);
            if (column == null)
            {
                return;
            }

            // A custom parameter window writes CustomWidth instead of Width, so the two window
            // kinds keep separate widths for the same column.
            if (IsCustomParameterWindow)
            {
                column.CustomWidth = width;
            }
            else
            {
                column.Width = width;
            }
        }

        private void SetColumnVisibility(string columnName, Visibility visibility)
        {
            // Uses the same lookup by name as SetColumnWidth; an unknown name is ignored.
            GridColumnDetails column = sortableColumns.FirstOrDefault(item => item.ColumnName == columnName);
            if (column != null)
            {
                column.Visibility = visibility;
            }
        }
    }
}
