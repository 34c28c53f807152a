using System;
using System.Collections.Generic;

namespace Dravevio.NextGenAP.Core.Converters {
	/// <summary>
	/// An interface for the class that resolves mapping for specific types
	/// </summary>
	/// <typeparam name="T1">Source type</typeparam>
	/// <typeparam name="T2">Target type</typeparam>
	public interface IMappingResolver<T1, T2> {
		/// <summary>
		///     Mapping method. Should be implemented for each Type pair
		/// </summary>
		/// <param name="sourceInstance">Instance of T1 source</param>
		/// <param name="targetInstance">Reference to T2 target</param>
		void Map(T1 sourceInstance, ref T2 targetInstance);

		/// <summary>
		///     Dynamic properties
		/// </summary>
		Dictionary<string, object> Properties { get; set; }
	}
}
