using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using System;
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.Converters
{
    /// <summary>
    /// Describes a property of type <see cref="TriggerSettingsViewModelCollection"/>. Used when displaying the Logger in the property grid.
    /// </summary>
    public partial class TriggerSettingsViewModelCollectionPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Gets the attributes that belong to this property. We don't use them, hence the <c>null</c>.
        /// </summary>
        public override AttributeCollection Attributes => new AttributeCollection(null);

        /// <summary>
        /// Gets the type of the component to which this property belongs.
        /// </summary>
        public override Type ComponentType => this.collection.GetType();

        /// <summary>
        /// Gets the description of the property. If this property has no collection
        /// item, it is empty.
        /// </summary>
        public override string Description
        {
            get
            {
                // An index past the end returns an empty string, so a descriptor for an item that
                // has been removed still shows.
                if (this.componentIndex >= this.collection.Count)
                {
                    return string.Empty;
                }
                var result = this.collection[this.componentIndex];
                // A null item gives a null description, not an empty one.
                return result?.ToString();
            }
        }

        /// <summary>
        /// Gets the name that can be displayed in a window, such as a Properties window. If this
        /// property has no collection item, it is empty.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // Same bounds rule as Description. Inside the range, the item is read directly, so
                // a null item here would throw.
                if (this.componentIndex >= this.collection.Count)
                {
                    return string.Empty;
                }
                var comp = this.collection[this.componentIndex];
                return comp.Name;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this property is read-only.
        /// </summary>
        public override bool IsReadOnly => false;

        /// <summary>
        /// Gets the name of the member.
        /// </summary>
        public override string Name
        {
            get
            {
                // The member name is a fixed prefix plus the index, so each row in the grid gets
                // its own name even when two items have the same DisplayName.
                return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(46772) + this.componentIndex.ToString();
            }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                // When the index is past the end, the property reports the base
                // TriggerSettingsViewModel type, so the grid still has a type to show.
                if (this.componentIndex >= this.collection.Count)
                {
                    return Type.GetTypeFromHandle(typeof(TriggerSettingsViewModel).TypeHandle);
                }
                var comm = this.collection[this.componentIndex];
                // Inside the range, the runtime type of the item is returned, so the grid can show
                // the properties of a subclass.
                return comm.GetType();
            }
        }

        /// <summary>
        /// Checks whether a component is in its default state.
        /// </summary>
        /// <param name="component">The component to check.</param>
        /// <returns><c>true</c> in all cases</returns>
        public override bool CanResetValue(object component)
        {
            // This always returns true, but ResetValue does nothing, so a reset leaves the item
            // unchanged.
            return true;
        }

        /// <summary>
        /// Retrieves the current value of the property.
        /// </summary>
        /// <param name="component">The component for which to retrieve the value.</param>
        /// <returns>The component at the index of <see cref="componentIndex"/>.</returns>
        public override object GetValue(object component)
        {
            // Past the end this returns null, matching the empty name and description the other
            // members give.
            if (this.componentIndex < this.collection.Count)
            {
                return this.collection[this.componentIndex];
            }
            return null;
        }

        /// <summary>
        /// Resets the value of this property.
        /// </summary>
        /// <param name="component">The component to check.</param>
        /// <remarks>Currently does nothing because we do not support the component with default state.</remarks>
        public override void ResetValue(object component)
        {
        }

        /// <summary>
        /// Sets the value of the property..
        /// </summary>
        /// <param name="component">The component for which to set the value.</param>
        /// <param name="value">The value to set. This is not used.</param>
        public override void SetValue(object component, object value)
        {
        }

        /// <summary>
        /// Determines whether the value of this property needs to be persisted.
        /// </summary>
        /// <param name="component">The component with the property to check.</param>
        /// <returns><c>true</c> in all cases.</returns>
        public override bool ShouldSerializeValue(object component)
        {
            // This always returns true, so the grid treats every item as changed from its default.
            return true;
        }
    }
}
