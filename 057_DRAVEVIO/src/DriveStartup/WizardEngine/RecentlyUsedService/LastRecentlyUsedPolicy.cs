/*
 * Trims a recently used list to its newest entries: Apply sorts items by LastUseDate, newest
 * first, and keeps at most MaxItemsCount, which defaults to five.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.WizardEngine.RecentlyUsedService
{
    public class LastRecentlyUsedPolicy : IRecentlyUsedPolicy
    {
        public int MaxItemsCount { get; set; }

        public LastRecentlyUsedPolicy()
            : this(5)
        {
        }

        public LastRecentlyUsedPolicy(int maxItemsCount)
        {
            MaxItemsCount = maxItemsCount;
        }

        public IEnumerable<RecentlyUsedItem> Apply(IEnumerable<RecentlyUsedItem> recentlyUsedItems)
        {
            // A limit of zero or less yields nothing, and a list shorter than the limit comes back
            // whole, in date order.
            return recentlyUsedItems.OrderByDescending(item => item.LastUseDate).Take(MaxItemsCount);
        }
    }

    class MostRecentlyUsedPolicy
    {
    }
}
