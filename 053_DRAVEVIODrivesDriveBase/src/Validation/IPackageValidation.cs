/*
 * Declares two checks: PackageDetails with a serial number, which yields a list of Result, and a
 * single PackageFile, which yields a bool.
 */
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using System.Collections.Generic;

namespace DRAVEVIO.Drives.DriveBase.Validation
{
    public interface IPackageValidation
    {
        List<Result> ValidatePackageDetails(PackageDetails packageDetails, string serialNumber);
        bool ValidateFile(PackageFile file);
    }
}
