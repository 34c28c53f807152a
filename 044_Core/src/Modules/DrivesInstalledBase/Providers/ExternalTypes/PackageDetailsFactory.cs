/*
 * Combines a package file on disk with data read from a connected drive into a PackageDetails
 * record, returned paired with the drive's product type string. Create checks the file, looks up
 * the drive by channel and node and stores it in _drive, then loads the file and its MD5 checksum
 * through CreatePackageFile before reading serials and versions. ReadInfo works on whatever drive
 * Create stored last. Any failed step makes Create return null rather than throw. Dispose releases
 * the held references once.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Providers;
using System.IO.Abstractions;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    internal class PackageDetailsFactory : IPackageDetailsFactory, IDisposable
    {
        /// <summary>
        /// Replaced on every Create call; ReadInfo reads it rather than taking the drive as an
        /// argument.
        /// </summary>
        private IDeviceDrive _drive;
        private bool _disposed;
        private IFileSystem _fileSystem;
        private ICustomLogger _logger;
        private IServer _server;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PackageDetailsFactory(
          ICustomLogger logger,
          IServer server,
          IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
            _logger = logger;
            _server = server;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Tuple<string, PackageDetails> Create(
          int driveChannel,
          int driveNode,
          string packageFilePath)
        {
            // Callers must handle null: a missing file, an absent or disconnected drive, an empty
            // product type and an unreadable file all end here or below as null.
            if (!_fileSystem.File.Exists(packageFilePath))
                return null;
            _drive = _server.GetDrive(driveChannel, driveNode);
            string valueString;
            // Short-circuiting means PRD_TYPE is only read from a non-null, connected drive; its
            // string becomes Item1 of the result.
            if (_drive == null || !_drive.IsConnected || string.IsNullOrEmpty(valueString = this._drive.GetDeviceInfo(DevInfoCode.PRD_TYPE)?.ValueString))
                return null;
            PackageFile packageFile = this.CreatePackageFile(packageFilePath);
            if (packageFile == null)
                return null;
            // Serial numbers that cannot be read become empty strings, so a details object can be
            // returned with blank serial fields. DevInfoCode has no codes for the memory unit and
            // power unit serials, so those are read as None, which gives an empty string.
            PackageDetails packageDetails = new PackageDetails()
            {
                ControlBoardSerialNumber = this.ReadInfo(DevInfoCode.CONTROL_BOARD_SERIAL),
                FirmwareName = this._drive.Properties?.SystemSoftwareVersion ?? string.Empty,
                MemoryStickSerialNumber = this.ReadInfo(DevInfoCode.None),
                PowerUnitSerialNumber = this.ReadInfo(DevInfoCode.None),
                ProductLoadingPackage = this._drive.Properties?.LoadingPackageVersion ?? string.Empty,
                SupportBackupDescription = string.Empty,
                PackageType = PackageType.Dcparamsbak,
                File = packageFile
            };
            return new Tuple<string, PackageDetails>(valueString, packageDetails);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() => this.Dispose(true);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal PackageFile CreatePackageFile(
          string packageFilePath)
        {
            try
            {
                // The whole file is held in memory, and the same array is reused for the checksum.
                byte[] bytes = _fileSystem.File.ReadAllBytes(packageFilePath);
                PackageFile packageFile =
                    new PackageFile()
                    {
                        Name = _fileSystem.Path.GetFileName(packageFilePath),
                        Bytes = bytes,
                        Md5Checksum = CreateMd5Checksum(bytes)
                    };
                return packageFile;
            }
            catch (Exception ex)
            {
                // Read errors are logged and turned into null, which Create passes on as its own
                // null result.
                _logger.Error(("file" + typeof(PackageDetailsFactory).Name + ex.Message));
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal string ReadInfo(DevInfoCode code)
        {
            // A null drive counts as disconnected through the ?? false.
            if (!(_drive?.IsConnected ?? false))
                return string.Empty;
            string deviceInfo = null;
            DevInfo devInfo = (_drive?.GetDeviceInfo(code));
            if (devInfo != null)
                deviceInfo = devInfo.ValueString;
            // Both a missing DevInfo and a null ValueString end up as an empty string, so callers
            // never see null.
            return deviceInfo ?? string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!_disposed)
            {
                if (disposing)
                {
                    _fileSystem = null;
                    _logger = null;
                    _server = null;
                    _drive = null;
                }
                _disposed = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CreateMd5Checksum(byte[] content)
        {
            try
            {
                using (MD5 md5 = MD5.Create())
                    return BitConverter.ToString(md5.ComputeHash(content)).Replace("-", string.Empty);
            }
            catch (Exception ex)
            {
                // A failed hash gives an empty checksum instead of null, so the package file is
                // still built.
                _logger.Error(("Error creating Md5Checksum for " + ex.Message));
                return string.Empty;
            }
        }
    }
}
