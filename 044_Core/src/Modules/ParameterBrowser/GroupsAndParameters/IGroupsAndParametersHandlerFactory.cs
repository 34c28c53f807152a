using Core.Modules.ParameterBrowser.ViewModel;

namespace Core.Modules.ParameterBrowser.GroupsAndParameters
{
    /// <summary>
    /// Interface for handler factory.
    /// </summary>
    public interface IGroupsAndParametersHandlerFactory
    {
        /// <summary>
        /// Create the handler instance.
        /// </summary>
        /// <param name="viewModel">The viewmodel to initialize the handler with.</param>
        /// <returns>Instance of <see cref="IGroupsAndParametersHandler"/>.</returns>
        IGroupsAndParametersHandler Create(IBaseParameterBrowserViewModel viewModel);
    }
}
