/*
 * Holds the single drive a view is attached to and keeps event subscriptions alive across drive
 * changes. Callers register connection and authentication handlers through Subscribe; each handler
 * is stored in a list and, if a drive is attached, hooked onto it at once. AttachToDrive looks up
 * a drive by channel and node through the drive service and hooks the stored handlers onto it,
 * while DetachDrive unhooks them and empties the lists. Each change to Drive raises
 * PropertyChanged, whose handler field is updated without locks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Core.Lib.Events;
using Core.Lib.Interface;

namespace Core.Lib.ViewModel
{
    internal class UiDriveContainer : IUiDriveContainer, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Handlers are kept apart from any drive so AttachToDrive can re-add them whenever it
        /// swaps drives; duplicates are allowed, and each copy is hooked separately.
        /// </summary>
        private readonly List<EventHandler<ConnectionChangedEventArgs>> _connectionChangedEventHandlers;
        private readonly IDriveService _driveService;
        private readonly ICustomLogger _logger;
        private readonly List<EventHandler<UserAuthenticationStateChangedEventArgs>>
            _userAuthenticationChangedEventHandlers;

        private bool _disposed;
        private IDrive _drive;
        private PropertyChangedEventHandler _propertyChangedEventHandler;

        public UiDriveContainer(ICustomLogger logger, IDriveService driveService)
        {
            _connectionChangedEventHandlers = new List<EventHandler<ConnectionChangedEventArgs>>();
            _userAuthenticationChangedEventHandlers = new List<EventHandler<UserAuthenticationStateChangedEventArgs>>();
            _driveService = driveService;
            _logger = logger;
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free update: read the current delegate, build the combined one, and publish
                // it only if no other thread replaced the field in the meantime; otherwise retry
                // with the fresh value.
                PropertyChangedEventHandler compare;
                PropertyChangedEventHandler newHandlers;
                do
                {
                    compare = _propertyChangedEventHandler;
                    newHandlers = (PropertyChangedEventHandler) Delegate.Combine(compare, value);
                } while (compare != Interlocked.CompareExchange(ref _propertyChangedEventHandler, newHandlers, compare));
            }

            remove
            {
                // Same compare-and-retry loop as add, so a concurrent add and remove cannot lose
                // each other's change.
                PropertyChangedEventHandler compare;
                PropertyChangedEventHandler newHandlers;
                do
                {
                    compare = _propertyChangedEventHandler;
                    newHandlers = (PropertyChangedEventHandler) Delegate.Remove(compare, value);
                } while (compare != Interlocked.CompareExchange(ref _propertyChangedEventHandler, newHandlers, compare));
            }
        }

        public IDrive Drive
        {
            get => _drive;
            // Every assignment raises PropertyChanged, including the null set by DetachDrive and a
            // null lookup result in AttachToDrive.
            private set
            {
                _drive = value;
                OnPropertyChanged(nameof(Drive));
            }
        }

        public void AttachToDrive(int channel, int node)
        {
            // Any previous drive is unhooked first so its handlers stop firing before the new
            // drive is looked up. Detaching clears the handler lists, so they are kept and put
            // back for the new drive.
            var connectionChangedEventHandlers = new List<EventHandler<ConnectionChangedEventArgs>>(_connectionChangedEventHandlers);
            var userAuthenticationChangedEventHandlers = new List<EventHandler<UserAuthenticationStateChangedEventArgs>>(_userAuthenticationChangedEventHandlers);
            DetachDrive();
            _connectionChangedEventHandlers.Clear();
            _connectionChangedEventHandlers.AddRange(connectionChangedEventHandlers);
            _userAuthenticationChangedEventHandlers.Clear();
            _userAuthenticationChangedEventHandlers.AddRange(userAuthenticationChangedEventHandlers);
            // Example: after Subscribe(h) with no drive, the list holds h; AttachToDrive(1, 2)
            // keeps h through the detach, fetches the drive and hooks h onto it.
            Drive = _driveService.GetDrive(channel, node);
            // When no drive is found, the stored handlers stay in the lists unhooked, ready for
            // the next successful attach.
            if (Drive == null)
            {
                _logger.Warn($"Attaching to Drive {channel} {node}");
                return;
            }

            foreach (var eventHandler in _connectionChangedEventHandlers) Drive.ConnectionChanged += eventHandler;

            // When any authentication handler is stored, the drive must also implement
            // IAuthenticatedDrive, or this cast throws.
            foreach (var eventHandler in _userAuthenticationChangedEventHandlers)
                ((IAuthenticatedDrive) Drive).UserAuthenticationStateChanged += eventHandler;

            _logger.Debug("Subscribing to ConnectionChangedEvents");
        }

        /// <summary>
        /// Calling this directly also forgets every stored handler, so a later AttachToDrive starts
        /// with none unless they subscribe again.
        /// </summary>
        public void DetachDrive()
        {
            if (Drive == null)
                return;

            foreach (var eventHandler in _connectionChangedEventHandlers) Drive.ConnectionChanged -= eventHandler;

            foreach (var eventHandler in _userAuthenticationChangedEventHandlers)
                ((IAuthenticatedDrive) Drive).UserAuthenticationStateChanged -= eventHandler;

            _connectionChangedEventHandlers.Clear();
            _userAuthenticationChangedEventHandlers.Clear();
            Drive = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Subscribe(EventHandler<ConnectionChangedEventArgs> eventHandler)
        {
            if (eventHandler == null)
                return;

            // Stored even without a drive, so the next AttachToDrive hooks it up.
            _connectionChangedEventHandlers.Add(eventHandler);
            if (Drive == null)
                return;
            Drive.ConnectionChanged += eventHandler;
        }

        public void Subscribe(EventHandler<UserAuthenticationStateChangedEventArgs> eventHandler)
        {
            if (eventHandler == null)
                return;

            _userAuthenticationChangedEventHandlers.Add(eventHandler);
            if (Drive == null)
                return;
            ((IAuthenticatedDrive) Drive).UserAuthenticationStateChanged += eventHandler;
        }

        public void Unsubscribe(EventHandler<ConnectionChangedEventArgs> eventHandler)
        {
            if (eventHandler == null)
                return;

            // List.Remove drops only the first matching entry, so a handler added twice stays
            // stored once.
            _connectionChangedEventHandlers.Remove(eventHandler);
            if (Drive == null)
                return;
            Drive.ConnectionChanged -= eventHandler;
        }

        public void Unsubscribe(EventHandler<UserAuthenticationStateChangedEventArgs> eventHandler)
        {
            if (eventHandler == null)
                return;

            _userAuthenticationChangedEventHandlers.Remove(eventHandler);
            if (Drive == null)
                return;
            ((IAuthenticatedDrive) Drive).UserAuthenticationStateChanged -= eventHandler;
        }

        /// <summary>
        /// The _disposed flag makes repeated calls no-ops; the drive is detached only on the
        /// disposing path, while PropertyChanged listeners are dropped on both paths.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                DetachDrive();
            }

            _propertyChangedEventHandler = null;
            _disposed = true;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // A local copy, so a concurrent remove that empties the field cannot set it to null
            // between the check and the invoke.
            var handler = _propertyChangedEventHandler;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
