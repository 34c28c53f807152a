/*
 * Adapts a list of GarrotroGroup objects for the parameter browser. Each group is wrapped in a
 * GarrotroParameterGroupAdapter that points back to this source, and a group's parameters are
 * loaded on the first lookup that finds its list empty. A ManualResetEventSlim acts as a gate on
 * drive access: lookups wait up to 10 seconds for it to open and return null if it stays closed.
 * The adapter subscribes its own handler to ConnectionChanged, so events passed to
 * RaiseConnectionEvent open or close that gate.
 */
namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using Core.Lib.BaseClass;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Core.Modules.ParameterBrowser.ViewModel;
    using Core.UserAuthentication;

    public class GarrotroOpcParameterSourceAdapter : AuthenticatedDriveParameterSourceBase, IDriveParameterSource, IAuthenticatedDriveParameterSource
    {
        private readonly ICustomLogger _logger;
        /// <summary>
        /// Starts open (set), so lookups succeed before any connection event arrives. Set means
        /// open and Reset means closed.
        /// </summary>
        private ManualResetEventSlim _protectOpcTransactions = new ManualResetEventSlim(initialState: true);

        private EventHandler<ConnectionChangedEventArgs> _connectionChanged;
        private bool _driveConnected;

        private DriveProperties _driveProperties;
        private ObservableCollection<IDriveParameterGroup> _groupList;

        public GarrotroOpcParameterSourceAdapter(IList<GarrotroGroup> groupList, DriveProperties driveProperties, ICustomLogger logger,
            AuthenticationState initialUserAuthenticationState) : base(initialUserAuthenticationState)
        {
            this._logger = logger;
            // The ObservableCollection constructor enumerates the Select at once, so every wrapper
            // is built here. Each wrapper receives this before DriveProperties is assigned below.
            this.GroupList = new ObservableCollection<IDriveParameterGroup>(
                collection: groupList.Select(
                    selector: a => (IDriveParameterGroup)new GarrotroParameterGroupAdapter(groupAdaptee: a, driveParameterSource: this)));

            this.DriveProperties = driveProperties;
            // Hooks the adapter's own handler so that raised connection events drive the gate. The
            // gate is already open, so the HandleConnectionStatus(true) call below leaves it
            // unchanged.
            this.ConnectionChanged += this.GarrotroOpcParameterSourceAdapter_ConnectionChanged;
            this.DriveConnected = true;
            this.HandleConnectionStatus(value: this.DriveConnected);
        }

        private bool WaitToAccessDrive
        {
            get
            {
                // Returns true at once if the gate is open. Otherwise it blocks the calling thread
                // until the gate opens or 10000 ms pass, and returns false on timeout. Each read
                // of this property can block again.
                return this._protectOpcTransactions.Wait(10000);
            }
        }

        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged
        {
            add
            {
                // Lock-free add: if another thread swapped the delegate between the read and the
                // CompareExchange, the loop retries with the newer value, so concurrent
                // subscribers are not lost.
                EventHandler<ConnectionChangedEventArgs> current = this._connectionChanged;
                EventHandler<ConnectionChangedEventArgs> previous;
                do
                {
                    previous = current;
                    var combined = (EventHandler<ConnectionChangedEventArgs>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this._connectionChanged, combined, previous);
                }
                while (current != previous);
            }

            remove
            {
                // Same retry loop as add, so concurrent removals and additions are not lost.
                EventHandler<ConnectionChangedEventArgs> current = this._connectionChanged;
                EventHandler<ConnectionChangedEventArgs> previous;
                do
                {
                    previous = current;
                    var remaining = (EventHandler<ConnectionChangedEventArgs>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this._connectionChanged, remaining, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Lookups never read this flag; only the gate decides whether a lookup goes ahead.
        /// </summary>
        public bool DriveConnected
        {
            get
            {
                return this._driveConnected;
            }

            set
            {
                this._driveConnected = value;
            }
        }

        public DriveProperties DriveProperties
        {
            get
            {
                return this._driveProperties;
            }

            private set
            {
                this._driveProperties = value;
            }
        }

        public ObservableCollection<IDriveParameterGroup> GroupList
        {
            get
            {
                return this._groupList;
            }

            private set
            {
                this._groupList = value;
            }
        }

        /// <summary>
        /// For disabling/enabling comm requests from the drive.
        /// </summary>
        private void HandleConnectionStatus(bool value)
        {
            // Set releases every waiting thread and lets later waits pass straight through. Reset
            // makes later waits block up to their timeout.
            if (value == true)
            {
                this._protectOpcTransactions.Set();
            }
            else
            {
                this._protectOpcTransactions.Reset();
            }
        }

        public void Dispose()
        {
            if (this._connectionChanged != null)
            {
                // Setting the field to null afterwards also drops every other subscriber, not just
                // the adapter's own handler.
                this.ConnectionChanged -= this.GarrotroOpcParameterSourceAdapter_ConnectionChanged;
                this._connectionChanged = null;
            }

            // The null check and the null assignment make a second Dispose call a no-op for the
            // gate.
            if (this._protectOpcTransactions != null)
            {
                this._protectOpcTransactions.Dispose();
                this._protectOpcTransactions = null;
            }
        }

        public List<string> GetParameterBitNames(int group, int index)
        {
            // Null if the gate times out, the group or parameter is not found, or the parameter
            // has no BitNames.
            return this.GetParameterViewModel(group: group, index: index)?.Parameter?.BitNames;
        }

        public string GetParameterName(int group, int index)
        {
            ParameterViewModel vm = this.GetParameterViewModel(group: group, index: index);
            return vm?.Name;
        }

        /// <summary>
        /// Scans GroupList linearly and stops at the first group whose Index matches. If that group
        /// has no parameters yet it loads them, then returns the first parameter with a matching
        /// Index, or null. Worst case it blocks about 20 s: one wait to enter and a second one
        /// before loading.
        /// </summary>
        public ParameterViewModel GetParameterViewModel(int group, int index)
        {
            if (this.WaitToAccessDrive == true)
            {
                using (var enumerator = this.GroupList.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        IDriveParameterGroup item = enumerator.Current;
                        if (item.Index != group)
                        {
                            continue;
                        }

                        if (item.ParameterList.Count == 0)
                        {
                            // The gate is checked again just before loading. If it has closed in
                            // the meantime, the method logs and returns null without loading.
                            if (this.WaitToAccessDrive == true)
                            {
                                // Load the parameter Group from the drive.
                                item.LoadParameters();
                            }
                            else
                            {
                                this._logger.Debug(message: "Parameter read " + this.DriveProperties?.Name + this.DriveProperties?.Address);
                                return null;
                            }
                        }

                        // If loading left the list empty, FirstOrDefault yields null.
                        return item.ParameterList.FirstOrDefault(x => x.Index == index);
                    }
                }

                // No group carries the requested index.
                return null;
            }

            // The gate did not open within 10 s. Name and address are joined with no separator, so
            // Name "D1" and Address "5" log as "Parameter read D15".
            this._logger.Debug(message: "Parameter read " + this.DriveProperties?.Name + this.DriveProperties?.Address);

            return null;
        }

        public ParameterViewModel GetParameterViewModelSingle(string driveAddress, int group, int index)
        {
            return this.GetParameterViewModel(group: group, index: index);
        }

        public ParameterViewModel NewParameterViewModel()
        {
            // The parameterless overload ties the view model to this source. The other overload
            // wraps an existing parameter.
            return new ParameterViewModelACSX80(parentParameterSource: this);
        }

        public ParameterViewModel NewParameterViewModel(IDriveParameter driveParameter)
        {
            return new ParameterViewModelACSX80(parameter: driveParameter);
        }

        public void RaiseConnectionEvent(ConnectionChangedEventArgs e)
        {
            // Handlers run synchronously on the caller's thread. The adapter's own handler is
            // among them, so the gate changes before this call returns.
            this._connectionChanged?.Invoke(sender: this, e: e);
        }

        public void SetGroups(IEnumerable<IDriveParameterGroup> groupList)
        {
            // Groups are stored as given, without GarrotroParameterGroupAdapter wrapping. The
            // collection instance is replaced, so anyone holding the old GroupList does not see
            // the change.
            this.GroupList = new ObservableCollection<IDriveParameterGroup>(collection: groupList);
        }

        private void GarrotroOpcParameterSourceAdapter_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            this._logger.Debug(message: e.ToString());

            // A status change opens the gate, a shutdown closes it, invalid parameters follow
            // IsConnected; other event types leave the gate unchanged.
            switch (e.EventType)
            {
                case ConnectionEventType.ConnectedStatusChanged:
                    this.HandleConnectionStatus(value: true);
                    break;

                case ConnectionEventType.ConnectionShutdown:
                    this.HandleConnectionStatus(value: false);
                    break;

                case ConnectionEventType.ParametersNotValid:
                    this.HandleConnectionStatus(value: e.IsConnected);
                    break;

                default:
                    break;
            }

            // This runs for every event type, including those that leave the gate alone. For
            // example, a ConnectedStatusChanged event with IsConnected false opens the gate but
            // sets DriveConnected to false.
            this.DriveConnected = e.IsConnected;
        }
    }
}
