/*
 * Base dialog for editing a list in place. A list box shows each item's display text, and the
 * panel beside it holds the editor a derived form builds for the selected item. Add and Remove
 * change the list at once. Setting Collection fills the list box and selects the first item, and
 * every change goes through FillList, which then calls ShowEditor. OK and Cancel only close the
 * dialog with their result.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    /// <summary>
    /// Edits a list of conditions in place: the items on the left, the selected item's editor (from
    /// GetEditorFor) on the right; Add opens the menu a derived form sets in DropDownMenu.
    /// </summary>
    public class ConditionsCollectionEditorForm : DRAVEVIO.DriveStartup.Forms.ScalableForm
    {
        private readonly IServiceProvider _serviceProvider;
        private IList _collection;
        /// <summary>
        /// IntegralHeight off lets the list stretch to the full docked height instead of snapping
        /// to whole rows.
        /// </summary>
        private readonly ListBox _itemsList = new ListBox { Dock = DockStyle.Left, Width = 200, IntegralHeight = false };
        private readonly Panel _editorPanel = new Panel { Dock = DockStyle.Fill };
        private readonly DRAVEVIO.DriveStartup.Forms.DropDownButton _addButton = new DRAVEVIO.DriveStartup.Forms.DropDownButton { Text = "Add" };

        public ConditionsCollectionEditorForm(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            var removeButton = new Button { Text = "Remove" };
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32 };
            buttons.Controls.AddRange(new Control[] { _addButton, removeButton, okButton, cancelButton });
            removeButton.Click += (s, e) => RemoveSelectedItem();
            _itemsList.SelectedIndexChanged += (s, e) => ShowEditor();
            // The Fill panel is added first, so the list and buttons added after it dock before it
            // and it takes the remaining space.
            Controls.Add(_editorPanel);
            Controls.Add(_itemsList);
            Controls.Add(buttons);
            CancelButton = cancelButton;
            ClientSize = new Size(640, 400);
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>The list edited; adding and removing change it directly.</summary>
        public IList Collection
        {
            get => _collection;
            set
            {
                _collection = value;
                // Asks for index 0; for a null or empty list FillList turns this into Min(0, -1) =
                // -1, meaning no selection.
                FillList(0);
            }
        }

        protected ContextMenu DropDownMenu
        {
            get => _addButton.DropDownMenu;
            set => _addButton.DropDownMenu = value;
        }

        protected void AddItem(object item)
        {
            _collection.Add(item);
            // Selects the new item, which is at the end, and shows its editor.
            FillList(_collection.Count - 1);
        }

        protected virtual string GetDisplayTextForItem(object item) => item.ToString();

        /// <summary>
        /// A null editor leaves the panel empty for that item.
        /// </summary>
        protected virtual Control GetEditorFor(object item) => null;

        protected virtual string GetItemsValue(object item) => item.ToString();

        protected virtual void SetItemsValue(object item, string value)
        {
        }

        private void FillList(int selectedIndex)
        {
            _itemsList.Items.Clear();
            if (_collection != null)
                foreach (var item in _collection)
                    _itemsList.Items.Add(GetDisplayTextForItem(item));
            // Keeps the index in range. After the last of three items is removed, FillList(2)
            // selects Min(2, 1) = 1, the new last item.
            _itemsList.SelectedIndex = Math.Min(selectedIndex, _itemsList.Items.Count - 1);
            // Called directly as well, so the panel matches the selection even where setting
            // SelectedIndex raised no change event.
            ShowEditor();
        }

        private void RemoveSelectedItem()
        {
            var index = _itemsList.SelectedIndex;
            if (index < 0)
                return;
            _collection.RemoveAt(index);
            // The same index now selects the item that moved up into that place, or the new last
            // item.
            FillList(index);
        }

        private void ShowEditor()
        {
            // The old editor is disposed as well as removed, since a new one is built on each
            // selection.
            foreach (Control editor in _editorPanel.Controls)
                editor.Dispose();
            _editorPanel.Controls.Clear();
            var index = _itemsList.SelectedIndex;
            // The list box index is a position in _collection, because FillList adds one entry per
            // item in the same order.
            var control = index < 0 ? null : GetEditorFor(_collection[index]);
            if (control == null)
                return;
            control.Dock = DockStyle.Fill;
            _editorPanel.Controls.Add(control);
        }
    }
}
