/*
 * Builds user-set repository view models from named Unity container registrations, picking the
 * registration by the runtime type of the parameter source. Create passes the source and tracker
 * in as constructor arguments and initializes the result before returning it, while CreateEmpty
 * resolves a third registration as is.
 */
using Unity;
using Unity.Resolution;

namespace Core.Modules.ParameterBrowser.UserSets
{
    internal class UserSetsRepositoryFactory : IUserSetsRepositoryFactory
    {
        /// <summary>
        /// Each Create or CreateEmpty call resolves from this container, so instance lifetime
        /// follows the named registrations.
        /// </summary>
        private readonly IUnityContainer _container;

        public UserSetsRepositoryFactory(IUnityContainer container)
        {
            _container = container;
        }

        public IUserSetRepositoryViewModel Create(IMasterParametersSource masterParametersSource, IUserSetModifiedStateTracker modifiedStateTracker)
        {
            IUserSetRepositoryViewModel userSetRepositoryViewModelNew;
            // Only an OnlineMasterParameterSource gets the online registration; any other source,
            // including null, falls through to the offline one.
            if (masterParametersSource is OnlineMasterParameterSource)
            {
                // ParameterOverride matches by constructor parameter name, so these strings must
                // track the view model constructors' parameter names.
                userSetRepositoryViewModelNew = _container.Resolve<IUserSetRepositoryViewModel>(
                    nameof(OnlineUserSetsRepositoryViewModel),
                    new ParameterOverride("masterParametersSource", masterParametersSource),
                    new ParameterOverride("modifiedStateTracker", modifiedStateTracker)
                );
            }
            else
            {
                userSetRepositoryViewModelNew = _container.Resolve<IUserSetRepositoryViewModel>(
                    nameof(OfflineUserSetsRepositoryViewModel),
                    new ParameterOverride("masterParametersSource", masterParametersSource),
                    new ParameterOverride("modifiedStateTracker", modifiedStateTracker)
                );
            }

            // Initialize runs only on these two; CreateEmpty returns an uninitialized empty
            // instance.
            userSetRepositoryViewModelNew.Initialize();
            return userSetRepositoryViewModelNew;
        }

        public IUserSetRepositoryViewModel CreateEmpty()
        {
            // With no overrides, any constructor arguments here come from the container itself.
            return _container.Resolve<IUserSetRepositoryViewModel>(nameof(EmptyUserSetsRepositoryViewModel));
        }
    }
}
