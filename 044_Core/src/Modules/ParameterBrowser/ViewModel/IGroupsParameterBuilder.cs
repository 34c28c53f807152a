/*
 * Takes a browser view model via Initialize and updates a given group item's parameters.
 */
using Core.Lib.BaseClass;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    public interface IGroupsParameterBuilder
    {
        void Initialize(IBaseParameterBrowserViewModel viewModel);

        void UpdateGroupParameters(BrowserParameterItem groupItem);
    }
}
