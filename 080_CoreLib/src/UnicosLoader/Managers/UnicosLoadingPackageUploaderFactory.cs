/*
 * Creates a package uploader for a given file name. On each Create call it gets the resource
 * counter and the path provider from the Unity container, so how long those objects live follows
 * the container's registrations.
 */
using Core.Lib.UnicosLoader.NativeWrappers;
using Unity;

namespace Core.Lib.UnicosLoader.Managers
{
    internal class UnicosLoadingPackageUploaderFactory : IUnicosLoadingPackageUploaderFactory
    {
        #region Member Variables.

        #region Private

        private readonly IUnityContainer _container;

        #endregion

        #endregion

        #region Constructors

        public UnicosLoadingPackageUploaderFactory(IUnityContainer container)
        {
            _container = container;
        }

        #endregion

        #region Methods

        #region Public

        public IUnicosLoadingPackageUploader Create(string packageFileName)
        {
            // Every call builds a new uploader, and only the two dependencies come from the
            // container.
            return new UnicosLoadingPackageUploader(_container.Resolve<IResourceCounter>(),
                _container.Resolve<IUnicosLoaderPathProvider>(), packageFileName);
        }

        #endregion

        #endregion
    }
}
