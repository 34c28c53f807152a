// Stands in for Prism 5's collection helper (Microsoft.Practices.Prism.CollectionExtensions) as
// its callers use it: adding a sequence of items to a collection.
using System.Collections.Generic;

namespace Microsoft.Practices.Prism
{
    public static class CollectionExtensions
    {
        public static ICollection<T> AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }

            return collection;
        }
    }
}
