/*
 * Wires the view, the current drive, the user set menu and the event aggregator to this model, and
 * unwires them again when it is disposed. Parameter rows are loaded and reloaded on background
 * threads, and all reload paths end in groupsAndParametersHandler.ReloadParameters. Drive
 * notifications and drive refresh events redraw the view through DispatcherProxy. Filter and
 * expand events from the view are copied into the model's filter properties, and macros (user
 * parameter sets) on the offline source are created and deleted through dialogs. InitializeView
 * attaches the view handlers that Dispose later removes.
 */
using ActiproSoftware.Windows.Controls.Docking;
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.Modules.OfflineModules.OfflineDrive;
using Core.Modules.ParameterBrowser.GroupsAndParameters;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
using Core.Modules.ParameterBrowser.UserSets;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    public abstract partial class BaseParameterBrowserViewModel : BaseViewModel, IBaseParameterBrowserViewModel, IParameterBrowserDataSource
    {
        #region Protected Methods

        /// <summary>
        /// Does work only when disposing is true. Each handler is detached so the view, the drive
        /// and the event aggregator no longer reach this model, and the fields are set to null, so
        /// later calls such as IsSaveParameterEnabled see no drive and answer Unlocked.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EventAggregator.GetEvent<ParameterBrowserModuleClosingEvent>().Unsubscribe(OnParameterBrowserClosing);
                ((PubSubEvent<EventArgs>)EventAggregator.GetEvent<RefreshingConnectedDrivesEvent>()).Unsubscribe(OnRefreshingConnectedDrives);
                ClearCopyList();

                // Both handlers are removed before the menu is disposed, so nothing it raises
                // while disposing calls back into this model.
                if (UserSetMenuViewModel != null)
                {
                    UserSetMenuViewModel.SourceConnectionChanged -= OnUserSetViewModel_SourceConnectionChanged;
                    UserSetMenuViewModel.PropertyChanged -= OnUserSetMenuViewModel_PropertyChanged;
                    UserSetMenuViewModel.Dispose();
                    UserSetMenuViewModel = null;
                }

                DriveAccessibilityService = null;

                if (DriveInstance != null)
                {
                    DriveInstance.Notification -= OnDriveForSingleViewNotification;
                    DriveInstance = null;
                }

                // Clears the DataContext and removes the view handlers that InitializeView
                // attached.
                if (ParameterBrowserView != null)
                {
                    ParameterBrowserView.DataContext = null;
                    ParameterBrowserView.ChangeDriveTarget -= ParameterBrowserView_ChangeDriveTarget;
                    ParameterBrowserView.CopyOfflineValuesToDrive -= ParameterBrowserView_CopyOfflineValuesToDrive;
                    ParameterBrowserView.SaveParameterSource -= ParameterBrowserView_SaveParameterSource;
                    ParameterBrowserView.ParameterEntered -= ParameterBrowserView_OnParameterEntered;
                    ParameterBrowserView.SendToMonitor -= OnCreateMonitorForParameter;
                    ParameterBrowserView.CopyParameter -= OnCopyParameter;
                    ParameterBrowserView.FilterStatusChangedEventHandler -= ParameterBrowserViewFilterStatusChanged;
                    ParameterBrowserView.GroupVisibilityChanging -= ParameterBrowserView_OnGroupVisibilityChanging;
                    ParameterBrowserView.ExpandingCollapsingParameters -= ParameterBrowserView_ExpandingCollapsingParameters;
                    ParameterBrowserView = null;
                }

                DetachDriveParameterSource();
            }
        }

        /// <summary>
        /// Does nothing when there is no view.
        /// </summary>
        protected virtual void InitializeView()
        {
            if (ParameterBrowserView == null)
            {
                return;
            }

            ParameterBrowserView.DataContext = this;
            // The columns follow the model's user sets, so the view makes them once it has the model.
            ParameterBrowserView.Initialize();
            ParameterBrowserView.SaveParameterSource += ParameterBrowserView_SaveParameterSource;
            ParameterBrowserView.ParameterEntered += ParameterBrowserView_OnParameterEntered;
            ParameterBrowserView.SendToMonitor += OnCreateMonitorForParameter;
            ParameterBrowserView.CopyParameter += OnCopyParameter;
            ParameterBrowserView.FilterStatusChangedEventHandler += ParameterBrowserViewFilterStatusChanged;
            ParameterBrowserView.GroupVisibilityChanging += ParameterBrowserView_OnGroupVisibilityChanging;
            ParameterBrowserView.ExpandingCollapsingParameters += ParameterBrowserView_ExpandingCollapsingParameters;
            ParameterBrowserView.CopyOfflineValuesToDrive += ParameterBrowserView_CopyOfflineValuesToDrive;
            ParameterBrowserView.ChangeDriveTarget += ParameterBrowserView_ChangeDriveTarget;
            // The view gets this model through a delegate, and its close check goes to
            // OnParameterBrowserView_CanClose, which may ask about saving the user sets.
            ParameterBrowserView.Dispose = () => this;
            ParameterBrowserView.CanClose = OnParameterBrowserView_CanClose;
        }

        /// <summary>
        /// With no drive instance, saving is treated as unlocked; otherwise the accessibility
        /// service decides for that drive.
        /// </summary>
        protected DriveAccessibility IsSaveParameterEnabled()
        {
            return DriveInstance == null ? DriveAccessibility.Unlocked : DriveAccessibilityService.CanCreateBackupOfDrive(DriveInstance);
        }

        /// <summary>
        /// Same rule as IsSaveParameterEnabled, but the service checks write access to the drive.
        /// </summary>
        protected DriveAccessibility IsTransferToDriveEnabled()
        {
            return DriveInstance == null ? DriveAccessibility.Unlocked : DriveAccessibilityService.CanWriteToDrive(DriveInstance);
        }

        /// <summary>
        /// Reads the parameter from drive or target module asynchronously and updates the parameter values and parameter list.
        /// </summary>
        /// <param name="worker">Backgroundworker in which the async load is executed.</param>
        protected void LoadParametersAsync(BackgroundWorker worker)
        {
            // The progress bar is hidden, so the dialog only shows the wait text while the worker
            // runs.
            var progressDialog = new ProgressDialog(true, LocalizationProvider);
            progressDialog.ProgressBarVisibility = Visibility.Hidden;
            progressDialog.CancelButtonVisibility = Visibility.Visible;
            progressDialog.Description = LocalizationProvider.GetTranslation(GeneralResourceIDHolder.DialogLoadingWait);
            progressDialog.CreateCustomWindow();

            // disable parameter browser gui block and close progress dialog when operation is completed after updating the values
            worker.RunWorkerCompleted += (backgroundWorkerSender, backgroundWorkerCompletedEventArgs) =>
            {
                progressDialog.Close();
            };
            // Both handlers must be attached before RunWorkerAsync; DoWork runs on a thread pool
            // thread, so the reload happens off the UI thread.
            worker.DoWork += (backgroundWorkerSender, backgroundWorkerDoWorkEventArgs) =>
            {
                LoadParamsFromOtherSources();

                // load the values of the detected parameters
                ReloadParameters();
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Asks the user set model to load each group of the drive source by group index. The group
        /// list is copied with ToList, so the loop does not run over the live collection. With no
        /// source or no group list nothing is loaded. This base version returns true in every case.
        /// </summary>
        protected virtual bool LoadParamsFromOtherSources()
        {
            var originalGroups = DriveParameterSource?.GroupList != null ? DriveParameterSource.GroupList.ToList() : null;

            foreach (var group in (originalGroups
                    ?? Enumerable.Empty<IDriveParameterGroup>()))
            {
                UserSetViewModel?.LoadParameters(group.Index);
            }

            return true;
        }

        protected virtual void OfflineDriveParameterSourceConnectionChangedEventHandler(object sender, ConnectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handles notifications only from the drive currently shown; null arguments and other
        /// senders are ignored.
        /// </summary>
        protected void OnDriveForSingleViewNotification(object sender, DriveNotificationEventArgs e)
        {
            if (e?.Notification == null || DriveInstance != sender)
            {
                return;
            }

            if (e.Notification.ParametersHaveChanged)
            {
                // RefreshView touches the view, so it is run through DispatcherProxy.
                DispatcherProxy.Invoke(new Action(RefreshView));
            }
        }

        /// <summary>
        /// async void is used only to match the event handler signature; the reload runs in the
        /// background.
        /// </summary>
        protected async void OnUserSetMenuViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null)
                return;

            // Only a change of UserSetViewModel is acted on; other property names fall through the
            // switch.
            switch (e.PropertyName)
            {
                // the user sets of the drive were switched: their rows are built again
                case nameof(IBaseUserSetViewModel.UserSetViewModel):
                    await ReloadParametersAsync();
                    // Switching the user sets replaces the default filtering, so the flag is
                    // cleared once the rows are built again.
                    this.FilteringAtDefault = false;
                    break;
            }
        }

        protected virtual void OnUserSetViewModel_SourceConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
        }

        protected virtual void ParameterBrowserView_ChangeDriveTarget(object sender, ChangeDriveEventArgs e)
        { }

        protected virtual void ParameterBrowserView_CopyOfflineValuesToDrive(object sender, EventArgs e)
        { }

        protected virtual void ParameterBrowserView_SaveParameterSource(object sender, EventArgs e)
        { }

        /// <summary>
        /// Copies the filter state the view reports into the model and clears CancellationPending
        /// for the new filter. A null argument changes nothing.
        /// </summary>
        protected void ParameterBrowserViewFilterStatusChanged(object sender, ParameterFilterEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            IsFiltering = e.IsFiltering;
            FilteringAtDefault = e.IsFilteringAtDefault;
            CancellationPending = false;
            FilterString = e.SearchWord;
            CommandOriginator = e.CommandOriginator;
        }

        /// <summary>
        /// Returns true when there is no source or group list, and false as soon as any group has
        /// no parameters; for groups holding 3, 0 and 5 parameters the result is false. An empty
        /// group list gives true.
        /// </summary>
        protected bool ParametersAreAlreadyLoaded()
        {
            bool allGroupsLoaded = true;
            if (DriveParameterSource?.GroupList == null)
                return true;

            foreach (var g in DriveParameterSource.GroupList)
            {
                if (g.ParameterList.Count == 0)
                    allGroupsLoaded = false;
            }

            return allGroupsLoaded;
        }

        protected virtual void ParameterSourceConnectionChangedEventHandler(object sender, ConnectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// A missing argument counts the same as a user who is no longer authenticated, and both
        /// close the window.
        /// </summary>
        protected void ParameterSourceUserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            if (e == null || e.IsUserAuthenticated == false)
            {
                CloseWindow();
            }
        }

        /// <summary>
        /// Rows are reloaded first so that the view redraws the new data.
        /// </summary>
        protected virtual void RefreshView()
        {
            ReloadParameters();

            ParameterBrowserView.RefreshView();
        }

        /// <summary>
        /// Every reload path ends here; the optional token is passed on unchanged to the handler.
        /// </summary>
        protected void ReloadParameters(CancellationToken? cancellationToken = null)
        {
            groupsAndParametersHandler.ReloadParameters(cancellationToken);
        }

        /// <summary>
        /// Runs the reload on the thread pool without a cancellation token.
        /// </summary>
        protected async Task ReloadParametersAsync()
        {
            await Task.Run(() => ReloadParameters());
        }

        #region Macros

        /// <summary>
        /// The offline source whose macros (user parameter sets) the browser shows, null when there
        /// is none; its macro and connection changes reach the handlers below.
        /// </summary>
        protected OfflineDriveParameterSourceX80 OfflineDriveParameterSourceX80
        {
            get => offlineDriveParameterSourceX80;
            // The old source's handlers are removed before the new one is attached, so only one
            // source's events arrive. Setting the same instance again removes and re-adds them,
            // which keeps a single subscription, and setting null detaches them.
            set
            {
                if (offlineDriveParameterSourceX80 != null)
                {
                    offlineDriveParameterSourceX80.MacroChanged -= DriveParameterSource_MacroChanged;
                    offlineDriveParameterSourceX80.ConnectionChanged -= OfflineDriveParameterSourceConnectionChangedEventHandler;
                }

                offlineDriveParameterSourceX80 = value;
                if (value != null)
                {
                    value.MacroChanged += DriveParameterSource_MacroChanged;
                    value.ConnectionChanged += OfflineDriveParameterSourceConnectionChangedEventHandler;
                }
            }
        }

        private OfflineDriveParameterSourceX80 offlineDriveParameterSourceX80;

        /// <summary>
        /// False when there is no offline source or its macro list is full.
        /// </summary>
        protected virtual bool CanAddMacro()
        {
            return OfflineDriveParameterSourceX80 != null && !OfflineDriveParameterSourceX80.IsMacroListFull();
        }

        /// <summary>
        /// False when there is no offline source or it has no macros.
        /// </summary>
        protected virtual bool CanDeleteMacro()
        {
            return OfflineDriveParameterSourceX80 != null && !OfflineDriveParameterSourceX80.IsMacroListEmpty();
        }

        /// <summary>
        /// Uses the offline source without a null check, so it must be set; CanAddMacro tests that.
        /// The dialog is owned by the view's window and gets the existing parameter sets.
        /// </summary>
        protected void AddMacro()
        {
            var dialog = new NewMacroDialog(Window.GetWindow(ParameterBrowserView), OfflineDriveParameterSourceX80.GetAllParameterSets());
            dialog.OnOk += OnAddMacro;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Creates the macro the dialog asks for: empty, from the parameter values or from another
        /// macro. A failure keeps the dialog open.
        /// </summary>
        protected virtual void OnAddMacro(MacroCreateEventParams eventparam)
        {
            // A new MacroParameterSource wraps the offline source on each call. IsError is the
            // negation of the creation result, and any creation type other than the two named
            // falls through to an empty macro.
            var macros = new MacroParameterSource(OfflineDriveParameterSourceX80);
            var config = eventparam.config;
            switch (config.CreationType)
            {
                case MacroCreationType.CopyFromParameterValues:
                    eventparam.IsError = !macros.CreateMacroFromParameterValues(config.MacroName, OriginalSource);
                    break;
                case MacroCreationType.CopyFromMacro:
                    eventparam.IsError = !macros.CreateMacroFromExistingMacro(config.MacroName, config.SourceMacroName);
                    break;
                default:
                    eventparam.IsError = !macros.CreateEmptyMacro(config.MacroName, OriginalSource);
                    break;
            }

            // The columns are rebuilt only after a successful creation.
            if (!eventparam.IsError)
            {
                UpdateMacroColumns();
            }
        }

        /// <summary>
        /// Like AddMacro, it needs the offline source to be set. Columns are rebuilt only when
        /// DeleteParameterSet reports success.
        /// </summary>
        protected void DeleteMacro()
        {
            var dialog = new DeleteMacroDialog(Window.GetWindow(ParameterBrowserView), OfflineDriveParameterSourceX80.GetAllParameterSets());
            dialog.OnOk += deletion =>
            {
                if (OfflineDriveParameterSourceX80.DeleteParameterSet(deletion.MacroName))
                {
                    UpdateMacroColumns();
                }
            };
            dialog.ShowDialog();
        }

        /// <summary>
        /// Macro changes raised by the source trigger the same rebuild as local adds and deletes.
        /// </summary>
        protected virtual void DriveParameterSource_MacroChanged(MacroChangedEventArg e)
        {
            UpdateMacroColumns();
        }

        /// <summary>
        /// The rows are built again, so the macro values shown follow the macros of the source.
        /// </summary>
        protected void UpdateMacroColumns()
        {
            ReloadParameters();
            // The view may be absent, so the null-conditional lets the reload happen without it.
            ParameterBrowserView?.RefreshView();
        }

        /// <summary>
        /// The rows to print; the browsers that show macros leave out the invalid rows.
        /// </summary>
        protected virtual IEnumerable<BrowserParameterItem> FilterParametersForVisuals(IEnumerable<BrowserParameterItem> parameters)
        {
            // The base version returns the rows unchanged.
            return parameters;
        }

        /// <summary>
        /// Both setup methods only reload the rows.
        /// </summary>
        protected void SetUpGroups()
        {
            ReloadParameters();
        }

        protected void SetUpGroupsInitial()
        {
            ReloadParameters();
        }

        #endregion Macros

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Values entered for parameters of other drives are taken over by the same parameters of
        /// this drive; locked parameters keep their value.
        /// </summary>
        private void ParameterBrowserView_OnParameterEntered(object sender, Core.Lib.Events.ParameterEventArgs e)
        {
            // Only ParameterDTO entries are handled. The drive address and the entry's source name
            // are compared after ToUpperInvariant, so "a" and "A" count as the same drive and that
            // entry is skipped.
            IDriveParameterSource source = DriveParameterSource;
            if (source?.DriveProperties == null)
            {
                return;
            }

            foreach (ParameterDTO parameterDto in e.Parameters.OfType<ParameterDTO>())
            {
                if (source.DriveProperties.Address.ToUpperInvariant() != parameterDto.SourceName.ToUpperInvariant())
                {
                    // The parameter is looked up by group and index; a missing parameter is
                    // skipped.
                    ParameterViewModel parameter = source.GetParameterViewModel(parameterDto.Group, parameterDto.Index);
                    if (parameter != null && !parameter.IsLocked)
                    {
                        parameter.ValueAsObject = parameterDto.ValueAsObject;
                    }
                }
            }
        }

        /// <summary>
        /// A group opened or closed in the view loads its parameters and changes their visibility.
        /// </summary>
        private void ParameterBrowserView_OnGroupVisibilityChanging(object sender, GroupVisibilityEventArgs e)
        {
            // The handler takes a list of visibility changes, so the single event is wrapped in a
            // one-item list.
            groupsAndParametersHandler.ChangeParameterBrowserViewGroupsVisibility(Parameters, new List<GroupVisibilityEventArgs> { e });
        }

        /// <summary>
        /// Expand and collapse all take the filter state of the view and apply it to the groups.
        /// </summary>
        private void ParameterBrowserView_ExpandingCollapsingParameters(object sender, ParameterFilterEventArgs e)
        {
            // The filter state has to be stored first, because the expand and visibility update
            // reads it.
            ParameterBrowserViewFilterStatusChanged(sender, e);
            ChangeGroupsAndParametersExpandAndVisibilityState();
        }

        /// <summary>
        /// The view may close once the unsaved user set changes are saved or given up.
        /// </summary>
        private bool OnParameterBrowserView_CanClose()
        {
            // Returns true when there is no user set menu; otherwise the result comes from the
            // ask-and-save step, which runs with a busy indicator.
            return UserSetMenuViewModel == null || ReturnAskAndSaveResultWithBusyIndicator();
        }

        private void OnParameterBrowserClosing(ParameterBrowserModuleClosingEventArgs e)
        {
            // Combined with AND, so a false set by an earlier subscriber is kept.
            e.CanClose = e.CanClose && OnParameterBrowserView_CanClose();
        }

        private void OnRefreshingConnectedDrives(EventArgs e)
        {
            // Redraws through DispatcherProxy, as drive notifications do.
            DispatcherProxy.Invoke(new Action(RefreshView));
        }

        /// <summary>
        /// A null sequence is ignored; otherwise every item gets the same visibility.
        /// </summary>
        private static void SetItemsVisibility(IEnumerable<BrowserParameterItem> items, bool isVisible)
        {
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                item.IsVisible = isVisible;
            }
        }

        /// <summary>
        /// Every item becomes visible; group items are expanded and all other items get IsExpanded
        /// set to false.
        /// </summary>
        private static void ShowItemsAndExpandGroups(IEnumerable<BrowserParameterItem> items)
        {
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                bool isExpanded = item.IsGroup;
                item.IsVisible = true;
                item.IsExpanded = isExpanded;
            }
        }

        #endregion Private Methods
    }
}
