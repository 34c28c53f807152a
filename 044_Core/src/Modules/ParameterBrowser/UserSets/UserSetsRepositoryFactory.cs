using Unity;
using Unity.Resolution;

namespace Core.Modules.ParameterBrowser.UserSets
{
    internal class UserSetsRepositoryFactory : IUserSetsRepositoryFactory
    {
        private readonly IUnityContainer _container;

        public UserSetsRepositoryFactory(IUnityContainer container)
        {
            _container = container;
        }

        public IUserSetRepositoryViewModel Create(IMasterParametersSource masterParametersSource, IUserSetModifiedStateTracker modifiedStateTracker)
        {
            IUserSetRepositoryViewModel userSetRepositoryViewModelNew;
            // Only an OnlineMasterParameterSource gets the "VSE" registration; any other source,
            // including null, falls through to "Default".
            if (masterParametersSource is OnlineMasterParameterSource)
            {
                // The override names must match the constructor parameter names of the registered
                // type, or Unity will not apply them.
                userSetRepositoryViewModelNew = _container.Resolve<IUserSetRepositoryViewModel>(
                    "VSE",
                    new ParameterOverride("masterParametersSource", masterParametersSource),
                    new ParameterOverride("modifiedStateTracker", modifiedStateTracker)
                );
            }
            else
            {
                userSetRepositoryViewModelNew = _container.Resolve<IUserSetRepositoryViewModel>(
                    "Default",
                    new ParameterOverride("masterParametersSource", masterParametersSource),
                    new ParameterOverride("modifiedStateTracker", modifiedStateTracker)
                );
            }

            // Initialize runs only on the named variants; CreateEmpty returns an uninitialized
            // instance from the unnamed registration.
            userSetRepositoryViewModelNew.Initialize();
            return userSetRepositoryViewModelNew;
        }

        public IUserSetRepositoryViewModel CreateEmpty()
        {
            return _container.Resolve<IUserSetRepositoryViewModel>();
        }
    }
}
