/*
 * Builds the application's menu bar at run time. Other code calls Add to place a localized,
 * command-bound item under one of the fixed top-level menus, and LangMenuItemClicked refreshes
 * every item's header after the localization source changes. Both depend on the
 * LocalizationProvider resource fetched in the constructor, and on each item keeping its
 * translation path in TheXPath so its header can be looked up again later. Items whose command is
 * a MenuDelegateCommand follow its check state through MenuItemIsCheckedChanged. The Tools menu is
 * rebuilt in a fixed ordinal order with separators at set positions, while the other menus append
 * items and add a separator when the group name changes.
 */
using Core.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Core.Modules.Menubar.View
{
    ///<summary>
    /// Interaction logic for MenubarView.xaml
    ///</summary>
    public partial class MenubarView
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Provider taken from the XAML resources; it is the binding source for headers and answers
        /// the direct GetTranslation lookups in Add and LangMenuItemClicked.
        /// </summary>
        private readonly LocalizationProvider loc;

        public MenubarView(IEventAggregator e)
        {
            InitializeComponent();
            _eventAggregator = e;
            // Must follow InitializeComponent, because the resource is defined in the XAML it
            // loads; FindResource throws if no such key exists.
            loc = (LocalizationProvider)FindResource("LocalizationProvider");
            loc.Initialize(_eventAggregator, this);
        }

        /// <summary>
        /// Does nothing when the category has no matching case or the translation path is null or
        /// empty. grouping decides where separators fall in non-Tools menus, and automationId is
        /// optional.
        /// </summary>
        public void Add(string grouping, string fullTranslationXPath, DelegateCommand<object> command, InputBinding input, MenubarCategory menuBarCategories, object commandParameter, string automationId)
        {
            MenuItem target = null;
            
            switch (menuBarCategories)
            {
                case MenubarCategory.File:
                    target = menuFile;
                    break;
                case MenubarCategory.FileNew:
                    target = menuFileNew;
                    break;
                case MenubarCategory.FileOpen:
                    target = menuFileOpen;
                    break;
                case MenubarCategory.View:
                    target = menuView;
                    break;
                case MenubarCategory.EditLanguage:
                    target = menuEditLanguage;
                    break;
                case MenubarCategory.Edit:
                    target = menuEdit;
                    break;
                case MenubarCategory.Tools:
                    target = menuTools;
                    break;
                case MenubarCategory.Help:
                    target = menuHelp;
                    break;
            }

            // only ensure that required menus are visible
            if (target != null && !string.IsNullOrEmpty(fullTranslationXPath))
            {
                //Define MenuItem and bind to command, isenabled-state as well as isChecked state
                var newMenuItem = new ExtendedMenuItem
                {
                    Header = fullTranslationXPath,
                    Command = command,
                    DataContext = command,
                    GroupName = grouping,
                    TheXPath = fullTranslationXPath,
                    CommandParameter = commandParameter
                };

                // The binding has no source, so it reads IsEnabled from the DataContext, which is
                // the command object set just above.
                newMenuItem.SetBinding(IsEnabledProperty, new Binding("IsEnabled"));
                newMenuItem.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding()
                {
                    XPath = fullTranslationXPath,
                    Source = loc
                });

                // Gives every added item the same minimum width of 100 device-independent units.
                newMenuItem.SetValue(MinWidthProperty, 100d);

                if(!string.IsNullOrEmpty(automationId))
                {
                    newMenuItem.SetValue(AutomationProperties.AutomationIdProperty, automationId);
                }
                
                // A resource reference, unlike a one-time lookup, keeps the item's style tied to
                // whatever "MenubarMenuItemStyle" resolves to at run time.
                newMenuItem.SetResourceReference(StyleProperty, "MenubarMenuItemStyle");

                var menuItemCommand = command as MenuDelegateCommand;

                // Only MenuDelegateCommand items outside the language menu start with the
                // command's check state and subscribe to its changes.
                if (menuItemCommand != null && target != menuEditLanguage)
                {
                    newMenuItem.IsChecked = menuItemCommand.IsChecked;
                    menuItemCommand.IsCheckedChanged += MenuItemIsCheckedChanged;
                }
                
                // Get specific translation
                newMenuItem.Header = loc.GetTranslation(fullTranslationXPath.Replace("Language/Translation/Menu/", ""));

                // note - from this msdn documentation: " The value of InputGestureText set here will not appear anywhere if the element is added to a MenuItem."
                if (input != null)
                {
                    // Assumes the binding's gesture is a KeyGesture; any other gesture type makes
                    // this cast throw. The display text follows the current thread culture.
                    newMenuItem.InputGestureText = ((KeyGesture)input.Gesture).GetDisplayStringForCulture(Thread.CurrentThread.CurrentCulture);
                }

                // Compares only with the last item, so a separator is added when the group name
                // differs from it. No separator is added if the last entry is already a Separator,
                // because that is not an ExtendedMenuItem.
                if (target.Items.Count > 0 && target.Items[target.Items.Count - 1] is ExtendedMenuItem)
                {
                    var lasti = (ExtendedMenuItem)target.Items[target.Items.Count - 1];

                    if (lasti != null && lasti.GroupName != newMenuItem.GroupName && target != menuTools)
                    {
                        target.Items.Add(new Separator());
                    }
                }
                
                // Tools items are not simply appended. The whole menu is re-sorted on each call so
                // that items registered in any order end up in the ordinal order below.
                if(target == menuTools)
                {
                    // Fixed order by translation path. Unknown paths get 99 and sort after all
                    // listed ones. Ordinals 13 and 14 are not used.
                    switch (fullTranslationXPath)
                    {
                        case "Language/Translation/Menu/ToolsEditor":
                                newMenuItem.MenuOrdinal = 0;
                            break;
                        case "Language/Translation/Menu/ToolsImport":
                                newMenuItem.MenuOrdinal = 1;
                            break;
                        case "Language/Translation/Menu/ToolsExport":
                                newMenuItem.MenuOrdinal = 2;
                            break;
                        case "Language/Translation/Menu/ToolsXmlImport":
                                newMenuItem.MenuOrdinal = 3;
                            break;
                        case "Language/Translation/Menu/ToolsGViModbusTCP":
                            newMenuItem.MenuOrdinal = 4;
                            break;
                        case "Language/Translation/Menu/ToolsGViModbusRTU":
                            newMenuItem.MenuOrdinal = 5;
                            break;
                        case "Language/Translation/Menu/ToolsGViCANopen":
                            newMenuItem.MenuOrdinal = 6;
                            break;
                        case "Language/Translation/Menu/ToolsGViProfinet":
                            newMenuItem.MenuOrdinal = 7;
                            break;
                        case "Language/Translation/Menu/ToolsGViEtherNetIP":
                            newMenuItem.MenuOrdinal = 8;
                            break;
                        case "Language/Translation/Menu/ToolsGViTCPClient":
                            newMenuItem.MenuOrdinal = 9;
                            break;
                        case "Language/Translation/Menu/ToolsGViTCPServer":
                            newMenuItem.MenuOrdinal = 10;
                            break;
                        case "Language/Translation/Menu/ToolsGViEthCAT":
                            newMenuItem.MenuOrdinal = 11;
                            break;
                        case "Language/Translation/Menu/ToolsGViModbusRTU_CAT256Canex":
                            newMenuItem.MenuOrdinal = 12;
                            break;
                        case "Language/Translation/Menu/ToolsGVi":
                            newMenuItem.MenuOrdinal = 15;
                            break;
                        case "Language/Translation/Menu/ToolsTabloRecorderClient":
                            // Returning here means the item is never added, and this call does not
                            // make the Tools menu visible.
                            return;
                        case "Language/Translation/Menu/ToolsPTU":
                            return;
                        default:
                            newMenuItem.MenuOrdinal = 99;
                            break;
                    }

                    // Merges the new item into the existing ordinal order. It goes in before the
                    // first item with a larger ordinal, and after any items with an equal one. For
                    // example, existing 0, 2, 15 plus a new 4 gives 0, 2, 4, 15. Only
                    // ExtendedMenuItem entries are kept, so earlier separators are dropped here.
                    var menuItems = new List<ExtendedMenuItem>();

                    for (int i = 0; i < target.Items.Count; i++)
                    {
                        ExtendedMenuItem item = target.Items[i] as ExtendedMenuItem;

                        if (item != null)
                        {
                            if (newMenuItem != null && item.MenuOrdinal > newMenuItem.MenuOrdinal)
                            {
                                menuItems.Add(newMenuItem);
                                newMenuItem = null;
                            }

                            menuItems.Add(item);
                        }
                    }

                    if (newMenuItem != null)
                    {
                        menuItems.Add(newMenuItem);
                    }

                    // Empties the menu and refills it in merged order, so the separators below are
                    // always recomputed from scratch.
                    target.Items.Clear();
                    
                    for (int i = 0; i < menuItems.Count; i++)
                    {
                        target.Items.Add(menuItems[i]);
                    }

                    // Each index counts the separators already inserted. With 20 items this yields
                    // groups of 1, 4, 4 and 3 items, then the rest. The groups follow item
                    // positions, not ordinals, so a missing tool shifts later items into other
                    // groups.
                    if (target.Items.Count > 1)
                    {
                        target.Items.Insert(1, new Separator());
                    }

                    if (target.Items.Count > 6)
                    {
                        target.Items.Insert(6, new Separator());
                    }

                    if (target.Items.Count > 11)
                    {
                        target.Items.Insert(11, new Separator());
                    }

                    if (target.Items.Count > 15)
                    {
                        target.Items.Insert(15, new Separator());
                    }
                }

                else
                {
                    //Add items
                    target.Items.Add(newMenuItem);
                }

                //Ensure visibility
                target.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Swaps the provider's source, then re-translates the headers of the menus' direct
        /// children. The language menu is not in the list, so its headers are not refreshed here.
        /// </summary>
        public void LangMenuItemClicked(string language)
        {
            loc.ChangeSource(language);

            // Nested items inside these menus are not visited, only each menu's direct children.
            ItemCollection[] subMenus = new ItemCollection[7]
                {
                    menuView.Items,
                    menuTools.Items,
                    menuHelp.Items,
                    menuFile.Items,
                    menuFileNew.Items,
                    menuFileOpen.Items,
                    menuEdit.Items,
                };

            for (int i = 0; i < subMenus.Length; i++)
            {
                foreach (var a in subMenus[i])
                {                         
                    var mi = a as ExtendedMenuItem;
                    if (mi != null)
                    {
                        // TheXPath is always set by Add, and the same prefix is stripped before
                        // lookup, so the key matches the one used when the item was created.
                        mi.Header = loc.GetTranslation(mi.TheXPath.Replace("Language/Translation/Menu/", ""));
                    }
                }
            }
        }
		
		/// <summary>
		/// Only the View menu's direct children are searched. An item matches when its Command is
		/// the very object that raised the event, and it then takes the new IsChecked value.
		/// </summary>
		private void MenuItemIsCheckedChanged(object sender, CheckedEventArgs e)
        {
            foreach (var menu in (ItemCollection)menuView.Items)
            {
                if (menu is MenuItem)
                {
                    if (((MenuItem)menu).Command == sender)
                    {
                        ((MenuItem)menu).IsChecked = e.IsChecked;
                    }
                }
            }
        }
    }
}
