namespace FirmwareManager.FSO
{
    /// <summary>
    /// States of the FSO update-information state machine.
    /// </summary>
    public enum FsoUpdateInformationState
    {
        /// <summary>
        /// The firmware update view is visible with the firmware update information on it.
        /// </summary>
        Initial,

        /// <summary>
        /// FSO is updated or unstable with a non-compatible package. 
        /// </summary>
        PackageIncompatibleOrUpdateNotNeeded,

        /// <summary>
        /// FSO is updated or compatibility cannot be verified but the firmware package is present and compatible or update is required.
        /// </summary>
        ReadyToBeUploaded,

        /// <summary>
        /// FSO is unstable and compatible package is present.
        /// </summary>
        ReadyToFixUnstableFso
    }
}
