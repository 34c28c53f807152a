/*
 * Property bag with no validation, defaults or change notification; every value is a string except
 * the IsSelected flag.
 */
namespace FirmwareManager.FirmwareLoader.Models
{
    public class FirmwareCloudUpdate
    {
        public string Code
        {
            get;
            set;
        }

        public string FirmwareType
        {
            get;
            set;
        }

        public string IconField
        {
            get;
            set;
        }

        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// Held as text rather than a bool, so callers must compare or parse the string themselves.
        /// </summary>
        public string IsDownloadable
        {
            get;
            set;
        }

        /// <summary>
        /// Setting this raises no change notification, so a bound view does not refresh when it
        /// changes.
        /// </summary>
        public bool IsSelected
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Kept as unparsed text; no date conversion or format check happens here.
        /// </summary>
        public string ReleaseDate
        {
            get;
            set;
        }

        public string ReleaseNotes
        {
            get;
            set;
        }

        public string ReleaseNoteTitle
        {
            get;
            set;
        }

        public string Status
        {
            get;
            set;
        }

        public string Version
        {
            get;
            set;
        }
    }
}
