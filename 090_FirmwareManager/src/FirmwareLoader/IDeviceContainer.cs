/*
 * Declares a disposable wrapper exposing a device's identity and version strings, its port, node
 * and connection state. It also offers a change event, detaching, and connection-change
 * subscription.
 */
using System;
using Core.Lib.Events;
using Core.Lib.SerialPorts;
using System.Runtime.CompilerServices;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Provides a wrapper around the common properties belonging to a drive/instrument.
    /// </summary>
    public interface IDeviceContainer : IDisposable
    {
        string ApplicationId { get; }

        ComPort ConnectionPort { get; }

        string ControlBoardType { get; }

        string ControlBoardVersion { get; }

        string CustomizationPackVersion { get; }

        int DriveNode { get; }

        /// <summary>
        /// DeviceChanged uses plain EventHandler, while connection changes go through Subscribe and
        /// Unsubscribe with ConnectionChangedEventArgs handlers.
        /// </summary>
        event EventHandler DeviceChanged;

        void Detach();

        string InternalApplicationId { get; }

        bool IsConnected { get; }

        string Kind { get; }

        string Name { get; }

        string SerialNumber { get; }

        void Subscribe(EventHandler<ConnectionChangedEventArgs> eventHandler);

        string SystemSoftwareVersion { get; }

        void Unsubscribe(EventHandler<ConnectionChangedEventArgs> eventHandler);
    }
}
