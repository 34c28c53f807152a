namespace Core.Lib.ViewModel;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Core.Lib.Events;
using Core.Lib.Interface;

/// <summary>
/// Provides a container for operating with drive independently from connection.
/// </summary>
internal class UiDriveContainer : IUiDriveContainer, IDisposable, INotifyPropertyChanged
{
    /// <summary>
    /// Contains current drive object.
    /// </summary>
    private IUiDrive? drive;

    /// <summary>
    /// Callback, when <see cref="ConnectionStatus"/> changes.
    /// </summary>
    private readonly List<EventHandler<ConnectionChangedEventArgs>> onConnectionChanged;

    /// <summary>
    /// In. drive Service for getting <see cref="IUiDrive"/>.
    /// </summary>
    private readonly IDriveService driveService;

    /// <summary>
    /// The logger.
    /// </summary>
    private readonly ICustomLogger logger;

    /// <summary>
    /// Callback, when <see cref="DriveAuthStatus"/> changes.
    /// </summary>
    private readonly List<EventHandler<UserAuthenticationStateChangedEventArgs>> onUserAuthenticationChanged;

    private bool disposedValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="UiDriveContainer"/> class.
    /// </summary>
    public UiDriveContainer(ICustomLogger logger, IDriveService driveService)
    {
        this.onConnectionChanged = new List<EventHandler<ConnectionChangedEventArgs>>();
        this.logger = logger;
        this.onUserAuthenticationChanged = new List<EventHandler<UserAuthenticationStateChangedEventArgs>>();
        this.driveService = driveService;
    }

    /// <summary>
    /// The event that will be triggered when the property changes.
    /// </summary>
    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Define the properties of the drive container
    /// </summary>
    public IUiDrive? Drive
    {
        get
        {
            return this.drive;
        }

        private set
        {
            this.drive = value;
            this.RaisePropertyChanged(nameof(this.Drive));
        }
    }

    /// <inheritdoc/>
    public void AttachToDrive(int channel, int node)
    {
        // Detaching first also clears both stored handler lists, so they are copied beforehand and
        // restored afterwards; subscribers registered before this call carry over to the new drive.
        var connectionHandlers = new List<EventHandler<ConnectionChangedEventArgs>>(this.onConnectionChanged);
        var authenticationHandlers = new List<EventHandler<UserAuthenticationStateChangedEventArgs>>(this.onUserAuthenticationChanged);
        this.DetachDrive();
        this.onConnectionChanged.Clear();
        this.onConnectionChanged.AddRange(connectionHandlers);
        this.onUserAuthenticationChanged.Clear();
        this.onUserAuthenticationChanged.AddRange(authenticationHandlers);

        // The cast yields null when the service returns null; the service call is not shown to do
        // anything else, so only null is handled here.
        this.Drive = (IUiDrive?)this.driveService.GetDrive(channel, node);
        if (this.Drive == null)
        {
            this.logger.Warn($"No IUiDrive Instance with Channel: {channel}, DriveNode {node}");
            return;
        }

        // Handlers stored while no drive was attached are wired up here, so a subscriber never
        // needs to know whether a drive existed when it subscribed.
        foreach (var eventHandler in this.onConnectionChanged)
        {
            this.Drive!.ConnectionChanged += eventHandler;
        }

        foreach (var eventHandler in this.onUserAuthenticationChanged)
        {
            this.Drive!.UserAuthenticationStateChanged += eventHandler;
        }
    }

    /// <inheritdoc/>
    public void DetachDrive()
    {
        if (this.Drive == null)
        {
            return;
        }

        foreach (var eventHandler in this.onConnectionChanged)
        {
            this.Drive.ConnectionChanged -= eventHandler;
        }

        // After clearing, the container holds no handlers until the next Subscribe call.
        this.onConnectionChanged.Clear();

        foreach (var eventHandler in this.onUserAuthenticationChanged)
        {
            this.Drive.UserAuthenticationStateChanged -= eventHandler;
        }

        this.onUserAuthenticationChanged.Clear();

        // Setting through the property raises PropertyChanged for Drive, so listeners see the
        // detach.
        this.Drive = null;
    }

    /// <inheritdoc/>
    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        this.Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <inheritdoc/>
    public void Subscribe(EventHandler<ConnectionChangedEventArgs> eventHandler)
    {
        if (eventHandler == null)
        {
            return;
        }

        // The handler is stored even without a drive so AttachToDrive can add it later; adding the
        // same handler twice stores and attaches it twice.
        this.onConnectionChanged.Add(eventHandler);

        if (this.Drive == null)
        {
            return;
        }

        this.Drive.ConnectionChanged += eventHandler;
    }

    /// <inheritdoc/>
    public void Subscribe(EventHandler<UserAuthenticationStateChangedEventArgs> eventHandler)
    {
        if (eventHandler == null)
        {
            return;
        }

        this.onUserAuthenticationChanged.Add(eventHandler);

        if (this.Drive == null)
        {
            return;
        }

        this.Drive.UserAuthenticationStateChanged += eventHandler;
    }

    /// <inheritdoc/>
    public void Unsubscribe(EventHandler<ConnectionChangedEventArgs> eventHandler)
    {
        if (eventHandler == null)
        {
            return;
        }

        // Remove takes out only the first matching entry, mirroring the single -= below.
        this.onConnectionChanged.Remove(eventHandler);

        if (this.Drive == null)
        {
            return;
        }

        this.Drive.ConnectionChanged -= eventHandler;
    }

    /// <inheritdoc/>
    public void Unsubscribe(EventHandler<UserAuthenticationStateChangedEventArgs> eventHandler)
    {
        if (eventHandler == null)
        {
            return;
        }

        this.onUserAuthenticationChanged.Remove(eventHandler);

        if (this.Drive == null)
        {
            return;
        }

        this.Drive.UserAuthenticationStateChanged -= eventHandler;
    }

    /// <summary>
    /// Runs once; repeated calls return at the guard. Detaching only when disposing keeps the
    /// drive's events untouched on the finalizer path.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (this.disposedValue)
        {
            return;
        }

        if (disposing)
        {
            this.DetachDrive();
        }

        // Dropping all listeners after detach means the Drive change raised by DetachDrive still
        // reaches them.
        this.PropertyChanged = null;

        this.disposedValue = true;
    }

    private void RaisePropertyChanged(string propertyName)
    {
        // Copying to a local keeps the null check and the call on the same delegate if a listener
        // unsubscribes meanwhile.
        System.ComponentModel.PropertyChangedEventHandler? handler = this.PropertyChanged;
        if (handler == null)
        {
            return;
        }

        handler.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
}
