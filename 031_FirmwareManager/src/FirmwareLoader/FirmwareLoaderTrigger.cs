namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Triggers for the loader's state machine.
    /// </summary>
    public enum FirmwareLoaderTrigger
    {
        /// <summary>
        /// Reading data from a drive is finished. The drive may or may not be connected.
        /// </summary>
        DataReadingFinished,

        /// <summary>
        /// The user has successfully selected a package for loading.
        /// </summary>
        LoadingPackageAccepted,

        /// <summary>
        /// The firmware upload or backup process has been aborted.
        /// </summary>
        FirmwareUploadAborted,

        /// <summary>
        /// Firmware uploading has finished and the summary can be shown.
        /// </summary>
        FirmwareUploadFinished,
    }
}
