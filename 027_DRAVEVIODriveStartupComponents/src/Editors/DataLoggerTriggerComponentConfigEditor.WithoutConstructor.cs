/*
 * Design-time collection editing for logger triggers: each new entry is a
 * DataLoggerTriggerComponentConfig whose TriggerIndex is taken from the edited collection's size.
 */
using System.Collections;
using System.ComponentModel.Design;
using DRAVEVIO.DriveStartup.Components.Configs;

namespace DRAVEVIO.DriveStartup.Components.Editors
{
    public class DataLoggerTriggerComponentConfigEditor : CollectionEditor
    {
        protected override object CreateInstance(System.Type itemType)
        {
            var existingIndizes =
                (ICollection) Context.PropertyDescriptor.GetValue(Context.Instance);
            // The index equals the item count at creation time, so adding to a three-entry
            // collection gives index 3. The ushort cast keeps only the count's low 16 bits.
            var sample = new DataLoggerTriggerComponentConfig
            {
                TriggerIndex = (ushort) existingIndizes.Count
            };


            return sample;
        }
    }
}
