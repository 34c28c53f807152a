using System.Collections.Generic;
using Core.Lib.App;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.UserSets;
using Unity;

namespace Core.Modules.ParameterBrowser.UserSets
{
    ///<summary>
    ///BaseUserSetsRepositoryViewModel for test data
    ///</summary>
    class EmptyUserSetsRepositoryViewModel : BaseUserSetsRepositoryViewModel
    {
        /// <summary>
        /// It doesn't actually remove the UserSetSeetings but only simulating it. 
        /// </summary>
        public override bool RemoveUserSet(int index)
        {
            // Always reports failure, so callers see that nothing was removed and the test data
            // stays unchanged.
            return false;
        }

        /// <summary>
        /// It doesn't actually remove the UserSetSeetings but only simulating it. 
        /// </summary>
        public override bool RemoveUserSets(List<int> userSetsIdentifiers)
        {
            // Returns false for any list, including an empty one, and touches no user set.
            return false;
        }

        protected override IUserSetParametersSource CreateSource(int index)
        {
            // No source is ever built, so callers must handle a null source for every index.
            return null;
        }

        /// <summary>
        /// The named registration selects the empty master parameter source, keeping this
        /// repository off real parameter data.
        /// </summary>
        public EmptyUserSetsRepositoryViewModel(ICustomLogger logger, IAppSettingsProvider appSettingsProvider,
            IParameterColumnCreator parameterColumnCreator, IUserSetsParametersSourceFactory userSetParametersSourceFactory,
            IUserSetModifiedStateTracker modifiedStateTracker, [Dependency("EmptyMasterParameterSource")]IMasterParametersSource masterParametersSource)
            : base(logger, appSettingsProvider, parameterColumnCreator, userSetParametersSourceFactory, modifiedStateTracker,
            masterParametersSource)
        {
        }
    }
}
