/*
 * Gathers the trigger types, time levels and datalogger types. The lists start empty, and their
 * getter-only properties mean they are filled in place.
 */
using System.Collections.Generic;

namespace Core.Lib.BaseClass
{
	public class TriggerProperties
	{
		public TriggerProperties()
		{
			TriggerTypes = new List<TriggerType>();
			TimeLevels = new List<uint>();
			DataloggerTypes = new List<DataloggerType>();
		}

		public List<DataloggerType> DataloggerTypes { get; }
		public List<uint> TimeLevels { get; }
		public List<TriggerType> TriggerTypes { get; }
	}
}
