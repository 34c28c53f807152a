namespace Core.Services
{
  using System;
  using System.Globalization;
  using System.Linq;

  using Lib.BaseClass;

  using Microsoft.Practices.Prism.PubSubEvents;

  using Core.Events;
  using Core.Lib.Interface;
  using Core.Utils;

  /// <summary>
  /// <para>
  /// The filename of the .cs file is: "ActiveDriveService.cs".
  /// </para>
  /// <para>
  /// Class: ActiveDriveService
  /// </para>
  /// <para>
  /// It stores the information about the current selected drive. This is used in all drive-based functions (e.g. DriveStart, DriveStop).
  /// </para>
  /// </summary>
  public class ActiveDriveService : IActiveDriveService
  {
    private readonly IServer server;

    private IActiveDrive activeDrive;

    /// <inheritdoc/>
    public event EventHandler ActiveDriveChangedEvent;

    /// <inheritdoc/>
    public IActiveDrive ActiveDrive
    {
      get => this.activeDrive;

      set
      {
        // Skipping an unchanged value avoids unregistering and re-registering the update call and
        // raising a change event nobody needs.
        if (this.activeDrive == value)
        {
          return;
        }

        if (this.activeDrive != null)
        {
          // The previous drive is unregistered before the field is replaced, so only the current
          // selection keeps the update call registered under this name.
          this.activeDrive.RemoveRegisteredUpdateCall(nameof(ActiveDrive));
        }

        this.activeDrive = value;

        if (this.activeDrive != null)
        {
          this.activeDrive.RegisterUpdateCall(nameof(ActiveDrive));
        }

        // publish to update all views,
        // e.g. MenuBar --> Drive Selection or Monitoring drives need to setup their sources according to drive selected(has Param source and tools)
        this.RaiseActiveDriveChangedEvent();
      }
    }

    /// <inheritdoc/>
    public string ActiveDriveName => this.activeDrive?.Name ?? string.Empty;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActiveDriveService"/> class.
    /// </summary>
    /// <param name="server"> The type object of server. </param>
    public ActiveDriveService(IServer server)
    {
      this.server = server;

      // Setting null through the property still raises the change event, so listeners start from
      // an empty selection.
      this.ActiveDrive = null;

      InstanceContainer.ActiveDriveService = this;
    }

    /// <inheritdoc/>
    public void ChangeDrive(string newActivedriveName)
    {
      // A null or empty name is ignored, so there is no way to clear the selection through this
      // method.
      if (!string.IsNullOrEmpty(newActivedriveName))
      {
        this.SetActiveDriveBySelectedName(newActivedriveName);
      }
    }

    /// <inheritdoc/>
    public void Start()
    {
      // This assumes a drive is selected; with none, reading Name here throws before Start is
      // reached.
      Logger.Instance.Debug("ActiveDriveService.cs", typeof(ActiveDriveService), string.Format(CultureInfo.InvariantCulture, "Start(): Enter. The current selected drive={0}", this.activeDrive.Name));
      this.ActiveDrive.Start();
    }

    /// <inheritdoc/>
    public void Stop()
    {
      Logger.Instance.Debug("ActiveDriveService.cs", typeof(ActiveDriveService), string.Format(CultureInfo.InvariantCulture, "Stop(): Enter. The current selected drive={0}", this.activeDrive.Name));
      this.ActiveDrive.Stop();
    }

    /// <summary>
    /// Raise the ActiveDriveChanged event
    /// </summary>
    private void RaiseActiveDriveChangedEvent()
    {
      var handler = this.ActiveDriveChangedEvent;
      if (handler != null)
      {
        handler(this, new EventArgs());
      }

      // The aggregator event is published even when there are no direct handlers, and it carries
      // the drive itself, which may be null.
      InstanceContainer.EventAggregator.GetEvent<ActiveDriveChanged>().Publish(this.activeDrive);
    }

    /// <summary>
    /// Sets the name of the active drive.
    /// </summary>
    /// <param name="newActivedriveName">
    /// The new name of the active drive.
    /// </param>
    private void SetActiveDriveBySelectedName(string newActivedriveName)
    {
      // SingleOrDefault throws if the server reports two drives with the same name; no match
      // yields null and leaves the selection unchanged.
      var deviceDrive = this.server.GetDrives().Where(x => x.Name == newActivedriveName).SingleOrDefault();

      if (deviceDrive != null)
      {
        Logger.Instance.Debug("ActiveDriveService.cs", typeof(ActiveDriveService), string.Format(CultureInfo.InvariantCulture, "SetActiveDriveBySelectedName(): the new active drive={0}", newActivedriveName));
        // A new Drive wrapper is created on every successful change, so selecting the same name
        // again is not caught by the equality check in the setter and re-registers and re-raises
        // the change.
        this.ActiveDrive = new Drive(deviceDrive);
      }
      else
      {
        Logger.Instance.Debug("ActiveDriveService.cs", typeof(ActiveDriveService), string.Format(CultureInfo.InvariantCulture, "SetActiveDriveBySelectedName(): drive was removed, the deviceDrive={0}", newActivedriveName));
      }
    }
  }
}
