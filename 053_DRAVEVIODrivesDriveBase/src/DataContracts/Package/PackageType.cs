/*
 * Lists the two package types that PackageTypeConverter parses from strings.
 */
namespace DRAVEVIO.Drives.DriveBase.DataContracts.Package
{
    public enum PackageType
    {
        Dcsupport,
        Dcparamsbak
    }
}
