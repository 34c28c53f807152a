namespace FirmwareManager.FirmwareLoader;

using System;
using System.ComponentModel;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Core.Lib.ViewModel;

using JetBrains.Annotations;


/// <summary>
///     The drive container class.
/// </summary>
/// <seealso cref="DeviceContainer" />
/// <seealso cref="IDriveContainer" />
[UsedImplicitly]
[PublicAPI]
internal class DriveContainer : DeviceContainer, IDriveContainer
{
    private readonly ISerialPortProvider serialPortProvider;
    private bool disposed;
    private IUiDriveContainer driveContainer;

    /// <summary>
    ///     Gets the communications channel.
    /// </summary>
    /// <value>The communications channel.</value>
    public int Channel { get; private set; }


    /// <summary>Gets the drive.</summary>
    /// <value>The drive.</value>
    [CanBeNull]
    public IUiDrive Drive => driveContainer?.Drive;




    /// <summary>
    ///     Gets a value indicating whether a drive is connected or not.
    /// </summary>
    /// <value>
    ///     <see langword="true" /> if the drive is connected; otherwise, <see langword="false" />.
    /// </value>
    public override bool IsConnected => driveContainer?.Drive != null && driveContainer!.Drive!.IsConnected;


    /// <summary>Gets a value indicating whether this instance is user authenticated.</summary>
    /// <value><see langword="true" /> if this instance is user authenticated; otherwise, <see langword="false" />.</value>
    public bool IsUserAuthenticated => driveContainer?.Drive != null && driveContainer.Drive.IsUserAuthenticated;


    /// <summary>
    ///     Attaches to drive with given channel and node.
    /// </summary>
    /// <param name="channel">The communications channel.</param>
    /// <param name="node">The node.</param>
    public void AttachToDrive(int channel, int node)
    {
        // Delegates the attach to the wrapped container; the identity read below comes from
        // whatever drive it exposes afterwards.
        driveContainer.AttachToDrive(channel, node);

        IUiDrive uiDrive = driveContainer.Drive;

        DriveProperties properties = uiDrive?.DriveProperties;

        // A missing drive or missing drive properties both count as a failed attach, so every
        // identity field goes back to its default rather than keeping values from an earlier
        // drive.
        if (properties is null)
        {
            SetDefaultValues();

            return;
        }

        Channel = uiDrive.Channel;

        DriveNode = uiDrive.DriveNode;

        ControlBoardType = properties.ControlBoardType!;

        ControlBoardVersion = properties.ControlBoardVersion!;

        SystemSoftwareVersion = properties.SystemSoftwareVersion!;

        Kind  = properties.Kind!;

        // Falls back to the drive address when the drive has no name.
        Name = uiDrive.Name ?? uiDrive.DriveAddress!;

        // Device info entries that are absent become empty strings, so these properties are never
        // null after an attach.
        SerialNumber = uiDrive.GetDeviceInfo(DevInfoCode.Serial_Number)?.ValueString ?? string.Empty;

        ApplicationId = uiDrive.GetDeviceInfo(DevInfoCode.Application_ID)?.ValueString ?? string.Empty;

        InternalApplicationId = uiDrive.GetDeviceInfo(DevInfoCode.Internal_Application_ID)?.ValueString ?? string.Empty;

        CustomizationPackVersion = uiDrive.GetDeviceInfo(DevInfoCode.Customization_Package_Version)?.ValueString ?? string.Empty;

        // The port is looked up through the serial port provider rather than read from the drive.
        ConnectionPort = serialPortProvider.GetSerialPort(uiDrive);
    }


    /// <summary>Detaches this instance from its drive.</summary>
    public override void Detach()
    {
        // Detach works when no container remains, so defaults are still reset after disposal.
        driveContainer?.DetachDrive();

        SetDefaultValues();
    }


    /// <summary>
    ///     Subscribes the specified event handler.
    /// </summary>
    /// <param name="eventHandler">The event handler.</param>
    public override void Subscribe(EventHandler<ConnectionChangedEventArgs> eventHandler) => driveContainer?.Subscribe(eventHandler);


    /// <summary>
    ///     Subscribes the specified event handler.
    /// </summary>
    /// <param name="eventHandler">The event handler.</param>
    public void Subscribe(EventHandler<UserAuthenticationStateChangedEventArgs> eventHandler) => driveContainer?.Subscribe(eventHandler);


    /// <summary>Unsubscribes the specified event handler.</summary>
    /// <param name="eventHandler">The event handler.</param>
    public override void Unsubscribe(EventHandler<ConnectionChangedEventArgs> eventHandler) => driveContainer?.Unsubscribe(eventHandler);


    /// <summary>Unsubscribes the specified event handler.</summary>
    /// <param name="eventHandler">The event handler.</param>
    public void Unsubscribe(EventHandler<UserAuthenticationStateChangedEventArgs> eventHandler) => driveContainer?.Unsubscribe(eventHandler);


    /// <summary>
    ///     Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing">
    ///     <c>true</c> to release both managed and unmanaged resources;
    ///     <c>false</c> to release only unmanaged resources.
    /// </param>
    protected override void Dispose(bool disposing)
    {
        // A second dispose skips the cleanup but still lets the base class run its own dispose
        // logic.
        if (disposed)
        {
            base.Dispose(disposing);

            return;
        }


        // Detach runs before the handler is removed and the container disposed, because Detach
        // still calls into the container.
        if (disposing && driveContainer != null)
        {
            Detach();

            driveContainer.PropertyChanged -= DriveContainerOnPropertyChanged;

            driveContainer.Dispose();

            // Clearing the field makes the null-conditional members above act as no-ops after
            // disposal.
            driveContainer = null;
        }


        disposed = true;

        base.Dispose(disposing);
    }


    /// <summary>
    ///     Sets a value with all properties to their default value.
    /// </summary>
    protected override void SetDefaultValues()
    {
        // Channel is declared here, so it is reset here before the base class resets the shared
        // identity fields.
        Channel = 0;

        base.SetDefaultValues();
    }


    /// <summary>
    ///     Is fired when an underlying object has raised a PropertyChanged
    ///     event.
    /// </summary>
    /// <param name="sender">
    ///     Source of the event.
    /// </param>
    /// <param name="e">
    ///     A <see cref="PropertyChangedEventArgs" /> that contains the event data.
    /// </param>
    private void DriveContainerOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only a change of the Drive property is reported as a device change; other property
        // notifications are ignored.
        if (e.PropertyName != nameof(IUiDriveContainer.Drive))
        {
            return;
        }


        OnDeviceChanged();
    }
}
