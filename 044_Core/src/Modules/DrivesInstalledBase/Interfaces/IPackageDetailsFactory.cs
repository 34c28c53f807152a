/*
 * Builds package details for a drive from a package file, paired with a string.
 */
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using System;

namespace Core.Modules.DrivesInstalledBase.Interfaces
{
  public interface IPackageDetailsFactory : IDisposable
  {
    Tuple<string, PackageDetails> Create(int driveChannel, int driveNode, string packageFilePath);
  }
}
