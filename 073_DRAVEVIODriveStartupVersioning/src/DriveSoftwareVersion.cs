/*
 * Holds a version as raw text and orders it by plain string comparison, so it can only be compared
 * with another DriveSoftwareVersion.
 */
namespace DRAVEVIO.DriveStartup.Versioning
{
    using System;

    public class DriveSoftwareVersion : Version
    {
        public const string Pattern = "[A-Za-z0-9]+";

        private string version;

        public DriveSoftwareVersion(string version)
        {
            this.version = version;
        }

        public override int CompareTo(Version other)
        {
            if (other == null)
            {
                // Any instance sorts after null.
                return 1;
            }

            DriveSoftwareVersion otherDriveSoftVersion = other as DriveSoftwareVersion;

            if (otherDriveSoftVersion == null)
            {
                throw new ArgumentException(string.Format("Can't compare different types", other));
            }

            // Comparison is by characters, not numbers: "1.10" sorts before "1.9" because '1'
            // comes before '9'.
            return this.version.CompareTo(otherDriveSoftVersion.version);
        }

        public override string ToString()
        {
            return this.version;
        }
    }
}
