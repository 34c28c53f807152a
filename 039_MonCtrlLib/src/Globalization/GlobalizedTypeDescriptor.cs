using System;
using System.ComponentModel;

namespace MonCtrlLib
{
    /// <summary>
    /// Base of the settings shown in a property grid (MonCtrlStyle, ChartPen): each property is
    /// handed out wrapped in a LocalizedPropertyDescriptor, so the grid shows translated names.
    /// </summary>
    public abstract class GlobalizedTypeDescriptor : ICustomTypeDescriptor
    {
        public AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        public string GetClassName() => TypeDescriptor.GetClassName(this, true);
        public string GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        public TypeConverter GetConverter() => TypeDescriptor.GetConverter(this, true);
        public EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        public PropertyDescriptor GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);
        public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        public EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(this, true);
        public EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        public object GetPropertyOwner(PropertyDescriptor pd) => this;
        public PropertyDescriptorCollection GetProperties() => GetProperties(null);

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this, attributes, true);
            PropertyDescriptorCollection localized = new PropertyDescriptorCollection(null);
            foreach (PropertyDescriptor property in properties)
                localized.Add(new LocalizedPropertyDescriptor(property));
            return localized;
        }
    }

    /// <summary>Property grid category whose name is a key of the monitor's language table.</summary>
    public class LocalizedCategoryAttribute : CategoryAttribute
    {
        public LocalizedCategoryAttribute(string category) : base(category) { }

        protected override string GetLocalizedString(string value) => MonitorControl.GetLangString(value);
    }
}
