/*
 * Adapts an OPC-connected ACSX80 drive into a parameter source for the parameter browser. The
 * constructor copies the drive's properties and authentication state, then subscribes to the
 * drive's authentication changes and to this adapter's own connection event, which keeps
 * DriveConnected current. Groups are built lazily from the drive's Parameters OPC group, and each
 * group is wrapped in an adapter that points back here. Lookups by group and index search these
 * groups. Dispose detaches from the drive, after which the groups are no longer rebuilt from it.
 */
namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Core.Lib.BaseClass;
    using Core.Lib.Events;
    using Core.Lib.Extensions;
    using Core.Lib.Interface;
    using Core.Modules.OpcServer.Wrapper;
    using Core.Modules.ParameterBrowser.ViewModel;
    using Core.UserAuthentication;

    public class OpcParameterSourceAdapterACSX80 : AuthenticatedDriveParameterSourceBase, IDriveParameterSource, IAuthenticatedDriveParameterSource
    {
        public OpcParameterSourceAdapterACSX80(OpcDrive drive)
            : base(AuthenticationState.Uninitialized)
        {
            // Clears any registrations left before this instance subscribes its own handlers.
            DisposeEventRegistrations();

            _opcDrive = drive;

            // With no drive, the adapter keeps Uninitialized authentication, null DriveProperties
            // and no subscriptions, and GroupList then yields an empty collection.
            if (_opcDrive is null)
                return;

            _opcDrive.UpdateParameterSysLockedStatus();
            LoadFilterStates();

            // Subscribing before the current state is copied below means a change raised after
            // this line reaches the handler instead of being missed.
            _opcDrive.UserAuthenticationStateChanged += new(UserAuthenticationStateChangedHandler);

            UpdateUserAuthenticationState(_opcDrive.UserAuthenticationState);

            // Has to subscribe to connect/disconnect event to know when the drive is connected.
            // Might happen the driveParameter source get initialized before the drive is connected.
            ConnectionChanged += new(OnConnectionChanged);
        }

        private OpcDrive _opcDrive;

        private void DisposeEventRegistrations()
        {
            // Setting the event field to null drops every handler currently attached to
            // ConnectionChanged.
            ConnectionChanged = null;
        }

        /// <summary>Takes the description of the drive the parameters come from.</summary>
        private void LoadFilterStates()
        {
            DriveProperties = _opcDrive.Properties;
        }

        private void UpdateUserAuthenticationState(AuthenticationState state)
        {
            UserAuthenticationState = state;
        }
        private ObservableCollection<IDriveParameterGroup> _groupList;

        #region Events

        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        #endregion

        public bool DriveConnected { get; set; }

        public DriveProperties DriveProperties { get; private set; }

        public ObservableCollection<IDriveParameterGroup> GroupList
        {
            get
            {
                // The list is rebuilt whenever it is null or empty and a drive is present. A drive
                // with no parameter groups is therefore queried again on each read, and an empty
                // list given to SetGroups is replaced by the drive's groups on the next read.
                if ((_groupList is null || _groupList.Count.Equals(0)) && _opcDrive is not null)
                {
                    // Only the children of the Parameters group become entries, each wrapped with
                    // this adapter as its source.
                    var convertedGroups =
                        _opcDrive.OpcGroups.GetChild(ProductCode.ACSX80.PARAMETER_ROOT_GROUP).Children;

                    _groupList =
                        new ObservableCollection<IDriveParameterGroup>(
                            convertedGroups.Select(a => (IDriveParameterGroup)new OpcParameterGroupAdapterACSX80(a, this)));
                }

                // Reached with no drive and no list, for example after Dispose or with a null
                // drive, this stores and returns an empty collection.
                return _groupList ??= new ObservableCollection<IDriveParameterGroup>();
            }
        }

        public void Dispose()
        {
            if (_opcDrive is not null)
                _opcDrive.UserAuthenticationStateChanged -= new(UserAuthenticationStateChangedHandler);

            // Clearing the drive stops GroupList from rebuilding from it afterwards.
            _opcDrive = null;

            if (ConnectionChanged is not null)
                ConnectionChanged -= new(OnConnectionChanged);
        }

        public List<string> GetParameterBitNames(int group, int index)
        {
            return GetParameterViewModel(group, index)?.Parameter.BitNames;
        }

        public string GetParameterName(int group, int index)
        {
            return GetParameterViewModel(group, index)?.Name;
        }

        /// <summary>
        /// Scans every group whose Index matches and loads that group's parameters with false if
        /// its list is empty. It then returns the first parameter whose Index matches. For example,
        /// group 3 and index 5 return the first parameter 5 found in group 3, or null if there is
        /// none.
        /// </summary>
        public ParameterViewModel GetParameterViewModel(int group, int index)
        {
            foreach (var parameterGroup in GroupList)
            {
                if (parameterGroup.Index == group)
                {
                    if (parameterGroup.ParameterList.Count.Equals(0))
                        parameterGroup.LoadParameters(false);

                    foreach (var parameterInGroup in parameterGroup.ParameterList)
                    {
                        if (parameterInGroup.Index == index)
                            return parameterInGroup;
                    }
                }
            }

            return null;

        }

        /// <summary>
        /// Unlike GetParameterViewModel, this never loads a group's list. When the index is absent
        /// from the loaded list, it asks the group for the single parameter at driveAddress;
        /// otherwise it returns the loaded parameter.
        /// </summary>
        public ParameterViewModel GetParameterViewModelSingle(string driveAddress, int group, int index)
        {
            foreach (var parameterGroup in GroupList)
            {
                if (parameterGroup.Index == group)
                {
                    var findParameterInDriveParameter = false;

                    foreach (var parameter in parameterGroup.ParameterList)
                    {
                        if (parameter.Index == index)
                        {
                            findParameterInDriveParameter = true;
                        }
                    }

                    if (!findParameterInDriveParameter)
                    {
                        return parameterGroup.GetParameter(driveAddress, group, index);
                    }

                    foreach (var parameter in parameterGroup.ParameterList)
                    {
                        if (parameter.Index == index)
                            return parameter;
                    }
                }
            }
            return null;
        }

        public ParameterViewModel NewParameterViewModel()
        {
            return new ParameterViewModelACSX80(this);
        }

        public ParameterViewModel NewParameterViewModel(IDriveParameter driveParameter)
        {
            return new ParameterViewModelACSX80(driveParameter);
        }

        public void RaiseConnectionEvent(ConnectionChangedEventArgs e)
        {
            // OnConnectionChanged is among the handlers, so raising this event updates
            // DriveConnected.
            ConnectionChanged.Raise(this, e);
        }

        public void SetGroups(IEnumerable<IDriveParameterGroup> groupList)
        {
            _groupList = new ObservableCollection<IDriveParameterGroup>(groupList);
        }

        private void OnConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            DriveConnected = e.IsConnected;
        }
    }

    /// <summary>Names of the OPC groups of a product's address space.</summary>
    internal static class ProductCode
    {
        internal static class ACSX80
        {
            /// <summary>
            /// GroupList looks up this child name in the drive's OPC groups.
            /// </summary>
            public const string PARAMETER_ROOT_GROUP = "Parameters";
        }
    }
}
