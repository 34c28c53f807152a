/*
 * Reads a protobuf plot model from a stream and checks whether its items are likely to fit in
 * memory before building the result. The memory estimate assumes about 60 bytes per item and is
 * checked through the IMemoryUtils passed to the constructor. The returned result carries the
 * model's metadata and a cloned list of items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using ProtoBuf;

namespace DRAVEVIO.DriveStartup.Controls.Ploting.Serialization
{
    public class ProtobufPlotSerialization : IPlotSerialization
    {
        private readonly IMemoryUtils _memoryUtils;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProtobufPlotSerialization(IMemoryUtils memoryUtils)
        {
            _memoryUtils = memoryUtils;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual PlotDeserializationResult DeserializePlot(Stream stream)
        {
            // The whole model is deserialized before the memory check, so it is already in memory
            // when the estimate is made.
            var model = Serializer.Deserialize<PlotSerializationModel>(stream);

            var eachPlotDataItemAverageSizeInBytes = 60;
            var itemsSizeInMB = PlotExtensions.EstimatePlotSizeInMemoryInMB(model.Items, eachPlotDataItemAverageSizeInBytes);

            // When the check fails, an InsufficientMemoryException is thrown and no result is
            // returned.
            if (!_memoryUtils.IsMemoryAvailable(itemsSizeInMB))
            {
                throw new InsufficientMemoryException("Not enough memory to load this plot.");
            }

            var result = new PlotDeserializationResult();
            result.MetaData = model.Metadata;
            // Each item is cloned and cast back to DataItem, and a null Items list becomes an
            // empty list.
            result.Items = model.Items != null ? model.Items.Select(item => (DataItem)item.Clone()).ToList() : new List<DataItem>();

            return result;
        }
    }
}
