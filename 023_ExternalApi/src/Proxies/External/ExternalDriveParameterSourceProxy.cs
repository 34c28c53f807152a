/*
 * Adapts a core drive parameter source to the external IDriveParameterSource interface. Calls are
 * forwarded to the wrapped source, and core results are cast into external proxy types on every
 * call. The core ConnectionChanged event is subscribed in the constructor and raised again from
 * this proxy. Dispose unsubscribes and drops the wrapped source, after which the forwarding
 * members other than GroupList throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalApi.Events;
using ExternalApi.Interfaces;

namespace ExternalApi.Proxies.External
{
    internal class ExternalDriveParameterSourceProxy : IDriveParameterSource
    {
        /// <summary>
        /// Set once by Dispose, so a second call does nothing.
        /// </summary>
        private bool _disposed;

        private Core.Lib.Interface.IDriveParameterSource? _internalDriveParameterSource;

        public ExternalDriveParameterSourceProxy(Core.Lib.Interface.IDriveParameterSource internalDriveParameterSource)
        {
            // A null source leaves the proxy unwired: no event subscription, and the ! accessors
            // throw on first use.
            if (internalDriveParameterSource == null) return;
            _internalDriveParameterSource = internalDriveParameterSource;

            _internalDriveParameterSource.ConnectionChanged += InternalDriveParameterSourceConnectionChanged;
        }

        /// <summary>
        /// After Dispose the source is null, so this and the other ! accessors throw instead of
        /// reaching the released source. The core interface has no checksum: only sources that
        /// carry one (the offline drive's) give it, others give null.
        /// </summary>
        public byte[]? CheckSum => _internalDriveParameterSource!.GetType().GetProperty(nameof(CheckSum))?.GetValue(_internalDriveParameterSource) as byte[];

        /// <summary>
        /// The core value must be the core DriveProperties class or the cast throws
        /// InvalidCastException; the explicit operator then wraps it in a new proxy and turns null
        /// into null.
        /// </summary>
        public IDriveProperties DriveProperties => (ExternalDrivePropertiesProxy)(Core.Lib.BaseClass.DriveProperties)_internalDriveParameterSource!.DriveProperties;

        /// <summary>
        /// Builds a new list of new group proxies on every read, so callers never share one list;
        /// null when there is no source or no list.
        /// </summary>
        public List<IDriveParameterGroup>? GroupList => _internalDriveParameterSource?.GroupList == null ? null : new List<IDriveParameterGroup>(_internalDriveParameterSource.GroupList.Select(x => new ExternalDriveParameterGroupProxy(x)));

        public event EventHandler<ConnectionChangedEventArgs>? ConnectionChanged;

        public void Dispose()
        {
            Dispose(true);
        }

        public List<string>? GetParameterBitNames(int group, int index)
        {
            return _internalDriveParameterSource!.GetParameterBitNames(group, index);
        }

        public string GetParameterName(int group, int index)
        {
            return _internalDriveParameterSource!.GetParameterName(group, index);
        }

        public IParameterViewModel? GetParameterViewModel(int group, int index)
        {
            // The first cast is to the core ParameterViewModel class, so another implementation
            // throws InvalidCastException while null passes through.
            return (ExternalParameterViewModelProxy?)(Core.Lib.BaseClass.ParameterViewModel?)_internalDriveParameterSource!.GetParameterViewModel(group, index);
        }

        public IParameterViewModel? GetParameterViewModelSingle(string driveAddr, int group, int index)
        {
            return (ExternalParameterViewModelProxy?)(Core.Lib.BaseClass.ParameterViewModel?)_internalDriveParameterSource!.GetParameterViewModelSingle(driveAddr, group, index);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Unsubscribing removes the core source's reference to this proxy's handler.
                    if (_internalDriveParameterSource != null)
                        _internalDriveParameterSource.ConnectionChanged -= InternalDriveParameterSourceConnectionChanged;
                    _internalDriveParameterSource = null;
                }

                _disposed = true;
            }
        }

        private void InternalDriveParameterSourceConnectionChanged(object? sender, Core.Lib.Events.ConnectionChangedEventArgs e)
        {
            // Raised with this proxy as sender, so external subscribers never see the core object.
            ConnectionChanged?.Invoke(this, (ConnectionChangedEventArgs)e);
        }
    }
}
