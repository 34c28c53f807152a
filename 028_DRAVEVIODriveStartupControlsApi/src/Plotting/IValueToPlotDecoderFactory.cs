using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Allows to create decoder to plot
    /// </summary>
    public interface IValueToPlotDecoderFactory
    {
        /// <summary>
        /// Gets the decoder.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns></returns>
        IValueToPlotDecoder GetDecoder(string address);
        /// <summary>
        /// Gets the decoder.
        /// </summary>
        /// <param name="board">The board.</param>
        /// <returns></returns>
        IValueToPlotDecoder GetDecoder(BoardPlatformType board);
    }
}
