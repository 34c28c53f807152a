/*
 * Extends the device container with a channel, the UI drive and user-authentication state. It adds
 * attaching by channel and node, and overloads Subscribe and Unsubscribe for authentication-state
 * handlers.
 */
using System;
using Core.Lib.Events;
using System.Runtime.CompilerServices;
using Core.Lib.Interface;

namespace FirmwareManager.FirmwareLoader
{
    public interface IDriveContainer : IDeviceContainer
    {
        int Channel { get; }

        IUiDrive Drive { get; }

        bool IsUserAuthenticated { get; }

        void AttachToDrive(int channel, int node);

        void Subscribe(EventHandler<UserAuthenticationStateChangedEventArgs> eventHandler);

        void Unsubscribe(EventHandler<UserAuthenticationStateChangedEventArgs> eventHandler);
    }
}
