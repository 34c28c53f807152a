/*
 * Fills a tool strip combo box with one item per parameter source, built from the source's runtime
 * type and that type's UrlSelectorAttribute. The item whose description equals the Parameters
 * resource string is selected; if none matches, the first item is. Items show their description
 * through ToString.
 */
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.StepDesigner.Controls.Controls
{
    public class ParameterSourceCombobox : ToolStripComboBox
    {
        public ParameterSourceCombobox()
        {
        }

        public void SetDataSource(IEnumerable<IParameterSource> parameterSources)
        {
            // Starting at 0 selects the first item when no description matches; a later match
            // overwrites an earlier one.
            int index = 0;
            foreach (var source in parameterSources)
            {
                // Each source type must carry the attribute, because the item constructor reads
                // its members without a null check.
                var attribute = source.GetType().GetCustomAttributes(typeof(UrlSelectorAttribute), true).SingleOrDefault() as UrlSelectorAttribute;
                var item = new ParameterSourceComboBoxItem(source.GetType(), attribute);
                // Items are appended without clearing, so IndexOf counts any entries already
                // present.
                this.Items.Add(item);
                if (item.Name.Equals(Resources.Parameters))
                {
                    index = Items.IndexOf(item);
                }
            }

            // Setting SelectedIndex to 0 on an empty list would throw, so an empty source list
            // leaves nothing selected.
            if (Items.Count > 0)
            {
                this.SelectedIndex = index;
            }
        }

    }

    public class ParameterSourceComboBoxItem
    {
        public string Name { get; private set; }
        public Type ParameterSourceType { get; private set; }
        public Type SelectorType { get; private set; }
        public bool UrlTbxEnabled { get; private set; }
        public ParameterSourceComboBoxItem(Type parameterSourceType, UrlSelectorAttribute attribute)
        {
            ParameterSourceType = parameterSourceType;
            Name = attribute.Description;
            SelectorType = attribute.SelectorType;
            UrlTbxEnabled = attribute.UrlEnabled;
        }
        /// <summary>
        /// The combo box displays this text for the item.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
