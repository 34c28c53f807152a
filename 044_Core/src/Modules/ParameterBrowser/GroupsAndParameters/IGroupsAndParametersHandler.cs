using System.Collections.Generic;
using System.Threading;
using Core.Events;
using Core.Lib.BaseClass;

namespace Core.Modules.ParameterBrowser.GroupsAndParameters
{
    /// <summary>
    /// Interface for parameter two way hierarchy browsing handler.
    /// </summary>
    public interface IGroupsAndParametersHandler
    {
        /// <summary>
        /// Reload currently displayed parameters.
        /// </summary>
        void ReloadParameters(CancellationToken? cancellationToken = null);

        /// <summary>
        /// Update the count for native parameters groups.
        /// </summary>
        /// <param name="parameters">The parameter collection to update.</param>
        void InsertGroupsParametersIntoTheCollection(IList<BrowserParameterItem> parameters);

        /// <summary>
        /// Update the visibility for the given groups.
        /// </summary>
        /// <param name="parameters">The full parameter collection.</param>
        /// <param name="groupsToBeChanged">The collection of groups to update.</param>
        /// <param name="cancellationToken">The cancellation token which can cancel this operation.</param>
        void ChangeParameterBrowserViewGroupsVisibility(IList<BrowserParameterItem> parameters, IEnumerable<GroupVisibilityEventArgs> groupsToBeChanged, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Removes empty groups from the collection.
        /// </summary>
        /// <param name="parameters">The parameter collection to update.</param>
        IEnumerable<BrowserParameterItem> GetParametersWithoutEmptyGroups(IList<BrowserParameterItem> parameters);
    }
}
