/*
 * Adapts an internal drive service to the external IDriveService interface: each call is forwarded
 * to the wrapped service, and each drive it returns is wrapped in ExternalDriveProxy or
 * ExternalActiveDriveProxy. The constructor subscribes to three internal events, and the private
 * handlers re-raise them as this proxy's own events. Dispose detaches those handlers and drops the
 * wrapped service, so it has to be the last call made on an instance.
 */
using Core.Lib.Interface;
using ExternalApi.Interfaces;
using System;
using System.Collections.Generic;
using IActiveDrive = ExternalApi.Interfaces.IActiveDrive;
using IDrive = ExternalApi.Interfaces.IDrive;
using IDriveService = ExternalApi.Interfaces.IDriveService;

namespace ExternalApi.Proxies.External
{
    internal class ExternalDriveServiceProxy : IDriveService
    {
        private bool _disposed = false;
        /// <summary>
        /// Every member delegates to this service; Dispose(true) sets it to null.
        /// </summary>
        private Core.Lib.Interface.IDriveService _internalDriveService;

        public ExternalDriveServiceProxy(Core.Lib.Interface.IDriveService internalDriveService)
        {
            _internalDriveService = internalDriveService;

            // With a null service nothing is subscribed, and Dispose checks for null before
            // unsubscribing.
            if (_internalDriveService != null)
            {
                _internalDriveService.ActiveDriveChanged += HandleActiveDriveChanged;
                _internalDriveService.DisconnectFinished += HandleDisconnectFinished;
                _internalDriveService.RefreshAllDrivesFinished += HandleRefreshAllDrivesFinished;
            }
        }

        public event EventHandler ActiveDriveChanged;

        public event EventHandler DisconnectFinished;

        public event EventHandler RefreshAllDrivesFinished;

        public bool LimitedNumberOfDrives
        {
            get { return _internalDriveService.LimitedNumberOfDrives; }
        }

        public void Disconnect()
        {
            _internalDriveService.Disconnect();
        }

        public void Dispose()
        {
            // Passing true detaches the event handlers; a second call does nothing because
            // _disposed is already set.
            Dispose(true);
        }

        public IActiveDrive GetActiveDrive()
        {
            // ConvertASPDActiveDrive returns null for a null drive, so a missing active drive
            // reaches the caller as null.
            return (IActiveDrive)ConvertASPDActiveDrive(_internalDriveService.GetActiveDrive());
        }

        public List<IDrive> GetAllConnectedDrives()
        {
            // If the internal list is null, this returns null rather than an empty list.
            return ConverASPDDrives(_internalDriveService.GetAllConnectedDrives());
        }

        public List<IDrive> GetAllLocalDrives()
        {
            return ConverASPDDrives(_internalDriveService.GetAllLocalDrives());
        }

        public IDrive GetDrive(int channel, int driveNode)
        {
            return (IDrive)ConvertASPDDrive(_internalDriveService.GetDrive(channel, driveNode));
        }

        public IDrive GetFirstDrive()
        {
            return (IDrive)ConvertASPDDrive(_internalDriveService.GetFirstDrive());
        }

        /// <summary>
        /// userFired is passed on unchanged and defaults to false.
        /// </summary>
        public List<IDrive> RefreshAllDrives(bool userFired = false)
        {
            return ConverASPDDrives(_internalDriveService.RefreshAllDrives(userFired));
        }

        /// <summary>
        /// A null list gives null, and null entries are skipped, so three drives with one null
        /// yield two proxies; each call builds new proxy objects.
        /// </summary>
        private static List<IDrive> ConverASPDDrives(List<Core.Lib.Interface.IUiDrive> drives)
        {
            if (drives == null)
            {
                return null;
            }

            List<IDrive> drivesList = new List<IDrive>();
            foreach (Core.Lib.Interface.IUiDrive d in drives)
            {
                IDrive drive = ConvertASPDDrive(d);

                if (drive != null)
                {
                    drivesList.Add(drive);
                }
            }

            return drivesList;
        }

        /// <summary>
        /// A new wrapper is made on every call, so asking twice for the same drive gives two
        /// distinct objects.
        /// </summary>
        private static IDrive ConvertASPDDrive(Core.Lib.Interface.IUiDrive drive)
        {
            if (drive == null)
            {
                return null;
            }

            return new ExternalDriveProxy(drive);
        }

        private static IActiveDrive ConvertASPDActiveDrive(Core.Lib.Interface.IActiveDrive drive)
        {
            if (drive == null)
            {
                return null;
            }

            return new ExternalActiveDriveProxy(drive);
        }

        /// <summary>
        /// With disposing false, only the flag is set and the subscriptions stay in place.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_internalDriveService != null)
                    {
                        // Removing the handlers stops the internal service from calling into this
                        // proxy after disposal.
                        _internalDriveService.ActiveDriveChanged -= HandleActiveDriveChanged;
                        _internalDriveService.DisconnectFinished -= HandleDisconnectFinished;
                        _internalDriveService.RefreshAllDrivesFinished -= HandleRefreshAllDrivesFinished;
                    }

                    _internalDriveService = null;
                }
                _disposed = true;
            }
        }

        private void HandleActiveDriveChanged(object sender, EventArgs e)
        {
            // Copying to a local means a subscriber removed between the null check and the call
            // cannot cause a call on null.
            EventHandler temp = ActiveDriveChanged;

            if (temp != null)
            {
                // Subscribers see this proxy as the sender and empty arguments, never the internal
                // sender or its arguments.
                temp(this, EventArgs.Empty);
            }
        }

        private void HandleDisconnectFinished(object sender, EventArgs e)
        {
            // Same copy-then-raise pattern as HandleActiveDriveChanged.
            EventHandler temp = DisconnectFinished;

            if (temp != null)
            {
                temp(this, EventArgs.Empty);
            }
        }

        private void HandleRefreshAllDrivesFinished(object sender, EventArgs e)
        {
            // Same copy-then-raise pattern, for the refresh event.
            EventHandler temp = RefreshAllDrivesFinished;

            if (temp != null)
            {
                temp(this, EventArgs.Empty);
            }
        }
    }
}
