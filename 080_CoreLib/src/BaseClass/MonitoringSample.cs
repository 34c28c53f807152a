/*
 * One sample value with its time stamp and a flag for missing data.
 */
namespace Core.Lib.BaseClass
{
	public struct MonitoringSample
	{
		public bool NoData { get; set; }
		public double Sample { get; set; }
		public long TimeStamps { get; set; }
	}
}
