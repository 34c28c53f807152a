/*
 * Wraps one drive for the UI. AttachToDrive binds it by channel and node, DetachDrive releases it,
 * and Drive exposes the current one. Subscribe and Unsubscribe register or remove handlers for
 * connection changes and for changes in user authentication state.
 */
using System;
using System.ComponentModel;

using Core.Lib.Events;
using Core.Lib.Interface;

namespace Core.Lib.ViewModel
{
    public interface IUiDriveContainer : IDisposable, INotifyPropertyChanged
    {
        IDrive Drive { get; }

        void AttachToDrive(int channel, int node);

        void DetachDrive();

        void Subscribe(EventHandler<ConnectionChangedEventArgs> eventHandler);

        void Subscribe(EventHandler<UserAuthenticationStateChangedEventArgs> eventHandler);

        void Unsubscribe(EventHandler<ConnectionChangedEventArgs> eventHandler);

        void Unsubscribe(EventHandler<UserAuthenticationStateChangedEventArgs> eventHandler);
    }
}
