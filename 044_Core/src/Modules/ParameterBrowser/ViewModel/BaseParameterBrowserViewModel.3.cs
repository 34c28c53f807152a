using ActiproSoftware.Windows.Controls.Docking;
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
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

        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only on explicit Dispose; the finalizer path must not touch
            // other objects.
            if (disposing)
            {
                // Unsubscribing from the aggregator events stops module-wide events from keeping
                // this instance alive or calling into it after disposal.
                EventAggregator.GetEvent<ParameterBrowserModuleClosingEvent>().Unsubscribe(ModuleClosing);
                ((PubSubEvent<EventArgs>)EventAggregator.GetEvent<RefreshingConnectedDrivesEvent>()).Unsubscribe(RefreshViewEventHandler);
                ClearCopyList();

                if (UserSetViewModel != null)
                {
                    (UserSetViewModel as IBaseUserSetViewModel).SourceConnectionChanged -= OnUserSetViewModel_SourceConnectionChanged;
                    UserSetViewModel.PropertyChanged -= OnUserSetMenuViewModel_PropertyChanged;
                    // Handlers are removed before disposing the user set model so no change
                    // notification reaches this instance while it tears down.
                    UserSetViewModel.Dispose();
                    UserSetViewModel = null;
                }

                DriveAccessibilityService = null;

                if (DriveInstance != null)
                {
                    DriveInstance.Notification -= OnDriveForSingleViewNotification;
                    DriveInstance = null;
                }

                if (ParameterBrowserView != null)
                {
                    // The model is detached before the handlers are removed and the reference
                    // cleared, so the view stops binding to this instance first.
                    ParameterBrowserView.DetachModel();
                    ParameterBrowserView.ChangeDriveTarget -= ParameterBrowserView_ChangeDriveTarget;
                    ParameterBrowserView.CopyOfflineValuesToDrive -= ParameterBrowserView_CopyOfflineValuesToDrive;
                    ParameterBrowserView.SaveParameterSource -= ParameterBrowserView_SaveParameterSource;
                    ParameterBrowserView.ParameterEntered -= ParameterBrowserView_OnParameterEntered;
                    ParameterBrowserView.SendToMonitor -= OnSendToMonitor;
                    ParameterBrowserView.CopyParameter -= OnCopyParameter;
                    ParameterBrowserView.FilterStatusChangedEventHandler -= ParameterBrowserViewFilterStatusChanged;
                    ParameterBrowserView.GroupVisibilityChanging -= ParameterBrowserView_OnGroupVisibilityChanging;
                    ParameterBrowserView.ExpandingCollapsingParameters -= ParameterBrowserView_ExpandingCollapsingParameters;
                    ParameterBrowserView = null;
                }

                DetachDriveParameterSource();
            }
        }

        protected virtual void InitializeView()
        {
            if (ParameterBrowserView == null)
            {
                return;
            }

            ParameterBrowserView.AttachModel(this);
            ParameterBrowserView.SaveParameterSource += ParameterBrowserView_SaveParameterSource;
            ParameterBrowserView.ParameterEntered += ParameterBrowserView_OnParameterEntered;
            ParameterBrowserView.SendToMonitor += OnSendToMonitor;
            ParameterBrowserView.CopyParameter += OnCopyParameter;
            ParameterBrowserView.FilterStatusChangedEventHandler += ParameterBrowserViewFilterStatusChanged;
            ParameterBrowserView.GroupVisibilityChanging += ParameterBrowserView_OnGroupVisibilityChanging;
            ParameterBrowserView.ExpandingCollapsingParameters += ParameterBrowserView_ExpandingCollapsingParameters;
            ParameterBrowserView.CopyOfflineValuesToDrive += ParameterBrowserView_CopyOfflineValuesToDrive;
            ParameterBrowserView.ChangeDriveTarget += ParameterBrowserView_ChangeDriveTarget;
            // The view gets a delegate returning this instance, so it can reach its owning model
            // later without holding a typed reference.
            ParameterBrowserView.Dispose = () => this;
            ParameterBrowserView.CanClose = OnParameterBrowserView_CanClose;
        }

        protected DriveAccessibility IsSaveParameterEnabled()
        {
            // Without a watched drive the browser is treated as online, so saving is offered
            // without consulting the accessibility service.
            return DriveInstance == null ? DriveAccessibility.Online : DriveAccessibilityService.IsSaveParametersAvailable(DriveInstance);
        }

        protected DriveAccessibility IsTransferToDriveEnabled()
        {
            // Same rule as for saving: no drive means Online.
            return DriveInstance == null ? DriveAccessibility.Online : DriveAccessibilityService.IsTransferToDriveEnabled(DriveInstance);
        }

        /// <summary>
        /// Reads the parameter from drive or target module asynchronously and updates the parameter values and parameter list.
        /// </summary>
        /// <param name="worker">Backgroundworker in which the async load is executed.</param>
        protected void LoadParametersAsync(BackgroundWorker worker)
        {
            var progressDialog = new ProgressDialog(true, LocalizationProvider);
            progressDialog.ProgressBarVisibility = Visibility.Hidden;
            progressDialog.CancellationVisibility = Visibility.Visible;
            progressDialog.Title = LocalizationProvider.GetTranslation(GeneralResourceIDHolder.DialogLoadingWait);
            progressDialog.IndeterminateWaiting = true;
            progressDialog.Show();

            // disable parameter browser gui block and close progress dialog when operation is completed after updating the values
            worker.RunWorkerCompleted += (backgroundWorkerSender, backgroundWorkerCompletedEventArgs) =>
            {
                progressDialog.BusyIndicator.IsBusy = false;
                progressDialog.Close();
            };
            worker.DoWork += (backgroundWorkerSender, backgroundWorkerDoWorkEventArgs) =>
            {
                // The field is cleared first so that a failed or empty load in
                // LoadParamsFromOtherSources leaves it null and the default-value load below is
                // skipped instead of reusing the previous source.
                jNDGrvQ8nv = null;
                LoadParamsFromOtherSources();

                // load default values for detected parameters
                jNDGrvQ8nv?.LoadValuesFromParameterList();
            };
            worker.RunWorkerAsync();
        }

        protected virtual bool LoadParamsFromOtherSources()
        {
            // The group list is copied before iterating, so groups added to the source while the
            // user set is being filled do not invalidate the enumeration.
            var originalGroups = jNDGrvQ8nv?.GroupList != null ? jNDGrvQ8nv.GroupList.ToList() : null;

            foreach (var group in (originalGroups
                    ?? Enumerable.Empty<IDriveParameterGroup>()))
            {
                // Each group is checked against the first user set only; this assumes UserSets
                // holds at least one entry whenever UserSetViewModel is set.
                UserSetViewModel?.AddGroup(group.IsUserDefined(UserSetViewModel?.UserSets[0].Id));
            }

            return true;
        }

        protected virtual void OfflineDriveParameterSourceConnectionChangedEventHandler(object sender, ConnectionChangedEventArgs e)
        {
        }

        protected void OnDriveForSingleViewNotification(object sender, DriveNotificationEventArgs e)
        {
            // Notifications from any drive other than the one this view watches are ignored, since
            // a shared drive object can raise them for several listeners.
            if (e?.DriveProperties == null || DriveInstance != sender)
            {
                return;
            }

            switch (e?.DriveProperties?.State)
            {
                case DriveState.NotAccessible:
                case DriveState.ReconnectionFailed:
                    // Drive notifications can arrive on a non-UI thread, so the refresh is
                    // marshalled through the dispatcher before it touches the view.
                    DispatcherProxy.Invoke(new Action(RefreshView));
                    return;
            }
        }

        /// <summary>
        /// async void is used only to match the event handler signature; nothing is awaited, so the
        /// body runs synchronously.
        /// </summary>
        protected async void OnUserSetMenuViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null)
                return;

            switch (e.PropertyName)
            {
                // handle set selector changes and sent it to filterable parameter source
                case nameof(UserSetViewModel.SelectedSet):
                    var parameterSet = UserSetViewModel.SelectedSet;
                    // Matching by Id yields the set instance held in UserSets rather than the
                    // selector's object; if none matches, SelectedUserSet becomes null.
                    var selectedUserSet = UserSetViewModel.UserSets.Where(x => parameterSet.Id == x.Id);
                    SelectedUserSet = selectedUserSet.FirstOrDefault();
                    ParameterBrowserView.ShowGroupParameterNames(false);
                    UpdateFilterableParameterSourceDataContext();
                    // Choosing a user set replaces the default filtering, so the flag is cleared
                    // after the new data context is applied.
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

        protected void ParameterBrowserViewFilterStatusChanged(object sender, ParameterFilterEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // A filter with no match leaves the current filter state untouched, so the view keeps
            // showing the last valid result.
            if (e.NoMatch)
            {
                return;
            }

            IsFiltering = e.Filtering;
            FilteringAtDefault = e.FilteringAtDefault;
            // Any accepted filter change clears a pending cancellation so the next filtering pass
            // is not aborted straight away.
            CancellationPending = false;
            FilterString = e.FilterBoxText;
            CommandOriginator = e.CommandOriginator;
            if (e.ShowOptExParameters)
            {
                ParameterBrowserView.ShowOptionExtParameters();
            }
            else if (e.HideOptExParameters)
            {
                ParameterBrowserView.ShowOptionExtParameters(false);
            }
        }

        protected bool ParametersAreAlreadyLoaded()
        {
            // A group with an empty ParameterList counts as not yet loaded; a null group list
            // counts as loaded, so callers skip loading when there is nothing to load.
            bool allGroupsLoaded = true;
            if (((IParameterBrowserDataSource)this).GroupList == null)
                return true;

            foreach (var g in ((IParameterBrowserDataSource)this).GroupList)
            {
                if (g.ParameterList.Count == 0)
                    allGroupsLoaded = false;
            }

            return allGroupsLoaded;
        }

        protected virtual void ParameterSourceConnectionChangedEventHandler(object sender, ConnectionChangedEventArgs e)
        {
        }

        protected void ParameterSourceUserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            // A null argument is treated like a logout, so the window closes whenever
            // authentication state is unclear.
            if (e == null || e.Authenticated == false)
            {
                CloseWindow();
            }
        }

        protected virtual void RefreshView()
        {
            ReloadParameters();

            // Parameters are reloaded before the view is reset, so the reset shows the fresh
            // groups.
            ParameterBrowserView.OnReset();
        }

        protected void ReloadParameters(CancellationToken? cancellationToken = null)
        {
            jlHG6S59O4.ReloadParameters(cancellationToken);
        }

        protected async Task ReloadParametersAsync()
        {
            await Task.Run(() => ReloadParameters());
        }

        #endregion Protected Methods

        #region Private Methods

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

        private static void ShowItemsAndExpandGroups(IEnumerable<BrowserParameterItem> items)
        {
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                // Only group rows are expanded; plain parameter rows get IsExpanded false so no
                // stale expansion state remains.
                bool isExpanded = item.IsGroup;
                item.IsVisible = true;
                item.IsExpanded = isExpanded;
            }
        }

        #endregion Private Methods
    }
}
