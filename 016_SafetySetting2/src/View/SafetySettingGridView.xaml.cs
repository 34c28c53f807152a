/*
 * A WPF control that builds the columns of a safety-parameter DataGrid in code and routes the
 * grid's edit, focus, selection, key and double-click events into the MainViewModel found in
 * DataContext and its GridViewEditionHandler. The constructor creates the columns. Loaded reads
 * the view and applies read-only mode. DataContextChanged subscribes to the view model's
 * PropertyChanged so that VisibleParameters and IsGridWindowOpen changes refresh the grid or
 * reapply read-only mode. A typed value is checked with ParameterValueValidator and written to
 * SafetyParameter.Value only when the handler reports the edit finished and the text passed
 * validation. After most events SetParameterGridViewMode enables the view switches again once no
 * edit is open.
 */
using Core.Lib.Interface;
using Core.UserControls;
using Core.Utils;
using Core.Lib.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using SafetySetting2.ViewModel;
using SafetySetting2.Models;
using System.Linq;
using System;
using System.ComponentModel;
using System.Globalization;

namespace SafetySetting2.View
{
    public partial class SafetySettingGridView : UserControl, ILocalizationProviderContainer
    {
        /// <summary>
        /// Zero-based index of the Value column. It is the fourth column added in
        /// CreateSafetyValuesColumns (Index, Group, Name, Value). Selection changes, Enter and
        /// double-click all focus or edit this column, so reordering the columns also requires
        /// changing this number.
        /// </summary>
        readonly int SELECTED_CELL_COLUMN_INDEX = 3;
        /// <summary>
        /// Stays null until InitializeLogger runs. Calls use ?., so warnings raised before then are
        /// dropped.
        /// </summary>
        ICustomLogger _logger = null;

        public SafetySettingGridView()
        {
            InitializeComponent();
            // Columns can only be built after InitializeComponent, because ParameterGrid and
            // this.Resources exist only from that point.
            CreateSafetyValuesColumns();
        }

        /// <summary>
        /// Looked up with TryFindResource on every access, so it is null whenever no
        /// "LocalizationProvider" resource is reachable from this control.
        /// </summary>
        public ILocalizationProvider Localization => TryFindResource("LocalizationProvider") as ILocalizationProvider;

        public void InitializeLocalizationProvider(Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator)
        {
            // Without a provider resource, initialisation is skipped silently.
            if (Localization == null)
                return;
                       
            Localization.Initialize(eventAggregator, this);
        }

