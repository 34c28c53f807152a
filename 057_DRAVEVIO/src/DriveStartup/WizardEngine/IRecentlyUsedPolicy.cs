using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// Interface for recently used files policy plugin. 
    /// </summary>
    public interface IRecentlyUsedPolicy
    {
        /// <summary>
        /// Applies the policy.
        /// </summary>
        /// <param name="recentlyUsedItems">The recently used items list.</param>
        /// <returns>The list with removed "old" items.</returns>
        IEnumerable<RecentlyUsedItem> Apply(IEnumerable<RecentlyUsedItem> recentlyUsedItems);
    }
}
