using System.Collections.Generic;

namespace Dravevio.NextGenAP.Core.Converters {
	/// <summary>
	/// Base mapper class implementation
	/// </summary>
	/// <typeparam name="T1">Source type</typeparam>
	public abstract class MappingResolver<T1, T2> : IMappingResolver<T1, T2> {
		/// <summary>
		/// Base constructor
		/// </summary>
		protected MappingResolver() {
			// Starts with an empty dictionary so Properties is not null before a mapper assigns
			// its shared settings.
			Properties = new Dictionary<string, object>();
		}

		public abstract void Map(T1 sourceInstance, ref T2 targetInstance);

		public Dictionary<string, object> Properties { get; set; }
	}
}
