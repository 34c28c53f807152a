namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// States of the package-selection state machine.
    /// </summary>
    public enum PackageSelectionState
    {
        /// <summary>
        /// Nothing yet!
        /// </summary>
        Initial,

        /// <summary>
        /// Package is being validated
        /// </summary>
        PackageValidation,

        /// <summary>
        /// Package is fine (was loaded properly). However the compatibility can be not ok.
        /// </summary>
        CompatibilityChecking,

        /// <summary>
        /// Some requirements for the compatiblity are not met.
        /// </summary>
        CompatibilityAcknowledgementNeeded,

        /// <summary>
        /// The compatibility is fine so it is not neccessary to show a warning
        /// </summary>
        CompatibilityAcknowledgementNotNeeded,

        /// <summary>
        /// The uploading button is enabled.
        /// </summary>
        ReadyToLoad,

        /// <summary>
        /// The user pressed the start button and the target of navigation was triggered.
        /// </summary>
        StartUploading
    }
}
