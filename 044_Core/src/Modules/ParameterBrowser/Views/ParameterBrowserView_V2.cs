/*
 * Code-behind for a parameter browser that lists parameter rows in a data grid (`headerGrid`) and
 * reacts to its buttons, menus and mouse input. Most handlers change the rows in place: they
 * reorder the bound Parameters collection, set display formats or visibility, or start a cell
 * edit. Others collect the non-group rows into parameter DTOs and pass them out through events
 * (`changeParameterListHandler`, `copingWindowHandler`, `changeDriveTargetHandler`,
 * `viewEventHandler`), which do nothing when no one subscribes. `GetBrowserParameterItems` is the
 * shared source of rows: a snapshot of the grid's items with group rows removed.
 */
namespace Core.Modules.ParameterBrowser.Views
{
    using ActiproSoftware.Windows.Controls.PropertyGrid;
    using ActiproSoftware.Windows.Themes;
    using Core.Events;
    using Core.Lib;
    using Core.Lib.BaseClass;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Core.Modules.OpcServer.Wrapper.OpcAddresses;
    using Core.Modules.ParameterBrowser.ViewModel;
    using Core.UserControls;
    using Core.UserControls.Dialogs;
    using Unity;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;

    /// <summary>
    /// Interaction logic for ParameterBrowserView_V2.xaml
    /// </summary>
    public partial class ParameterBrowserView_V2 : ViewControl, IParameterBrowserView
    {
        public void ToggleEnableUpdatingCheckBox(bool enable)
        {
            // Only sets the check box state; whatever reacts to that state is bound elsewhere.
            EnableUpdatingCheckBox.IsChecked = enable;
        }

        /// <summary>
        /// Sets all valued display type.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="customDisplayFormatType">Type of the custom display format.</param>
        private static void SetAllValuesDisplayType(object value, CustomDisplayFormatType customDisplayFormatType)
        {
            // Anything other than a `BrowserParameterItem` is ignored, so callers can pass grid
            // items without checking them first.
            if (!(value is BrowserParameterItem item))
                return;

            // `None` switches the custom format off; any other type switches it on and also stores
            // that type as the format.
            bool isSelected = customDisplayFormatType != CustomDisplayFormatType.None;

            if (item.ParameterViewModel != null)
            {
                SetSelected(item.ParameterViewModel, isSelected);
                SetDisplayFormat(item.ParameterViewModel, customDisplayFormatType);
            }

            if (item.OfflineParameterViewModel != null)
            {
                SetSelected(item.OfflineParameterViewModel, isSelected);
                SetDisplayFormat(item.OfflineParameterViewModel, customDisplayFormatType);
            }

            // The online and offline view models are handled above even when there are no user
            // sets; each null view model is skipped.
            if (item.UserSetViewModels == null)
                return;

            foreach (var setViewModel in item.UserSetViewModels)
            {
                if (setViewModel == null)
                    continue;
                SetSelected(setViewModel, isSelected);
                SetDisplayFormat(setViewModel, customDisplayFormatType);
            }
        }

