namespace DRAVEVIO.DriveStartup.Versioning
{
    /// <summary>
    /// Provides details about version incompatibility
    /// </summary>
    public sealed class VersionIncompatibility
    {
        /// <summary>
        /// The name of the file that is not compatible
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// The version of the file that is not compatible
        /// </summary>
        public string FileVersion { get; private set; }

        /// <summary>
        /// The version required by the configuration
        /// </summary>
        public string RequiredVersion { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionIncompatibility"/> class.
        /// </summary>
        /// <param name="fileName">The name of the file that is not compatible</param>
        /// <param name="version">The version of the file that is not compatible</param>
        /// <param name="requiredVersion">The version required by the configuration</param>
        public VersionIncompatibility(string fileName, string version, string requiredVersion)
        {
            // The values are kept as text exactly as given, with no parsing or checking.
            FileName = fileName;
            // This can be any version string read from the file, including an empty string when no
            // version was found.
            FileVersion = version;
            // Kept next to the file's own version so the two can be reported side by side.
            RequiredVersion = requiredVersion;
        }
    }
}
