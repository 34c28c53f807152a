using System;
using System.ComponentModel;
using System.Linq;

namespace DRAVEVIO.WizardEngine.Api.TypeDescriptors
{
    /// <summary>
    /// Represents the type descriptor for generic wizard steps.
    /// </summary>
    /// <remarks>
    /// This class is necessary in order to be able to change
    /// the <see cref="PropertyDescriptor"/>s for known types.
    /// </remarks>
    internal class GenericComponentTypeDescriptor : CustomTypeDescriptor
    {
        private readonly DriveStartup.WizardEngine.IComponentConfig 
            _componentObject;

        public GenericComponentTypeDescriptor(ICustomTypeDescriptor parent, DriveStartup.WizardEngine.IComponentConfig componentObject)
            : base(parent)
        {
            _componentObject = componentObject;
        }

        /// <inheritdoc />
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Each descriptor is wrapped together with the component, so a property editor works
            // through the wrapper rather than the raw descriptor. The attribute filter is passed
            // through unchanged.
            var propertyDescriptors = TypeDescriptor.GetProperties(_componentObject, attributes)
                .OfType<PropertyDescriptor>()
                .Select(propertyDescriptor => new PropertyDescriptorProxy2(propertyDescriptor.Name, propertyDescriptor, _componentObject))
                .ToArray();
            // The collection is rebuilt on every call, so each call returns new wrappers.
            return new PropertyDescriptorCollection(propertyDescriptors);
        }
    }
}
