using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;

namespace Dravevio.NextGenAP.Core.Converters {
	/// <summary>
	/// Wraps mapping process and holds composition container
	/// </summary>
	public class Mapper<T1, T2> : IDisposable where T1 : class where T2 : class {
		private CompositionContainer _container;
		public Dictionary<string, object> Properties { get; private set; }

		[Import]
		private IMappingResolver<T1, T2> MappingsResolver { get; set; }

		/// <summary>
		/// Create mapper manually
		/// </summary>
		/// <param name="assembly">Assembly to scan</param>
		public Mapper(Assembly assembly) : this(new AssemblyCatalog(assembly)) { }

		/// <summary>
		/// Create mapper manually
		/// </summary>
		/// <param name="catalog">Composition catalog</param>
		public Mapper(ComposablePartCatalog catalog) {
			_container = new CompositionContainer(catalog);
			// Imports are satisfied once, here, so the resolver is chosen when the mapper is
			// built; later changes to the catalog do not affect it.
			_container.SatisfyImportsOnce(this);
			Properties = new Dictionary<string, object>();
		}

		/// <summary>
		/// Create mapper automatically by scanning calling assembly
		/// </summary>
		public Mapper() : this(Assembly.GetCallingAssembly()) { }

		public void Map(T1 sourceInstance, ref T2 targetInstance) {
			// The resolver is given this mapper's dictionary itself, so any changes it makes to
			// the settings show up in Properties afterwards.
			MappingsResolver.Properties = Properties;
			MappingsResolver.Map(sourceInstance, ref targetInstance);
		}

		/// <summary>
		/// Calls mapping process
		/// </summary>
		/// <param name="sourceInstance">Instance of source type</param>
		/// <returns>New instance of target type</returns>
		public T2 ConvertFrom(T1 sourceInstance) {
			T2 target = default(T2);
			// skip all abstract types
			if (!typeof(T2).IsAbstract) {
				// Abstract targets are left null, so the resolver must create the instance through
				// the ref parameter or null is returned.
				target = Activator.CreateInstance<T2>();
			}
			// Map may replace target through ref, so the returned object can differ from the one
			// created above.
			Map(sourceInstance, ref target);
			return target;
		}

		/// <summary>
		/// Destroys underlying composition container
		/// </summary>
		public void Dispose() {
			// After disposal the container is gone, and the mapper should not be used again.
			_container.Dispose();
			_container = null;
		}
	}
}
