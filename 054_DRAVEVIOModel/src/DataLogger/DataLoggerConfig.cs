/*
 * Collects the settings for one data logger: a board identifier, an index, an interval, a
 * post-trigger time, and two lists of signals and triggers. Signals arrive as binding strings and
 * are wrapped in DataBindingConfig objects, skipping blanks and repeats. Triggers are added as
 * given, skipping only nulls. The Get methods return the live lists, so Add, Clear and any changes
 * a caller makes all act on the same storage.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.Model.DataLogger
{
	public class DataLoggerConfig : IDataLoggerConfig
	{
		/// <summary>
		/// Assigned only in the constructor and never replaced, so a list obtained from GetSignals
		/// or GetTriggers still reflects later Clear and Add calls.
		/// </summary>
		private readonly List<IDataBindingConfig> signals;

		private readonly List<IDataLoggerTriggerConfig> triggers;

		private string boardIdentifier;

		private ushort index;

		private uint interval;

		private uint postTriggerTime;

		public string BoardIdentifier
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return boardIdentifier;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				boardIdentifier = value;
			}
		}

		public ushort Index
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return index;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				index = value;
			}
		}

		public uint Interval
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return interval;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				interval = value;
			}
		}

		public uint PostTriggerTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return postTriggerTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				postTriggerTime = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddSignals(IEnumerable<string> databindings)
		{
			if (databindings == null)
			{
				return;
			}
			using (IEnumerator<string> enumerator = databindings.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string dataBinding = enumerator.Current;
					// Skips null or empty strings and any binding already stored, so passing "a",
					// "a", "b" to an empty config stores two entries. Any scans the whole list, so
					// each add takes longer as the list grows.
					if (!string.IsNullOrEmpty(dataBinding) && !signals.Any((IDataBindingConfig x) => x.DataBinding == dataBinding))
					{
						signals.Add(new DataBindingConfig
						{
							DataBinding = dataBinding
						});
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddTriggers(IEnumerable<IDataLoggerTriggerConfig> triggers)
		{
			if (triggers == null)
			{
				return;
			}
			foreach (IDataLoggerTriggerConfig item in triggers)
			{
				// Null items are dropped, but unlike signals, duplicate triggers are kept.
				if (item != null)
				{
					this.triggers.Add(item);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearSignals()
		{
			signals.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearTriggers()
		{
			triggers.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ICollection<IDataBindingConfig> GetSignals()
		{
			// Returns the internal list itself, not a copy.
			return signals;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ICollection<IDataLoggerTriggerConfig> GetTriggers()
		{
			return triggers;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataLoggerConfig()
		{
			signals = new List<IDataBindingConfig>();
			triggers = new List<IDataLoggerTriggerConfig>();
		}
	}
}