        internal void InitializeLogger(ICustomLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Builds a display-only column with a one-way binding and a chosen header alignment. A
        /// blank or whitespace path sets no binding, which leaves the column's cells empty. Any
        /// exception from the header lookup is caught, including the one raised when Localization
        /// is null.
        /// </summary>
        private void CreateSafetyValueColumn(string bindingValue, double width, double minWidth, Visibility visibility, Style cellStyle, HorizontalAlignment cellHeaderHorizontalAlignment, string headerDisplayName)
        {
            var column = new SafetyValueColumn()
            {
                Width = new DataGridLength(width, DataGridLengthUnitType.Pixel),
                MinWidth = minWidth,
                Visibility = visibility,
            };

            if(cellStyle != null)
            {
                column.CellStyle = cellStyle;
            }

            Binding binding;
            if (string.IsNullOrWhiteSpace(bindingValue))
            {
                binding = null;
            }
            else
            {
                binding = new Binding()
                {
                    Path = new PropertyPath(bindingValue),
                    Mode = BindingMode.OneWay
                };
            }
            column.Binding = binding;

            try
            {
                column.Header = Localization.GetTranslation(headerDisplayName);
            }
            catch
            {
                _logger?.Warn("ヘッダカラムローカライズ取得失敗(DisplayName=[" + headerDisplayName + "])");
                // On a failed translation the column is still added, with an empty header, so the
                // column order and the index in SELECTED_CELL_COLUMN_INDEX stay valid.
                column.Header = "";
            }

            column.HorizontalAlignment = cellHeaderHorizontalAlignment;
            column.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            ParameterGrid.Columns.Add(column);
        }

        /// <summary>
        /// Builds the editable column: two-way binding, IsReadOnly false, and a selection callback.
        /// This overload has no try/catch around the header lookup, so an exception there reaches
        /// CreateSafetyValuesColumns and the constructor.
        /// </summary>
        private void CreateSafetyValueColumn(string propertyPath, double width, double minWidth, Visibility visibility, Style cellStyle, string headerDisplayName)
        {
            // bind
            var binding = new Binding();
            binding.Path = new PropertyPath(propertyPath);
            binding.Mode = BindingMode.TwoWay;

            var column = new SafetyValueColumn()
            {
                Width = new DataGridLength(width, DataGridLengthUnitType.Pixel),
                IsReadOnly = false,
                MinWidth = minWidth,
                Visibility = visibility,
            };
            if (cellStyle != null)
            {
                column.CellStyle = cellStyle;
            }
            // SelectioUpdated is the column's callback hook, wired here so that a selection change
            // inside this column runs OnValueColumnSelectionUpdated.
            column.SelectioUpdated = OnValueColumnSelectionUpdated;
            column.Binding = binding;


            // header
            column.Header = Localization.GetTranslation(headerDisplayName);

            ParameterGrid.Columns.Add(column);
        }

        /// <summary>
        /// Commits or cancels any open edit, refreshes the visible parameter set, then notifies the
        /// view model. The grid is disabled for the whole sequence. The finally block re-enables it
        /// and recomputes IsInEditing from the grid's real state rather than trusting the stored
        /// flag.
        /// </summary>
        private void OnValueColumnSelectionUpdated()
        {
            var vm = this.DataContext as MainViewModel;
            if (vm == null)
                return;

            Core.Utils.MouseWaitCursorExtension.SetCursorToWait();
            try
            {
                ParameterGrid.IsEnabled = false;
                vm.GridViewEditionHandler.CommitOrCancelEdit(ParameterGrid);
                vm.SelectVisibleParameters();

                // The worker passes an empty action to ThreadUtil.ExecuteInUiThreadSynchronous at
                // ContextIdle priority, then disposes itself on completion. RunWorkerAsync returns
                // at once, so this method does not wait for it.
                var worker = new BackgroundWorker();
                worker.DoWork += (s, args) => ThreadUtil.ExecuteInUiThreadSynchronous(() => { }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                worker.RunWorkerCompleted += (s, args) => worker.Dispose();
                worker.RunWorkerAsync();

                // DataContext is read and null-checked again after the calls above instead of
                // reusing vm.
                var currentVm = this.DataContext as MainViewModel;
                if (currentVm != null)
                {
                    currentVm.HandleGridViewParametersChanged(this);
                }
            }
            finally
            {
                ParameterGrid.IsEnabled = true;
                // The flag is set from the grid itself, so an edit left open or closed by the
                // calls above is reflected before the switches are updated.
                vm.GridViewEditionHandler.IsInEditing = vm.GridViewEditionHandler.IsGridInEditing(ParameterGrid);
                SetParameterGridViewMode();
            }
        }

        private void ParameterGrid_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marked handled so the grid's default double-click edit does not start on the clicked
            // cell. Editing is moved to the Value cell of the selected row instead.
            e.Handled = true;
            SingleClickOnCell(e);
        }

        private void ParameterGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var dataGrid = e.OriginalSource as DataGrid;
            var cell = e.OriginalSource as DataGridCell;

            // Only Return is intercepted, and only when the key comes from the grid or a cell.
            // While a TextBox is editing, the source is that TextBox, so Enter keeps its normal
            // commit behaviour.
            if (e.Key != Key.Return)
                return;

            if (cell == null && dataGrid == null)
                return;

            SingleClickOnCell(e);
            e.Handled = true;
        }

