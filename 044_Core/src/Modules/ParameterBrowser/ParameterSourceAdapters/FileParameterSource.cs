using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.UserAuthentication;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
    /// <summary>
    /// Provides a base class for managing and accessing drive parameters from a file-based source, supporting authentication and connection events.
    /// </summary>
    /// <remarks>FileParameterSource extends AuthenticatedDriveParameterSourceBase to give access to drive parameters that are defined in files. It holds a list of parameter groups and provides methods to retrieve parameter view models, names and bit names by group and index. Derived classes must implement methods to create parameter view models.</remarks>
    public abstract class FileParameterSource : AuthenticatedDriveParameterSourceBase, IDriveParameterSource, IAuthenticatedDriveParameterSource
    {
        protected internal ObservableCollection<IDriveParameterGroup> groupList;

        public DriveProperties DriveProperties { get; set; }

        public ObservableCollection<IDriveParameterGroup> GroupList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return groupList; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { groupList = value; }
        }

        /// <summary>
        /// Parameter source for the file based drives.
        /// </summary>
        /// <param name="parameterGroups">Flat list of parameter groups.</param>
        /// <param name="driveProperties">Drive properties.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected FileParameterSource(List<IDriveParameterGroup> parameterGroups, DriveProperties driveProperties) :
            base(AuthenticationState.Authenticated)
        {
           

            GroupList = new ObservableCollection<IDriveParameterGroup>();
            // Copy group list;            
            GroupList = new ObservableCollection<IDriveParameterGroup>(parameterGroups);

            // Set parameter source
            foreach (IDriveParameterGroup pg in parameterGroups)
            {
                // Every item in ParameterList must be a ParameterViewModel, because the foreach
                // casts each element and throws InvalidCastException on any other type.
                foreach (ParameterViewModel r in pg.ParameterList)
                {
                    // Links each parameter back to this source. GroupList holds the same group
                    // objects as parameterGroups, so the parameters reached through GroupList
                    // carry this link too.
                    r.ParentParameterSource = this;
                }
            }

            // Save drive properties
            DriveProperties = driveProperties;

            // Both handlers subscribed here are removed again in Dispose, so any handler added
            // here needs a matching removal there.
            ConnectionChanged += DriveParameterSource_ConnectionChanged;
            UserAuthenticationStateChanged += UserAuthenticationStateChangedHandler;

        }

        /// <summary>
        /// Parameter source for the file based drives.
        /// </summary>
        /// <param name="drive">Drive</param>
        /// <param name="parameterGroups">Flat list of parameter groups.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected FileParameterSource(IDeviceDrive drive, List<IDriveParameterGroup> parameterGroups) :
            base(AuthenticationState.Authenticated)
        {

            GroupList = new ObservableCollection<IDriveParameterGroup>();
        }

        /// <summary>
        /// Gets the parameter view model with the specified group and index.
        /// </summary>
        /// <param name="group">Parameter group</param>
        /// <param name="index">Parameter index</param>
        /// <returns>Parameter or null if not found.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterViewModel GetParameterViewModel(int group, int index)
        {
            // This is a linear search over all groups and their parameters. When group or index
            // values repeat, the first match in list order is returned. An empty group list gives
            // null, and groupList must not be null.
            foreach (var pg in groupList)
            {
                if (pg.Index == group)
                {
                    // This loop uses the same cast as the constructor, so a non-ParameterViewModel
                    // entry in a matching group throws here.
                    foreach (ParameterViewModel p in pg.ParameterList)
                    {
                        if (p.Index == index)
                        {
                            return p;
                        }
                    }
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Dispose()
        {
            // Removing a handler that was never added is a no-op in C#. That makes this safe for
            // instances built by the drive-based constructor, which subscribes nothing.
            ConnectionChanged -= DriveParameterSource_ConnectionChanged;
            UserAuthenticationStateChanged -= UserAuthenticationStateChangedHandler;
        }

        /// <summary>
        /// driveAddress is not used. The lookup is by group and index only, exactly as
        /// GetParameterViewModel does it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterViewModel GetParameterViewModelSingle(string driveAddress, int group, int index)
        {
            return GetParameterViewModel(group, index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetParameterName(int group, int index)
        {
            var parameter = GetParameterViewModel(group, index);
            // This returns null both when no parameter matches and when the matched parameter's
            // Name is null.
            return parameter == null ? null : parameter.Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetParameterBitNames(int group, int index)
        {
            var parameter = GetParameterViewModel(group, index);
            // This returns null when no parameter matches. Otherwise it returns the BitNames value
            // of the parameter's underlying Parameter.
            return parameter == null ? null : parameter.Parameter.BitNames;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetGroups(IEnumerable<IDriveParameterGroup> groupList)
        {
        }

        /// <summary>
        /// Derived classes decide how a parameter view model is built for their file format.
        /// </summary>
        public abstract ParameterViewModel NewParameterViewModel();

        public abstract ParameterViewModel NewParameterViewModel(IDriveParameter driveParameter);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RaiseConnectionEvent(ConnectionChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DriveParameterSource_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            
        }

        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;
    }
}
