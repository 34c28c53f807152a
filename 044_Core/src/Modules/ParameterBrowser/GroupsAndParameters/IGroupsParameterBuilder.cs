using System.Collections.Generic;
using Core.Lib.BaseClass;

namespace Core.Modules.ParameterBrowser.GroupsAndParameters
{
    /// <summary>
    /// Create the group and index items.
    /// </summary>
    public interface IGroupsParameterBuilder
    {
        /// <summary>
        /// Update the group parameters count.
        /// </summary>
        /// <param name="parameters">The existing parameters collection.</param>
        /// <param name="groupItem">The group parameter to be updated.</param>
        void UpdateGroupParameters(IList<BrowserParameterItem> parameters, BrowserParameterItem groupItem);
    }
}
