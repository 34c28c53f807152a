using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat
{
    /// <summary>
    /// Use to fetch display format description for various display units like <see cref="DisplayUnit.IpAddress"/>
    /// </summary>
    public interface IDisplayFormatDescriptionFetcher
    {
        /// <summary>
        /// Computes display format description for IpAddress display unit
        /// </summary>
        /// <param name="displayUnit"><see cref="DisplayUnit"/></param>
        string GetDisplayFormatDescription(DisplayUnit displayUnit);
    }
}
