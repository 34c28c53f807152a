/*
 * Handles events on the parameter browser's header grid: Return opens combo box drop-downs, edits
 * are started, cancelled or confirmed, column headers follow language changes, and columns are
 * resized with the grid. Which edit checks apply depends on whether DataContext is a
 * CustomParameterSetViewModel or a DriveParameterBrowserViewModel. When a user-set value column is
 * edited, its header is marked as changed and its index is passed to the view model's user-set
 * repository. Shared state is _gridScrollviewer, hooked once in LoadingRow, and
 * isCustomWindowModified, set when an offline value edit ends.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Modules.CustomParameterBrowser;
using Core.Modules.ParameterBrowser.Grid;
using Core.Modules.ParameterBrowser.UserSets;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.UserControls;
using Core.UserControls.Dialogs;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Core.Modules.ParameterBrowser.Views
{
    public partial class ParameterBrowserView_V2 : IParameterBrowserView
    {
        private void HeaderGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                // Runs on every current-cell change; any exception is logged, not rethrown.
                headerGrid.StartEditRow();
            }
            catch (Exception ex)
            {
                _logger.LogError("ExceptionHandling.HeaderGrid_CurrentCellChanged_logTitel" + ex.Print());
            }
        }

        private void headerGrid_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // The checks run in order: a cell must be the source, its row item must be
                // editable, then the key must be Return.
                if (!(e.OriginalSource is DataGridCell cell))
                {
                    return;
                }

                // The property pattern also rejects a null item, so rows without a
                // BrowserParameterItem are ignored.
                if (GetDataItem<BrowserParameterItem>(e) is not { ValueCanBeChanged: true })
                {
                    return;
                }

                if (e.Key != Key.Return)
                {
                    return;
                }

                // Only combo box cells react; other editors are left alone.
                if (cell.Content is ComboBox comboBox)
                {
                    comboBox.IsDropDownOpen = true;
                }
            }
            catch
            {
                _logger.LogError(ModuleName + ": ExceptionHandling.headerGrid_PreviewKeyUp_logTitel_1");
            }
        }

        private void UpdateView(object sender, LanguageChangedEventArgs e)
        {
            // The key is set first so the GetTranslation calls below use the new language.
            loc.SetLocalizationKey(e.LanguageTag);

            foreach (DataGridColumn column in headerGrid.Columns)
            {
                // The cast expects every column to be an ExtDataGridColumn; EntryName is the
                // translation key for ordinary columns.
                var entryName = (string)((ExtDataGridColumn)column).EntryName;

                if (!(column is UserSetValueColumn))
                {
                    column.Header = loc.GetTranslation(this, entryName);
                    continue;
                }

                var header = (string)loc.GetTranslation(this, "NavigationParameters.ColumnHeaders.Value");

                // The last character of the trimmed entry name is the user-set number, e.g.
                // "UserSet3" gives 3; a non-digit gives null from Atoi and falls back to 0.
                var number = entryName.Trim().Last().ToString().Atoi() ?? 0;
                header = ParameterColumnCreator.GetUserSetFormattedHeader(header, number);

                // The changed mark is read from the old header so it survives the language switch.
                var isMarkedAsChanged = column.Header.ToString().IsMarkedAsChanged();
                column.Header = isMarkedAsChanged ? header.MarkAsChanged() : header;
            }
        }

        private void HeaderGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The grid's first visual child is expected to be a Border wrapping the ScrollViewer;
            // LoadingRow fires per row, so the null check on _gridScrollviewer keeps the
            // ScrollChanged subscription to one.
            var border = VisualTreeHelper.GetChild(headerGrid, 0) as Border;

            if (border == null || _gridScrollviewer != null)
            {
                return;
            }

            _gridScrollviewer = border.Child as ScrollViewer;

            if (_gridScrollviewer == null)
            {
                return;
            }

            _gridScrollviewer.ScrollChanged += HeaderGrid_ScrollChanged;
        }

        private void HeaderGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // sender as DataGrid is null if the sender is not a DataGrid.
            AdjustColumnSize(sender as DataGrid, e.NewSize.Width);
        }

        private void RegisterLocalizationProvier(IEventAggregator eventAggregator, string localizationKey)
        {
            // If no view model found for the key implements ILocalizationProviderContainer,
            // nothing is registered.
            if (!(LocalizeProvierFindHelper.GetViewModel(this, localizationKey) is ILocalizationProviderContainer viewModel))
            {
                return;
            }

            viewModel.SetLocalizationProvider(eventAggregator);
        }

        private void HeaderGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            if (!(sender is DataGrid dataGrid))
            {
                return;
            }

            // Only edits ending in an OfflineValueColumn set the flag; nothing here clears it.
            if (!(dataGrid.CurrentColumn is OfflineValueColumn))
            {
                return;
            }

            isCustomWindowModified = true;
        }

        private void HeaderGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            try
            {
                var parameterSetViewModel = DataContext as CustomParameterSetViewModel;

                if (parameterSetViewModel != null && sender is DataGrid parameterSetGrid)
                {
                    // Relies on the grid's selected row index matching the position in Parameters;
                    // an exception is caught and logged.
                    BrowserParameterItem parameter = parameterSetViewModel.Parameters[parameterSetGrid.SelectedIndex];

                    if (parameter.ValueCanBeChanged)
                    {
                        var parameterType = parameter.Parameter.ParameterType;

                        // For these four switch and combo box types, in-cell edit mode is
                        // cancelled.
                        if (parameterType == DriveParameterType.SwitchOnOff || parameterType == DriveParameterType.TimeSwitch ||
                            parameterType == DriveParameterType.ComboBoxView || parameterType == DriveParameterType.SwitchOnlineOnOff)
                        {
                            e.Cancel = true;
                        }
                    }
                }

                var driveViewModel = DataContext as DriveParameterBrowserViewModel;

                if (driveViewModel == null || !(sender is DataGrid driveGrid))
                {
                    return;
                }

                BrowserParameterItem driveParameter = driveViewModel.Parameters[driveGrid.SelectedIndex];

                // For online on-off switches the user is asked first; choosing Cancel cancels the
                // edit.
                if (driveParameter.Parameter.Name.IsSwitchOnlineOnOff() && MonitorWarningDialog.Show() == MonitorWarningOptions.Cancel)
                {
                    e.Cancel = true;
                }
            }
            catch
            {
                _logger.LogError(ModuleName + ": ExceptionHandling.HeaderGrid_BeginningEdit_logTitel");
            }
        }

        private bool IsViewParameterBrowserView()
        {
            // True only in Demo connection state with a custom parameter set as DataContext.
            if (MonitorStateViewModel.ConnectionState == ConnectionEnum.Demo && DataContext is CustomParameterSetViewModel)
            {
                return true;
            }
            return false;
        }

        private void HeaderGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Only user-set value columns with a non-empty header and an index are handled.
            if (e?.Column is not UserSetValueColumn columnIndex)
            {
                return;
            }

            if (columnIndex.UserSetIndex == null || columnIndex.Header == null || columnIndex.Header.ToString().Length <= 0)
            {
                return;
            }

            var header = columnIndex.Header as string;

            // An already marked header returns early, so the index is only passed on the first
            // edit while the mark stays.
            if (header.IsMarkedAsChanged())
            {
                return;
            }

            // The mark is applied before parsing, so it stays even if the index or view model is
            // missing.
            columnIndex.Header = header.MarkAsChanged();

            // The index's string form must parse as an int, e.g. "2" gives 2.
            if (!int.TryParse(columnIndex.UserSetIndex.ToString(), out var newValue))
            {
                return;
            }

            BaseParameterBrowserViewModel viewModel = GetParameterBrowserViewModel();

            if (viewModel == null)
            {
                return;
            }

            IUserSetRepositoryViewModel userSetViewModel = viewModel.UserSetViewModel;

            userSetViewModel?.SetCurrentUserSetIndex(newValue);
        }

        /// <summary>
        /// Returns true when the named column has no meaning for this parameter; a null item or an
        /// unlisted header name gives false.
        /// </summary>
        private bool RowIsEmpty(string headerName, BrowserParameterItem parameterItem)
        {
            if (parameterItem == null)
            {
                return false;
            }

            // && binds tighter than ||, so each line is one header-name case: OperatingMode for
            // unchangeable parameters, the rest for changeable ones with the given display format
            // type.
            return headerName == "OperatingMode" && !parameterItem.Parameter.CanVariableBeChanged() ||
                   headerName == "StepMode" && parameterItem.Parameter.CanVariableBeChanged() && parameterItem.Parameter.CustomDisplayFormatType == CustomDisplayFormatType.Actual ||
                   headerName == "ParameterType" && parameterItem.Parameter.CanVariableBeChanged() && parameterItem.Parameter.CustomDisplayFormatType == CustomDisplayFormatType.DropDownList ||
                   headerName == "GroupLevel" && parameterItem.Parameter.CanVariableBeChanged() && parameterItem.Parameter.CustomDisplayFormatType == CustomDisplayFormatType.InputValueModification ||
                   headerName == "DisplayFormat" && parameterItem.Parameter.CanVariableBeChanged() && parameterItem.Parameter.CustomDisplayFormatType == CustomDisplayFormatType.BitField;
        }
    }
}
