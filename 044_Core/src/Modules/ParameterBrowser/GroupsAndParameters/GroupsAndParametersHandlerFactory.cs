/*
 * Builds a parameter-browser handler from the Unity container, binding one view model into both
 * the handler and the groups-parameter builder it uses. The builder is resolved first so that it
 * can be handed to the handler's constructor.
 */
using Core.Modules.ParameterBrowser.ViewModel;
using Unity;
using Unity.Resolution;

namespace Core.Modules.ParameterBrowser.GroupsAndParameters
{
    public class GroupsAndParametersHandlerFactory : IGroupsAndParametersHandlerFactory
    {
        private readonly IUnityContainer unityContainer;

        public GroupsAndParametersHandlerFactory(IUnityContainer unityContainer)
        {
            this.unityContainer = unityContainer;
        }

        public IGroupsAndParametersHandler Create(IBaseParameterBrowserViewModel viewModel)
        {
            // The override names must match the constructor parameter names exactly, because Unity
            // matches overrides by name. Resolving the builder separately makes the handler and
            // its builder share the same view model instance.
            var builder = this.unityContainer.Resolve<GroupsParameterBuilder>(new ParameterOverride("viewModel", viewModel));
            return this.unityContainer.Resolve<GroupsAndParametersHandler>(
                new ParameterOverride("viewModel", viewModel),
                new ParameterOverride("groupsParameterBuilder", builder));
        }
    }
}
