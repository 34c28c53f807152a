/*
 * Adapts an ExternalApi virtual drive launcher to the Core.Lib IVirtualDriveLauncher contract by
 * forwarding each call to the wrapped launcher. Data crosses the boundary through casts: request
 * callbacks are wrapped so their status is cast, and drive metadata and running instances are cast
 * element by element. Disposing the proxy disposes the wrapped launcher and clears the reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExternalApi.Proxies.Internal
{
    internal class InternalVirtualDriveLauncherProxy : Core.Lib.VirtualDrive.IVirtualDriveLauncher, IDisposable
    {
        private bool disposedValue;
        private ExternalApi.VirtualDrives.IVirtualDriveLauncher _launcher;

        public InternalVirtualDriveLauncherProxy(ExternalApi.VirtualDrives.IVirtualDriveLauncher launcher)
        {
            _launcher = launcher;
        }

        /// <summary>
        /// Like the other forwarding members, this throws NullReferenceException after disposal,
        /// because _launcher is then null.
        /// </summary>
        public bool IsConnected => _launcher.IsConnected;

        public void CloseRequest(Guid identifier, Action<object, string, Core.Lib.VirtualDrive.VdRequestStatus> whenRequestFinished)
        {
            _launcher.CloseRequest(identifier, ConvertCallback(whenRequestFinished));
        }

        public void DisableRequest(Guid identifier, Action<object, string, Core.Lib.VirtualDrive.VdRequestStatus> whenRequestFinished)
        {
            _launcher.DisableRequest(identifier, ConvertCallback(whenRequestFinished));
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        public void EnableRequest(Guid identifier, Action<object, string, Core.Lib.VirtualDrive.VdRequestStatus> whenRequestFinished)
        {
            _launcher.EnableRequest(identifier, ConvertCallback(whenRequestFinished));
        }

        public List<Core.Lib.VirtualDrive.VdMetaData> GetAvailableDrivesTypes()
        {
            var result = _launcher.GetAvailableDrivesTypes();
            // A null result from the launcher passes through as null. Otherwise each element is
            // cast and copied into a new list.
            return result?.Select(x => (Core.Lib.VirtualDrive.VdMetaData)x)?.ToList();
        }

        public void Initialize(Action<IEnumerable<Core.Lib.VirtualDrive.VdInstanceData>> runningInstancesCallback)
        {
            Action<IEnumerable<ExternalApi.VirtualDrives.VdInstanceData>> callback = (instances) =>
            {
                // Select is deferred, so each instance is cast only as the receiving callback
                // enumerates the sequence. A null sequence is passed on as null.
                runningInstancesCallback?.Invoke(instances?.Select(x => (Core.Lib.VirtualDrive.VdInstanceData)x));
            };

            _launcher.Initialize(callback);
        }

        public bool RunRequest(string driveName, string vdDriveType)
        {
            return _launcher.RunRequest(driveName, vdDriveType);
        }

        public string RunRequest(string vdDriveType)
        {
            return _launcher.RunRequest(vdDriveType);
        }

        #region Utils

        private static Action<object, string, ExternalApi.VirtualDrives.VdRequestStatus> ConvertCallback(Action<object, string, Core.Lib.VirtualDrive.VdRequestStatus> whenRequestFinished)
        {
            // A null whenRequestFinished still yields a non-null wrapper, so the launcher always
            // receives a callback and the notification is simply dropped.
            return (result, message, status) =>
            {
                whenRequestFinished?.Invoke(result, message, (Core.Lib.VirtualDrive.VdRequestStatus)status);
            };
        }

        #endregion

        #region Dispose

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _launcher?.Dispose();
                    _launcher = null;
                }

                // Set on the first call whether or not disposing is true, so any later call leaves
                // the launcher untouched.
                disposedValue = true;
            }
        }
        #endregion
    }
}
