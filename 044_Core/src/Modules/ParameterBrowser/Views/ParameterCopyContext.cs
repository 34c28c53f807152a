/*
 * Keeps an ordered list of copy items and keeps each parameter's IsCopySrc flag in step with
 * whether it is in that list. AddItem and ToggleItem treat a parameter's Group and Index pair as
 * its identity, so items added through them hold at most one entry per parameter. Adding sets the
 * flag to true. RemoveItem, AddItem and ToggleItem all remove through RemoveItemAt, which sets the
 * flag to false before dropping the entry.
 */
using Core.Lib.BaseClass;
using Core.Utils;
using Core.Utils.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Core.Modules.ParameterBrowser.Views
{
    internal class ParameterCopyContext :
        IParameterCopyContext
    {
        #region Fields
        /// <summary>
        /// The list object itself is handed out by GetBrowserCopyItems and can be replaced by
        /// SetBrowserCopyItems, so callers holding it see every later change.
        /// </summary>
        private List<ParameterBrowserCopyItem> _browserCopyItems;
        #endregion

        #region Constructor
        public ParameterCopyContext()
        {
            this._browserCopyItems = new List<ParameterBrowserCopyItem>();
        }
        #endregion

        #region Methods
        public void AddItem(ParameterBrowserCopyItem pbc)
        {
            if (pbc == null) { return; }

            // Any earlier entry for the same parameter is replaced, whatever its ColumnId. The
            // break stops after the first match, so the loop never continues over indexes shifted
            // by the removal.
            for (int index = 0; index < _browserCopyItems.Count; index++)
            {
                ParameterBrowserCopyItem item;
                item = _browserCopyItems.ElementAt(index);

                if (item.Parameter.Group == pbc.Parameter.Group)
                {
                    if (item.Parameter.Index == pbc.Parameter.Index)
                    {
                        RemoveItemAt(index);
                        break;
                    }
                }
            }

            // The flag is set before Add, and it stays true even if the same parameter's old entry
            // was just cleared by RemoveItemAt.
            pbc.Parameter.IsCopySrc = true;
            _browserCopyItems.Add(pbc);
        }

        public void ClearBrowserCopyItems()
        {
            // IsCopySrc is reset on the cleared items.
            foreach (var item in _browserCopyItems) { item.Parameter.IsCopySrc = false; }
            _browserCopyItems.Clear();
        }

        public int Count()
        {
            return _browserCopyItems.Count;
        }

        public ParameterBrowserCopyItem ElementAt(int index)
        {
                // Out-of-range indexes give null instead of throwing.
                if (index < 0) { return null; }
                if (index >= _browserCopyItems.Count) { return null; }

                return _browserCopyItems.ElementAt(index);
        }

        public List<ParameterBrowserCopyItem> GetBrowserCopyItems()
        {
            return _browserCopyItems;
        }

        public void RemoveItem(ParameterBrowserCopyItem pbc)
        {
            if (pbc == null) { return; }

            // A match uses Group and Index only, not the reference or ColumnId, so any copy item
            // for the same parameter removes the stored one.
            for (int index = 0; index < _browserCopyItems.Count; index++)
            {
                var m = _browserCopyItems.ElementAt(index);

                if (m.Parameter.Group == pbc.Parameter.Group)
                {
                    if (m.Parameter.Index == pbc.Parameter.Index)
                    {
                        RemoveItemAt(index);
                        return;
                    }
                }
            }
        }

        public bool RemoveItemAt(int index)
        {
            if (index < 0) { return false; }

            if (index >= _browserCopyItems.Count())
            {
                return false;
            }

            // The flag is cleared while the item can still be reached at this index.
            _browserCopyItems.ElementAt(index).Parameter.IsCopySrc = false;

            _browserCopyItems.RemoveAt(index);
            return true;
        }

        public void SetBrowserCopyItems( List<ParameterBrowserCopyItem> browserCopyItems)
        {
            if( browserCopyItems == null)
            {
                // A null argument empties the current list instead of storing null, so the field
                // never holds null.
                _browserCopyItems.Clear();
                return;
            }

            // The caller's list is kept as given, not copied.
            _browserCopyItems = browserCopyItems;
        }

        public void ToggleItem(ParameterBrowserCopyItem pbc)
        {
            if (pbc == null) { return; }

            bool addItem = true;
            ParameterBrowserCopyItem item;

            for (int index = 0; index < _browserCopyItems.Count; index++)
            {
                item = _browserCopyItems.ElementAt(index);

                if (item.Parameter.Group != pbc.Parameter.Group) { continue; }
                if (item.Parameter.Index != pbc.Parameter.Index) { continue; }

                // For example, if the list holds Group 2, Index 5 with ColumnId A, toggling the
                // same ColumnId removes it and adds nothing. Toggling ColumnId B removes the A
                // entry and adds the B entry, so the parameter stays selected under the new
                // column.
                if (item.ColumnId == pbc.ColumnId)
                {
                    addItem = false;
                }

                RemoveItemAt(index);
                break;
            }

            if (addItem)
            {
                pbc.Parameter.IsCopySrc = true;
                _browserCopyItems.Add(pbc);
            }
        }
        #endregion
    }
}