        private void When_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as MainViewModel;
           
            if (vm == null)
                return;

            // Reads the view first and then applies read-only mode, so the grid's IsReadOnly
            // follows the freshly read state.
            Core.Utils.MouseWaitCursorExtension.SetCursorToWait();
            vm.ReadSafetyView();
            SetParameterGridReadOnlyMode(vm);
        }

        private void CreateSafetyValuesColumns()
        {
            // Cleared first so that repeated calls do not add duplicate columns.
            ParameterGrid.Columns.Clear();

            var valueCellStyle = this.Resources["SafetyValueCellStyle"] as Style;
            // A missing resource key gives null here, and a null style is simply not applied by
            // either overload.
            var cellStyle = this.Resources["SafeetySettingCellStyle"] as Style;
            var cellHeaderStyle = this.Resources["SafetyHeaderStyle"] as Style;
            var startIndexAndCenterHeaderAlignment = HorizontalAlignment.Center;
            var horizontalHeaderAlignment = HorizontalAlignment.Left;

            // Column order fixes the indexes 0 to 7. The Index column uses the header style as its
            // cell style.
            CreateSafetyValueColumn(nameof(SafetyParameter.Index), 50, 40, Visibility.Visible, cellHeaderStyle, startIndexAndCenterHeaderAlignment, "DISPLAY_NAME_SAFETYPARAM_INDEX");
            CreateSafetyValueColumn(nameof(SafetyParameter.Group), 50, 40, Visibility.Visible, cellStyle, startIndexAndCenterHeaderAlignment, "DISPLAY_NAME_SAFETYPARAM_ID");
            CreateSafetyValueColumn(nameof(SafetyParameter.Name), 200, 200, Visibility.Visible, cellStyle, horizontalHeaderAlignment, "DISPLAY_NAME_GENERAL_NAME");
            // The Value column uses the editable overload, so it takes no header alignment
            // argument.
            CreateSafetyValueColumn(nameof(SafetyParameter.Value), 150, 150, Visibility.Visible, valueCellStyle, "GENERAL_TITLE_VALUE");
            CreateSafetyValueColumn(nameof(SafetyParameter.Unit), 60, 50, Visibility.Visible, cellStyle, startIndexAndCenterHeaderAlignment, "DISPLAY_NAME_SAFETYPARAM_UNIT");           

            CreateSafetyValueColumn(nameof(SafetyParameter.Min), 60, 50, Visibility.Visible, cellStyle, startIndexAndCenterHeaderAlignment, "DISPLAY_NAME_SAFETYPARAM_MIN");
            CreateSafetyValueColumn(nameof(SafetyParameter.Max), 60, 50, Visibility.Visible, cellStyle, startIndexAndCenterHeaderAlignment, "DISPLAY_NAME_SAFETYPARAM_MAX");
            CreateSafetyValueColumn(nameof(SafetyParameter.ValueType), 150, 50, Visibility.Visible, cellStyle, startIndexAndCenterHeaderAlignment, "GENERAL_TITLE_VALUE_TYPE");
        }

