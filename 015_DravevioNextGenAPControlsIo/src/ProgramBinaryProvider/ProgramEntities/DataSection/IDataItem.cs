/*
 * Contract for items parsed from and written to binary streams, reporting a uint size and taking
 * IoState input.
 */
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using System.IO;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection
{
    public interface IDataItem
    {
        void ProcessData(IoState input);
        void WriteToFile(BinaryWriter writer);
        uint CalculateSize();
        void Parse(BinaryReader reader);
    }
}
