/*
 * Keeps a full copy of the items so that a predicate can narrow the visible list and later restore
 * it. Inserts, removes and clears go through the overrides and update both lists, while filtering
 * rewrites Items directly and leaves the full copy untouched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Utils {
    public class FilterableBindingList<T>: BindingList<T>
    {
        private readonly IList<T> _unboundList = new List<T>();
        
        public void ApplyFilter(Predicate<T> predicate)
        {
            Items.Clear();
            Items.AddRange(_unboundList.Where(element => predicate(element)));
            // Items was changed without raising list events, so bound controls are told to reload.
            ResetBindings();
        }

        public void ResetFilter()
        {
            ApplyFilter(element => true);
        }
        protected override void ClearItems()
        {
            base.ClearItems();
            _unboundList.Clear();
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _unboundList.Add(item);
        }

        protected override void RemoveItem(int index)
        {
            T unboundItem = this[index];
            base.RemoveItem(index);
            _unboundList.Remove(unboundItem);
        }
    }
}
