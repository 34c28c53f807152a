/*
 * Presents a drive parameter source through per-group adapters, while most other calls pass
 * straight through to the wrapped source. The constructor builds one adapter per source group and
 * subscribes to the source's connection and authentication events, re-raising connection changes
 * from this object. Loading an adapter loads the underlying group, then copies its non-null
 * parameters into the adapter's own list, either through the dispatcher or on the calling thread.
 * Dispose unhooks both handlers, empties the group list and, for file-based drives, removes the
 * file from the shared container.
 */
#region Using Directives

using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Threading;
using System;
using Core.Lib.Extensions;
using System.Collections.Generic;

#endregion

namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
    /// <summary>
    /// The source must also implement IAuthenticatedDriveParameterSource, because the constructor,
    /// the base call and Dispose all cast to it and would throw InvalidCastException otherwise.
    /// </summary>
    public class FilterableParameterSource : Core.UserAuthentication.AuthenticatedDriveParameterSourceBase, IDriveParameterSource, IAuthenticatedDriveParameterSource
    {
        private readonly IDriveParameterSource source;
        private bool isDisposed;
        /// <summary>
        /// Filled once in the constructor. SetGroups forwards to the source and leaves this list as
        /// it is.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<IDriveParameterGroup> groupList;
        public event System.EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// Wraps the source: each of its groups is shown through a group whose parameter list is
        /// filled on the dispatcher's thread.
        /// </summary>
        public FilterableParameterSource(IDispatcherProxy dispatcher, IDriveParameterSource source)
            : base(((IAuthenticatedDriveParameterSource)source).UserAuthenticationState)
        {
            this.source = source;
            groupList = new System.Collections.ObjectModel.ObservableCollection<IDriveParameterGroup>();
            foreach (IDriveParameterGroup group in source.GroupList)
            {
                groupList.Add(new FilteredParameterGroup(dispatcher, group));
            }

            // Dispose takes both handlers off again.
            source.ConnectionChanged += new System.EventHandler<ConnectionChangedEventArgs>(OnSourceConnectionChanged);
            ((IAuthenticatedDriveParameterSource)source).UserAuthenticationStateChanged += new System.EventHandler<Core.Lib.Events.UserAuthenticationStateChangedEventArgs>(UserAuthenticationStateChangedHandler);
        }

        public FilterableParameterSource(IDriveParameterSource source)
            : this(new DispatcherProxy(), source)
        {
        }

        public DriveProperties DriveProperties => source.DriveProperties;

        public System.Collections.ObjectModel.ObservableCollection<IDriveParameterGroup> GroupList => groupList;

        public IDriveParameterSource OriginalDataSource => source;

        public void Dispose()
        {
            // Makes a second Dispose call a no-op, so the handlers are not removed twice and the
            // file is not removed from the container twice.
            if (isDisposed)
            {
                return;
            }

            // Removing a fresh delegate works because delegates compare equal when their target
            // and method match.
            source.ConnectionChanged -= new System.EventHandler<ConnectionChangedEventArgs>(OnSourceConnectionChanged);
            ((IAuthenticatedDriveParameterSource)source).UserAuthenticationStateChanged -= new System.EventHandler<Core.Lib.Events.UserAuthenticationStateChangedEventArgs>(UserAuthenticationStateChangedHandler);
            // Drops every outside subscriber, so a late event from the source reaches no one.
            ConnectionChanged = null;
            groupList.Clear();

            // Still readable after the clear above, because it comes from the wrapped source and
            // not from the group list.
            DriveProperties driveProperties = DriveProperties;
            if (driveProperties != null && driveProperties.SourceType == DataSourceType.File)
            {
                Core.Backup.ParameterFileContainer.Instance.RemoveItem(driveProperties.OrginalFileName);
            }

            isDisposed = true;
        }

        public System.Collections.Generic.List<string> GetParameterBitNames(int group, int index) => source.GetParameterBitNames(group, index);
        public string GetParameterName(int group, int index) => source.GetParameterName(group, index);
        public ParameterViewModel GetParameterViewModel(int group, int index) => source.GetParameterViewModel(group, index);
        /// <summary>
        /// driveAddress is not used, so this returns the same result as
        /// GetParameterViewModel(group, index).
        /// </summary>
        public ParameterViewModel GetParameterViewModelSingle(string driveAddress, int group, int index) => source.GetParameterViewModel(group, index);
        public ParameterViewModel NewParameterViewModel() => source.NewParameterViewModel();
        public ParameterViewModel NewParameterViewModel(IDriveParameter driveParameter) => source.NewParameterViewModel(driveParameter);

        public void RaiseConnectionEvent(ConnectionChangedEventArgs e)
        {
        }

        public void SetGroups(System.Collections.Generic.IEnumerable<IDriveParameterGroup> groupList) => source.SetGroups(groupList);
        /// <summary>
        /// The source's sender is passed on unchanged, so handlers see the wrapped source rather
        /// than this wrapper.
        /// </summary>
        private void OnSourceConnectionChanged(object sender, ConnectionChangedEventArgs e) => ConnectionChanged.Raise<ConnectionChangedEventArgs>(sender, e);

        private class FilteredParameterGroup : DriveParameterGroupBase, IDriveParameterGroup
        {
            private readonly IDispatcherProxy dispatcher;
            private readonly IDriveParameterGroup sourceGroup;

            public FilteredParameterGroup(IDispatcherProxy dispatcher, IDriveParameterGroup sourceGroup)
            {
                this.dispatcher = dispatcher;
                this.sourceGroup = sourceGroup;
            }

            public int Index => sourceGroup.Index;
            public bool IsLoading => sourceGroup.IsLoading;
            public string Name { get => sourceGroup.Name; set => sourceGroup.Name = value; }
            public ParameterViewModel GetParameter(string driveAddr, int group, int index) => null;
            /// <summary>
            /// The argument is not used. The source group is always loaded with false, and the
            /// result is the load's result, whatever the copy does.
            /// </summary>
            public bool LoadParameters(bool a = false)
            {
                bool flag = sourceGroup.LoadParameters(false);
                dispatcher.Invoke(new Action(CopyParameters));
                return flag;
            }

            /// <summary>
            /// Same as LoadParameters, except the copy runs on the calling thread instead of going
            /// through the dispatcher.
            /// </summary>
            public bool LoadParametersSynch()
            {
                bool flag = sourceGroup.LoadParameters(false);
                CopyParameters();
                return flag;
            }

            private void CopyParameters()
            {
                // Clearing first keeps repeated loads from stacking duplicates. For example, a
                // source list of three with one null entry gives two parameters after every load.
                ClearParameters();
                // The null-conditional also covers a null sourceGroup, and both cases leave the
                // list empty.
                if (sourceGroup?.ParameterList == null)
                {
                    return;
                }

                foreach (ParameterViewModel parameter in sourceGroup.ParameterList)
                {
                    if (parameter != null)
                    {
                        this.ParameterList.Add(parameter);
                    }
                }
            }
        }
    }
}
