namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
    /// <summary>
    /// Represents display format decoder.
    /// </summary>
    public interface IDisplayFormatDecoder
    {
        /// <summary>
        /// Decodes the value.
        /// </summary>
        /// <param name="value">The value in int format.</param>
        /// <returns>Value in the specific format</returns>
        string Decode(object value);

        /// <summary>
        /// Decodes the value based on the display unit provided
        /// </summary>
        /// <param name="displayUnit">The Display unit of parameter</param>
        /// <param name="value">The value in int format.</param>
        /// <returns>Value in the specific format</returns>
        string Decode(DisplayUnit displayUnit, object value);

        /// <summary>
        /// Gets the display format description.
        /// </summary>
        /// <param name="displayUnit">The display unit.</param>
        /// <returns>Description of display format</returns>
        string GetDisplayFormatDescription(DisplayUnit displayUnit);

        /// <summary>
        /// Specifies that the display format decoder requires the display format value for decoding
        /// </summary>
        bool IsDisplayFormatValueRequired { get; }
    }
}
