using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Decodes the value to plot
    /// </summary>
    public interface IValueToPlotDecoder
    {
        /// <summary>
        /// Determines whether the value is registered.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        bool IsRegistered(FormattedValue value);
        /// <summary>
        /// Decodes the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        double Decode(FormattedValue value);
    }
}
