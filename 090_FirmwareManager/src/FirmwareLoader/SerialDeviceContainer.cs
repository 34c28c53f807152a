/*
 * Mirrors a serial port device into the shared device container properties. AttachToDevice either
 * copies the device's fields in or, for null or the Empty sentinel, resets them. Detach resets
 * them too, and both methods end by raising OnDeviceChanged.
 */
namespace FirmwareManager.FirmwareLoader;

using System;
using Core.Lib.BaseClass;
using Core.Lib.SerialPorts;

using JetBrains.Annotations;


/// <summary>The serial device container class.</summary>
/// <seealso cref="DeviceContainer" />
/// <seealso cref="ISerialDeviceContainer" />
[UsedImplicitly]
internal class SerialDeviceContainer : DeviceContainer, ISerialDeviceContainer
{
    /// <summary>
    /// Kept as the Empty sentinel instead of null whenever no device is attached.
    /// </summary>
    private SerialPortDevice device = SerialPortDevice.Empty;


    /// <summary>Attaches to device.</summary>
    /// <param name="device">The device.</param>
    public void AttachToDevice(SerialPortDevice device)
    {
        this.device = device;

        // Null and the Empty sentinel both count as not connected.
        IsConnected = device is not null && !ReferenceEquals(device, SerialPortDevice.Empty);

        if (!IsConnected)
        {
            // Replaces a null argument with Empty.
            this.device = SerialPortDevice.Empty;

            SetDefaultValues();
        }
        else
        {
            DriveNode             = device.DeviceNode;
            ControlBoardType      = device.ControlBoardType!;
            // Control board version and serial number are left empty here.
            ControlBoardVersion   = string.Empty;
            SystemSoftwareVersion = device.SystemSoftware!;
            Kind                  = device.DeviceType!;
            Name                  = device.Port.DisplayName;
            SerialNumber          = string.Empty;
            ApplicationId         = device.ApplicationId!;
            InternalApplicationId = device.InternalApplicationId!;
            CustomizationPackVersion = device.CustomizationPackVersion!;

            ConnectionPort = (ComPort)device.Port.Clone();
        }

        OnDeviceChanged();
    }


    /// <summary>Detaches this instance from its device.</summary>
    public override void Detach()
    {
        try
        {
            device = SerialPortDevice.Empty;

            SetDefaultValues();
        }
        finally
        {
            // Done in finally so IsConnected is cleared and listeners are notified even if
            // SetDefaultValues throws.
            IsConnected = false;
            OnDeviceChanged();
        }
    }
}
