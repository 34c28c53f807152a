namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
    /// <summary>
    /// Represents display format encoder.
    /// </summary>
    public interface IDisplayFormatEncoder
    {
        /// <summary>
        /// Encodes the specified value in order to write it to the drive
        /// </summary>
        /// <param name="displayUnit">The Display unit of parameter</param>
        /// <param name="value">String value from text box</param>
        /// <returns>Encoded value</returns>
        object Encode(DisplayUnit displayUnit, string value);
    }
}
