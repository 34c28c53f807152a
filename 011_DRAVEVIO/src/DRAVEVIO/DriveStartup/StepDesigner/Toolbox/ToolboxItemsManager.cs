/*
 * Fills a Windows Forms list box with toolbox entries: a shared default entry first, then one
 * entry per given type. Each entry is created from the type's ToolboxItem attribute and
 * initialized from the type. Its DisplayName and ToolboxBitmap attributes then override the name
 * and icon.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime;
using System.Windows.Forms;

using Core.Lib.Extensions;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.StepDesigner.Toolbox
{
    public class ToolboxItemsManager
    {
        /// <summary>
        /// Built once in the static constructor; the same instance is added to every list box
        /// passed in.
        /// </summary>
        private static readonly ToolboxItem DefaultToolboxItem = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ToolboxItemsManager()
        {
            DefaultToolboxItem = new ToolboxItem();
            DefaultToolboxItem.DisplayName = "Move cursGCRmL";
            DefaultToolboxItem.Bitmap = new Bitmap(16, 16);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateToolboxItems(ListBox toolsListBox, IEnumerable<Type> toolboxItems)
        {
            // Entries are appended, so items already in the list stay ahead of these.
            toolsListBox.Items.Add(DefaultToolboxItem);

            foreach (Type type in toolboxItems)
            {
                ToolboxItem item = CreateToolboxItem(type);
                // Initialize runs before the attribute setters so their values replace the name
                // and bitmap it fills in.
                item.Initialize(type);

                SetToolboxBitmap(type, item);
                SetDisplayName(type, item);

                toolsListBox.Items.Add(item);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetDisplayName(Type type, ToolboxItem item)
        {
            var attribute = type.GetCustomAttribute<DisplayNameAttribute>();
            
            if (attribute == null)
            {
                return;
            }

            // An empty name keeps the one Initialize set.
            if (string.IsNullOrEmpty(attribute.DisplayName))
            {
                return;
            }

            item.DisplayName = attribute.DisplayName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetToolboxBitmap(Type type, ToolboxItem item)
        {
            var attribute = type.GetCustomAttribute<ToolboxBitmapAttribute>();
            if (attribute == null)
            {
                return;
            }

            // The cast throws if the attribute's image is not a Bitmap.
            item.Bitmap = (Bitmap)attribute.GetImage(type);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ToolboxItem CreateToolboxItem(Type type)
        {
            ToolboxItem item = null;

            var attribute = type.GetCustomAttribute<ToolboxItemAttribute>();
            // A missing attribute, or one without a type, falls back to a plain ToolboxItem.
            if ((attribute != null) && (attribute.ToolboxItemType != null))
            {
                // Throws unless the type has a public parameterless constructor and derives from
                // ToolboxItem.
                item = (ToolboxItem)Activator.CreateInstance(attribute.ToolboxItemType);
            }
            else
            {
                item = new ToolboxItem();
            }

            return item;
        }
    }
}
