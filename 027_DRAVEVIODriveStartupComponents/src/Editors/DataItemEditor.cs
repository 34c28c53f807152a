using System.Collections;
using System.ComponentModel.Design;
using System.Linq;
using DRAVEVIO.DriveStartup.Components.Configs;

namespace DRAVEVIO.DriveStartup.Components.Editors
{
    /// <summary>
    /// Editor for <see cref="DRAVEVIO.DriveStartup.Components.Configs.DataItemConfig"/>.
    /// </summary>
    public class DataItemEditor : CollectionEditor
    {
        // The designer creates the editor with the type of the collection it edits.
        public DataItemEditor(System.Type type) : base(type)
        {
        }

        /// <summary>
        /// Called by the editor udpate function to create a new object for the collection.
        /// This metod also sets the default parameters for the new object.
        /// </summary>
        /// <param name="itemType">The type of items the collection contains.</param>
        /// <returns>A new instance of the <paramref name="itemType"/>.</returns>
        protected override object CreateInstance(System.Type itemType)
        {
            // The collection is read from the edited property, so items added in this editor
            // session but not yet committed are not counted.
            var collection = (ICollection)Context.PropertyDescriptor.GetValue(Context.Instance);

            var counter = collection.Count;

            var name = Strings.DataItemEditor_DefaultName + $" {counter++}";
            // Starting from the current count and counting upward avoids a clash with names
            // already in the list; with three items named "1", "3" and "4", the count 3 is taken,
            // so the loop ends at 5.
            while (collection.OfType<DataItemConfig>().Any(element => element.DisplayName == name))
            {
                name = Strings.DataItemEditor_DefaultName + $" {counter++}";
            }
            
            // The binding starts as the default alias followed by "=" so the user only fills in
            // the bound value.
            return new DataItemConfig
            {
                DisplayName = name,
                DataBinding = Strings.DataItemEditor_DefaultAlias + "="
            };
        }
    }
}
