using Core.Lib.BaseClass;
using Core.Modules.ParameterBrowser.Grid;
using Core.Modules.ParameterBrowser.Views;


namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// The user set repository view model instances factory.
    /// </summary>
    public interface IUserSetsRepositoryFactory {
        /// <summary>
        /// Creates the user sets view model.
        /// </summary>
        /// <param name="masterParametersSource">The master drive parameters source.</param>
        /// <param name="modifiedStateTracker">The modified state tracker for parameter values.</param>
        /// <returns>The user set view model implementation.</returns>
        IUserSetRepositoryViewModel Create( IMasterParametersSource masterParametersSource, IUserSetModifiedStateTracker modifiedStateTracker);

        /// <summary>
        /// Creates the empty user sets view model.
        /// </summary>
        /// <returns>The user set view model implementation.</returns>
        IUserSetRepositoryViewModel CreateEmpty();
    }
}
