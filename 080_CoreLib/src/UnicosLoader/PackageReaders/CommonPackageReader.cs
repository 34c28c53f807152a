/*
 * Accepts a package when it names no drives or when at least one of its drives is supported by the
 * drive adapter container, and otherwise returns NotSupported.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using Core.Lib.UnicosLoader.Models;
using Core.Lib.UnicosLoader.NativeWrappers;
using Core.Lib.Utils;
using Unity;

namespace Core.Lib.UnicosLoader.PackageReaders
{
    /// <summary>
    /// Basic implementation of package reader
    /// </summary>
    internal class CommonPackageReader : BasePackageReader
    {
        public CommonPackageReader(IFileSystem fileSystem, IUnityContainer container, 
            IDriveAdapterContainer driveAdapterContainer) 
            : base(fileSystem, container, driveAdapterContainer)
        {
        }

        protected internal override OperationResult IsDrivesSupported(List<string> driveNames)
        {
            // A null or empty list places no drive limit on the package, so it is accepted.
            if (driveNames == null || driveNames.Count == 0)
            {
                return OperationResult.SuccessResult;
            }

            // One supported drive is enough: for ["A", "B"] with only "B" supported, the result is
            // success.
            if (driveNames.Any(strDriveName => DriveAdapterContainer.IsDriveSupported(strDriveName)))
            {
                return OperationResult.SuccessResult;
            }

            return OperationResult.NotSupported;
        }
    }
}
