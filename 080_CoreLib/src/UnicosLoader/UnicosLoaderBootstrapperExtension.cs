/*
 * Registers the package loading services with the Unity container after the base extension has
 * initialized. Only ResourceCounter is kept as one shared instance per container; the other
 * mappings use the default lifetime.
 */
using System.Collections.Generic;
using Core.Lib.UnicosLoader.Managers;
using Core.Lib.UnicosLoader.NativeWrappers;
using Core.Lib.UnicosLoader.PackageReaders;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Unity.Lifetime;

namespace Core.Lib.UnicosLoader
{
	public class UnicosLoaderBootstrapperExtension : UnityBootstrapperExtension
	{
		protected override void Initialize()
		{
			base.Initialize();
			// Named so that the array mapping below picks it up, because Unity resolves arrays
			// from named registrations.
			base.Container.RegisterType<IPackageReader, CommonPackageReader>("CommonPackageReader");
			// Lets constructors that take IEnumerable<IPackageReader> receive every named reader
			// as an array.
			base.Container.RegisterType(typeof(IEnumerable<IPackageReader>), typeof(IPackageReader[]));
			base.Container.RegisterType<IPackageReaderSelector, PackageReaderSelector>();
			base.Container.RegisterType<IResourceCounter, ResourceCounter>(new ContainerControlledLifetimeManager());
			base.Container.RegisterType<IPackageDataParser, PackageDataParser>();
			base.Container.RegisterType<IUnicosLoadingPackageUploaderFactory, UnicosLoadingPackageUploaderFactory>();
			base.Container.RegisterType<IUnicosLoadingPackageReader, UnicosLoadingPackageReader>();
			base.Container.RegisterType<IUnicosLoaderPathProvider, UnicosLoaderPathProvider>();
		}
	}
}
