namespace Core.Lib.VirtualDrive
{
    /// <summary>
    /// The correlation state between a given virtual drive configuration and an ETECTRONIC firmware version.
    /// </summary>
    public enum FirmwareCompatibilityState
    {
        /// <summary>
        /// Virtual drive configuration is unequivocally incompatible with the firmware.
        /// </summary>
        Incompatible,

        /// <summary>
        /// Virtual drive configuration and firmware are incompatible regarding some of their features.
        /// </summary>
        PartiallyCompatible,

        /// <summary>
        /// Virtual drive are compatible with the firmware.
        /// </summary>
        Compatible,
    }
}
