using Core.Utils;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
    public class OfflineDriveItemRef
    {
        /// <summary>
        /// Family attribute, href and version
        /// </summary>
        public CompareItem Family;

        /// <summary>
        /// The drive file location to its home directory, or the loaded folder after a manual offline drive file loading, without home
        /// </summary>
        public string FileRef = string.Empty;

        /// <summary>
        /// Software attribute, href and version
        /// </summary>
        public CompareItem Software;

        /// <summary>
        /// Variant attribute, href and version
        /// </summary>
        public CompareItem Variant;

        /// <summary>
        /// Joins the three versions as "family|software|variant", e.g. "2.1|5.3|0.7".
        /// </summary>
        public override string ToString()
        {
            // Throws NullReferenceException if Family, Software or Variant is unset; a null
            // version inside one becomes an empty segment.
            return Family.version + "|" + Software.version + "|" + Variant.version;
        }
    }
}
