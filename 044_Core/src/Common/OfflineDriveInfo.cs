/*
 * Describes an offline drive by three text fields, each starting as an empty string rather than
 * null.
 */
namespace Core.Common
{
    public class OfflineDriveInfo
    {
        public OfflineDriveInfo()
        {
            Family = string.Empty;
            Software = string.Empty;
            Variant = string.Empty;
        }

        public string Family { get; set; }
        public string Software { get; set; }
        public string Variant { get; set; }
    }
}
