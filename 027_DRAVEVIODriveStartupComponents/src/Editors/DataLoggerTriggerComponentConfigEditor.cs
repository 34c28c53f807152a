using System.ComponentModel.Design;
using DRAVEVIO.DriveStartup.Components.Configs;
using System.Collections;
using System;

namespace DRAVEVIO.DriveStartup.Components.Editors
{
    /// <summary>
    /// Editor for <see cref="DRAVEVIO.DriveStartup.Components.Configs.DataLoggerTriggerComponentConfig"/>.
    /// </summary>
    public class DataLoggerTriggerComponentConfigEditor : CollectionEditor
    {
        // The designer creates the editor with the type of the collection it edits.
        public DataLoggerTriggerComponentConfigEditor(Type type) : base(type)
        {
        }

        /// <summary>
        /// Creates an empty instance of the <paramref name="itemType"/>.
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns>A new instance of the requested type <paramref name="itemType"/>.</returns>
        protected override object CreateInstance(Type itemType)
        {
            // The count comes from the property value, not the editor's working list.
            var parent = (ICollection)Context.PropertyDescriptor.GetValue(Context.Instance);
            // The index equals the number of existing triggers, so with three triggers the new one
            // gets 3; it is not checked against indexes already in use.
            return new DataLoggerTriggerComponentConfig { TriggerIndex = (ushort) parent.Count };
        }
    }
}
