/*
 * Holds an optional drive parameter source, set through a constructor or the property, and reports
 * whether one is present so callers can check before reading it.
 */
using Core.Lib.Interface;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    class OfflineDriveDescContext : IOfflineDriveDescContext
    {
        IDriveParameterSource offlinedriveparametersource;


        /// <summary>
        /// Leaves the source null, so IsOfflineSourceAvailable returns false until the property is
        /// assigned.
        /// </summary>
        public OfflineDriveDescContext()
        {
            offlinedriveparametersource = null;
        }

        public OfflineDriveDescContext(IDriveParameterSource source)
        {
            offlinedriveparametersource = source;
        }

        public IDriveParameterSource OfflineDriveParameterSource
        {
            get { return offlinedriveparametersource; }
            set { offlinedriveparametersource = value; }
        }

        /// <summary>
        /// True only for a non-null source.
        /// </summary>
        public bool IsOfflineSourceAvailable()
        {
            if (offlinedriveparametersource != null)
                return true;
            else
                return false;
        }
    }
}
