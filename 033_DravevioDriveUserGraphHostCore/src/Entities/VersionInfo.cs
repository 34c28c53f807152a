/*
 * Drive and package version strings read from a package definition. As a struct it is copied on
 * read, so update it by assigning a new value.
 */
namespace Dravevio.DriveUser.GraphHost.Core.Entities
{
    public struct VersionInfo
    {
        public string DriveFamily { get; set; }

        public string DriveFirmware { get; set; }

        public string DriveFirmwareVariation { get; set; }

        public string DriveName { get; set; }

        public string DriveType { get; set; }

        public string PackageVersion { get; set; }
    }
}
