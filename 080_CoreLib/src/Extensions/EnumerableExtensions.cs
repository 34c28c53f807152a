using System;
using System.Collections.Generic;

namespace Core.Lib.Extensions
{
    /// <summary>
    /// Sequence helpers that the start-up wizard parts call through <c>using Core.Lib.Extensions</c>.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on each item, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// Adds the items to the list, in order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> list, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                list.Add(item);
            }
        }
    }
}
