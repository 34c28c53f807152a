using System.Collections.Generic;
using System.IO;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization
{
    /// <summary>
    /// Supports serialization of the plot
    /// <para>Example of use:</para>
    /// <code>
    /// IPlotSerializationManager serializer;
    /// var result = serializer.DeserializePlot(stream);
    /// </code>
    /// </summary>
    public interface IPlotSerializationManager
    {
        /// <summary>
        /// Deserializes the plot from the stream
        /// </summary>
        /// <param name="stream">Stream containing serialized plot data</param>
        /// <returns>
        /// object with data from the file
        /// </returns>
        PlotDeserializationResult DeserializePlot(Stream stream);
        /// <summary>
        /// Generates the filename.
        /// </summary>
        /// <param name="plotDir">The plot dir.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        string GenerateFileName(string plotDir, string fileName);
        /// <summary>
        /// Serializes plot to the stream
        /// </summary>
        /// <param name="fileStream">destination stream</param>
        /// <param name="plot"><see cref="IPlotView"/> to serialize</param>
        /// <param name="customProperites">Custom properties to save in file</param>
        /// <param name="serializationContent">Specifies what should be serialized</param>
        void Serialize(Stream fileStream, IPlotView plot, IDictionary<string, string> customProperites, SerializationContent serializationContent);
    }
}
