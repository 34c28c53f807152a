namespace Core.UserAuthentication
{
    using System;
    using System.Runtime.CompilerServices;
    using Core.Events;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Unity;


    /// <summary>
    /// Recomputes the support package privilege on every authentication or active drive change and
    /// raises the event only when the value actually differs from the cached one.
    /// </summary>
    public class SupportPackageCreationPrivilegeResolver : ISupportPackageCreationPrivilegeResolver, IDisposable
    {
        /// <summary>
        /// Unity container instance
        /// </summary>
        private readonly IUnityContainer unityContainer;

        /// <summary>
        /// Tells whether the instance has been disposed or not
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Prism event aggregator instance
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// Event raised when support package creation privilege has been changed
        /// </summary>
        public event EventHandler<SupportPackageCreationPrivilegeChangedEventArgs> OnSupportPackageCreationPrivilegeChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="SupportPackageCreationPrivilegeResolver" /> class.
        /// </summary>
        /// <param name="eventAggregator">The prism event aggregator to be used.</param>
        /// <param name="unityContainer">Unity container instance</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SupportPackageCreationPrivilegeResolver(IEventAggregator eventAggregator, IUnityContainer unityContainer)
        {
            this.unityContainer = unityContainer;
            this.eventAggregator = eventAggregator;
            // Without an event aggregator nothing is subscribed, so the flag stays false until
            // something else triggers a refresh.
            if (this.eventAggregator != null)
            {
                this.eventAggregator.GetEvent<UserAuthenticationStateChangedEvent>().Subscribe(this.OnUserAuthenticationStateChanged);
                this.eventAggregator.GetEvent<ActiveDriveChanged>().Subscribe(this.OnActiveDriveChanged);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the support package creation is allowed
        /// </summary>
        public bool IsSupportPackageCreationAllowed
        {
            // Starts as false, so the first refresh that finds a connected, authenticated drive
            // raises the event.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Dispose this instance
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Dispose this instance
        /// </summary>
        /// <param name="disposing">Flag indicating whether to do a full cleanup
        /// true: do everything, false: only unmanaged code</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Unsubscribes the same handlers that were subscribed in the constructor, then
                    // drops the aggregator so a second dispose does nothing.
                    if (this.eventAggregator != null)
                    {
                        ((PubSubEvent<UserAuthenticationStateChangedEventArgs>)this.eventAggregator.GetEvent<UserAuthenticationStateChangedEvent>()).Unsubscribe(this.OnUserAuthenticationStateChanged);
                        this.eventAggregator.GetEvent<ActiveDriveChanged>().Unsubscribe(this.OnActiveDriveChanged);
                        this.eventAggregator = null;
                    }
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Handler method for the active drive changed event
        /// </summary>
        /// <param name="driveService">Active drive service instance to get the active drive from</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActiveDriveChanged(IActiveDrive driveService)
        {
            this.RefreshResolutionStatus();
        }

        /// <summary>
        /// Get a reference to active drive service instance
        /// </summary>
        /// <returns>Active drive service instance, if one is available; otherwise NULL</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IActiveDriveService GetActiveDriveService()
        {
            // The active drive service is resolved only once a server is registered. Before that
            // the privilege resolves to false.
            if (this.unityContainer.IsRegistered<IServer>() == true)
            {
                return this.unityContainer.Resolve<IActiveDriveService>();
            }

            return null;
        }

        /// <summary>
        /// Refresh the current resolution status for the support package creation privileges
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshResolutionStatus()
        {
            IActiveDrive activeDrive = null;
            bool resolutionStatus = false;
            IActiveDriveService activeDriveService = this.GetActiveDriveService();
            if (activeDriveService != null)
            {
                // Both the connection and the login state are needed, so a drive that is connected
                // but not logged on, or logged on but disconnected, yields false.
                activeDrive = (IActiveDrive)activeDriveService.ActiveDrive;
                resolutionStatus = false;
                if (activeDrive != null)
                {
                    resolutionStatus = activeDrive.IsConnected && activeDrive.IsUserAuthenticated;
                }
            }

            // Repeated events with an unchanged outcome are swallowed, so subscribers see only
            // real transitions.
            if (resolutionStatus != this.IsSupportPackageCreationAllowed)
            {
                this.IsSupportPackageCreationAllowed = resolutionStatus;
                // The handler is copied to a local so that an unsubscribe between the null check
                // and the call cannot cause a null invocation.
                var onSupportPackageCreationPrivilegeChanged = this.OnSupportPackageCreationPrivilegeChanged;
                if (onSupportPackageCreationPrivilegeChanged != null)
                {
                    onSupportPackageCreationPrivilegeChanged(this, new SupportPackageCreationPrivilegeChangedEventArgs(activeDrive, this.IsSupportPackageCreationAllowed));
                }
            }
        }

        /// <summary>
        /// Handler method for the user authentication state changed
        /// </summary>
        /// <param name="arguments">Arguments associated with the event</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUserAuthenticationStateChanged(UserAuthenticationStateChangedEventArgs arguments)
        {
            this.RefreshResolutionStatus();
        }
    }
}
