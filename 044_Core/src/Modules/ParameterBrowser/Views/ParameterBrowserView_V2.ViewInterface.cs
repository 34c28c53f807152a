/*
 * Implements the parameter browser view's interface members: bindable flags, tooltips and
 * visibilities kept in dependency properties, plus members that act directly on the header grid,
 * its scroll viewer and its columns. A modified custom window is saved through
 * AskToSaveCustomWindow, which raises the same handler that SaveParameterSource subscribes to, so
 * the subscriber does the actual save. HasFocus pushes the focus state down to the grid items, and
 * VisibleColumns reads and rewrites column visibility using each column's name attached value.
 * CleanUp detaches handlers, disposes the localization object and empties the grid, resource and
 * column collections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Linq;
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.Grid;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.UserControls;
using Core.UserControls.Dialogs;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace Core.Modules.ParameterBrowser.Views
{
    /// <summary>
    /// Interaction logic for ParameterBrowserView_V2.xaml
    /// </summary>
    public partial class ParameterBrowserView_V2 : ViewControl, IParameterBrowserView, IViewWithClosing, IView, INotifyPropertyChanged
    {
        #region Accessors & Private Members

        /// <summary>
        /// Returns null when DataContext is unset or is not a BaseParameterBrowserViewModel, so
        /// callers must check the result.
        /// </summary>
        private BaseParameterBrowserViewModel GetViewModel()
        {
            return DataContext as BaseParameterBrowserViewModel;
        }

        private int rowHandle;
        private bool isCustomParameterWindow;
        /// <summary>
        /// Read by AskToSaveCustomWindow; while it is false, no save prompt is shown.
        /// </summary>
        private bool isCustomWindowModified;
        /// <summary>
        /// Backing field for HasFocus; the HasFocus setter also updates the grid items.
        /// </summary>
        private bool hasFocus;

        private int RowHandle
        {
            get => rowHandle;
            set => rowHandle = value;
        }

        public bool IsCustomParameterWindow
        {
            get => isCustomParameterWindow;
            set => isCustomParameterWindow = value;
        }

        // Macro editing of the browsers that show the macros of an offline drive.
        public bool IsMacroEnabled { get; set; }

        public bool IsUploadMacroEnabled { get; set; }

        public bool IsMacroOperationsAllowed { get; set; }

        public System.Windows.Input.ICommand AddNewMacroCommand { get; set; }

        public System.Windows.Input.ICommand DeleteMacroCommand { get; set; }

        public System.Windows.Input.ICommand UploadMacrosCommand { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Ask the user whether to save the custom parameter window or not.
        /// </summary>
        public void AskToSaveCustomWindow()
        {
            // Without unsaved changes the method returns at once and no dialog appears.
            if (isCustomWindowModified)
            {
                var saveDialogMessage = this.loc.GetTranslation("CUSTOM_WINDOW_SAVE_REQUESTED");
                // The 350 and 150 are the dialog size.
                var saveDialog = new TorvimexMessageBox { DialogTitle = Title, MessageText = saveDialogMessage, DialogWidth = 350, DialogHeight = 150 };
                // The window is saved only when the user confirms. If the user declines, nothing
                // else happens.
                if (saveDialog.ShowDialog())
                    viewEventHandler?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clean all async events and subscribed method to avoid memory leaks.
        /// </summary>
        public void CleanUp()
        {
            // Clean runs first, before the grid, localization and collections below are torn down.
            Clean();

            // Unhooking LoadingRow keeps the grid from calling back into this view after it is
            // emptied.
            headerGrid.LoadingRow -= HeaderGrid_LoadingRow;
            // With the scroll viewer dropped, ScrollbarVerticalOffset reads 0 and ignores writes
            // from then on.
            _gridScrollviewer = null;
            headerGrid.Columns.Clear();
            headerGrid.SelectedItem = null;

            // The language handler is detached before disposal, and Dispose runs only when loc
            // implements IDisposable.
            loc.LanguageChanging -= Loc_LanguageChanging;
            (loc as IDisposable)?.Dispose();

            // In WPF, Items.Clear is allowed only while the grid has no ItemsSource; with one
            // bound it throws InvalidOperationException.
            headerGrid.Items.Clear();

            localResourceDictionary?.Clear();
            ParameterColumns.Clear();
            // Setting ReconnectDataSource to null releases the view's reference to the reconnect
            // source.
            ReconnectDataSource = null;
        }

        /// <summary>
        /// Clears the checkbox for filtering parameters.
        /// </summary>
        /// <param name="filteringOriginator">The filtering originator.</param>
        public void ClearFilteringCheckBox(ParameterFilterEventArgs.FilteringCommandOriginator filteringOriginator)
        {
            // Only these two originators uncheck a box; any other originator leaves both
            // checkboxes unchanged.
            if (filteringOriginator == ParameterFilterEventArgs.FilteringCommandOriginator.FilterText)
                FilterCheckbox.IsChecked = false;
            else if (filteringOriginator == ParameterFilterEventArgs.FilteringCommandOriginator.FilterNotAtDefault)
                FilterNotAtDefault.IsChecked = false;
        }

        #endregion        

        #region IParameterBrowserView

        #region Properties

        /// <summary>
        /// This and the other GetValue/SetValue wrappers below store their values in dependency
        /// properties, so XAML bindings and styles see the same values these accessors read and
        /// write.
        /// </summary>
        public bool CanAddParameter
        {
            get => (bool) GetValue(CanAddParameterProperty);
            set => SetValue(CanAddParameterProperty, value);
        }

        public bool CanChangeDrive
        {
            get => (bool) GetValue(CanChangeDriveProperty);
            set => SetValue(CanChangeDriveProperty, value);
        }

        public bool CanChangeDriveItem
        {
            get => (bool) GetValue(CanChangeDriveItemProperty);
            set => SetValue(CanChangeDriveItemProperty, value);
        }

        public bool CanDeleteParameter
        {
            get => (bool) GetValue(CanDeleteParameterProperty);
            set => SetValue(CanDeleteParameterProperty, value);
        }

        public bool CanEnableUpdating
        {
            get => (bool) GetValue(CanEnableUpdatingProperty);
            set => SetValue(CanEnableUpdatingProperty, value);
        }

        public Visibility ChangeDriveVisibility
        {
            get => (Visibility) GetValue(ChangeDriveVisibilityProperty);
            set => SetValue(ChangeDriveVisibilityProperty, value);
        }

        public Visibility CustomButtonVisibility
        {
            get => (Visibility) GetValue(CustomButtonVisibilityProperty);
            set => SetValue(CustomButtonVisibilityProperty, value);
        }


        public Visibility DownloadSetVisibility
        {
            get => (Visibility) GetValue(DownloadSetVisibilityProperty);
            set => SetValue(DownloadSetVisibilityProperty, value);
        }

        public Visibility ExpandButtonVisibility
        {
            get => (Visibility) GetValue(ExpandButtonVisibilityProperty);
            set => SetValue(ExpandButtonVisibilityProperty, value);
        }

        /// <summary>
        /// Setting false stops updating on every item; setting true resumes updating only for items
        /// whose IsVisible is true. Only items of type BrowserParameterItem are touched.
        /// </summary>
        public override bool HasFocus
        {
            get => hasFocus;
            set
            {
                hasFocus = value;
                foreach (var item in headerGrid.Items.OfType<BrowserParameterItem>())
                {
                    item.IsUpdating = hasFocus && item.IsVisible;
                }
            }
        }

        public bool IsCopyEnabled
        {
            get => (bool) GetValue(IsCopyEnabledProperty);
            set => SetValue(IsCopyEnabledProperty, value);
        }

        public bool IsCopyWindowEnabled
        {
            get => (bool) GetValue(IsCopyWindowEnabledProperty);
            set => SetValue(IsCopyWindowEnabledProperty, value);
        }

        public bool IsDownloadSetEnabled
        {
            get => (bool) GetValue(IsDownloadSetEnabledProperty);
            set => SetValue(IsDownloadSetEnabledProperty, value);
        }

        public bool IsDownloadToDriveButtonVisible
        {
            get => (bool) GetValue(IsDownloadToDriveButtonVisibleProperty);
            set => SetValue(IsDownloadToDriveButtonVisibleProperty, value);
        }

        public bool IsExportEnabled
        {
            get => (bool) GetValue(IsExportEnabledProperty);
            set => SetValue(IsExportEnabledProperty, value);
        }

        public bool IsOfflineValueColumnVisible
        {
            get => (bool) GetValue(IsOfflineValueColumnVisibleProperty);
            set => SetValue(IsOfflineValueColumnVisibleProperty, value);
        }

        public bool IsPrintEnabled
        {
            get => (bool) GetValue(IsPrintEnabledProperty);
            set => SetValue(IsPrintEnabledProperty, value);
        }

        public bool IsSaveParameterEnabled
        {
            get => (bool) GetValue(IsSaveParameterEnabledProperty);
            set => SetValue(IsSaveParameterEnabledProperty, value);
        }

        public bool IsTransferToDriveEnabled
        {
            get => (bool) GetValue(IsTransferToDriveEnabledProperty);
            set => SetValue(IsTransferToDriveEnabledProperty, value);
        }

        public Visibility RestoreButtonVisibility
        {
            get => (Visibility) GetValue(RestoreButtonVisibilityProperty);
            set => SetValue(RestoreButtonVisibilityProperty, value);
        }

        public string SaveParameterTooltip
        {
            get => (string) GetValue(SaveParameterTooltipProperty);
            set => SetValue(SaveParameterTooltipProperty, value);
        }

        public double ScrollbarVerticalOffset
        {
            // Reports 0 when no scroll viewer is held, for example after CleanUp.
            get => _gridScrollviewer?.VerticalOffset ?? 0;
            set
            {
                // Without a scroll viewer the requested offset is dropped, not kept for later.
                if (_gridScrollviewer != null)
                {
                    _gridScrollviewer.ScrollToVerticalOffset(value);
                }
            }
        }

        public bool ShowLeftToolBar
        {
            // Only Visible counts as shown, so a Hidden toolbar reads false; writing false
            // collapses the toolbar rather than hiding it.
            get => ExpandToolbar.Visibility == Visibility.Visible;
            set => ExpandToolbar.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        public string Title
        {
            // Title has no storage of its own. It reads and writes iFunctionDescription, and
            // AskToSaveCustomWindow uses it as the dialog title.
            get => iFunctionDescription;
            set => iFunctionDescription = value;
        }

        public string TransferToDriveTooltip
        {
            get => (string) GetValue(TransferToDriveTooltipProperty);
            set => SetValue(TransferToDriveTooltipProperty, value);
        }

        public List<string> VisibleColumns
        {
            get
            {
                var visibleColumns = new List<string>();
                // Every column is expected to be a DataGridTextColumn with a column name set,
                // because the foreach cast and the ToString call rely on both.
                foreach (DataGridTextColumn column in headerGrid.Columns)
                {
                    // Hidden and Collapsed columns are both left out.
                    if (column.Visibility == Visibility.Visible)
                    {
                        // The result follows grid column order, not the order in which the names
                        // were set.
                        visibleColumns.Add(column.GetValue(ExtDataGridColumn.ColumnNameProperty).ToString());
                    }
                }

                return visibleColumns;
            }
            set
            {
                // Example: with columns Name, Value and Unit and a list of Unit, Name, all three
                // columns are collapsed, then Unit and Name are shown. The getter then returns
                // Name, Unit, which is grid order.
                var visibleColumns = value;

                // Hide columns first
                foreach (DataGridColumn column in headerGrid.Columns)
                {
                    ((DataGridTextColumn) column).Visibility = Visibility.Collapsed;
                }

                // Show requested columns
                foreach (var columnName in visibleColumns)
                {
                    // Names are compared with exact, case-sensitive equality. A requested name
                    // that matches no column is ignored, and a name listed twice is simply shown
                    // again.
                    foreach (DataGridTextColumn column in headerGrid.Columns)
                    {
                        // The name is read on every pass, so the work grows with requested names
                        // times columns.
                        var name = column.GetValue(ExtDataGridColumn.ColumnNameProperty).ToString();

                        if (name == columnName)
                        {
                            column.Visibility = Visibility.Visible;
                        }
                    }
                }

            }
        }

        #endregion

        #region Events

        /// <summary>
        /// SaveParameterSource subscribers share viewEventHandler with AskToSaveCustomWindow, so
        /// they are the handlers invoked when the user confirms saving.
        /// </summary>
        public event EventHandler<EventArgs> SaveParameterSource
        {
            add => viewEventHandler += value;
            remove => viewEventHandler -= value;
        }

        /// <summary>
        /// Subscribers are stored in parameterEventHandler; nothing in this code raises it.
        /// </summary>
        public event EventHandler<ParameterEventArgs> SendToMonitor
        {
            add => parameterEventHandler += value;
            remove => parameterEventHandler -= value;
        }

        #endregion

        #endregion
    }
}
