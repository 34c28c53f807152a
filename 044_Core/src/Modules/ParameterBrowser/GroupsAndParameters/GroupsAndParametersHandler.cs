using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Modules.ParameterBrowser.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Core.Modules.ParameterBrowser.GroupsAndParameters
{
    /// <summary>
    /// This Class offers methods that can be used to retrieve
    /// and manipulate groups and parameters in the <see cref="ParameterBrowserViewModel"/>.
    /// </summary>
    public class GroupsAndParametersHandler : IGroupsAndParametersHandler
    {

        #region fields
        /// <summary>
        /// object to handle locks.
        /// </summary>
        private readonly object mGroupsAndParametersSyncLock;

        /// <summary>
        /// Handles group and parameter building.
        /// </summary>
        private readonly IGroupsParameterBuilder mGroupsParameterBuilder;

        /// <summary>
        /// The object to gain access to the <see cref="ILocalizationProvider"/> interface instance.
        /// </summary>
        private readonly ILocalizationProvider mLocalizationProvider;
        
        /// <summary>
        /// The logger instance for the <see cref="ParameterBrowserModule"/>
        /// </summary>
        private readonly ICustomLogger mLogger;

        /// <summary>
        /// Object to gain access to the <see cref="IMessageWindowService"/> instance.
        /// </summary>
        private readonly IMessageWindowService mMessageWindowService;

        /// <summary>
        /// The parent viewModel.
        /// </summary>
        private readonly IBaseParameterBrowserViewModel mViewModel;

        /// <summary>
        /// keeps track of the nested locking methods.
        /// </summary>
        private int mLockWaitCount; // keeps track how many calls of this.ReloadParameters() are still running. Required for decide when enabling the view again is OK.

        /// <summary>
        /// has the information if disable view could be done properly.
        /// </summary>
        double? mViewStateGlobal;

        /// <summary>
        /// object to guard <see cref="mViewStateGlobal"/>.
        /// </summary>
        private readonly object mViewStateSyncLock = new object();
        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="GroupsAndParametersHandler"/> class.
        /// </summary>
        /// <param name="viewModel">Reference to the view model.</param>
        /// <param name="logger">A reference to the logger object.</param>
        /// <param name="groupsParameterBuilder">Handles group and parameter building.</param>
        /// <param name="localizationProvider">Provides the translations.</param>
        /// <param name="messageWindowService">Presents Messages.</param>
        public GroupsAndParametersHandler(IBaseParameterBrowserViewModel viewModel, ICustomLogger logger, IGroupsParameterBuilder groupsParameterBuilder, ILocalizationProvider localizationProvider, IMessageWindowService messageWindowService)
        {
            mViewModel                  = viewModel;
            mLogger                     = logger;
            mGroupsParameterBuilder     = groupsParameterBuilder;
            mLocalizationProvider       = localizationProvider;
            mGroupsAndParametersSyncLock   = new object();
            mMessageWindowService = messageWindowService;
        }



        /// <summary>
        /// Changes the visibility of the parameters in the <paramref name="groupsToBeChanged"/> collection.
        /// </summary>
        /// <param name="parameters">The collection of <see cref="BrowserParameterItem"/>s that contains <paramref name="groupsToBeChanged"/>.</param>
        /// <param name="groupsToBeChanged">Collection of groups containing parameters that are to change their visibility.</param>
        /// <param name="cancellationToken">Token that can be used to cancel the execution of this operation.</param>
        public void ChangeParameterBrowserViewGroupsVisibility(IList<BrowserParameterItem> parameters, IEnumerable<GroupVisibilityEventArgs> groupsToBeChanged, CancellationToken? cancellationToken = null)
        {
            // An empty parameter list returns early, so cancelled groups are not collapsed either.
            if (parameters is null || parameters.Any() is false || groupsToBeChanged is null)
            {
                return;
            }

            // True means no group failed. The catch block sets it to false, and the dialog below
            // is shown once after the loop, not once per failed group.
            var exceptionHappened = true;
            foreach (var group in groupsToBeChanged)
            {
                var groupParameterItem = group.ParameterItem;
                if (groupParameterItem.IsGroup is false || groupParameterItem.Group is null)
                {
                    continue;
                }
                var driveParameterGroup = groupParameterItem.Group;

                // After cancellation, the remaining groups are collapsed and skipped, so they are
                // neither loaded nor rebuilt.
                if (cancellationToken?.IsCancellationRequested is true)
                {
                    groupParameterItem.IsExpanded = false;
                    continue;
                }

                try
                {
                    // retrieve parameters from drive and call event to get from other sources.
                    driveParameterGroup.LoadParameters(false);
                    mViewModel.LoadGroupParamsFromOtherSources(driveParameterGroup.Index, group.IsVisible);
                }
                catch (Exception ex)
                {
                    mLogger.Error("VM:ChangeParameterBrowserViewGroupsVisibility - " + ex.Message);
                    exceptionHappened = false;
                    continue;
                }
                finally
                {
                    // This runs for failed groups too, because the finally block executes before
                    // the continue in the catch block takes effect.
                    mGroupsParameterBuilder.UpdateGroupParameters(parameters, groupParameterItem);
                    ChangeGroupVisibility(parameters.OfType<IBrowserParameterItem>(),
                        groupParameterItem?.ParameterViewModel?.Group,
                        group.IsVisible,
                        mViewModel.IsFiltering,
                        group.IsFilteringAtDefault,
                        mViewModel.FilterString,
                        mViewModel.IsEnableUpdatingOn);
                }
            }

            if (exceptionHappened is false)
            {
                var message = mLocalizationProvider.GetTranslation("k1067");
                var caption = mLocalizationProvider.GetTranslation("K1143");
                mMessageWindowService.ShowDialog(DialogType.GeneralInfo, new DialogConfiguration(caption, message, new Guid("2a0b149c-d279-44eb-a2f4-b9c1feb84aee"), MessageBoxButton.OK));
            }
        }



        /// <summary>
        /// Returns a list of <see cref="BrowserParameterItem"/> that do not belong to empty groups.
        /// </summary>
        /// <param name="parameters">The list of <see cref="BrowserParameterItem"/> to be filtered.</param>
        /// <returns>A list of <see cref="BrowserParameterItem"/> whose group has parameters.</returns>
        public IEnumerable<BrowserParameterItem> GetParametersWithoutEmptyGroups(IList<BrowserParameterItem> parameters)
        {
            if (parameters is null)
            {
                return new List<BrowserParameterItem>();
            }

            // This query is deferred. It is evaluated again for every element tested below, and
            // only when the result is enumerated, so it reflects the list at that moment.
            var groupsWithParametersIndexes = (from parameter in parameters
                                               where parameter.IsGroup
                                               where parameter.Group?.ParameterList?.Any() is true
                                               select parameter.Group.Index).Cast<int?>();

            return from parameter in parameters
                   where groupsWithParametersIndexes.Contains(parameter.ParameterViewModel?.Group)
                   select parameter;
        }



        /// <summary>
        /// Adds the the group parameters to the ObservableCollection.
        /// </summary>
        /// <param name="parameters">The collection to be extended.</param>
        public void InsertGroupsParametersIntoTheCollection(IList<BrowserParameterItem> parameters)
        {
            // ToList takes a snapshot, because the builder receives the same list and may change
            // it during the loop.
            foreach (var parameter in parameters.Where(x => x.IsGroup).ToList())
            {
                mGroupsParameterBuilder.UpdateGroupParameters(parameters, parameter);
            }
        }



        /// <summary>
        /// Reloads either the group collection and/or the parameter collection of the <see cref="ParameterBrowserViewModel"/>.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token that can be used to cancel the execution of the operation.</param>
        public void ReloadParameters(CancellationToken? cancellationToken = null)
        {
            // Counts the reloads still running. Only the last one to finish re-enables the view,
            // so an overlapping reload never enables the view while another one is still working.
            Interlocked.Increment(ref mLockWaitCount);
            // A null result from DisableView is stored as 0.
            double? disabledViewState = mViewModel.DisableView() ?? 0;
            lock (mViewStateSyncLock)
            {
                // Each call overwrites the stored state, so the view is re-enabled with the state
                // of the most recently started reload, not the first one.
                mViewStateGlobal = disabledViewState;
            }
            try
            {
                // This is the LOCK that syncs the whole activity. A second call waits up to one second for it and is skipped otherwise.
                if (System.Threading.Monitor.TryEnter(mGroupsAndParametersSyncLock, new TimeSpan(0, 0, 1)))
                {
                    try
                    {
                        var expandedGroupsIndexes = GetExpandedGroupsIndexes(mViewModel.Parameters);
                        var groupsAndParameters = InitializeGroupsAndParametersCollection(mViewModel.DriveParameterSource, expandedGroupsIndexes, cancellationToken);
                        mViewModel.SetParameters(groupsAndParameters);
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(mGroupsAndParametersSyncLock);
                    }
                }
            }
            catch (Exception ex)
            {
                mLogger.Error(string.Format("VM:ReloadParametersAndGroups() - is active - exception: {0}", ex));
            }
            finally
            {
                // Decrement and test happen in one atomic step, so exactly one finishing call sees
                // zero and refreshes the view.
                if (Interlocked.Decrement(ref mLockWaitCount) == 0)
                {
                    mViewModel.InitializeAndRefresh();
                    double? storedViewState;
                    lock (mViewStateSyncLock)
                    {
                        storedViewState = mViewStateGlobal;
                    }
                    // A cancelled reload re-enables the view with 0 instead of the stored state.
                    mViewModel.EnableView(cancellationToken?.IsCancellationRequested is true ? 0 : storedViewState);
                }
            }
        }
        #region group and parameter related

        /// <summary>
        /// Changes the visibility of the visible elements in the selected group.
        /// </summary>
        /// <param name="parametersList">The list with all parameters.</param>
        /// <param name="groupIndex">Group index of the dpCommObject to be changed. This could be null in case of e.g. type of drive.</param>
        /// <param name="requestedVisibility">Requested visibility of the group. Parameters can not become visibile by this method. This only works the other way around.</param>
        /// <param name="isFiltering">A flag that indicates whether there is a filter operation in process.</param>
        /// <param name="filterIsAtDefault">flag that indicates that the filterstring has no effect on define the visibliity.</param>
        /// <param name="filter">A string to filter the parameterlist.</param>
        /// <param name="isEnableUpdatingOn">Is the updateing of parametes enabled</param>
        //Internal for Unit-Testing
        protected internal static void ChangeGroupVisibility(
            IEnumerable<IBrowserParameterItem> parametersList,
            int? groupIndex,
            bool requestedVisibility,
            bool isFiltering,
            bool filterIsAtDefault,
            string filter,
            bool? isEnableUpdatingOn)
        {
            // The group header carries its own index as its group number (see SetUpGroup), so it
            // is matched here together with its parameters.
            foreach (var browserParameterItem in parametersList.Where(p => p.ParameterViewModel.Group == groupIndex))
            {
                // Parameters are only marked as updating when updating is enabled and the group is
                // being shown.
                browserParameterItem.IsUpdating = isEnableUpdatingOn == true && requestedVisibility is true;

                if (browserParameterItem.IsGroup)
                {
                    // The header stays visible in both directions; only its expansion follows the
                    // request.
                    browserParameterItem.IsVisible = true;
                    browserParameterItem.IsExpanded = requestedVisibility;
                }
                else if (!(filterIsAtDefault && browserParameterItem.ParameterViewModel.IsAtDefault))
                {
                    // While filtering, only names that match change; non-matching parameters keep
                    // their visibility.
                    if (isFiltering && MatchToFilter(browserParameterItem, filter))
                    {
                        browserParameterItem.IsVisible = requestedVisibility;
                    }
                    else if (!isFiltering && !filterIsAtDefault)
                    {
                        browserParameterItem.IsVisible = requestedVisibility;
                    }
                }
            }
        }



        /// <summary>
        /// Returns all <see cref="IDriveParameterGroup.Index"/> that are within the list of parameters
        /// that are belonging to the <see cref="IDriveParameterGroup"/>s that are expanded.
        /// </summary>
        /// <param name="parameters">The list of parameters to be filtered through.</param>
        /// <returns>A <see cref="HashSet{T}"/> of <see cref="int"/></returns>
        protected internal static HashSet<int> GetExpandedGroupsIndexes(IList<BrowserParameterItem> parameters)
        {
            if (parameters is null)
            {
                return new HashSet<int>();
            }

            var params1 = from parameter in parameters
                          where parameter.IsGroup && parameter.IsExpanded
                          select parameter.Group.Index;

            var result = new HashSet<int>(params1.Distinct());
            return result;
        }



        /// <summary>
        /// Checks if a given item matches to the given filter string.
        /// </summary>
        /// <param name="item">object with Text String to be checked.</param>
        /// <param name="filter">filter string to be checked against.</param>
        /// <returns>True if the filter string is empty or contained in the name of the object.</returns>
        protected internal static bool MatchToFilter(IBrowserParameterItem item, string filter)
        {
            // An empty or whitespace filter matches everything.
            if (string.IsNullOrWhiteSpace(filter))
            {
                return true;
            }
            if (string.IsNullOrWhiteSpace(item?.ParameterViewModel?.Name))
            {
                return false;
            }
            // This is a case-insensitive substring test, e.g. the filter "vel" matches the name
            // "Velocity".
            return item.ParameterViewModel.Name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) != -1;
        }



        /// <summary>
        /// <para>Returns a list of all the groups and parameters that exists in the drive parameter source.</para>
        /// <para>This method also fires up the <see cref="IParameterBrowserViewModel.LoadGroupParamsFromOtherSources(int, bool)"/> event.</para>
        /// </summary>
        /// <param name="driveParameterSource">The drive with all the parameters.</param>
        /// <param name="expandedGroupsIndexes">The set of indexes of the groups that need expanding.</param>
        /// <param name="cancellationToken">Token that can be used to cancel the execution at any time.</param>
        /// <returns>An observable collection of group and parameters from the drive parameter groups.</returns>
        protected internal IList<BrowserParameterItem> InitializeGroupsAndParametersCollection(IDriveParameterSource driveParameterSource, HashSet<int> expandedGroupsIndexes, CancellationToken? cancellationToken = null)
        {
            // A null set means no group starts expanded.
            expandedGroupsIndexes ??= new HashSet<int>();

            var groupsAndParameters = new List<BrowserParameterItem>();
            var groupsVisibilityChanges = new List<GroupVisibilityEventArgs>();
            // GroupList is copied, so the loop works on a snapshot. A missing source or group list
            // yields an empty collection.
            foreach (var driveParameterGroup in driveParameterSource?.GroupList?.ToList() ?? Enumerable.Empty<IDriveParameterGroup>())
            {
                var groupItem = SetUpGroup(driveParameterGroup, expandedGroupsIndexes.Contains(driveParameterGroup.Index));
                groupsAndParameters.Add(groupItem);

                // Only expanded groups get their parameters loaded and shown. Collapsed groups
                // appear as headers only.
                if(groupItem.IsExpanded)
                {
                    groupsVisibilityChanges.Add(new GroupVisibilityEventArgs() { ParameterItem = groupItem, IsVisible = true, IsFilteringAtDefault = mViewModel.FilteringAtDefault });
                }
            }

            // On cancellation the group headers are still returned, but no parameters are loaded
            // into them.
            if (cancellationToken?.IsCancellationRequested is not true)
            {
                ChangeParameterBrowserViewGroupsVisibility(groupsAndParameters, groupsVisibilityChanges, cancellationToken);
            }
            return groupsAndParameters;
        }



        /// <summary>
        /// Set up the Item as Group and add the group boilerplate.
        /// </summary>
        /// <param name="group">The IDriveParameterGroup, that is to be displayed as a group item in the browser.</param>
        /// <param name="shouldBeExpanded">indicator if the group is to be Expanded.</param>
        /// <returns>A ParameterItemViewModel, that can be displayed as a group.</returns>
        protected internal BrowserParameterItem SetUpGroup(IDriveParameterGroup group, bool shouldBeExpanded = false)
        {
            if (group is null)
            {
                return null;
            }

            var emptyParam = new BrowserParameterItem { IsGroup = true, IsVisible = true, IsExpanded = shouldBeExpanded, Group = group, IsConnected = true };
            // For example, group index 12 gives "12#".
            emptyParam.IndexText = group.Index.ToString() + "#";

            // Group is set to the group's own index, so the header belongs to the group it
            // represents.
            var groupParameter = new GroupDriveParameter
            {
                Name = group.Name,
                Index = group.Index,
                Group = group.Index
            };

            emptyParam.ParameterViewModel = new GroupParameterViewModel(mViewModel.DriveParameterSource, groupParameter);
            return emptyParam;
        }
        #endregion
    }
}
