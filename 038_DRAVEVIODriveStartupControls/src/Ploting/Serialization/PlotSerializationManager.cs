using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Controls.Ploting.Serialization
{
    /// <summary>
    /// Serialization of plots. Each plot is serialized independently to a single file.
    /// </summary>
    public class PlotSerializationManager : IPlotSerializationManager
    {
        /// <summary>
        /// Default version if there is no file format.
        /// </summary>
        public static readonly Version FormatVersion = new Version(1, 0);

        /// <summary>
        /// Default serialization
        /// </summary>
        private readonly IPlotSerialization defaultSerialization;

        /// <summary>
        /// File system
        /// </summary>
        private readonly IFileSystem fileSystem;

        /// <summary>
        /// Legacy serialization
        /// </summary>
        private readonly IPlotSerialization legacySerialization;

        /// <summary>
        /// Ds Logger
        /// </summary>
        private readonly IDSLoggerManager loggerManager;

        public PlotSerializationManager(IFileSystem fileSystem, IPlotSerialization defaultPlotSerialization, IPlotSerialization legacyPlotSerialization, IDSLoggerManager loggerManager)
        {
            this.fileSystem = fileSystem;
            defaultSerialization = defaultPlotSerialization;
            legacySerialization = legacyPlotSerialization;
            this.loggerManager = loggerManager;
        }

        /// <summary>
        /// Throws an exception in case the file doesn't contain serialized plot data
        /// </summary>
        public virtual PlotDeserializationResult DeserializePlot(Stream stream)
        {
            PlotDeserializationResult result = null;
            try
            {
                result = defaultSerialization.DeserializePlot(stream);
            }
            catch (InsufficientMemoryException)
            {
                // Memory exceptions propagate directly rather than triggering a second
                // deserialization attempt.
                throw;
            }
            catch (OutOfMemoryException )
            {
                throw;
            }
            catch (Exception ex)
            {
                // unable to deserialize from the current serialization containers
                // try to deserialize using the old / legacy deserialization

                loggerManager.LogInformation(ex.Message);
                loggerManager.DebugLog(ex);
                // The failed default attempt may have advanced the stream, so it is rewound for
                // the legacy reader; this requires a seekable stream.
                stream.Position = 0;

                // Exceptions from the legacy reader reach the caller, so a stream neither format
                // accepts throws.
                result = legacySerialization.DeserializePlot(stream);
            }

            return result;
        }

        /// <summary>
        /// Generate a file name with the correct extension within the given directory
        /// </summary>
        public virtual string GenerateFileName(string plotDir, string fileName)
        {
            // The extension is appended, never replaced: plotDir "plots" and fileName "run1" give
            // "plots/run1.plot" (with the platform separator), while "run1.plot" would give
            // "run1.plot.plot".
            return fileSystem.Path.Combine(plotDir, fileName + ".plot");
        }

        /// <summary>
        /// Serialize a plot to a stream.
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="plot">Plot</param>
        /// <param name="customProperites">Custom properties, which will shall be serialized.</param>
        public virtual void Serialize(Stream stream, IPlotView plot, IDictionary<string, string> customProperites, SerializationContent serializationContent)
        {
            PlotSerializationModel serializationModel = new PlotSerializationModel(CreateMetadataFrom(plot, customProperites, serializationContent), plot.ReadOnlyDataItems);
            // Writes protobuf-net output from the stream's current position and leaves the stream
            // open.
            Serializer.Serialize(stream, serializationModel);
        }

        private PlotMetadata CreateMetadataFrom(IPlotView plot, IDictionary<string, string> customProperites, SerializationContent serializationContent)
        {
            PlotMetadata result = new PlotMetadata {
                FormatVersion = FormatVersion,
                SerializationContent = serializationContent,
                Stamp = plot.Stamp,
                Comments = plot.Comments
            };
            // Names follow the enumeration order of ReadOnlyDataItems, the same sequence stored as
            // the model's data items.
            result.ItemNames = plot.ReadOnlyDataItems.Select(x => x.DisplayName).ToArray();

            result.CreateVieportSettings(plot);
            // Callers must pass a Dictionary<string, string> or null; any other IDictionary
            // implementation makes this cast throw InvalidCastException.
            result.CustomPropertiesAsString = (Dictionary<string, string>) customProperites;
            return result;
        }
    }
}
