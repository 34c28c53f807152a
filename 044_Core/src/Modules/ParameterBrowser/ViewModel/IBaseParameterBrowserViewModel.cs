/*
 * Declares a parameter browser view model on top of IParameterBrowserDataSource. It holds filter
 * state, the user-set repository and the view, and has calls to set, refresh and load parameters.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.UserSets;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    public interface IBaseParameterBrowserViewModel : IParameterBrowserDataSource
    {
        bool FilteringAtDefault { get; }
        string FilterString { get; }
        bool? IsEnableUpdatingOn { get; }
        bool IsFiltering { get; }
        IUserSetRepositoryViewModel UserSetViewModel { get; }
        IView View { get; }

        /// <summary>
        /// The nullable double returned here has the same type that EnableView takes as
        /// scrollbarVerticalOffset, so the value can be passed back when the view is re-enabled.
        /// </summary>
        double? DisableView();
        void EnableView(double? scrollbarVerticalOffset = null);
        void InitializeAndRefresh();
        void LoadGroupParamsFromOtherSources(int groupIndex, bool isGroupVisible);
        void SetParameters(IList<BrowserParameterItem> parameters);
    }
}
