using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Lib.Extensions
{
    /// <summary>
    /// Sequence and dictionary helpers that the suite calls through <c>using Core.Lib.Extensions</c>.
    /// </summary>
    public static class LINQExtensions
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
        /// Adds the items to the collection, in order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> list, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Removes the items from the collection.
        /// </summary>
        public static void RemoveRange<T>(this ICollection<T> list, IEnumerable<T> items)
        {
            foreach (T item in items.ToList())
            {
                list.Remove(item);
            }
        }

        /// <summary>
        /// The spans of consecutive items between the items that match the separator (indices in
        /// the sequence); separators belong to no span.
        /// </summary>
        public static List<Range> FindRanges<T>(this IEnumerable<T> source, Func<T, bool> isSeparator)
        {
            var ranges = new List<Range>();
            Range current = null;
            int i = 0;
            foreach (T item in source)
            {
                if (isSeparator(item))
                {
                    current = null;
                }
                else if (current == null)
                {
                    current = new Range(i, i);
                    ranges.Add(current);
                }
                else
                {
                    current.End = i;
                }
                i++;
            }
            return ranges;
        }

        /// <summary>
        /// Whether the sequence holds any item (a null sequence holds none).
        /// </summary>
        public static bool IsNotEmpty<T>(this IEnumerable<T> source)
        {
            return source != null && source.Any();
        }

        /// <summary>
        /// The value stored under the key, or the type's default when there is none.
        /// </summary>
        public static TValue GetValueSafe<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return key != null && dictionary.TryGetValue(key, out TValue value) ? value : default(TValue);
        }

        /// <summary>
        /// Every item of a tree, each followed by its own descendants (depth first).
        /// </summary>
        public static IEnumerable<T> Descendants<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> children)
        {
            foreach (T item in source)
            {
                yield return item;
                IEnumerable<T> below = children(item);
                if (below == null)
                {
                    continue;
                }

                foreach (T descendant in below.Descendants(children))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// The items with distinct keys, each the first of its key.
        /// </summary>
        public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            return source.Distinct(new KeyComparer<T, TKey>(keySelector));
        }

        /// <summary>
        /// Whether no two items share a key.
        /// </summary>
        public static bool AreDistinct<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var keys = new HashSet<TKey>();
            return source.All(item => keys.Add(keySelector(item)));
        }

        /// <summary>
        /// Whether both sequences have the same length and each pair of items at one position
        /// satisfies <paramref name="equal"/>.
        /// </summary>
        public static bool SequenceEqual<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> equal)
        {
            var left = first.ToList();
            var right = second.ToList();
            return left.Count == right.Count && left.Zip(right, equal).All(same => same);
        }

        /// <summary>
        /// The items that are not null.
        /// </summary>
        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> source) where T : class
        {
            return source.Where(item => item != null);
        }

        /// <summary>
        /// The second item, or the default when there are fewer than two.
        /// </summary>
        public static T SecondOrDefault<T>(this IEnumerable<T> source)
        {
            return source.Skip(1).FirstOrDefault();
        }

        /// <summary>
        /// Whether every item stands in order with the next one, as <paramref name="inOrder"/> tells.
        /// </summary>
        public static bool IsOrdered<T>(this IEnumerable<T> source, Func<T, T, bool> inOrder)
        {
            var items = source.ToList();
            return items.Zip(items.Skip(1), inOrder).All(ordered => ordered);
        }

        /// <summary>
        /// Compares items by one key of theirs.
        /// </summary>
        public class KeyComparer<T, TKey> : IEqualityComparer<T>
        {
            private readonly Func<T, TKey> keySelector;

            public KeyComparer(Func<T, TKey> keySelector)
            {
                this.keySelector = keySelector;
            }

            public bool Equals(T x, T y)
            {
                return EqualityComparer<TKey>.Default.Equals(keySelector(x), keySelector(y));
            }

            public int GetHashCode(T obj)
            {
                TKey key = keySelector(obj);
                return key == null ? 0 : key.GetHashCode();
            }
        }
    }
}
