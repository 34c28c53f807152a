/*
 * A repository view model for offline user sets. Its only behaviour of its own is creating
 * per-index sources through the factory under the name OfflineUserSetParametersSource.
 */
using Core.Lib.Interface;
using Core.Lib.App;

namespace Core.Modules.ParameterBrowser.UserSets
{
    internal class OfflineUserSetsRepositoryViewModel : BaseUserSetsRepositoryViewModel
    {
        public OfflineUserSetsRepositoryViewModel(ICustomLogger logger,
            IAppSettingsProvider appSettingsProvider,
            IParameterColumnCreator parameterColumnCreator,
            IUserSetsParametersSourceFactory userSetParametersSourceFactory,
            IUserSetModifiedStateTracker modifiedStateTracker,
            IMasterParametersSource masterParametersSource) :
            base(logger, appSettingsProvider, parameterColumnCreator, userSetParametersSourceFactory, modifiedStateTracker, masterParametersSource)
        {
        }

        protected override IUserSetParametersSource CreateSource(int index)
        {
            // With no master source nothing can be created, so the caller receives null for this
            // index.
            if (MasterParametersSource == null)
            {
                return null;
            }

            return UserSetParametersSourceFactory.Create(nameof(OfflineUserSetParametersSource), MasterParametersSource, index);
        }
    }
}
