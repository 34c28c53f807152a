/*
 * Holds deserialized plot items and metadata. Empty has both Items and MetaData left null.
 */
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization
{
    public class PlotDeserializationResult
    {
        public static readonly PlotDeserializationResult Empty = new PlotDeserializationResult();

        public IEnumerable<DataItem> Items { get; set; }
        public PlotMetadata MetaData { get; set; }
    }
}