        private void DisplayFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                // Clearing the selection leaves no entry shown as chosen, so picking the same
                // entry again raises `SelectionChanged` again. The second event this reset raises
                // finds no `ComboBox` change to make.
                comboBox.SelectedIndex = -1;
            }
        }

        private void AddParameter_Click(object sender, RoutedEventArgs e)
        {
            // The column layout is saved before the modal dialog opens.
            SaveColumnDetails();

            DriveParameterSelectionViewModel dataContext = _unityContainer.Resolve<DriveParameterSelectionViewModel>();
            // Every listed parameter is handed over as already chosen, so the dialog starts from
            // the current list.
            List<ParameterBaseDTO> currentCheckedParameters = GetCheckedParameters();
            List<ParameterBaseDTO> parameterBaseDtoList = dataContext.ShowParameterSelectionDialog(Window.GetWindow((DependencyObject)this), currentCheckedParameters, uint.MaxValue, false);
            // A null result ends the handler without raising the event or marking the window as
            // modified.
            if (parameterBaseDtoList == null)
                return;
            if (changeParameterListHandler == null)
                return;
            changeParameterListHandler((object)this, new ParameterEventArgs()
            {
                Parameters = parameterBaseDtoList
            });
            // The window is only marked as modified after a subscriber has received the new list.
            isCustomWindowModified = true;
        }

        private void SaveParametersToFile_Click(object sender, RoutedEventArgs e) => viewEventHandler?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Despite the helper's name, the copy receives every non-group row, not only rows that are
        /// checked.
        /// </summary>
        private void CopyWindow_Click(object sender, RoutedEventArgs e) => copingWindowHandler?.Invoke(this, new ParameterEventArgs { Parameters = GetCheckedParameters() });

        private void ParameterSearch_Click(object sender, RoutedEventArgs e) => RaiseFilterTextEvent();

        private void AddSearchTextToHistory()
        {
            // The placeholder prompt and empty text are never stored in the history.
            if (ParameterSearchComboBox.Text == loc.GetTranslation(this, "ParameterBrowserView_typeHere"))
                return;
            if (string.IsNullOrEmpty(ParameterSearchComboBox.Text))
                return;

            // A text that is already in the history is not added again; only `ComboBoxItem`
            // entries are compared.
            foreach (object item in ParameterSearchComboBox.Items)
            {
                ComboBoxItem comboBoxItem = item as ComboBoxItem;
                if (comboBoxItem == null)
                    continue;
                if (comboBoxItem.Content as string == ParameterSearchComboBox.Text)
                    return;
            }

            // The history holds at most 10 entries. With 10 present, the last (oldest) entry at
            // index 9 is removed and the new text goes to index 0, so the count stays at 10.
            if (ParameterSearchComboBox.Items.Count >= 10)
              ParameterSearchComboBox.Items.RemoveAt(ParameterSearchComboBox.Items.Count - 1);

            ParameterSearchComboBox.Items.Insert(0, new ComboBoxItem { Content = ParameterSearchComboBox.Text });
        }

        private void MoveDown_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only a single selected row can be moved; multi-selection shows a translated
                // message instead.
                if (headerGrid.SelectedItems.Count > 1)
                {
                    MessageBox.Show(loc.GetTranslation(this, "ParameterBrowserView_multipleSelectionError"));
                    return;
                }
                ObservableCollection<BrowserParameterItem> collection = ((IParameterBrowserDataSource)DataContext).Parameters;
                if (collection == null)
                    return;
                int oldIndex = headerGrid.SelectedIndex;
                int newIndex = oldIndex + 1;
                if (oldIndex <= -1)
                    return;
                // The last row cannot move further down. With 5 rows and index 2 selected, the row
                // moves to index 3; with index 4 selected, nothing happens.
                if (oldIndex == collection.Count - 1)
                    return;
                if (newIndex > collection.Count - 1)
                    return;
                collection.Move(oldIndex, newIndex);
            }
            catch
            {
            }
        }

        private void MoveUp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (headerGrid.SelectedItems.Count > 1)
                {
                    MessageBox.Show(loc.GetTranslation(this, "ParameterBrowserView_multipleSelectionError"));
                    return;
                }
                ObservableCollection<BrowserParameterItem> collection = ((IParameterBrowserDataSource)DataContext).Parameters;
                if (collection == null)
                    return;
                int selectedIndex = headerGrid.SelectedIndex;
                int newIndex = selectedIndex - 1;
                // The first row cannot move up, and `SelectedIndex` -1 (nothing selected) is also
                // rejected here.
                if (selectedIndex <= 0)
                    return;
                if (newIndex < 0)
                    return;
                collection.Move(selectedIndex, newIndex);
            }
            catch
            {
            }
        }

        private void SetAll_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null)
                return;
            foreach (BrowserParameterItem parameter in GetBrowserParameterItems())
            {
                // The menu item's header text is turned into the format type, which is then
                // applied to every non-group row.
                CustomDisplayFormatType result = customDisplayFormatTypeConverter.Convert(menuItem.Header?.ToString());
                SetAllValuesDisplayType(parameter, result);
            }
        }

        private void _variableBrowser_ChangeDrive(object sender, RoutedEventArgs e)
        {
            DriveChange();
        }

        private void ChangeDriveButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeDriveDialog changeDriveDialog1 = new ChangeDriveDialog { SelectableDrives = driveService.GetAllConnectedDrives() };

            // A cancelled dialog, a null drive or a missing subscriber ends the handler before any
            // DTOs are built.
            if (!changeDriveDialog1.ShowDialog())
                return;

            IUiDrive drive1 = (IUiDrive)changeDriveDialog1.SelectedDrive;

            if (drive1 == null)
                return;

            if (this.changeDriveTargetHandler == null)
                return;

            List<ParameterDTO> list = new List<ParameterDTO>();
            List<ParameterViewModel> offlineParameters = new List<ParameterViewModel>();
            // Each item must have both view models set, because their members are read
            // without a null check.
            foreach (BrowserParameterItem parameter1 in GetBrowserParameterItems())
            {
                // The offline view models go along unchanged as the offline parameters.
                offlineParameters.Add(parameter1.OfflineParameterViewModel);
                ParameterDTO parameterDto = new ParameterDTO();
                // The name, group and index come from the online view model; only
                // `DontAddToNotSupported` comes from the offline one.
                parameterDto.Group = parameter1.ParameterViewModel.Group;
                parameterDto.Index = parameter1.ParameterViewModel.Index;
                parameterDto.Name = parameter1.ParameterViewModel.Name;
                parameterDto.DontAddToNotSupported = parameter1.OfflineParameterViewModel.DontAddToNotSupported;
                list.Add(parameterDto);
            }

            System.EventHandler<ChangeDriveEventArgs> eventHandler = this.changeDriveTargetHandler;
            ParameterBrowserView_V2 browserViewV2 = this;
            ChangeDriveEventArgs driveEventArgs = new ChangeDriveEventArgs();
            // The chosen drive's channel and node, with the parameter names, let the list be
            // rebuilt for the other drive.
            driveEventArgs.Channel = drive1.Channel;
            driveEventArgs.Node = drive1.DriveNode;
            driveEventArgs.Parameters = list;
            driveEventArgs.OfflineParameters = offlineParameters;
            eventHandler((object)browserViewV2, driveEventArgs);
        }

        /// <summary>
        /// Sets the parameters that are checked in their relative browsers.
        /// </summary>
        private void SetCheckedParameters(List<BrowserParameterItem> checkedParameters)
        {
            BaseParameterBrowserViewModel viewModel = GetViewModel();
            // The view model's list is copied, so setting visibility cannot disturb the loop.
            // Without a view model or list, the grid's own items are used instead.
            IEnumerable<BrowserParameterItem> items = viewModel?.Parameters?.ToList();
            foreach (BrowserParameterItem item in items ?? headerGrid.Items.OfType<BrowserParameterItem>())
            {
                // Being in the given list is shown by `IsVisible`: listed items become visible and
                // all others are hidden. `Contains` compares items with `Equals`.
                SetCheckedState(checkedParameters, item, IsCheckedParameter);
            }
        }

        private void SetColumnsAfterBrowserContents(DataGrid dataGrid, double totalWidth)
        {
            double usedWidth = 0.0;
            // Sums the widths of the visible columns before the last one; the last column's own
            // width is left out.
            for (int index = 0; index < dataGrid.Columns.Count - 1; ++index)
            {
                DataGridColumn column = dataGrid.Columns[index];
                if (column.Visibility == Visibility.Visible)
                    usedWidth += column.ActualWidth;
            }
            // The last column is stretched only when more than 20 units are free. With a total of
            // 800 and 500 used, it gets 800 - 500 - 20 = 280; with 515 used, it keeps its width.
            if (totalWidth - usedWidth <= 20.0)
                return;
            double remainingWidth = totalWidth - usedWidth - 20.0;
            // The width is set on the last column whether or not that column is visible.
            dataGrid.Columns[dataGrid.Columns.Count - 1].Width = new DataGridLength(remainingWidth);
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The row comes from the data context of the element that was clicked. Clicks that do
            // not land on a `BrowserParameterItem` row give null and are ignored.
            BrowserParameterItem browserParameterItem = this.GetItemFromEventArgs<BrowserParameterItem>(e);
            if (browserParameterItem == null)
                return;
            if (!CanEditParameter(browserParameterItem))
                return;
            try
            {
                AddParameterForEditing(browserParameterItem);
            }
            catch (Exception ex)
            {
                // A failure is logged with the key text followed by the exception; it is not shown
                // to the user.
                _logger.Error("ParameterBrowserView_errorEditingParameter" + ex);
            }
        }

        // Helpers the handlers above call, written on this version's members: a value is selected
        // when it shows in its custom display format.
        private static void SetSelected(ParameterViewModel viewModel, bool isSelected) => viewModel.UseCustomDisplayFormat = isSelected;

        private static void SetDisplayFormat(ParameterViewModel viewModel, CustomDisplayFormatType format) => viewModel.CustomDisplayFormat = format;

        /// <summary>
        /// Group rows are left out, and the result is a list snapshot. Callers can therefore
        /// iterate it while rows are changed or events are raised.
        /// </summary>
        private IEnumerable<BrowserParameterItem> GetBrowserParameterItems() => headerGrid.Items.OfType<BrowserParameterItem>().Where(item => !item.IsGroup).ToList();

        /// <summary>
        /// The parameters the browser lists, handed to the selection dialog as already chosen.
        /// </summary>
        private List<ParameterBaseDTO> GetCheckedParameters() => GetBrowserParameterItems().Select(item => (ParameterBaseDTO)new ParameterDTO
        {
            Name = item.ParameterViewModel.Name, Group = item.ParameterViewModel.Group, Index = item.ParameterViewModel.Index, Channel = item.Channel, Node = item.DriveNode
        }).ToList();

        private static bool IsCheckedParameter(List<BrowserParameterItem> checkedParameters, BrowserParameterItem item) => checkedParameters.Contains(item);

        private static void SetCheckedState(List<BrowserParameterItem> checkedParameters, BrowserParameterItem item, Func<List<BrowserParameterItem>, BrowserParameterItem, bool> isChecked) => item.IsVisible = isChecked(checkedParameters, item);

        private T GetItemFromEventArgs<T>(RoutedEventArgs e) where T : class => (e?.OriginalSource as FrameworkElement)?.DataContext as T;

        /// <summary>
        /// Group rows, rows without an online view model and locked parameters cannot be edited.
        /// </summary>
        private static bool CanEditParameter(BrowserParameterItem item) => !item.IsGroup && item.ParameterViewModel != null && !item.ParameterViewModel.IsLocked;

        /// <summary>
        /// Selects the row and opens its value for editing.
        /// </summary>
        private void AddParameterForEditing(BrowserParameterItem item)
        {
            // The row is selected before `BeginEdit`, which puts the grid's current cell into edit
            // mode.
            headerGrid.SelectedItem = item;
            headerGrid.BeginEdit();
        }
    }
}