        private void ParameterGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e?.Row == null)
                return;

            // Stores the zero-based row index as text, for example "0" for the first row. It is
            // reset each time a row container is loaded or recycled.
            e.Row.Tag = e.Row.GetIndex().ToString();
        }

        private void ParameterGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a click that lands on a TextBlock whose parent is a cell moves focus. The event
            // is not marked handled, so selection still proceeds.
            var textBlock = e.OriginalSource as TextBlock;
            var cell = textBlock?.Parent as DataGridCell;
            if (cell != null)
            {
                cell.Focus();
            }
        }

        private void ParameterGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            // Focus moving from cell to cell is ignored. Only focus leaving through some other
            // element is passed on to the handler.
            if (e?.OriginalSource is DataGridCell)
                return;

            var vm = this.DataContext as MainViewModel;
            if (vm == null)
                return;

            vm.GridViewEditionHandler.DataGrid_LostFocus(sender, e);
            SetParameterGridViewMode();
        }

        private void ParameterGrid_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Same rule for keyboard focus: leaving a cell inside the grid is ignored.
            if (e?.OldFocus is DataGridCell)
                return;

            var vm = this.DataContext as MainViewModel;
            if (vm == null)
                return;

            vm.GridViewEditionHandler.DataGrid_LostKeyboardFocus(sender, e);
            SetParameterGridViewMode();
        }

        private void ParameterGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vm = this.DataContext as MainViewModel;
            if (vm == null)
                return;

            // A pending edit is closed before focus moves to the newly selected row.
            if (vm.GridViewEditionHandler.IsInEditing)
            {
                vm.GridViewEditionHandler.CommitOrCancelEdit(ParameterGrid);
            }

            var dataGrid = e.OriginalSource as DataGrid;
            if (dataGrid == null)
                return;

            var row = DataGridExtensions.GetRow(dataGrid, dataGrid.SelectedIndex);
            if (row != null)
            {
                row.Focus();
            }

            var cell = (DataGridCell)DataGridExtensions.GetCell(dataGrid, dataGrid.SelectedIndex, SELECTED_CELL_COLUMN_INDEX);
            if (cell != null)
            {
                // Made focusable first, because Focus has no effect on an element that is not
                // focusable.
                cell.Focusable = true;
                cell.Focus();
            }
        }

        private void SafetySettingGridView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldVm = e.OldValue as MainViewModel;
            if (oldVm != null)
            {
                // Unsubscribing the old view model stops a replaced model from driving updates on
                // this control.
                oldVm.PropertyChanged -= HandleGridViewParametersChanged;
            }

            var newVm = this.DataContext as MainViewModel;
            if (newVm != null)
            {
                newVm.PropertyChanged += HandleGridViewParametersChanged;
            }
        }

        private void HandleGridViewParametersChanged(object sender, PropertyChangedEventArgs args)
        {
            var vm = sender as MainViewModel;
            if (vm == null)
                return;

            // Property names are matched as strings. Both handled cases are run on the UI thread
            // at Normal priority.
            if (args.PropertyName == "VisibleParameters")
            {
                ThreadUtil.ExecuteInUiThreadSynchronous(() => UpdateCellBindings(vm), System.Windows.Threading.DispatcherPriority.Normal);
            }
            else if (args.PropertyName == "IsGridWindowOpen")
            {
                ThreadUtil.ExecuteInUiThreadSynchronous(() => SetParameterGridWindowFocus(vm), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        private void SetParameterGridWindowFocus(MainViewModel vm)
        {
            // Read-only mode is applied only while the control is visible.
            if (vm != null && this.IsVisible) SetParameterGridReadOnlyMode(vm);
        }

        private void SetParameterGridViewMode()
        {
            var vm = this.DataContext as MainViewModel;
            if (vm == null)
                return;

            // All of this only applies when ViewTypeSelector is 1. Otherwise the switches and
            // items are left untouched.
            if (vm.ViewTypeSelector != 1)
                return;

            bool switchesEnabled = !vm.GridViewEditionHandler.IsInEditing;
            vm.IsGridViewSwitchEnabled = switchesEnabled;
            vm.IsTilesViewSwitchEnabled = switchesEnabled;

            // The items are not refreshed while an edit is open, because WPF throws on
            // Items.Refresh during an edit transaction.
            if (!vm.GridViewEditionHandler.IsGridInEditing(ParameterGrid))
            {
                ParameterGrid.Items.Refresh();
            }
        }

        private void ParameterGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {           
            MainViewModel vm = this.DataContext as MainViewModel;           

            if (vm == null)
                return;
            
            // Rows with no matching parameter are skipped, for example a row whose index equals
            // Count.
            if (e.Row.GetIndex() >= vm.VisibleParameters.Count)
                return;

            // Relies on the row index matching the order of VisibleParameters. A read-only
            // parameter cancels the edit before any editor opens.
            if (vm.VisibleParameters[e.Row.GetIndex()].IsReadOnly)
                e.Cancel = true;
            
        }

        private void ParameterGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            MainViewModel vm = this.DataContext as MainViewModel;

            if (vm == null)
                return;

            // A cancelled edit clears the flag immediately and skips validation.
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                vm.GridViewEditionHandler.IsInEditing = false;
                SetParameterGridViewMode();
                return;
            }

            // Set to true before the handler runs. The handler decides whether the edit really
            // ends, and clearing the flag means it does.
            vm.GridViewEditionHandler.IsInEditing = true;

            bool isValid = true;
            TextBox textBox = e.EditingElement as TextBox;

            if (e.EditingElement is TextBox)
            {
                // Validation receives the row's SafetyParameter, which may be null, together with
                // the typed text and the invariant culture.
                isValid = ParameterValueValidator.Validate(e.Row?.Item as SafetyParameter, textBox.Text, CultureInfo.InvariantCulture);
            }
            vm.GridViewEditionHandler.DataGrid_CellEditEnding(sender, e, isValid);

            // The value is written only when the handler ended the edit without cancelling it.
            // Invalid text is never copied into Value.
            if (!vm.GridViewEditionHandler.IsInEditing && !e.Cancel)
            {
                var dataContext = e.Row?.Item as SafetyParameter;
                if (dataContext == null)
                    return;

                if (e.EditingElement is TextBox && isValid)
                {
                    dataContext.Value = textBox.Text;
                }
            }

            SetParameterGridViewMode();
        }

        /// <summary>
        /// The argument is passed unchanged as the BeginEdit command parameter.
        /// </summary>
        private void SingleClickOnCell(object e)
        {
            if (ParameterGrid == null)
                return;

            int selectedIndex = ParameterGrid.SelectedIndex;
            if (selectedIndex < 0)
                return;

            var cell = (DataGridCell)DataGridExtensions.GetCell(ParameterGrid, selectedIndex, SELECTED_CELL_COLUMN_INDEX);
            if (cell == null)
                return;

            cell.Focus();
            // The two dispatcher calls run in the order they are queued. The first starts editing,
            // and the second focuses the cell's new content once the editing element has replaced
            // the display element.
            cell.Dispatcher.BeginInvoke(new Action(() => DataGrid.BeginEditCommand.Execute(e, cell)));
            cell.Dispatcher.BeginInvoke(new Action(() =>
            {
                var content = cell.Content as FrameworkElement;
                if (content == null)
                {
                    return;
                }
                content.Focus();
            }));
        }

        private void ParameterGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            // Reacts only when a MainViewModel is present, then lets SetParameterGridViewMode
            // update the switches once the row edit ends.
            if (!(this.DataContext is MainViewModel))
                return;

            SetParameterGridViewMode();
        }

        /// <summary>
        /// Runs for VisibleParameters changes when ViewTypeSelector is 1. It reapplies read-only
        /// mode, then redraws rows unless an edit is open.
        /// </summary>
        private void UpdateCellBindings(MainViewModel vm)
        {
            if (vm.ViewTypeSelector != 1)
                return;

            Core.Utils.MouseWaitCursorExtension.SetCursorToWait();
            SetParameterGridReadOnlyMode(vm);

            if (!vm.GridViewEditionHandler.IsGridInEditing(ParameterGrid))
            {
                ParameterGrid.Items.Refresh();
            }
        }

        private void SetParameterGridReadOnlyMode(MainViewModel vm)
        {
            if (vm == null)
                return;

            // Read-only mode is applied to the whole grid at once, separately from the per-row
            // check in ParameterGrid_BeginningEdit.
            ParameterGrid.IsReadOnly = vm.ParametersInReadOnlyMode;
        }
    }
}
