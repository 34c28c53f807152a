/*
 * Bundles a sample interval, a DataloggerConfiguration and its DataloggerSampleSets into one
 * IDataLoggerData object. The constructor stores all three, and each stays writable through its
 * property.
 */
using Core.Lib.BaseClass;

namespace MonCtrlLib
{
    internal class DataLoggerData : IDataLoggerData
    {
        public DataLoggerData(uint sampleInterval_us, DataloggerConfiguration conf, DataloggerSampleSets samplesets)
        {
            this.sampleInterval_us = sampleInterval_us;
            this.conf = conf;
            this.samplesets = samplesets;
        }

        public uint sampleInterval_us { get; set; }
        public DataloggerConfiguration conf { get; set; }
        public DataloggerSampleSets samplesets { get; set; }
    }
}
