/*
 * Builds Edit menu entries in two ways. CreateForMenuService adds items to a drop-down menu whose
 * clicks are routed through an IMenuCommandService by standard command id, and each item's enabled
 * state is taken from the service's matching command when the item is created. Populate instead
 * adds ClipboardToolStripitem entries under a menu item. Each entry gets an action to run on the
 * clipboard handler, an action that sets its Enabled from the handler's matching Can flag, and a
 * keyboard shortcut.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.StepDesigner.Core.Api.Clipboard;
using DRAVEVIO.StepDesigner.Core.Properties;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands
{
    using Resources = DRAVEVIO.StepDesigner.Core.Properties.Resources;
    /// <summary>
    /// Holds logic for generating an Edit menu containing cut/copy/paste
    /// </summary>
    public class EditMenuGenerator
    {
        public void CreateForMenuService(ToolStripDropDownMenu menu, IMenuCommandService menuCommandService)
        {
            AddMenuItem(menu, menuCommandService, Resources.Copy, "Copy", StandardCommands.Copy);
            AddMenuItem(menu, menuCommandService, Resources.Cut, "Cut", StandardCommands.Cut);
            AddMenuItem(menu, menuCommandService, Resources.Paste, "Paste", StandardCommands.Paste);
            AddMenuItem(menu, menuCommandService, Resources.Delete, "Delete", StandardCommands.Delete);
            // Bring To Front has no image, so null is passed on to Items.Add.
            AddMenuItem(menu, menuCommandService, null, "Bring To Front", StandardCommands.BringToFront);
            AddMenuItem(menu, menuCommandService, Resources.ViewCodeImage, "View Code", StandardCommands.ViewCode);
        }

        private void AddMenuItem<T>(T menu, IMenuCommandService c, Image image, string text, CommandID cmdId)
            where T : ToolStripDropDownMenu
        {
            var menuCommandService = c;
            var commandId = cmdId;
            // FindCommand returns null when the service has no handler for the id, and the item
            // is then disabled.
            var command = menuCommandService.FindCommand(commandId);

            // The click handler invokes by id through GlobalInvoke rather than calling the command
            // found above, so the handler is looked up again when the item is clicked.
            var item = menu.Items.Add(text, image, (s, e) => menuCommandService.GlobalInvoke(commandId));
            // Enabled is read once here, from the command found above.
            item.Enabled = command != null && command.Enabled;
        }

        public void Populate(ToolStripMenuItem menu)
        {
            AddMenuItem(menu, Resources.Copy, "Copy", (c) => c.Copy(), (c, item) => item.Enabled = c.CanCopy).ShortcutKeys = Keys.C | Keys.Control;
            AddMenuItem(menu, Resources.Cut, "Cut", (c) => c.Cut(), (c, item) => item.Enabled = c.CanCut).ShortcutKeys = Keys.X | Keys.Control;
            AddMenuItem(menu, Resources.Paste, "Paste", (c) => c.Paste(), (c, item) => item.Enabled = c.CanPaste).ShortcutKeys = Keys.V | Keys.Control;
            AddMenuItem(menu, Resources.Delete, "Delete", (c) => c.Delete(), (c, item) => item.Enabled = c.CanDelete).ShortcutKeys = Keys.Delete;
        }
        
        /// <summary>
        /// Unlike the generic overload, this one adds to DropDownItems and returns the item so the
        /// caller can set properties such as ShortcutKeys on it.
        /// </summary>
        private ToolStripMenuItem AddMenuItem(ToolStripMenuItem menu, Image image, string text, Action<IClipboardHandler> selected, Action<IClipboardHandler, ClipboardToolStripitem> enabled)
        {
            var item = new ClipboardToolStripitem(text, image, selected, enabled);
            menu.DropDownItems.Add(item);
            return item;
        }
    }
}
