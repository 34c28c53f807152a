/*
 * Sequential-layout value holding one array of sample values and the time their sampling began.
 */
using System.Runtime.InteropServices;

namespace Core.Lib.BaseClass
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DataloggerSampleSet
    {
        public double[] Samples { get; set; }

        public System.DateTime SampleTimeStart { get; set; }
    }
}
