/*
 * Groups an array of sample sets with a sequence number, set size, read count and type tag; struct
 * copies share that array.
 */
using System.Runtime.InteropServices;

namespace Core.Lib.BaseClass
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DataloggerSampleSets
    {
        public DataloggerSampleSet[] SampleSet { get; set; }

        public uint SequenceNumber { get; set; }

        public uint SizeOfSampleset { get; set; }

        public uint SsamplesToRead { get; set; }

        public uint Type { get; set; }
    }
}
