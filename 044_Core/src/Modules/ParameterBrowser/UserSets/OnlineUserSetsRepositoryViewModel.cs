/*
 * The online variant of the user-set repository view model: it hands every dependency to the base
 * class and only overrides CreateSource, so the factory builds an OnlineUserSetParametersSource
 * over the master source.
 */
using Core.Lib.App;
using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.UserSets;

internal class OnlineUserSetsRepositoryViewModel : BaseUserSetsRepositoryViewModel
{
    public OnlineUserSetsRepositoryViewModel(
        ICustomLogger logger,
        IAppSettingsProvider appSettingsProvider,
        IParameterColumnCreator parameterColumnCreator,
        IUserSetsParametersSourceFactory userSetParametersSourceFactory,
        IUserSetModifiedStateTracker modifiedStateTracker,
        IMasterParametersSource masterParametersSource)
        : base(logger, appSettingsProvider, parameterColumnCreator, userSetParametersSourceFactory, modifiedStateTracker, masterParametersSource)
    {
    }

    protected override IUserSetParametersSource CreateSource(int index)
    {
        // Without a master source no source can be built, so the index gets null.
        if (MasterParametersSource is null)
            return null;

        return (IUserSetParametersSource)UserSetParametersSourceFactory.Create(nameof(OnlineUserSetParametersSource), MasterParametersSource, index);
    }
}
