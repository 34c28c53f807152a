/*
 * Serves parameter view models from an in-memory list of groups that callers assign through
 * GroupList, and reports itself as already authenticated. All lookups by group and index go
 * through a single linear search over GroupList. The name and bit-name queries return null when
 * that search finds nothing. GroupList must be assigned before any lookup, since the search
 * enumerates it directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.UserAuthentication;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace Core.Modules.CustomParameterBrowser
{
    public class VirtualParameterSourceAdapter : AuthenticatedDriveParameterSourceBase, IDriveParameterSource, IAuthenticatedDriveParameterSource
    {
        private readonly VirtualParameterGroupAdapter paramGroups = new VirtualParameterGroupAdapter();
        private readonly DriveProperties _driveProperties;

        /// <summary>
        /// The set lives in memory only, so no drive login stands before it.
        /// </summary>
        public VirtualParameterSourceAdapter() : base(AuthenticationState.Authenticated)
        {
        }

        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        private void ConnectionChanged_Event(object sender, ConnectionChangedEventArgs e) { }

        private ObservableCollection<IDriveParameterGroup> _groupList;
        public ObservableCollection<IDriveParameterGroup> GroupList
        {
            get { return _groupList; }
            set { _groupList = value; }
        }

        public DriveProperties DriveProperties
        {
            get { return _driveProperties; }
        }

        public ParameterViewModel NewParameterViewModel()
        {
            return null;
        }

        public ParameterViewModel NewParameterViewModel(IDriveParameter driveParameter)
        {
            return null;
        }
        /// <summary>
        /// Scans groups in list order and returns the first parameter whose Index matches, within
        /// any group whose Index equals groupNumber. A group with a matching number but no matching
        /// parameter does not end the search. So with two groups numbered 1, where only the second
        /// holds index 3, that parameter is still found. Returns null when nothing matches.
        /// </summary>
        public ParameterViewModel GetParameterViewModel(int groupNumber, int index)
        {
            foreach (var group in GroupList)
            {
                if (group.Index == groupNumber)
                {
                    foreach (var parameterViewModel in group.ParameterList)
                    {
                        if (parameterViewModel.Index == index) return parameterViewModel;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The drive address plays no part here; the result is the same as GetParameterViewModel
        /// for the given group and index.
        /// </summary>
        public ParameterViewModel GetParameterViewModelSingle(string driveAddress, int group, int index)
        {
            return GetParameterViewModel(group, index);
        }

        /// <summary>
        /// Yields null rather than throwing when the group and index match no parameter.
        /// </summary>
        public string GetParameterName(int groupNumber, int index)
        {
            return GetParameterViewModel(groupNumber, index)?.Name;
        }

        /// <summary>
        /// The null-conditional guards only against a missing view model, so an unknown group and
        /// index yields null rather than an empty list.
        /// </summary>
        public List<string> GetParameterBitNames(int groupNumber, int index)
        {
            return GetParameterViewModel(groupNumber, index)?.Parameter.BitNames;
        }

        public void SetGroups(IEnumerable<IDriveParameterGroup> groupList)
        {
        }

        public void RaiseConnectionEvent(ConnectionChangedEventArgs e)
        {
          
        }

        public void Dispose()
        {
        }
    }
}
