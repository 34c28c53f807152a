namespace DRAVEVIO.DriveStartup.Controls.Api.Common
{
    /// <summary>
    /// Display format used on controls
    /// </summary>
    public enum DisplayFormat : int
    {
        /// <summary>
        /// Default format based on destination unit.
        /// </summary>
        Default,
        /// <summary>
        /// Always display the value in floating point format.
        /// </summary>
        FloatingPoint,
        /// <summary>
        /// Always display the value in integer format.
        /// </summary>
        Integer,
        /// <summary>
        /// Always display the value in hexadecimal format.
        /// </summary>
        Hexadecimal,

        /// <summary>
        /// Integer calculated over the values of bit indicators
        /// </summary>
        Binary16,

        /// <summary>
        /// Integer calculated over the values of bit indicators
        /// </summary>
        Binary32

    }
}
