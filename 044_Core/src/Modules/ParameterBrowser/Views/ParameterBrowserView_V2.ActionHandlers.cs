/*
 * Handles the user's actions in the parameter browser grid (`headerGrid`) and builds that grid's
 * columns. Button and menu handlers gather checked or selected parameters through the class's
 * other helpers, then raise this view's events or call handler delegates such as
 * `copyParameterHandler`. Column visibility and widths are read from and written back to a
 * per-column store through `GetColumnVisibility`, `GetColumnWidth` and `SetColumnVisibility`.
 * `CreateColumnsForBrowser` clears and refills `headerGrid.Columns` and adds value columns to
 * `ParameterColumns`. `InitializeClipboardCommands` needs `headerGrid` to exist, because it
 * attaches Ctrl+C and Ctrl+V bindings to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.Grid;
using Core.Modules.ParameterBrowser.UserSets;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.UserControls;
using Core.UserControls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using Button = System.Windows.Controls.Button;
using DataGridColumn = System.Windows.Controls.DataGridColumn;
using DataGridRow = System.Windows.Controls.DataGridRow;
using DataGridTextColumn = System.Windows.Controls.DataGridTextColumn;
using MenuItem = System.Windows.Controls.MenuItem;
using Style = System.Windows.Style;
using UserControl = System.Windows.Controls.UserControl;

namespace Core.Modules.ParameterBrowser.Views
{
    public partial class ParameterBrowserView_V2 : ViewControl, IParameterBrowserView
    {
        // Raised by the export and user-set menu entries; the view models of this version do not
        // subscribe.
        public event EventHandler<ParameterEventArgs> ExcelExport;
        /// <summary>
        /// Raised from `RequestSaveAsDrivePending` with the selected rows, and only when at least
        /// one row is selected.
        /// </summary>
        public event EventHandler<ParameterEventArgs> SaveAsDrivePending;

        /// <summary>
        /// Created in `InitializeClipboardCommands` and referenced by the key bindings added there.
        /// </summary>
        private DelegateCommand<object> _copyCommand;
        private DelegateCommand<object> _pasteCommand;

        #region Action Handlers

        private void btnExcelExport_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button)
            {
                return;
            }

            // With no subscriber the handler returns before the wait cursor is shown, so the
            // cursor does not change at all.
            if (ExcelExport == null)
            {
                return;
            }

            Cursor = Cursors.Wait;
            // Export uses the checked parameters, while copy and save-as-pending use the selected
            // rows.
            var parameters = GetCheckedParameters();
            ExcelExport.Invoke(this, new ParameterEventArgs() { Parameters = parameters });
            // The arrow cursor comes back only after every subscriber has returned, because
            // `Invoke` runs them synchronously.
            Cursor = Cursors.Arrow;
        }

        private void Control_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Applies the menu entry's check state to the grid column whose header matches it.
        /// </summary>
        private void mnuSelectColumns_Loaded(object a, RoutedEventArgs b)
        {
            var menuItem = (MenuItem)a;
            if (headerGrid != null)
            {
                foreach (var column in headerGrid.Columns)
                {
                    var columnAsTextColumn = (DataGridTextColumn)column;
                    var columnType = columnAsTextColumn.GetType();
                    // The check compares exact runtime types, so a column of any type other than
                    // these four is skipped.
                    if (columnType != typeof(ExtDataGridColumn)
                        && columnType != typeof(ValueColumn)
                        && columnType != typeof(OfflineValueColumn)
                        && columnType != typeof(UserSetValueColumn))
                    {
                        continue;
                    }

                    var extCol = (ExtDataGridColumn)columnAsTextColumn;
                    // Headers are compared as objects, so a column matches only when its Header is
                    // the same reference, or a type with overloaded equality, as the menu entry's
                    // header.
                    if (extCol.Header != menuItem.Header)
                    {
                        continue;
                    }

                    if (menuItem.IsChecked)
                    {
                        columnAsTextColumn.Visibility = Visibility.Visible;
                        // Showing a column puts back its stored width. Hiding it leaves the
                        // width unchanged.
                        columnAsTextColumn.Width = GetColumnWidth(extCol.ColumnName);
                    }
                    else
                    {
                        columnAsTextColumn.Visibility = Visibility.Collapsed;
                    }

                    // This runs after the visibility change above, so the store receives the new
                    // state, keyed by the header cast to a string.
                    SetColumnVisibility((string)extCol.Header, extCol.Visibility);
                }
            }
        }

        /// <summary>
        /// Does nothing until the grid has an items source. Otherwise it offers the selected rows
        /// for saving, then sets the visibility of all user-set columns together.
        /// </summary>
        private void mnuUserSets_Click(object a, RoutedEventArgs b)
        {
            if (!(a is MenuItem))
            {
                return;
            }

            if (headerGrid.ItemsSource == null)
            {
                return;
            }

            RequestSaveAsDrivePending();
            SetUserSetColumnsVisibility(_DetermineUserSetsExistAtAnyDrivePosition());
        }

        private void SelectCheckboxesOnParameters(List<BrowserParameterItem> parameters)
        {
            // `ToList` takes a snapshot of the view model's parameters. The grid's own items are
            // used only when there is no view model or its `Parameters` is null. A non-null but
            // empty list means nothing is touched.
            IEnumerable<BrowserParameterItem> viewModelParameters = GetViewModel()?.Parameters?.ToList();
            foreach (var headerParameter in viewModelParameters ?? headerGrid.Items.OfType<BrowserParameterItem>())
            {
                // Each row gets its checked state from the `parameters` list and the
                // `IsCheckedParameter` rule.
                SetCheckedState(parameters, headerParameter, IsCheckedParameter);
            }
        }

        private bool _DetermineUserSetsExistAtAnyDrivePosition()
        {
            if (string.IsNullOrEmpty(typeof(List<ParameterBaseDTO>).FullName))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void OnCopyParametersToUserSetsDrive_ClickDirectly(object a, RoutedEventArgs b)
        {
            // The transfer runs only after the user confirms this dialog. If it is dismissed, the
            // method returns and no handler is invoked.
            var dialog = new TorvimexMessageBox { DialogTitle = Title, MessageText = TransferToDriveTooltip };
            if (!dialog.CreateCustomWindow(null, true, true))
            {
                return;
            }

            // The null-conditional call skips the transfer silently when no handler is assigned.
            copyOfflineValuesToDriveHandler?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Moves focus to the grid when a header is pressed, before the click reaches other
        /// handlers.
        /// </summary>
        private void Header_PreviewMouseLeftButtonDown(object a, MouseButtonEventArgs b)
        {
            try
            {
                headerGrid.Focus();
            }
            catch (Exception e)
            {
                // Failures from `Focus` are logged and not rethrown, so the mouse press carries
                // on.
                _logger.Error(BrowserStrings.ExceptionContext(nameof(Header_PreviewMouseLeftButtonDown), e.ToString()));
            }
        }

        #endregion

        #region Private Methods

        private void RequestSaveAsDrivePending()
        {
            // If nothing is selected, no event is raised.
            var parameters = GetSelectedParameters();
            if (parameters.Count > 0)
            {
                SaveAsDrivePending?.Invoke(this, new ParameterEventArgs() { Parameters = parameters });
            }
        }

        /// <summary>
        /// Ctrl+C hands the selected parameters to the view model, which puts them on the
        /// clipboard; Ctrl+V pastes them from there.
        /// </summary>
        private void ExecuteCopy(object parameter)
        {
            // The selection is passed on even when it is empty. Whether anything is copied then
            // depends on the handler.
            copyParameterHandler?.Invoke(this, new ParameterEventArgs { Parameters = GetSelectedParameters() });
        }

        private void ExecutePaste(object parameter)
        {
            // The command parameter is ignored. The paste source is wholly inside
            // `PasteParametersFromClipboard`.
            PasteParametersFromClipboard();
        }

        /// <summary>
        /// Shows or hides the user set columns.
        /// </summary>
        private void SetUserSetColumnsVisibility(bool isVisible)
        {
            // Only `UserSetValueColumn` instances are affected. Every other column keeps its
            // visibility.
            foreach (var column in headerGrid.Columns.OfType<UserSetValueColumn>())
            {
                column.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void InitializeClipboardCommands()
        {
            var copyCommand = new DelegateCommand<object>(ExecuteCopy);
            // Both commands are marked active right after creation, before their bindings are
            // added.
            copyCommand.IsActive = true;
            _copyCommand = copyCommand;

            var ctrlCInputBinding = new InputBinding(_copyCommand, new KeyGesture(Key.C, ModifierKeys.Control));
            // Ctrl+C is bound on the grid only, so it fires only while focus is inside
            // `headerGrid`.
            headerGrid.InputBindings.Add(ctrlCInputBinding);

            var pasteCommand = new DelegateCommand<object>(ExecutePaste);
            pasteCommand.IsActive = true;
            _pasteCommand = pasteCommand;

            var ctrlVInputBinding = new InputBinding(_pasteCommand, new KeyGesture(Key.V, ModifierKeys.Control));
            headerGrid.InputBindings.Add(ctrlVInputBinding);
            // The Ctrl+V binding is also added to the view itself, so pasting works from anywhere
            // in the view, not only in the grid.
            InputBindings.Add(ctrlVInputBinding);
        }

        private void CreateColumnsForBrowser()
        {
            // Clearing first makes the rebuild replace the grid's columns rather than append to
            // them.
            headerGrid.Columns.Clear();

            // The styles are looked up by key in this view's resources and reused across several
            // columns below.
            var columnHeaderStyle = (Style)Resources["ColumnHeaderStyle"];
            var indexStyle = (Style)Resources["CellTextRightAlignStyle"];
            var nameStyle = (Style)Resources["ColumnHeaderLeftAlignStyle"];
            var cellStyle = (Style)Resources["CellStyleRightAlign"];
            var userSetCellStyle = (Style)Resources["UserSetCellStyle"];
            var unitStyle = (Style)Resources["ColumnHeaderCenterAlignStyle"];
            var style = (Style)Resources["ColumnHeaderRightAlignStyle"];
            var defaultStyle = (Style)Resources["DefaultCellStyle"];
            var fillStyle = (Style)Resources["FillColumnStyle"];

            // Column - Expander
            headerGrid.Columns.Add(parameterColumnCreator.CreateExtColumn("IsExpanded", BaseParameterBrowserViewModel.ColumnExpanderId, GetColumnWidth(BaseParameterBrowserViewModel.ColumnExpanderId), 25, GetColumnVisibility(BaseParameterBrowserViewModel.ColumnExpanderId), columnHeaderStyle, "column_expander", HorizontalAlignment.Left));

            // Column - Index
            headerGrid.Columns.Add(parameterColumnCreator.CreateExtColumn("IndexText", BaseParameterBrowserViewModel.ColumnIndexId, GetColumnWidth(BaseParameterBrowserViewModel.ColumnIndexId), 45, GetColumnVisibility(BaseParameterBrowserViewModel.ColumnIndexId), indexStyle, "column_index", HorizontalAlignment.Left));

            // Column - Name
            headerGrid.Columns.Add(parameterColumnCreator.CreateExtColumn("ParameterViewModel.Name", BaseParameterBrowserViewModel.ColumnNameId, GetColumnWidth(BaseParameterBrowserViewModel.ColumnNameId), 160, GetColumnVisibility(BaseParameterBrowserViewModel.ColumnNameId), nameStyle, "column_name", HorizontalAlignment.Left));

            // Column - Current DriveParameter Value
            var column = parameterColumnCreator.CreateValueColumn("ParameterViewModel.Value", BaseParameterBrowserViewModel.ColumnValueId, GetColumnWidth(BaseParameterBrowserViewModel.ColumnValueId), 120, GetColumnVisibility(BaseParameterBrowserViewModel.ColumnValueId), cellStyle, "column_value");
            headerGrid.Columns.Add(column);
            // The current value column and the user-set columns are also tracked in ParameterColumns,
            // while the offline column is not.
            ParameterColumns.Add(column);

            // UserSet Columns - DriveParameter Values
            IEnumerable<ValueColumn> paramUserSetColumns = null;
            // User-set columns are added only when both the view model and its `UserSetViewModel`
            // exist. Otherwise the current value column is followed directly by the offline or
            // unit column.
            var viewModel = GetViewModel();
            if (viewModel != null)
            {
                var userSetViewModelRetriever = viewModel.UserSetViewModel;
                if (userSetViewModelRetriever != null)
                {
                    paramUserSetColumns = userSetViewModelRetriever.GetUserSetColumns(120, userSetCellStyle);
                }
            }

            if (paramUserSetColumns != null)
            {
                // The same user-set columns go into the grid and into `ParameterColumns`.
                LINQExtensions.AddRange(headerGrid.Columns, paramUserSetColumns);
                ParameterColumns.AddRange(paramUserSetColumns);
            }

            // Column - Offline value
            if (IsOfflineValueColumnVisible)
            {
                headerGrid.Columns.Add(parameterColumnCreator.CreateOfflineValueColumn("OfflineParameterViewModel.Value", BaseParameterBrowserViewModel.ColumnOfflineValueId, GetColumnWidth(BaseParameterBrowserViewModel.ColumnOfflineValueId), 105, GetColumnVisibility(BaseParameterBrowserViewModel.ColumnOfflineValueId), cellStyle, "offline"));
            }

            // Column - Unit
            headerGrid.Columns.Add(parameterColumnCreator.CreateExtColumn("ParameterViewModel.Unit", BaseParameterBrowserViewModel.ColumnUnitId, GetColumnWidth(BaseParameterBrowserViewModel.ColumnUnitId), 50, GetColumnVisibility(BaseParameterBrowserViewModel.ColumnUnitId), unitStyle, "column_unit", HorizontalAlignment.Center));

            // Column - min
            headerGrid.Columns.Add(parameterColumnCreator.CreateExtColumn("ParameterViewModel.Min", BaseParameterBrowserViewModel.ColumnMinId, GetColumnWidth(BaseParameterBrowserViewModel.ColumnMinId), 60, GetColumnVisibility(BaseParameterBrowserViewModel.ColumnMinId), style, "column_min", HorizontalAlignment.Right));

            // Column - max
            headerGrid.Columns.Add(parameterColumnCreator.CreateExtColumn("ParameterViewModel.Max", BaseParameterBrowserViewModel.ColumnMaxId, GetColumnWidth(BaseParameterBrowserViewModel.ColumnMaxId), 60, GetColumnVisibility(BaseParameterBrowserViewModel.ColumnMaxId), style, "column_max", HorizontalAlignment.Right));

            // Column - Default
            headerGrid.Columns.Add(parameterColumnCreator.CreateExtColumn("ParameterViewModel.Default", BaseParameterBrowserViewModel.ColumnDefaultId, GetColumnWidth(BaseParameterBrowserViewModel.ColumnDefaultId), 105, GetColumnVisibility(BaseParameterBrowserViewModel.ColumnDefaultId), defaultStyle, "default_to_uppercase", HorizontalAlignment.Right));

            // Column - Fill
            headerGrid.Columns.Add(parameterColumnCreator.CreateEmptyColumn("FillColumn", 1, Visibility.Visible, fillStyle));
        }

        #endregion
    }
}
