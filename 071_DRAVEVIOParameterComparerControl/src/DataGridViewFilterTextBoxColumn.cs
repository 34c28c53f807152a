/*
 * Adds a checkbox filter dropdown to a grid column. ShowFilter merges the caller's candidate
 * values into a kept list of name/checked pairs, fills the checked list box from it and opens the
 * dropdown just below the column headers at the given x. When the editor raises Apply, the box's
 * checked entries are copied back into that list and the header turns bold if anything is
 * unchecked. FilterApply is then raised, and callers can read CheckedFilterItems.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls;

namespace DRAVEVIO.ParameterComparer.Controls
{
    public class DataGridViewFilterTextBoxColumn : DRAVEVIO.DriveStartup.Forms.DataGridViewTextBoxColumn
    {
        /// <summary>
        /// Kept across ShowFilter calls, so a value's checked state survives when the candidate
        /// list is rebuilt.
        /// </summary>
        private List<FilterItem> _checkedItems;
        private ToolStripDropDownEditor<DRAVEVIO.DriveStartup.Forms.CheckedListBox> _filterEditor;

        public DataGridViewFilterTextBoxColumn()
        {
            _checkedItems = new List<FilterItem>();
            _filterEditor = new ToolStripDropDownEditor<DRAVEVIO.DriveStartup.Forms.CheckedListBox>();
            _filterEditor.EditorContainerWidth = 200;
            _filterEditor.EditorContainerHeight = 200;
            _filterEditor.Apply += _filterEditor_Apply;
            ((CheckedListBox)this._filterEditor.Editor).CheckOnClick = true;
            this.HeaderCell.Style.BackColor = Color.BurlyWood;
        }

        public event EventHandler FilterApply = delegate { };

        /// <summary>
        /// Yields null rather than an empty sequence while the list is empty, for example before
        /// the first ShowFilter.
        /// </summary>
        public IEnumerable<string> CheckedFilterItems => _checkedItems.Count > 0 ? _checkedItems.Where(x => x.Checked).Select(x => x.Name) : null;
        
        /// <summary>
        /// Show filter dropdown to user.
        /// </summary>
        /// <param name="filterItems">List of possible filter items.</param>
        /// <param name="positionX">Horisonal possition where filter should be displayed.</param>
        public void ShowFilter(IEnumerable<string> filterItems, int positionX)
        {
            // The dropdown is placed relative to the grid and its header height, so it is only
            // shown once the column belongs to a grid.
            if (this.DataGridView != null)
            {
                UpdateCheckedListBoxItems(filterItems);
                ((CheckedListBox)_filterEditor.Editor).Items.Clear();
                foreach (var item in _checkedItems)
                {
                    ((CheckedListBox)_filterEditor.Editor).Items.Add(item.Name, item.Checked);
                }

                _filterEditor.Show(this.DataGridView, positionX, this.DataGridView.ColumnHeadersHeight);
            }
        }

        private void UpdateCheckedListBoxItems(IEnumerable<string> list)
        {
            var newItems = new List<FilterItem>();
            foreach (var item in list)
            {
                // Known values keep their Checked flag and values no longer offered are dropped:
                // old {A unchecked, B} with new {A, C} gives {A unchecked, C checked}.
                var existingItem = _checkedItems.SingleOrDefault(x => x.Name == item);
                if (existingItem == null)
                {
                    existingItem = new FilterItem(item);
                }
                newItems.Add(existingItem);
            }
            _checkedItems = newItems;
        }

        private void _filterEditor_Apply(object sender, EventArgs e)
        {
            // Matches by name, so an item stays checked only if its name is among the box's
            // checked entries.
            _checkedItems.ForEach(v => v.Checked = ((CheckedListBox)_filterEditor.Editor).CheckedItems.Contains(v.Name));

            // update header font to bold if any item unchecked
            this.HeaderCell.Style.Font = _checkedItems.Any(x => !x.Checked) ? new Font(this.DataGridView.DefaultCellStyle.Font, FontStyle.Bold) : new Font(this.DataGridView.DefaultCellStyle.Font, FontStyle.Regular);
            
            FilterApply?.Invoke(this, e);
        }

        private class FilterItem
        {
            public FilterItem(string name)
            {
                Name = name;
                // New values start checked, so a value seen for the first time is not filtered
                // out.
                this.Checked = true;
            }

            public bool Checked { get; set; }

            public string Name { get; private set; }
        }
    }
}
