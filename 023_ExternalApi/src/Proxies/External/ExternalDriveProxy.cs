/*
 * Wraps a core UI drive object behind the public IDrive interface. Property reads pass straight
 * through to the wrapped drive, converting values where the public type differs, and its five
 * events are raised again for outside subscribers. The constructor hooks the proxy's private
 * handlers onto the wrapped drive's events, and each handler converts the arguments and raises the
 * matching public event with the proxy as sender. Subscriber lists live in private delegate fields
 * that are updated with lock-free compare-and-swap loops. Dispose unhooks the handlers and drops
 * the wrapped drive, so the proxy must not be read after disposal.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ExternalApi.Proxies.External
{
    using Core.Lib;
    using Core.Lib.BaseClass;
    using Core.Lib.Events;

    using ExternalApi.Interfaces;

    internal class ExternalDriveProxy : IDrive, IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool) so that a second Dispose call does nothing; it is never reset.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Every property and method forwards to this drive. It is null if the constructor got null
        /// and becomes null after disposal, and members that read it must not be called then.
        /// </summary>
        private Core.Lib.Interface.IUiDrive _internalDrive;
        /// <summary>
        /// The backing delegate fields for the five public events. They change only through the
        /// Interlocked loops in the accessors, and each raise method reads its field once into a
        /// local.
        /// </summary>
        private EventHandler<ExternalApi.Events.ConnectionChangedEventArgs> connectionChanged;
        private EventHandler<ExternalApi.Events.DriveConnectionFailureEventArgs> driveConnectionFailure;
        private EventHandler<ExternalApi.Events.ActiveDriveControlBlockEventArgs> driveControlBlock;
        private EventHandler<ExternalApi.Events.DriveItemChangedEventArgs> driveInfoChanged;
        private EventHandler<ExternalApi.Events.DriveNotificationEventArgs> driveNotification;

        public event EventHandler<ExternalApi.Events.ConnectionChangedEventArgs>  ConnectionChanged
        {
            add
            {
                // Takes a snapshot of the current list. Delegate.Combine builds a new delegate
                // instead of changing this one, so the snapshot stays valid while other threads
                // subscribe.
                EventHandler<ExternalApi.Events.ConnectionChangedEventArgs> current = this.connectionChanged;
                EventHandler<ExternalApi.Events.ConnectionChangedEventArgs> expected;
                do
                {
                    expected = current;
                    EventHandler<ExternalApi.Events.ConnectionChangedEventArgs> updated = (EventHandler<ExternalApi.Events.ConnectionChangedEventArgs>)Delegate.Combine(expected, value);
                    // CompareExchange stores the new list only if the field still holds the
                    // snapshot, and it returns what it actually found. For example, threads A and
                    // B both start from list L and B wins, storing L+b. A then gets back L+b, sees
                    // that it differs from L, and retries by combining onto L+b, so neither
                    // handler is lost.
                    current = Interlocked.CompareExchange<EventHandler<ExternalApi.Events.ConnectionChangedEventArgs>>(ref this.connectionChanged, updated, expected);
                }
                while (current != expected);
            }
            remove
            {
                EventHandler<ExternalApi.Events.ConnectionChangedEventArgs> current = this.connectionChanged;
                EventHandler<ExternalApi.Events.ConnectionChangedEventArgs> expected;
                do
                {
                    expected = current;
                    // Delegate.Remove drops the last occurrence of the handler. If the handler is
                    // not subscribed, the list comes back unchanged, and removing the only handler
                    // yields null, which the raise methods treat as no subscribers.
                    EventHandler<ExternalApi.Events.ConnectionChangedEventArgs> updated = (EventHandler<ExternalApi.Events.ConnectionChangedEventArgs>)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange<EventHandler<ExternalApi.Events.ConnectionChangedEventArgs>>(ref this.connectionChanged, updated, expected);
                }
                while (current != expected);
            }
        }


        public event EventHandler<ExternalApi.Events.DriveConnectionFailureEventArgs>  DriveConnectionFailure
        {
            add
            {
                // Uses the same compare-and-swap retry as ConnectionChanged, with the Interlocked
                // type argument inferred from the field.
                var current = driveConnectionFailure;
                EventHandler<ExternalApi.Events.DriveConnectionFailureEventArgs> expected;
                do
                {
                    expected = current;
                    EventHandler<ExternalApi.Events.DriveConnectionFailureEventArgs> updated = (EventHandler<ExternalApi.Events.DriveConnectionFailureEventArgs>)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange(ref driveConnectionFailure, updated, expected);
                }
                while (current != expected);
            }
            remove
            {
                var current = driveConnectionFailure;
                EventHandler<ExternalApi.Events.DriveConnectionFailureEventArgs> expected;
                do
                {
                    expected = current;
                    EventHandler<ExternalApi.Events.DriveConnectionFailureEventArgs> updated = (EventHandler<ExternalApi.Events.DriveConnectionFailureEventArgs>)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange(ref driveConnectionFailure, updated, expected);
                }
                while (current != expected);
            }
        }

        public event EventHandler<ExternalApi.Events.ActiveDriveControlBlockEventArgs>  DriveControlBlock
        {
            add
            {
                // Same retry loop, so concurrent add and remove calls on this event cannot
                // overwrite each other's change.
                var current = driveControlBlock;
                EventHandler<ExternalApi.Events.ActiveDriveControlBlockEventArgs> expected;
                do
                {
                    expected = current;
                    EventHandler<ExternalApi.Events.ActiveDriveControlBlockEventArgs> updated = (EventHandler<ExternalApi.Events.ActiveDriveControlBlockEventArgs>)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange(ref driveControlBlock, updated, expected);
                }
                while (current != expected);
            }
            remove
            {
                var current = driveControlBlock;
                EventHandler<ExternalApi.Events.ActiveDriveControlBlockEventArgs> expected;
                do
                {
                    expected = current;
                    EventHandler<ExternalApi.Events.ActiveDriveControlBlockEventArgs> updated = (EventHandler<ExternalApi.Events.ActiveDriveControlBlockEventArgs>)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange(ref driveControlBlock, updated, expected);
                }
                while (current != expected);
            }
        }

        public event EventHandler<ExternalApi.Events.DriveItemChangedEventArgs>  DriveInfoChanged
        {
            add
            {
                // Same retry loop; the loop ends only when the field still held the snapshot at
                // the moment of the swap.
                var current = driveInfoChanged;
                EventHandler<ExternalApi.Events.DriveItemChangedEventArgs> expected;
                do
                {
                    expected = current;
                    EventHandler<ExternalApi.Events.DriveItemChangedEventArgs> updated = (EventHandler<ExternalApi.Events.DriveItemChangedEventArgs>)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange(ref driveInfoChanged, updated, expected);
                }
                while (current != expected);
            }
            remove
            {
                var current = driveInfoChanged;
                EventHandler<ExternalApi.Events.DriveItemChangedEventArgs> expected;
                do
                {
                    expected = current;
                    EventHandler<ExternalApi.Events.DriveItemChangedEventArgs> updated = (EventHandler<ExternalApi.Events.DriveItemChangedEventArgs>)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange(ref driveInfoChanged, updated, expected);
                }
                while (current != expected);
            }
        }

        public event EventHandler<ExternalApi.Events.DriveNotificationEventArgs>  DriveNotification
        {
            add
            {
                // Same retry loop as the other four events, using this event's own backing field.
                EventHandler<ExternalApi.Events.DriveNotificationEventArgs> current = driveNotification;
                EventHandler<ExternalApi.Events.DriveNotificationEventArgs> expected;
                do
                {
                    expected = current;
                    EventHandler<ExternalApi.Events.DriveNotificationEventArgs> updated = (EventHandler<ExternalApi.Events.DriveNotificationEventArgs>)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange(ref driveNotification, updated, expected);
                }
                while (current != expected);
            }
            remove
            {
                EventHandler<ExternalApi.Events.DriveNotificationEventArgs> current = driveNotification;
                EventHandler<ExternalApi.Events.DriveNotificationEventArgs> expected;
                do
                {
                    expected = current;
                    EventHandler<ExternalApi.Events.DriveNotificationEventArgs> updated = (EventHandler<ExternalApi.Events.DriveNotificationEventArgs>)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange(ref driveNotification, updated, expected);
                }
                while (current != expected);
            }
        }

        /// <summary>
        /// Each property reads the wrapped drive on every access, so values are live rather than
        /// cached; the (string) casts convert the wrapped members to the public string type.
        /// </summary>
        public string ActiveReference => (string)_internalDrive.ActiveReference;

        public int Channel => _internalDrive.Channel;

        public bool Direction => _internalDrive.Direction;

        public string DriveAddress => (string)_internalDrive.DriveAddress;

        public string DriveModel => (string)_internalDrive.DriveModel;

        public int DriveNode => _internalDrive.DriveNode;

        /// <summary>
        /// Builds a fresh wrapper on each read, so two reads give different wrapper objects and
        /// comparing them by reference yields false.
        /// </summary>
        public ExternalApi.Interfaces.IDriveProperties DriveProperties => ToExternalDriveProperties(_internalDrive.DriveProperties);

        public string FaultCode => (string)_internalDrive.FaultCode;

        /// <summary>
        /// Returns the wrapped drive itself, which lets callers reach it without the proxy; it
        /// returns null after disposal.
        /// </summary>
        public Core.Lib.Interface.IUiDrive InternalDrive => _internalDrive;

        public bool IsConnected => _internalDrive.IsConnected;

        public bool IsFault => _internalDrive.IsFault;

        public bool IsLocal => _internalDrive.IsLocal;

        public bool IsLocalRequestDisabled => _internalDrive.IsLocalRequestDisabled;

        public bool? IsParameterSystemLocked => _internalDrive.IsParameterSystemLocked;

        public bool IsReferenceEnabled => _internalDrive.IsReferenceEnabled;

        public bool IsRunning => _internalDrive.IsRunning;

        public bool IsUpdating => _internalDrive.IsUpdating;

        public bool IsWarning => _internalDrive.IsWarning;

        public string Name => _internalDrive.Name;

        public string ProductFamily => (string)_internalDrive.ProductFamily;

        public string Reference => (string)_internalDrive.Reference;

        public double ReferenceMaxValue => _internalDrive.ReferenceMaxValue;

        public double ReferenceMinValue => _internalDrive.ReferenceMinValue;

        public string ReferenceUnit => (string)_internalDrive.ReferenceUnit;

        public string SpeedActual => (string)_internalDrive.SpeedActual;

        public bool SupportsMinMaxValues => _internalDrive.SupportsMinMaxValues;

        public string SystemSoftwareVersion => (string)_internalDrive.SystemSoftwareVersion;

        public DateTime Time => _internalDrive.Time;

        public string Type => (string)_internalDrive.Type;



        /// <summary>
        /// Subscribes the five forwarding handlers. With a null drive nothing is subscribed and the
        /// proxy never raises events. Once subscribed, the wrapped drive holds a reference to this
        /// proxy until Dispose unhooks it.
        /// </summary>
        public ExternalDriveProxy(Core.Lib.Interface.IUiDrive drive)
        {
            _internalDrive = drive;
            if (_internalDrive != null)
            {
                _internalDrive.ConnectionChanged += OnConnectionChanged;
                _internalDrive.DriveConnectionFailure += OnDriveConnectionFailure;
                _internalDrive.DriveControlBlock += OnDriveControlBlock;
                _internalDrive.DriveInfoChanged += OnDriveInfoChanged;
                _internalDrive.DriveNotification += OnDriveNotification;
            }
        }


        /// <summary>
        ///     The load drive data groups.
        /// </summary>
        public void LoadDriveDataGroups()
        {
            // Forwarded unchanged, so any exception from the wrapped drive reaches the caller.
            _internalDrive.LoadDriveDataGroups();
        }

        /// <summary>
        /// The register update call.
        /// </summary>
        /// <param name="caller">
        /// The caller.
        /// </param>
        public void RegisterUpdateCall(string caller)
        {
            // Passes the caller string through as given; RemoveRegisteredUpdateCall below forwards
            // the matching removal with the same kind of string.
            _internalDrive.RegisterUpdateCall(caller);
        }

        /// <summary>
        /// The remove registered update call.
        /// </summary>
        /// <param name="caller">
        /// The caller.
        /// </param>
        public void RemoveRegisteredUpdateCall(string caller)
        {
            _internalDrive.RemoveRegisteredUpdateCall(caller);
        }

        public void Dispose()
        {
            // Passes true so that the unsubscribe step in Dispose(bool) runs.
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // This guard makes disposal idempotent: a second call skips the whole body.
            if (!_disposed)
            {

                // Unhooks the same method groups that the constructor added. Without this, the
                // wrapped drive would keep the proxy alive and keep calling into it.
                if (disposing && _internalDrive != null)
                {
                    _internalDrive.ConnectionChanged -= OnConnectionChanged;
                    _internalDrive.DriveConnectionFailure -= OnDriveConnectionFailure;
                    _internalDrive.DriveControlBlock -= OnDriveControlBlock;
                    _internalDrive.DriveInfoChanged -= OnDriveInfoChanged;
                    _internalDrive.DriveNotification -= OnDriveNotification;
                    
                    // Drops the reference so that this proxy no longer holds the wrapped drive;
                    // later property reads would dereference null.
                    _internalDrive = null;
                   
                }
                // Marked disposed even when disposing is false or the drive was null, so later
                // calls do nothing.
                _disposed = true;
            }
        }

        private static ExternalApi.Interfaces.IDriveProperties ToExternalDriveProperties(object properties)
        {
            // A null input stays null, so a drive without properties gives a null DriveProperties
            // rather than an empty wrapper.
            if (properties == null)
            {
                return null;
            }
            // Direct cast: an object of any other type throws InvalidCastException here instead of
            // producing null.
            DriveProperties driveProperties = (DriveProperties)properties;
            return new ExternalDrivePropertiesProxy(driveProperties);
        }

        private void OnConnectionChanged(object sender, ConnectionChangedEventArgs args)
        {
            // Copies the field to a local so that a handler removed on another thread between the
            // null check and the call cannot leave a null delegate to invoke.
            EventHandler<ExternalApi.Events.ConnectionChangedEventArgs> eventHandler = this.connectionChanged;
            // Passes the proxy, not the wrapped drive, as sender, so outside handlers see the
            // public object. The args are converted to the public event args type.
            eventHandler?.Invoke(this, (ExternalApi.Events.ConnectionChangedEventArgs)args);
        }

        private void OnDriveConnectionFailure(object sender, DriveConnectionFailureEventArgs args)
        {
            // Same snapshot-then-invoke pattern; nothing is raised when no one has subscribed.
            EventHandler<ExternalApi.Events.DriveConnectionFailureEventArgs> eventHandler = this.driveConnectionFailure;
            eventHandler?.Invoke(this, (ExternalApi.Events.DriveConnectionFailureEventArgs)args);
        }

        private void OnDriveControlBlock(object sender, ActiveDriveControlBlockEventArgs args)
        {
            // The snapshot means handlers added during this raise are not called until the next
            // one.
            EventHandler<ExternalApi.Events.ActiveDriveControlBlockEventArgs> eventHandler = this.driveControlBlock;
            eventHandler?.Invoke(this, (ExternalApi.Events.ActiveDriveControlBlockEventArgs)args);
        }

        private void OnDriveInfoChanged(object sender, DriveItemChangedEventArgs args)
        {
            // The sender is again replaced by the proxy, so handlers can compare it with the
            // IDrive they subscribed to.
            EventHandler<ExternalApi.Events.DriveItemChangedEventArgs> eventHandler = this.driveInfoChanged;
            eventHandler?.Invoke(this, (ExternalApi.Events.DriveItemChangedEventArgs)args);
        }

        private void OnDriveNotification(object sender, DriveNotificationEventArgs args)
        {
            // The handler runs on whatever thread the wrapped drive raised its event on, because
            // the proxy adds no marshalling.
            EventHandler<ExternalApi.Events.DriveNotificationEventArgs> eventHandler = this.driveNotification;
            eventHandler?.Invoke(this, (ExternalApi.Events.DriveNotificationEventArgs)args);
        }
    }
}
