/*
 * Converts a string to a PackageType for AutoMapper. Case is ignored, and ArgumentException is
 * thrown when the text does not parse.
 */
using AutoMapper;
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using System;

namespace DRAVEVIO.Drives.DriveBase.Automap.Converters
{
    public class PackageTypeConverter : ITypeConverter<string, PackageType>
    {
        public PackageType Convert(string source, PackageType destination, ResolutionContext context)
        {
            PackageType packageType;
            // Because case is ignored, "DCSUPPORT" becomes Dcsupport. A null source or unmatched
            // text makes TryParse return false, which ends in the throw.
            if (Enum.TryParse(source, true, out packageType))
                return packageType;
            else
                throw new ArgumentException("Package type convert failed");
        }
    }
}
