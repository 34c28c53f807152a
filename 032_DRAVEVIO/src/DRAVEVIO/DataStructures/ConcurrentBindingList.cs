/*
 * Wraps BindingList<T> so that inserts, removals, replacements, clears, sorting and array
 * snapshots run under one lock, while the remaining overrides only pass through to the base class.
 * The lock is a static field, so every instance with the same T shares it. Mutations call the base
 * methods inside the lock, so ListChanged handlers run while it is held. Sort raises its reset
 * only after releasing the lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DRAVEVIO.DataStructures
{
    public class ConcurrentBindingList<T> : BindingList<T>
    {
        /// <summary>
        /// Because this field is static in a generic class, there is one lock object per closed
        /// type: two ConcurrentBindingList&lt;int&gt; instances block each other, while a list of
        /// string uses a different lock.
        /// </summary>
        private static readonly object lockObject = new object();

        public ConcurrentBindingList() : base() {}

        public ConcurrentBindingList(IList<T> list) : base(list) {}

        /// <summary>
        /// These overrides and the pass-through methods below call the base members unchanged, so
        /// sorting, searching and change notification behave exactly as in BindingList&lt;T&gt;.
        /// </summary>
        protected override ListSortDirection SortDirectionCore => base.SortDirectionCore;

        protected override PropertyDescriptor SortPropertyCore => base.SortPropertyCore;

        protected override bool SupportsChangeNotificationCore => base.SupportsChangeNotificationCore;

        protected override bool SupportsSearchingCore => base.SupportsSearchingCore;

        protected override bool SupportsSortingCore => base.SupportsSortingCore;

        public override void CancelNew(int itemIndex)
        {
            base.CancelNew(itemIndex);
        }

        public override void EndNew(int itemIndex)
        {
            base.EndNew(itemIndex);
        }

        public T[] GetArray()
        {
            // Starts as an empty array and is replaced inside the lock by a new array copied from
            // Items. Later inserts or removals on the list do not change the array's length or
            // order.
            var snapshot = Enumerable.Empty<T>().ToArray();

            lock (lockObject)
            {
                snapshot = this.Items.ToArray();
            }

            return snapshot;
        }

        /// <summary>
        /// Sorts the backing list in place with the default comparer and then raises a ListChanged
        /// reset, so bound controls are told the order changed. Works whether or not Items is a
        /// List&lt;T&gt;, e.g. when the list was built by wrapping an array.
        /// </summary>
        public void Sort()
        {
            lock (lockObject)
            {
                if (this.Items is List<T> list)
                {
                    list.Sort();
                }
                else
                {
                    var sorted = this.Items.ToArray();
                    Array.Sort(sorted);
                    for (int i = 0; i < sorted.Length; i++)
                    {
                        // Writes go straight to Items, not through SetItem, so no per-item
                        // ListChanged events fire; the single reset below reports the new order.
                        this.Items[i] = sorted[i];
                    }
                }
            }

            // Called after the lock is released, so handlers of the reset run without holding it.
            this.ResetBindings();
        }

        protected override object AddNewCore()
        {
            return base.AddNewCore();
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            base.ApplySortCore(prop, direction);
        }

        protected override void ClearItems()
        {
            lock (lockObject)
            {
                base.ClearItems();
            }

        }

        protected override int FindCore(PropertyDescriptor prop, object key)
        {
            return base.FindCore(prop, key);
        }

        protected override void InsertItem(int index, T item)
        {
            lock (lockObject)
            {
                base.InsertItem(index, item);
            }
        }

        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            base.OnAddingNew(e);
        }

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            base.OnListChanged(e);
        }

        protected override void RemoveItem(int index)
        {
            lock (lockObject)
            {
                base.RemoveItem(index);
            }
        }

        protected override void RemoveSortCore()
        {
            base.RemoveSortCore();
        }

        protected override void SetItem(int index, T item)
        {
            lock (lockObject)
            {
                base.SetItem(index, item);
            }
        }
    }
}
