namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    /// <summary>
    ///     Represents the bit parameter.
    /// </summary>
    public interface IBitParameter : IParameter
    {
        /// <summary>
        ///     Gets the bit descriptions.
        /// </summary>
        /// <value>
        ///     The bit descriptions.
        /// </value>
        BitDescription[] BitDescriptions { get; }
    }
}
