using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using Crownwood.DotNetMagic.Docking;
using System;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.ViewManager
{
    /// <summary>
    /// Insert view menu in view menu
    /// </summary>
    public class MenuManager
    {
        private readonly DockingManager _dockingManager;
        private readonly IDSLoggerManager _logger;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dockingManager"><see cref="DockingManager"> to provide docking capabilities to a form instance</param>
        public MenuManager(DockingManager dockingManager, IDSLoggerManager loggerManager)
        {
            _logger = loggerManager;
            _dockingManager = dockingManager;
        }

        /// <summary>
        /// Create a menu item for the specified show view in MenuDefinition.xml.
        /// </summary>
        /// <param name="view">view instance</param>
        /// <param name="content">Give access to the content</param>
        /// <param name="settings">the settings of the view taken in MenuDefinition.xml</param>
        public void CreateMenuItem(Control view, Content content, ViewSettings settings)
        {
            _logger.DebugLog("create menuitem: " + view.Text);

            // Only the menu caption gets the ampersand replacement. view.Text itself is left
            // unchanged.
            ToolStripMenuItem menuItem = new ToolStripMenuItem(view.Text.Replace(StringConstants.AndCharacter, StringConstants.DoubleAndCharacter))
            {
                Tag = view
            };

            if (settings.ShortcutKey != null)
            {
                // Control is always combined with the setting, so a configured key K becomes
                // Ctrl+K.
                menuItem.ShortcutKeys = Keys.Control | settings.ShortcutKey.Value;
            }

            if (settings.Image != null)
            {
                menuItem.Image = settings.Image;
            }

            // The above-separator goes in before the item so that it sits above it in the
            // drop-down order.
            AddSeparatorIfNecessary(settings.ParentMenuItem, menuItem, settings);

            // Add a menu item to a parent to the menu item of a view
            settings.ParentMenuItem.DropDownItems.Add(menuItem);

            AddSeparatorBelowIfNecessary(settings.ParentMenuItem, menuItem, settings);

            menuItem.Enabled = true;

            // Event managing the show and hide of views
            menuItem.Click += (s, e) =>
                {
                    if (!content.Visible)
                    {
                        // Add a floating view
                        if (settings.DockState == ViewArea.Floating)
                        {
                            // A floating view has to be added in the floating state before
                            // ShowContent, or it would not appear as floating.
                            _dockingManager.AddContentWithState(content, State.Floating);
                        }

                        // Show content if view hided
                        _dockingManager.ShowContent(content);

                        // Manage the auto hide of views
                        if (settings.AutoHide)
                        {
                            _dockingManager.ToggleContentAutoHide(content);
                        }
                    }

                    // Dock the view at its area
                    if (!content.IsDocked && settings.DockState != ViewArea.Floating)
                    {
                        // This cast relies on ViewArea values lining up numerically with
                        // DockingManager's State values.
                        _dockingManager.AddContentWithState(content, (State)settings.DockState);
                        // This runs right after docking, only for views configured to auto-hide.
                        if (settings.AutoHide)
                        {
                            _dockingManager.ToggleContentAutoHide(content);
                        }
                    }

                    // Bring in front the view
                    content.BringToFront();
                };
        }

        /// <summary>
        /// Delete all the menu items from the view menu
        /// </summary>
        /// <param name="menu">the view menu item</param>
        /// <param name="view">the view desired</param>
        public void DeleteMenuItem(ToolStripMenuItem menu, Control view)
        {
            // A null menu means there is nothing to delete, and this also happens before view.Text
            // is read.
            if (menu == null)
            {
                return;
            }

            _logger.DebugLog("delete menuitem while menu is null: " + view.Text);

            var menuItems = menu.DropDownItems
                .OfType<ToolStripMenuItem>()
                .Cast<ToolStripMenuItem>()
                .Where(m => m.Tag == view);

            ToolStripMenuItem menuItem = null;

            // Deletion of menu items using a reverse loop from the end
            for (int i = menuItems.Count() - 1; i >= 0; i--)
            {
                menuItem = menuItems.ElementAt(i);

                // The item's separator is removed first, while the item is still in the menu.
                DeleteSeparatorIfNecessary(menu, menuItem, view);

                // Remove menu items from view menu
                menu.DropDownItems.Remove(menuItem);
            }
        }

        /// <summary>
        /// Change the view menu text
        /// </summary>
        /// <param name="view">view instance</param>
        /// <param name="parentItem">a view menu item in Menu.xml</param>
        public void UpdateMenuItemText(Control view, ToolStripMenuItem parentItem)
        {
            foreach (var item in parentItem.DropDownItems)
            {
                if (item is ToolStripMenuItem menuItem)
                {
                    // This is a reference comparison. Only items created for this exact view
                    // instance are renamed.
                    if (menuItem.Tag != view)
                    {
                        continue;
                    }

                    menuItem.Text = view.Text;
                }
            }
        }

        private static void AddSeparatorIfNecessary(object toolStripDropDownItem, object tag, object settings)
        {
            AddSeparatorIfNecessary(toolStripDropDownItem, tag, ((ViewSettings)settings).AddSeparatorAbove);
        }

        private static void AddSeparatorBelowIfNecessary(object toolStripDropDownItem, object tag, object settings)
        {
            // This negates a bool?, so the result depends on AddSeparatorAbove. True gives a
            // separator above only, false gives one below only, and null stays null, which gives
            // no separator at all.
            AddSeparatorIfNecessary(toolStripDropDownItem, tag, !((ViewSettings)settings).AddSeparatorAbove);
        }

        private static void AddSeparatorIfNecessary(object toolStripDropDownItem, object tag, bool? addSeparatorAbove)
        {
            // A null setting counts as false, so no separator is added.
            if (addSeparatorAbove != null && addSeparatorAbove.Value)
            {

                // The separator's Tag is the new menu item, not the view.
                // DeleteSeparatorIfNecessary finds it through that reference.
                ToolStripSeparator toolStripSeparator = new ToolStripSeparator
                {
                    Tag = tag
                };
                ((ToolStripDropDownItem)toolStripDropDownItem).DropDownItems.Add(toolStripSeparator);

            }
        }

        private void DeleteSeparatorIfNecessary(ToolStripMenuItem menu, ToolStripMenuItem menuItem, Control view)
        {
            _logger.DebugLog("delete separator for menuitem: " + view.Text);

            // SingleOrDefault throws if more than one separator is tagged with the same item. The
            // create path adds at most one per item, because above and below cannot both be true.
            ToolStripSeparator separator = menu.DropDownItems
                    .OfType<ToolStripSeparator>()
                    .Where(m => m.Tag == menuItem)
                    .SingleOrDefault();
            // Remove menu items from view menu
            if (separator != null)
            {
                menu.DropDownItems.Remove(separator);
            }
        }
    }
}
