/*
 * Supplies the compile-time XML namespace that this assembly's [DataContract] attributes share.
 */
namespace DRAVEVIO.Drives.DriveBase
{
    class Constants
    {
        internal const string ServiceNamespace = "http://schemas.drivebase.example/2015/10/02/";
    }
}
