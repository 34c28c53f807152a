/*
 * Holds one sample slot per signal plus an availability flag. Dispose drops the array and clears
 * the flag.
 */
using System;

namespace Core.Lib.BaseClass
{
	public class MonitoringSamplesContainer : IDisposable
	{
		public bool DataAvailable { get; set; }
		public MonitoringSample[] SampleSet;

		public MonitoringSamplesContainer(uint signals)
		{
			SampleSet = new MonitoringSample[signals];
			for (int i = 0; i < signals; i++)
			{
				SampleSet[i] = new MonitoringSample();
			}
		}

		public void Dispose()
		{
			SampleSet = null;
			DataAvailable = false;
		}
	}
}
