using Core.Modules.ParameterBrowser.Views;

using System.Threading.Tasks;
using System.Windows;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Interactions with user that are required during the user sets flow.
    /// </summary>
    public interface IUserSetFlowInteractor
    {
        /// <summary>
        /// Perform initialization with the repository view model provider.
        /// Will be reused later to create new providers during the flow, it is better
        /// to initialize it earlier by the flow controller than durung user action.
        /// </summary>
        /// <param name="repositoryViewModelProvider">The repository viewmodel provider.</param>
        void Initialize(IRepositoryProvider repositoryViewModelProvider);

        /// <summary>
        /// Ask the user to save the most recent changes.
        /// </summary>
        /// <param name="calledBeforeDisable">Determines whether the operation is called before user sets are disabled.</param>
        /// <returns>A value determining whether the save banner is displayed.</returns>
        Task<bool> AskAndSaveUserSetsAsync(Window parent, IUserSetRepositoryViewModel userSetViewModel, IMasterParametersSource masterParametersSource, bool calledBeforeDisable = false);

        /// <summary>
        /// Save user sets and disable them.
        /// </summary>
        Task<bool> SaveAndDisableAsync(Window parent, IUserSetRepositoryViewModel userSetViewModel, IMasterParametersSource masterParametersSource);

        /// <summary>
        /// Save user sets.
        /// </summary>
        /// <param name="calledBeforeDisable">Determines whether the operation is called before user sets are disabled.</param>
        Task<bool> SaveUserSetAsync(Window parent, IUserSetRepositoryViewModel userSetViewModel, bool calledBeforeDisable = false);

        /// <summary>
        /// Disable user sets.
        /// </summary>
        Task<bool> DisableUserSetAsync(Window parent, string masterIdentifier);

        /// <summary>
        /// Enable user sets.
        /// </summary>
        Task<IUserSetRepositoryViewModel> EnableUserSetsAsync(Window parent, IMasterParametersSource masterParametersSource, string compatibleFirmwareName);

        /// <summary>
        /// Gets the master firmware name for user sets compatibility check.
        /// </summary>
        /// <param name="parent">The prent window to display the messages in.</param>
        /// <param name="masterParametersSource">The parameter source.</param>
        /// <returns>The loaded firmware name asynchronously, otherwise displays the reason of failure.</returns>
        Task<string> GetCompatibleFirmwareNameAsync(Window parent, IMasterParametersSource masterParametersSource);
    }
}
