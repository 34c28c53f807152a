namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Triggers for the package-selection state machine.
    /// </summary>
    public enum PackageSelectionTrigger
    {
        /// <summary>
        /// The user has selected a package for loading
        /// </summary>
        PackageSelected,

        /// <summary>
        /// The package was invalid (e.g. not found)
        /// </summary>
        PackageInvalid,

        /// <summary>
        /// The package is a valid source of firmware (e.g. found in the folder)
        /// </summary>
        PackageValid,

        /// <summary>
        /// The given firmware is compatible with a disk
        /// </summary>
        Compatible,

        /// <summary>
        /// The package with firmware has no metadata
        /// </summary>
        NoMetadataInPackage,

        /// <summary>
        /// The package is older than the actual firmware on a drive
        /// </summary>
        OlderPackage,

        /// <summary>
        /// The package is incompatible at all with the drive. Installation must be forbidden!
        /// </summary>
        IncompatiblePackage,

        /// <summary>
        /// User did not accept the compatiblity issues.
        /// </summary>
        AcknowledgeCancelled,

        /// <summary>
        /// The user pressed the package loading button
        /// </summary>
        LoadPackage,

        /// <summary>
        /// The user has started uploading
        /// </summary>
        StartUploadingRequested,

        /// <summary>
        /// User returned to the previous page from uploading page
        /// </summary>
        ReturnedFromUploading
    }
}
