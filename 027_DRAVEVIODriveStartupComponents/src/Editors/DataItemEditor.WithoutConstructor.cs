/*
 * Design-time collection editing for data items: each new entry is a DataItemConfig with an empty
 * DataBinding and a generated "Item" name that no current DataItemConfig in the edited collection
 * already uses.
 */
using System.Collections;
using System.ComponentModel.Design;
using System.Linq;
using DRAVEVIO.DriveStartup.Components.Configs;

namespace DRAVEVIO.DriveStartup.Components.Editors
{
    public class DataItemEditor : CollectionEditor
    {
        protected override object CreateInstance(System.Type itemType)
        {
            var existingItems = (ICollection) Context.PropertyDescriptor.GetValue(Context.Instance);
            var i = existingItems.Count;
            string name;
            // The search starts at the current item count and counts up until the name is free.
            // For example, with two items named Item0 and Item2, it tries Item2 (taken), then
            // returns Item3. Non-DataItemConfig entries are ignored.
            do
            {
                name = $"Item{i++}";
            } while (existingItems.OfType<DataItemConfig>().Any(element => element.DisplayName == name));

            return new DataItemConfig
            {
                DisplayName = name,
                DataBinding = ""
            };
        }
    }
}
