/*
 * Holds a list of sample containers. Clear disposes each container before emptying the list, so
 * cleared containers must not be reused.
 */
using System.Collections.Generic;

namespace Core.Lib.BaseClass
{
	public class MonitorSampleList
	{
		public MonitorSampleList()
		{
			Items = new List<MonitoringSamplesContainer>();
		}

		public List<MonitoringSamplesContainer> Items { get; private set; }

		public void AddItem(MonitoringSamplesContainer samples)
		{
			Items.Add(samples);
		}

		public void Clear()
		{
			if (Items != null)
			{
				Items.ForEach(x => x.Dispose());
				Items.Clear();
			}
		}
	}
}
