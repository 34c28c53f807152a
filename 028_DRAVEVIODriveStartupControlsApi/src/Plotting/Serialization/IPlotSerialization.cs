using System.IO;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization
{
    /// <summary>
    /// Provides means to deserialize plot from a stream
    /// </summary>
    public interface IPlotSerialization
    {
        /// <summary>
        /// Reads a saved plot from the stream and returns its deserialized content.
        /// </summary>
        PlotDeserializationResult DeserializePlot(Stream stream);
    }

}
