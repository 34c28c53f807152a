/*
 * Immutable settings passed to a metadata view model's Configure call: two XPath strings, a drive
 * type, a firmware version and a visibility flag. Every value is set once in the constructor and
 * can only be read after that.
 */
using System.Runtime.CompilerServices;

namespace FirmwareManager.FirmwareLoader
{
    public class MetadataConfiguration
    {
        public string AdditionalInfoXPath { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string DriveType { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string FirmwareVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool IsMetadataVisible { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string TitleXPath { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Title-only form: it chains to the full constructor with null for the other three strings
        /// and false for IsMetadataVisible.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MetadataConfiguration(string titleXPath)
            : this(null, null, null, false, titleXPath)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MetadataConfiguration(string additionalInfoXPath, string driveType, string firmwareVersion,
            bool isMetadataVisible, string titleXPath)
        {
            // Values are stored as given, with no null or format checks.
            this.AdditionalInfoXPath = additionalInfoXPath;
            this.DriveType = driveType;
            this.FirmwareVersion = firmwareVersion;
            this.IsMetadataVisible = isMetadataVisible;
            this.TitleXPath = titleXPath;
        }
    }
}
