using System;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Lib.BaseClass
{
    public class DriveProperties
    {
        #region Attributes

        public string Name { get; set; }
        public string ProductFamily { get; set; }
        public string Kind { get; set; }
        public DataSourceType SourceType { get; set; }
        public string Address { get; set; }
        public uint NumberOfDataloggers { get; set; }
        public uint NumberOfTrigger { get; set; }
        public uint DriveControlProfile { get; set; }
        public uint SafetyModuleVersion { get; set; }
        public string SystemSoftwareVersion { get; set; }
        public string LoadingPackageVersion { get; set; }
        public string ReleasedBy { get; set; }
        public string ReleasedOn { get; set; }
        public string ReleasedAt { get; set; }
        public string ManualIdentifier { get; set; }
        public string OrginalFileName { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Two drive descriptions match when family, kind, the system software version before the
        /// first '-' and the tails of the loading package version and kind are all equal. Kind null
        /// on either side never matches.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (ProductFamily != ((DriveProperties)obj).ProductFamily) return false;

            if (   (Kind == null) 
                || ((DriveProperties)obj).Kind == null)
            {
                return false;
            }
            
            if (Kind != ((DriveProperties)obj).Kind) return false;

            // Retrieve SystemSoftwareVersion without Index variant version. And ignore Index no matter if the current drives is Index variant or not.
            var currentDriveSSV   = StripIndexVariant(SystemSoftwareVersion);

            // The other side is cut at its own '-' position, and a version without '-' is kept
            // whole, so only the parts before the '-' must match. For "ABC12V05-01" the part kept
            // is "ABC12V05".
            if (currentDriveSSV != StripIndexVariant(((DriveProperties)obj).SystemSoftwareVersion))
            {
                return false;
            }

            // Compares the loading package version from position 8 onward joined to the kind from
            // position 4 onward; both strings must be at least that long.
            if (
                    LoadingPackageVersion.Substring(8) + Kind.Substring(4) 
                != 
                    ((DriveProperties) obj).LoadingPackageVersion.Substring(8) + ((DriveProperties) obj).Kind.Substring(4)
               )
            {
                return false;
            }

            return true;
        }

        private static string StripIndexVariant(string version)
        {
            var dash = version.IndexOf('-');
            return dash < 0 ? version : version.Substring(0, dash);
        }

        #endregion
    }
}
