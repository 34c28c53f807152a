using System.Collections.Generic;
using System.IO;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection
{
    /// <summary>
    /// The data section: the parameters and constants the program reads, one item after the
    /// other. Size is its length in 32-bit words, set by the mappers or from the program info.
    /// </summary>
    public class DataSection
    {
        public DataSection()
        {
            DataSectionItems = new List<DataSectionItem>();
        }

        public ushort Size { get; internal set; }

        public List<DataSectionItem> DataSectionItems { get; internal set; }

        public void WriteToFile(BinaryWriter writer)
        {
            foreach (var item in DataSectionItems)
            {
                item.WriteToFile(writer);
            }
        }

        /// <summary>
        /// Reads items until Size words are read, so Size must be set first.
        /// </summary>
        public void Parse(BinaryReader reader)
        {
            DataSectionItems = new List<DataSectionItem>();
            long end = reader.BaseStream.Position + (long)BinaryHelper.Get32BitBlocksInBytes(Size);
            while (reader.BaseStream.Position < end)
            {
                var item = new DataSectionItem();
                item.Parse(reader);
                DataSectionItems.Add(item);
            }
        }
    }
}
