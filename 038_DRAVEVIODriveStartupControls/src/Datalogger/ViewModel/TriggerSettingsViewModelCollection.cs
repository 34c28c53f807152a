/*
 * Holds the logger's trigger view models and answers type-descriptor queries for itself.
 * GetProperties yields one descriptor per element, named by position. The other
 * ICustomTypeDescriptor members pass the true flag to TypeDescriptor, so it answers from default
 * reflection over the collection without calling back into this descriptor. The owner of each
 * descriptor is the collection itself.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DRAVEVIO.DriveStartup.Controls.Datalogger.Converters;

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel
{
    /// <summary>
    /// The logger's triggers; the property grid shows each one as a property of its own.
    /// </summary>
    public class TriggerSettingsViewModelCollection : Collection<TriggerSettingsViewModel>, ICustomTypeDescriptor
    {
        public virtual TriggerSettingsViewModel FindByTriggerId(uint triggerId)
        {
            // Linear scan that returns null when nothing matches; when ids repeat, the earliest
            // element in list order wins.
            return this.FirstOrDefault(t => t.TriggerId == triggerId);
        }

        public virtual TriggerSettingsViewModel FindByName(TriggerSettingsViewModel trigger)
        {
            // Matches on Name only, so a different object with the same name is found. trigger is
            // dereferenced inside the lambda, so it must be non-null whenever the collection has
            // elements.
            return this.FirstOrDefault(t => t.Name == trigger.Name);
        }

        public virtual PropertyDescriptorCollection GetProperties()
        {
            var properties = new PropertyDescriptorCollection(null);
            // Rebuilt from the current Count on every call, so three triggers give "#0", "#1" and
            // "#2", and later edits show up on the next query.
            for (int i = 0; i < Count; i++)
                properties.Add(new TriggerSettingsViewModelCollectionPropertyDescriptor(this, i));
            return properties;
        }

        public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes) => GetProperties();
        public virtual AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        public virtual string GetClassName() => TypeDescriptor.GetClassName(this, true);
        public virtual string GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        public virtual TypeConverter GetConverter() => TypeDescriptor.GetConverter(this, true);
        public virtual EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        public virtual PropertyDescriptor GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);
        public virtual object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        public virtual EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(this, true);
        public virtual EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        public virtual object GetPropertyOwner(PropertyDescriptor pd) => this;
    }
}
