using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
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
using ParameterTexts = Core.Lib.Interface.ILocalizationProvider.ParameterTexts;

namespace Core.Modules.ParameterBrowser.Views
{
    /// <summary>
    /// Interaction logic for ParameterBrowserView_V2.xaml
    /// </summary>
    public partial class ParameterBrowserView_V2 : ViewControl, IParameterBrowserView, IViewWithClosing, IView, INotifyPropertyChanged
    {
        #region Accessors & Private Members

        private BaseParameterBrowserViewModel GetViewModel()
        {
            return DataContext as BaseParameterBrowserViewModel;
        }

        private int RowHandle
        {
            get => iHOfooQ0aa;
            set => iHOfooQ0aa = value;
        }

        public bool IsCustomParameterWindow
        {
            get => QKVfiZPMbl;
            set => QKVfiZPMbl = value;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Ask the user whether to save the custom parameter window or not.
        /// </summary>
        public void AskToSaveCustomWindow()
        {
            // The prompt appears only when the flag in this field is set. Without it, closing the
            // view shows no dialog.
            if (JQHvaK5DNu)
            {
                var saveDialogMessage = (string) this.loc.Parameters(ParameterTexts.CUSTOM_WINDOW_SAVE_REQUESTED);
                // The dialog gets its own new EventAggregator, so events it publishes don't reach
                // the shared aggregator used by the rest of the view. The 350 and 150 are the
                // dialog size passed to CustomDisplayDialog.
                var saveDialog = new CustomDisplayDialog(new EventAggregator(), Title, saveDialogMessage, 350, 150, false);
                // OnCustomWindowSaved runs only when CreateCustomWindow returns true. If the user
                // declines or the save fails, nothing else happens.
                if (saveDialog.CreateCustomWindow(null, true, true))
                    OnCustomWindowSaved();
            }
        }

        /// <summary>
        /// Clean all async events and subscribed method to avoid memory leaks.
        /// </summary>
        public void CleanUp()
        {
            // Unsubscribing from the shared aggregator first means no further
            // ParameterChangedEvent reaches this view while the grid is being torn down below.
            EventAggregatorProvider.Instance.Unsubscribe<ParameterChangedEvent>(yprfKltOpR);

            Clean();

            headerGrid.SizeChanged -= OnHeaderGridSizeChanged;
            headerGrid.ContextMenuOpening -= RightClickHeaderGrid;
            headerGrid.LoadingRow -= OnHeaderGridLoadingRow;
            // The scroll viewer can be null here, for example if the view is cleaned up before it
            // was found, so the handler is removed only when it exists.
            if (r4dvODQVVx != null)
            {
                r4dvODQVVx.ScrollChanged -= OnScrollViewerScrollChanged;
            }

            headerGrid.BeginningEdit -= HeaderGrid_BeginningEdit;
            // Columns are cleared after the grid handlers are detached, so column removal does not
            // trigger those handlers during teardown.
            headerGrid.Columns.Clear();
            headerGrid.SelectedItem = null;

            // The handler is removed before the disposal on the next line, so no language change
            // is delivered to a view that is closing.
            loc.LanguageChanging -= OnLanguageChanging;
            (loc as IDisposable)?.Dispose();

            var dataSource = DataContext as IParameterBrowserDataSource;
            if (dataSource != null)
                dataSource.PropertyChanged -= null;

            // Clearing Items on a DataGrid whose ItemsSource is bound throws
            // InvalidOperationException, so this assumes items were added directly rather than
            // through ItemsSource.
            headerGrid.Items.Clear();

            // Removing keys while enumerating Keys can throw InvalidOperationException once the
            // dictionary has at least one entry. An empty dictionary passes through without error.
            foreach (var resourceDictionaryKey in localResourceDictionary.Keys)
            {
                localResourceDictionary.Remove(resourceDictionaryKey);
            }

            // Each column releases its own resources. The collection must not be null when this
            // runs.
            foreach (var column in FUpvlPNmPf)
                column.CleanUp();
            // Setting this to null drops the reconnect callback, so the view cannot be reconnected
            // after cleanup.
            ReconnectDataSource = null;
        }

        /// <summary>
        /// Clears the checkbox for filtering parameters.
        /// </summary>
        /// <param name="filteringOriginator">The filtering originator.</param>
        public void ClearFilteringCheckBox(ParameterFilterEventArgs.FilteringCommandOriginator filteringOriginator)
        {
            if (filteringOriginator == ParameterFilterEventArgs.FilteringCommandOriginator.FilterIsChecked)
                FilterCheckbox.IsChecked = false;
            else if (filteringOriginator == ParameterFilterEventArgs.FilteringCommandOriginator.FilterNotAtDefault)
                FilterNotAtDefault.IsChecked = false;
        }

        #endregion        

        #region IParameterBrowserView

        #region Properties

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
        /// Focus drives live updates. Gaining focus activates the parameter items currently in the
        /// grid, and losing it deactivates them. Every set re-applies this, even when the value has
        /// not changed.
        /// </summary>
        public override bool HasFocus
        {
            get => RwcvgETHcn;
            set
            {
                RwcvgETHcn = value;
                if (RwcvgETHcn)
                {
                    var gridParameters = GetGridParameterItems();
                    ActivateParameterItems(gridParameters);
                }
                else
                {
                    var gridParameters = GetGridParameterItems();
                    DeactivateParameterItems(gridParameters);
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

        /// <summary>
        /// Without a scroll viewer, reads return 0 and writes are ignored.
        /// </summary>
        public double ScrollbarVerticalOffset
        {
            get => r4dvODQVVx?.VerticalOffset ?? 0;
            set
            {
                if (r4dvODQVVx != null)
                {
                    r4dvODQVVx.ScrollToVerticalOffset(value);
                }
            }
        }

        public bool ShowLeftToolBar
        {
            get => S7ovNAfYBU;
            // The getter and setter use different storage. Reads return the backing field, and
            // writes go through ShowLeftToolbar, which is expected to keep that field in step.
            set => ShowLeftToolbar(value);
        }

        public string Title
        {
            get => GHUfFJIL2C;
            set => GHUfFJIL2C = value;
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
                // Each column is cast to DataGridTextColumn, so any other column type in the grid
                // throws InvalidCastException. The column name comes from the attached
                // ExtDataGridColumn.ColumnName property, and a column without that value throws on
                // ToString.
                foreach (DataGridTextColumn column in headerGrid.Columns)
                {
                    if (column.Visibility == Visibility.Visible)
                    {
                        visibleColumns.Add(column.GetValue(ExtDataGridColumn.ColumnNameProperty).ToString());
                    }
                }

                return visibleColumns;
            }
            set
            {
                // A null list throws when the requested names are enumerated. An empty list leaves
                // every column collapsed.
                var visibleColumns = value;

                // Hide columns first
                foreach (DataGridColumn column in headerGrid.Columns)
                {
                    ((DataGridTextColumn) column).Visibility = Visibility.Collapsed;
                }

                // To be able to show all columns, use the collapsed visibility on every columns.
                ShowAllColumns(Visibility.Collapsed);

                // Show requested columns
                foreach (var columnName in visibleColumns)
                {
                    // Names are compared with exact, case-sensitive equality. A requested name
                    // that matches no column is ignored, and a name listed twice is simply shown
                    // again. Each column that is shown is also saved, so its visibility persists.
                    foreach (DataGridTextColumn column in headerGrid.Columns)
                    {
                        var name = column.GetValue(ExtDataGridColumn.ColumnNameProperty).ToString();

                        if (name == columnName)
                        {
                            column.Visibility = Visibility.Visible;

                            SaveColumnVisibility(columnName, column.Visibility);
                        }
                    }
                }

                // Requested columns are visible, set the others to hidden.
                RemoveNotVisibleColumns();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Both events forward to private delegates, so subscribers are stored on those fields and
        /// removing a handler that was never added does nothing.
        /// </summary>
        public event EventHandler<EventArgs> SaveParameterSource
        {
            add => Hjnf9q2rIr += value;
            remove => Hjnf9q2rIr -= value;
        }

        public event EventHandler<ParameterEventArgs> SendToMonitor
        {
            add => azs += value;
            remove => azs -= value;
        }

        #endregion

        #endregion
    }
}
