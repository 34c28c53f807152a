namespace DRAVEVIO.Model.Drive
{
    /// <summary>
    /// The platform type of the drive
    /// </summary>
    public enum DrivePlatformType
    {
        /// <summary>
        /// If the dongle of the drive is not present in the list of known drive IDs.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Refers to the drives that are not any of the above mentioned dongle types.
        /// </summary>
        Unicos = 1,

        /// <summary>
        /// The drives of the classic platform.
        /// </summary>
        Classic = 2
    } 
}
