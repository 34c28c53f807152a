/*
 * Manages the parameter browser grid's columns, its column menu, its filter box, pasting from the
 * clipboard, and which rows get live updates. InitColumnSetup_clr fills sortableColumns in one of
 * two ways: from a JSON string kept in user settings, or from a fixed default list with the view
 * model's user-set columns appended. BindColumns_clr rebuilds the column-selection menu from
 * headerGrid.Columns. The filter handlers raise FilterChanged with a tag for what started the
 * change, and the text box switches between a gray translated placeholder and black typed text. On
 * scroll, the rows currently shown go to VisibilityUpdate, which adds each grid item to the shared
 * ParameterUpdater, or removes it, under this view's instance identifier.
 */
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.UserControls;
using Core.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Core.Modules.ParameterBrowser.Views
{

    public partial class ParameterBrowserView_V2 : ViewControl, IParameterBrowserView, IViewWithClosing, IView, INotifyPropertyChanged
    {
        /// <summary>
        /// Set true only after sortableColumns has been filled without an exception, and reset to
        /// false on failure so that the next call tries again.
        /// </summary>
        private bool isColumnSetupDone;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitColumnSetup_clr()
        {
            // Setup is skipped only when it is done and the list is not empty, so an emptied list
            // is rebuilt even after a successful setup.
            if (isColumnSetupDone && sortableColumns.Count > 0) return;
            // When the stored JSON is present it replaces the defaults entirely, and no user-set
            // columns from the view model are appended in that case.
            var userSetString = Properties.Settings.Default.ParameterBrowserColumnDefinition;
            sortableColumns.Clear();
            try
            {
                if (!string.IsNullOrEmpty(userSetString))
                {
                    // Deserialises to the list's own runtime type and replaces the field's
                    // reference rather than filling the list cleared above.
                    sortableColumns = (List<GridColumnDetails>)JsonConvert.DeserializeObject(userSetString, sortableColumns.GetType());
                }
                else
                {
                    // The defaults come in this order: expander, index, name, value, unit, min,
                    // max, default, offline value. Each has Width equal to MinWidth and starts
                    // visible.
                    sortableColumns.Add(new GridColumnDetails()
                    {
                        ColumnName = BaseParameterBrowserViewModel.ColumnExpanderId,
                        MinWidth = 25,
                        Width = 25,
                        Visibility = Visibility.Visible
                    });
                    sortableColumns.Add(new GridColumnDetails()
                    {
                        ColumnName = BaseParameterBrowserViewModel.ColumnIndexId,
                        MinWidth = 45,
                        Width = 45,
                        Visibility = Visibility.Visible
                    });
                    sortableColumns.Add(new GridColumnDetails()
                    {
                        ColumnName = BaseParameterBrowserViewModel.ColumnNameId,
                        MinWidth = 160,
                        Width = 160,
                        Visibility = Visibility.Visible
                    });
                    sortableColumns.Add(new GridColumnDetails()
                    {
                        ColumnName = BaseParameterBrowserViewModel.ColumnValueId,
                        MinWidth = 120,
                        Width = 120,
                        Visibility = Visibility.Visible
                    });
                    sortableColumns.Add(new GridColumnDetails()
                    {
                        ColumnName = BaseParameterBrowserViewModel.ColumnUnitId,
                        MinWidth = 50,
                        Width = 50,
                        Visibility = Visibility.Visible
                    });
                    sortableColumns.Add(new GridColumnDetails()
                    {
                        ColumnName = BaseParameterBrowserViewModel.ColumnMinId,
                        MinWidth = 60,
                        Width = 60,
                        Visibility = Visibility.Visible
                    });
                    sortableColumns.Add(new GridColumnDetails()
                    {
                        ColumnName = BaseParameterBrowserViewModel.ColumnMaxId,
                        MinWidth = 60,
                        Width = 60,
                        Visibility = Visibility.Visible
                    });
                    sortableColumns.Add(new GridColumnDetails()
                    {
                        ColumnName = BaseParameterBrowserViewModel.ColumnDefaultId,
                        MinWidth = 105,
                        Width = 105,
                        Visibility = Visibility.Visible
                    });
                    sortableColumns.Add(new GridColumnDetails()
                    {
                        ColumnName = BaseParameterBrowserViewModel.ColumnOfflineValueId,
                        MinWidth = 105,
                        Width = 105,
                        Visibility = Visibility.Visible
                    });
                    // User-set columns follow the nine fixed ones. If the view model, its
                    // UserSetViewModel or the returned details are null, only the nine defaults
                    // remain.
                    var viewModel = GetViewModel();
                    var userSetRepo = viewModel?.UserSetViewModel;
                    var userSetColumnDetails = userSetRepo?.GetUserSetColumnDetails(120);
                    if(userSetColumnDetails != null)
                        sortableColumns.AddRange(userSetColumnDetails);
                }
                isColumnSetupDone = true;
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown, so the caller still sees it, and the list
                // may be left cleared or only partly filled.
                _logger.Error(BrowserStrings.ExceptionContext(nameof(InitColumnSetup_clr), e.ToString()));
                isColumnSetupDone = false;
                throw;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindColumns_clr()
        {
            // The menu is rebuilt from scratch on each call, and the old items are dropped
            // together with their handlers.
            activeParameterColumns.Items.Clear();
            foreach (ExtDataGridColumn column in headerGrid.Columns)
            {
                // The name, value, index and expander columns are never offered in the menu, so
                // they cannot be toggled from it.
                if (column.ColumnName == BaseParameterBrowserViewModel.ColumnNameId) continue;
                if (column.ColumnName == BaseParameterBrowserViewModel.ColumnValueId) continue;
                if (column.ColumnName == BaseParameterBrowserViewModel.ColumnIndexId) continue;
                if (column.ColumnName == BaseParameterBrowserViewModel.ColumnExpanderId) continue;

                var item = new MenuItem();
                item.Header = column.Header.ToString();
                item.IsCheckable = true;
                item.MinWidth = 160;
                MenuItem menuItem = item;
                // Header keeps the column header text; the check state is taken from the column's
                // visibility. Hidden counts only as Collapsed; a Hidden column still shows as checked.
                if (column.Visibility != Visibility.Collapsed)
                {
                    menuItem.IsChecked = true;
                }
                else
                {
                    menuItem.IsChecked = false;
                }
                menuItem.SetResourceReference(StyleProperty, "ShopFloorMenuItem");
                // Checking and unchecking both go to the same handler.
                menuItem.Checked += mnuSelectColumns_Loaded;
                menuItem.Unchecked += mnuSelectColumns_Loaded;
                activeParameterColumns.Items.Add(menuItem);
            }
        }

        private void FilterNotAtDefault_OnClick(object sender, RoutedEventArgs e)
        {
            var eArgs = new ParameterFilterEventArgs { CommandOriginator = ParameterFilterEventArgs.FilteringCommandOriginator.FilterNotAtDefault };
            FilterChanged(eArgs);
            // FilterChanged has already been raised by this point. Unchecking this filter also
            // unchecks ExpandButton, while checking it leaves ExpandButton as it is.
            if (FilterNotAtDefault.IsChecked == false)
            {
                ExpandButton.IsChecked = false;
            }
        }

        private void ParameterBrowserViewControl_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                // The visible rows are recomputed on every scroll change, and any error is logged
                // and swallowed so scrolling goes on.
                var accumulatedCurrentRenderedParameters = GetVisibleItems();
                VisibilityUpdate(accumulatedCurrentRenderedParameters);
                
            }
            catch (Exception exception)
            {
                _logger.Error(BrowserStrings.ExceptionContext("headerGrid_OnLoaded", exception.ToString()));
            }
        }


        private void FilterText_OnKeyDown(object sender, KeyEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // Any key turns the text black, which clears the gray placeholder look.
            cb.Foreground = Brushes.Black;
            if (e.Key == Key.Return)
            {
                // Return sets a wait cursor, checks the filter checkbox, raises FilterChanged
                // tagged FilterText and then refreshes the view. The cursor is not reset in this
                // method.
                SetValue(CursorProperty, Cursors.Wait);
                FilterCheckbox.IsChecked = true;
                var parameterFilterEventArgs = new ParameterFilterEventArgs { CommandOriginator = ParameterFilterEventArgs.FilteringCommandOriginator.FilterText };
                FilterChanged(parameterFilterEventArgs);
                RefreshView();
            }
            else if (e.Key == Key.Escape)
            {
                // Escape restores the translated placeholder, unchecks the filter, resets it and
                // grays the text again.
                cb.Text = loc.GetTranslation(this, "PB_TIT_CUSTOM");
                FilterCheckbox.IsChecked = false;
                ResetFilter();
                cb.Foreground = Brushes.Gray;
            }
        }

        private void ParameterBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // Only empty text is replaced by the placeholder, but the text is grayed on losing
            // focus even when the user typed it.
            if (string.IsNullOrEmpty(cb.Text))
            {
                cb.Text = loc.GetTranslation(this, "PB_TIT_CUSTOM");
            }
            cb.Foreground = Brushes.Gray;
        }

        private void ParameterBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // The check compares against the current translation, so typed text that exactly
            // matches the placeholder is also cleared on focus.
            if (cb.Text == loc.GetTranslation(this, "PB_TIT_CUSTOM"))
            {
                cb.Text = String.Empty;
            }
            cb.Foreground = Brushes.Black;
        }

        private void PasteParameters_OnClick(object sender, RoutedEventArgs e)
        {
            PasteParametersFromClipboard();
        }

        /// <summary>
        /// Hands the pasted parameters to the view model, which writes their values into the
        /// parameters of this browser.
        /// </summary>
        private void PasteParameters(List<ParameterBaseDTO> parameters)
        {
            // A null list is ignored, and nothing happens when no handler is subscribed.
            if (parameters != null)
                parameterEnteredHandler?.Invoke(this, new Core.Lib.Events.ParameterEventArgs { Parameters = parameters });
        }

        /// <summary>
        /// Live updates follow the displayed rows: every row is added to or removed from the
        /// updater by whether it is among them and visible.
        /// </summary>
        private void VisibilityUpdate(List<BrowserParameterItem> displayed)
        {
            // Only BrowserParameterItem entries are checked. The rule passed in looks only at the
            // row's IsVisible and ignores the view model.
            foreach (var item in headerGrid.Items.OfType<BrowserParameterItem>())
                _VisibilityUpdate(displayed, item, (row, viewModel) => row.IsVisible);
        }

        private void PasteParametersFromClipboard()
        {
            // The clipboard format name is the full type name of List<ParameterBaseDTO>, so only
            // data stored under exactly that format is read. Any other clipboard content returns
            // without doing anything.
            var format = typeof(List<ParameterBaseDTO>).FullName;
            if (!Clipboard.ContainsData(format)) return;
            // If the stored data is not that list type, the cast gives null, and PasteParameters
            // then ignores it.
            var parameters = Clipboard.GetData(format) as List<ParameterBaseDTO>;
            PasteParameters(parameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _VisibilityUpdate(List<BrowserParameterItem> data, BrowserParameterItem o, Func<BrowserParameterItem, ParameterViewModel, bool> accumulateLogic)
        {
            // Rows without a view model, and group rows, are left as they are: they are neither
            // added to nor removed from the updater.
            if (o?.ParameterViewModel == null) { return; }

            if (o.IsGroup) { return; }            

            // Contains scans the displayed list, so a full pass costs grid items times displayed
            // rows.
            if (!data.Contains(o))
            {
                InstanceContainer.ParameterUpdater.Remove(_instanceIdentifierOnCreate, o);
                return;
            }

            // When the main view model is invalid, the first valid user-set one stands in. For
            // example, with UserSetViewModels [invalid, A], A is used; with no valid one the row
            // is removed.
            ParameterViewModel userSetVm = o.ParameterViewModel is InvalidParameterViewModel
                ? o.UserSetViewModels?.FirstOrDefault(x => !(x is InvalidParameterViewModel))
                : o.ParameterViewModel;

            
            if (userSetVm == null)
            {
                InstanceContainer.ParameterUpdater.Remove(_instanceIdentifierOnCreate, o);
                return;
            }           

            // A null rule, or one that returns false, removes the row from live updates.
            if (accumulateLogic != null && accumulateLogic(o,userSetVm))
            {
                InstanceContainer.ParameterUpdater.Add(_instanceIdentifierOnCreate, o);
                
            } else
            {
                InstanceContainer.ParameterUpdater.Remove(_instanceIdentifierOnCreate, o);
            }
        }
    }
}
