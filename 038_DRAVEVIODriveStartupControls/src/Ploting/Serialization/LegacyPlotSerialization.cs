/*
 * Reads a saved plot from a stream that holds two binary-formatted objects in a row: first the
 * metadata, then the collection of data items. Type resolution goes through the injected binder.
 * Obsolete metadata fields are carried over, and each item is cloned into a new list.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace DRAVEVIO.DriveStartup.Controls.Ploting.Serialization
{
    public class LegacyPlotSerialization : IPlotSerialization
    {
        private readonly SerializationBinder _binder;

        public LegacyPlotSerialization(SerializationBinder binder)
        {
            _binder = binder;
        }

        public virtual PlotDeserializationResult DeserializePlot(Stream stream)
        {
            var binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = _binder;

            // The metadata must come first, because the second Deserialize call continues reading
            // from where this one stopped.
            var metaData = (PlotMetadata)binaryFormatter.Deserialize(stream);
            metaData.CopyDataFromObsolete();

            List<DataItem> items = new List<DataItem>();

            var plotList = (IEnumerable<DataItem>)binaryFormatter.Deserialize(stream);

            // If the item collection is null, the result gets an empty list rather than null.
            if (plotList != null)
            {
                items = plotList.Select(item => (DataItem)item.Clone()).ToList();
            }

            return new PlotDeserializationResult
            {
                MetaData = metaData,
                Items = items
            };
        }
    }
}
