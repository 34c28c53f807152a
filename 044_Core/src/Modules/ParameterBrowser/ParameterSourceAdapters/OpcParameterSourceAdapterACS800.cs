using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.UserAuthentication;

namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
    /// <summary>
    /// Exposes a list of OPC groups as a drive parameter source, where every parameter lookup walks
    /// GroupList by group index and then by parameter index.
    /// </summary>
    public class OpcParameterSourceAdapterACS800 : AuthenticatedDriveParameterSourceBase, IDriveParameterSource, IAuthenticatedDriveParameterSource
    {
        public OpcParameterSourceAdapterACS800(IList<IOpcGroup> groupList, DriveProperties driveProperties, AuthenticationState initialAuthenticationState) : base(initialAuthenticationState)
        {
            // Each OPC group is wrapped in an ACS800 group adapter that is given this source, so
            // the groups can refer back to it.
            GroupList = new ObservableCollection<IDriveParameterGroup>(groupList.Select(a => (IDriveParameterGroup)new OpcParameterGroupAdapterACS800(a, this)));
            DriveProperties = driveProperties;
            ConnectionChanged += Communication_ConnectionChanged;
        }

        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;
        public DriveProperties DriveProperties { get; private set; }

        /// <summary>
        /// SetGroups and this public setter both swap in a whole collection, and lookups always
        /// search whichever collection is current.
        /// </summary>
        public ObservableCollection<IDriveParameterGroup> GroupList { get; set; }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns null rather than an empty list when no parameter matches.
        /// </summary>
        public List<string> GetParameterBitNames(int group, int index)
        {
            var pvm = GetParameterViewModel(group, index);
            return pvm?.Parameter.BitNames;
        }

        public string GetParameterName(int group, int index)
        {
            var pvm = GetParameterViewModel(group, index);
            return pvm?.Name;
        }

        /// <summary>
        /// Searches every group whose Index equals group, in order, and returns the first parameter
        /// with a matching Index, or null. For example, (10, 3) loads group 10 if it is still empty
        /// and then returns its parameter with Index 3.
        /// </summary>
        public ParameterViewModel GetParameterViewModel(int group, int index)
        {
            foreach (var dpg in GroupList)
            {
                if (dpg.Index != group)
                {
                    continue;
                }

                // Parameters load on first lookup, and a group that stays empty is asked to load
                // again on each later lookup.
                if (dpg.ParameterList.Count == 0)
                {
                    dpg.LoadParameters(false);
                }

                foreach (var p in dpg.ParameterList)
                {
                    if (p.Index == index)
                    {
                        return p;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// driveAddress plays no part in the lookup.
        /// </summary>
        public ParameterViewModel GetParameterViewModelSingle(string driveAddress, int group, int index)
        {
            return GetParameterViewModel(group, index);
        }

        public ParameterViewModel NewParameterViewModel()
        {
            return new ParameterViewModelACS800(this);
        }

        /// <summary>
        /// Unlike the parameterless overload, this wraps an existing parameter and does not pass
        /// this source.
        /// </summary>
        public ParameterViewModel NewParameterViewModel(IDriveParameter driveParameter)
        {
            return new ParameterViewModelACS800(driveParameter);
        }

        public void RaiseConnectionEvent(ConnectionChangedEventArgs e)
        {
            ConnectionChanged.Raise(this, e);
        }

        public void SetGroups(IEnumerable<IDriveParameterGroup> groupList)
        {
            // This builds a new collection instance, so code holding the old instance keeps seeing
            // the old groups.
            GroupList = new ObservableCollection<IDriveParameterGroup>(groupList);
        }

        private void Communication_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
        }
    }
}
