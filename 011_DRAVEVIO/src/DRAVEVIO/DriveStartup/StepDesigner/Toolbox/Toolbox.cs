/*
 * A step designer's toolbox: a list box of toolbox items whose first row stands for the pointer,
 * with the IToolboxService calls answered from that list. Index 0 and "no selection" both mean the
 * pointer, so GetSelectedToolboxItem gives null for either. SetSelectedToolboxItem falls back to
 * the pointer for any item that is not listed. Dragging with the left button on a selected item
 * starts a copy drag, and DeserializeToolboxItem reads the item back out of the drag data.
 * Category and designer host arguments are ignored, so every overload uses the one list.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.Toolbox
{
    /// <summary>
    /// The view listing the components a step can hold (the pointer first), and the design surfaces'
    /// toolbox service: the selected item is placed by the next click on a surface, an item dragged
    /// onto a surface where it is dropped; the selection then returns to the pointer.
    /// </summary>
    public class Toolbox : UserControl, IToolboxService
    {
        /// <summary>
        /// IntegralHeight false lets the docked list take the full height instead of shrinking to
        /// whole rows.
        /// </summary>
        private readonly ListBox toolsListBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        /// <summary>
        /// Starts as an empty array, so Items never returns null.
        /// </summary>
        private Type[] items = new Type[0];

        public Toolbox()
        {
            Controls.Add(toolsListBox);
            toolsListBox.MouseMove += OnToolsMouseMove;
        }

        /// <summary>The component types listed; setting it fills the list again.</summary>
        public Type[] Items
        {
            get => items;
            set
            {
                // A null value is taken as an empty array.
                items = value ?? new Type[0];
                toolsListBox.Items.Clear();
                ToolboxItemsManager.UpdateToolboxItems(toolsListBox, items);
                // Selects row 0, the pointer, so a refill leaves no component armed for placing.
                toolsListBox.SelectedIndex = 0;
            }
        }

        public CategoryNameCollection CategoryNames => new CategoryNameCollection(new string[0]);

        public string SelectedCategory { get; set; }

        /// <summary>
        /// Row 0 (the pointer) and -1 (nothing selected) both give null, so designers treat either
        /// one as "no tool".
        /// </summary>
        public ToolboxItem GetSelectedToolboxItem() => toolsListBox.SelectedIndex > 0 ? (ToolboxItem)toolsListBox.SelectedItem : null;

        public ToolboxItem GetSelectedToolboxItem(IDesignerHost host) => GetSelectedToolboxItem();

        public void SetSelectedToolboxItem(ToolboxItem toolboxItem)
        {
            // A null item gives -1 directly, with no search of the list.
            var index = toolboxItem == null ? -1 : toolsListBox.Items.IndexOf(toolboxItem);
            // Found at index 3 gives 3. Not found (-1) or the pointer (0) gives Math.Min(0, Count
            // - 1): 0 when the list has rows, and -1, which clears the selection, when it is
            // empty.
            toolsListBox.SelectedIndex = index > 0 ? index : Math.Min(0, toolsListBox.Items.Count - 1);
        }

        /// <summary>
        /// After a surface places the item, the selection goes back to the pointer.
        /// </summary>
        public void SelectedToolboxItemUsed() => SetSelectedToolboxItem(null);

        public bool SetCursor()
        {
            // With the pointer selected, false lets the surface keep its own cursor; otherwise a
            // cross shows that a click will place the item.
            if (GetSelectedToolboxItem() == null)
                return false;
            Cursor.Current = Cursors.Cross;
            return true;
        }

        /// <summary>
        /// Skip(1) leaves the pointer row out of the items reported to the designers.
        /// </summary>
        public ToolboxItemCollection GetToolboxItems() =>
            new ToolboxItemCollection(toolsListBox.Items.Cast<ToolboxItem>().Skip(1).ToArray());

        public ToolboxItemCollection GetToolboxItems(IDesignerHost host) => GetToolboxItems();

        public ToolboxItemCollection GetToolboxItems(string category) => GetToolboxItems();

        public ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host) => GetToolboxItems();

        /// <summary>
        /// Appends after the existing rows, so the pointer keeps index 0.
        /// </summary>
        public void AddToolboxItem(ToolboxItem toolboxItem) => toolsListBox.Items.Add(toolboxItem);

        public void AddToolboxItem(ToolboxItem toolboxItem, string category) => AddToolboxItem(toolboxItem);

        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, IDesignerHost host) => AddToolboxItem(toolboxItem);

        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, IDesignerHost host) => AddToolboxItem(toolboxItem);

        public void RemoveToolboxItem(ToolboxItem toolboxItem) => toolsListBox.Items.Remove(toolboxItem);

        public void RemoveToolboxItem(ToolboxItem toolboxItem, string category) => RemoveToolboxItem(toolboxItem);

        // Items come from the component types only: no creators for other clipboard formats.
        public void AddCreator(ToolboxItemCreatorCallback creator, string format)
        {
        }

        public void AddCreator(ToolboxItemCreatorCallback creator, string format, IDesignerHost host)
        {
        }

        public void RemoveCreator(string format)
        {
        }

        public void RemoveCreator(string format, IDesignerHost host)
        {
        }

        /// <summary>
        /// The DataObject stores the item under its own type's name, and DeserializeToolboxItem
        /// reads it back from any format.
        /// </summary>
        public object SerializeToolboxItem(ToolboxItem toolboxItem) => new DataObject(toolboxItem);

        /// <summary>The item in the drag data, stored under any format (the parameter drop stores it under its type's name).</summary>
        public ToolboxItem DeserializeToolboxItem(object serializedObject) =>
            serializedObject is IDataObject data
                ? data.GetFormats().Select(data.GetData).OfType<ToolboxItem>().FirstOrDefault()
                : serializedObject as ToolboxItem;

        public ToolboxItem DeserializeToolboxItem(object serializedObject, IDesignerHost host) => DeserializeToolboxItem(serializedObject);

        /// <summary>
        /// Anything from which no ToolboxItem can be read counts as no toolbox item.
        /// </summary>
        public bool IsToolboxItem(object serializedObject) => DeserializeToolboxItem(serializedObject) != null;

        public bool IsToolboxItem(object serializedObject, IDesignerHost host) => IsToolboxItem(serializedObject);

        /// <summary>
        /// Neither the host nor the filter attributes are checked: any drag data that holds a
        /// toolbox item is supported.
        /// </summary>
        public bool IsSupported(object serializedObject, IDesignerHost host) => IsToolboxItem(serializedObject);

        public bool IsSupported(object serializedObject, ICollection filterAttributes) => IsToolboxItem(serializedObject);

        private void OnToolsMouseMove(object sender, MouseEventArgs e)
        {
            var item = GetSelectedToolboxItem();
            // A drag starts only while the left button is held and a real item is selected, so the
            // pointer row never starts a drag.
            if (e.Button == MouseButtons.Left && item != null)
                toolsListBox.DoDragDrop(SerializeToolboxItem(item), DragDropEffects.Copy);
        }
    }
}
