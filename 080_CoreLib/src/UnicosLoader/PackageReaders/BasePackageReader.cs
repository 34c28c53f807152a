/*
 * Checks whether a package file exists, is well formed and lists supported drives, and reads its
 * meta-info. Each public method resolves a new native package reader from the Unity container,
 * opens the file through it and disposes it in a finally block whichever way the method returns.
 * The compatibility check opens only the header and hands the drive names to the subclass's
 * IsDrivesSupported. Reading the info opens the whole package and builds one entry per software
 * set through the overridable CreateSoftwareSet.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using Core.Lib.UnicosLoader.Models;
using Core.Lib.UnicosLoader.NativeWrappers;
using Core.Lib.Utils;
using Unity;

namespace Core.Lib.UnicosLoader.PackageReaders
{
    /// <summary>
    /// Base reader of LP-format files
    /// </summary>
    internal abstract class BasePackageReader : IPackageReader
    {
        private readonly IFileSystem _fileSystem;
        private IUnityContainer _container;
        private IDriveAdapterContainer _driveAdapterContainer;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileSystem">file system instance</param>
        /// <param name="container">Instance of IUnityContainer</param>
        public BasePackageReader(IFileSystem fileSystem, IUnityContainer container,
            IDriveAdapterContainer driveAdapterContainer)
        {
            DriveAdapterContainer = driveAdapterContainer;
            _fileSystem = fileSystem;
            Container = container;
        }

        /// <summary>
        /// Ioc-container instance
        /// </summary>
        protected IUnityContainer Container
        {
            get { return _container; }
            private set { _container = value; }
        }

        protected IDriveAdapterContainer DriveAdapterContainer
        {
            get { return _driveAdapterContainer; }
            private set { _driveAdapterContainer = value; }
        }

        /// <summary>
        /// Check if package format can be apply to the current instance of reader
        /// </summary>
        public OperationResult IsPackageCompatible(string packageFileName)
        {
            // Blank and missing paths give the same NoFile result, and both are rejected before
            // any native reader is resolved.
            if (string.IsNullOrWhiteSpace(packageFileName))
            {
                return OperationResult.NoFile;
            }

            if (!_fileSystem.File.Exists(packageFileName))
            {
                return OperationResult.NoFile;
            }

            // A new reader is resolved on every call, so no native state is shared between checks.
            var p = Container.Resolve<IUnicosLoadingPackageReader>();
            try
            {
                // Opening only the header is enough to set IsPackageCorrect and to read the
                // supported drive names.
                p.OpenPackageHeader(packageFileName);
                // A malformed package returns the reader's own initialization error, and the drive
                // check runs only for a correct one.
                return p.IsPackageCorrect
                    ? IsDrivesSupported(p.GetSupportedDriveNames())
                    : new OperationResult(p.PackageInitializationError);
            }
            finally
            {
                p?.Dispose();
            }
        }

        /// <summary>
        /// Read meta-info about the package
        /// </summary>
        public virtual LpPackageInfo ReadPackageInfo(string packageFileName)
        {
            string info;
            var p = Container.Resolve<IUnicosLoadingPackageReader>();
            try
            {
                // There is no blank-path or file-existence check here, so a bad path surfaces as
                // an exception and is turned into Incorrect by the catch below.
                p.OpenPackage(packageFileName);
                if (!p.IsPackageCorrect)
                {
                    return LpPackageInfo.Incorrect;
                }

                var result = new LpPackageInfo
                {
                    IsCorrect = true,
                    CopyrightText = p.GetCopyrightText(),
                    FirmwareVersionText = p.GetFirmwareVersionText(),
                    SupportedDriveNames = p.GetSupportedDriveNames(),
                    FirmwareVersion = p.GetFirmwareVersion(),
                    FirmwareName = p.GetFirmwareName(),
                    CreationDate = p.GetCreationDateTime()
                };
                // Each software set number is paired with its description, and both go to
                // CreateSoftwareSet so subclasses can decide how the entry is built.
                foreach (var ss in p.GetSoftwareSets())
                {
                    info = p.GetSoftwareSetDescription(ss);
                    result.SoftwareSets.Add(CreateSoftwareSet(ss, info));
                }

                return result;
            }
            catch
            {
                // Any exception, even one thrown partway through the loop, drops the partly filled
                // result and returns the shared Incorrect value.
                return LpPackageInfo.Incorrect;
            }
            finally
            {
                p?.Dispose();
            }
        }

        protected internal virtual SoftwareSetInfo CreateSoftwareSet(ushort softwareSetNumber,
                                                                     string description)
        {
            // The third argument is true only for set 1, and the fourth is true for every set
            // except 99: set 1 gives (true, true), set 5 gives (false, true) and set 99 gives
            // (false, false).
            return new SoftwareSetInfo(softwareSetNumber, description,
                softwareSetNumber == 1, softwareSetNumber != 99);
        }

        /// <summary>
        /// Called only after the header has opened correctly, and its result is returned unchanged
        /// by IsPackageCompatible.
        /// </summary>
        protected internal abstract OperationResult IsDrivesSupported(List<string> driveNames);
    }
}
