/*
 * Extension methods for null and empty checks. CheckNotNull throws ArgumentNullException when the
 * object itself is null, then runs checks that Validator<T> builds once per type T. Each check
 * compares one property, matched to a parameter of T's first constructor, with null. The first
 * null property found raises ArgumentNullException carrying that parameter's name. The built
 * checks sit in a static list that is filled and copied under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9;

namespace Core.Lib.Extensions
{
    public static class Extensions
    {
        public static void CheckNotNull<T>(this T container) where T : class
        {
            if (null == container)
            {
                throw new ArgumentNullException(ol99ukmDA(6450));
            }

            // Runs only after the reference itself is known to be non-null, so the compiled checks
            // never get a null argument.
            Validator<T>.Validate(container);
        }

        public static bool IsNullOrEmpty(this System.Collections.ICollection collection)
        {
            // A null collection counts as empty, so callers need no separate null test.
            return null == collection || collection.Count == 0;
        }

        public static bool IsNullOrEmpty(this System.Array collection)
        {
            return null == collection || collection.Length == 0;
        }

        #region CheckNotNull cache object

        private static class Validator<T> where T : class
        {
            /// <summary>
            /// Each closed generic type gets its own static list, so every T builds its checks
            /// once.
            /// </summary>
            private static readonly List<ItemInfo> Items;

            #region [ Constructors ]

            /// <summary>
            ///     Static cctor
            /// </summary>
            static Validator()
            {
                Items = new System.Collections.Generic.List<ItemInfo>();
            }

            #endregion

            #region [ Methodes ]

            /// <summary>
            ///     Invoke and cache data
            /// </summary>
            internal static void Validate(T validatedObject)
            {
                List<ItemInfo> items;

                // Builds and copies the checks under one lock, so no call reads or adds to the list
                // while another is adding to it.
                lock (Items)
                {
                    Init();
                    // The copy lets the checks run outside the lock.
                    items = Items.ToList();
                }

                foreach (var item in items)
                {
                    // Stops at the first property that is null, so later properties go unchecked
                    // on that call.
                    if (item.Invoke.Invoke(validatedObject))
                    {
                        throw new ArgumentNullException(item.Name);
                    }
                }
            }

            /// <summary>
            ///     Init data
            /// </summary>
            private static void Init()
            {
                // A filled list means the checks are already built. A T whose first constructor
                // has no parameters leaves it empty, so it is scanned again on each call.
                if (Items.Count > 0)
                    return;

                // initialize cache name
                foreach (var argumentName in typeof(T).GetConstructors()[0].GetParameters().Select(parameter => parameter.Name))
                {
                    // Matching ignores case, so parameter "name" finds property "Name".
                    var property = typeof(T).GetProperty(argumentName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

                    // Value-type properties can never be null, so they are rejected rather than
                    // given a check that is always false.
                    if (property.PropertyType.IsValueType)
                        throw new ArgumentException(ol99ukmDA(14430) + property + ol99ukmDA(14452));

                    // convert object to lambda
                    var parameterExpression = System.Linq.Expressions.Expression.Parameter(typeof(T), ol99ukmDA(6450));

                    var memberExpression = System.Linq.Expressions.Expression.Property(parameterExpression, property);

                    var constantExpression = System.Linq.Expressions.Expression.Constant(null, property.PropertyType);

                    // constantExpression format
                    var expression = System.Linq.Expressions.Expression.Lambda<Func<T, bool>>(System.Linq.Expressions.Expression.Equal(memberExpression, constantExpression), parameterExpression);

                    // cache
                    Items.Add(new ItemInfo(expression.Compile(), argumentName));
                }
            }

            #endregion

            #region [ Nested type: ItemInfo ]

            private class ItemInfo
            {
                #region [readonly]

                public readonly Func<T, bool> Invoke;
                public readonly string Name;

                #endregion

                public ItemInfo(Func<T, bool> invoke, string name)
                {
                    Invoke = invoke;
                    Name = name;
                }
            }

            #endregion
        }

        #endregion
    }
}
