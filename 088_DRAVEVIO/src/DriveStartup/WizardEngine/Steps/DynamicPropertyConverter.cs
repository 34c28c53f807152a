/*
 * Lets a DynamicProperty be shown as text, as in a property grid. Converting to string gives the
 * held value, formatted by that value's own type converter, when one is set; otherwise it gives
 * the property's expression text. Its sub-properties are listed sorted by name.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    /// <summary>
    /// Custom type converter for DynamicProperty class.
    /// </summary>
    public class DynamicPropertyConverter : TypeConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            DynamicProperty dynamicProperty = null;
            if (destinationType == typeof(string))
            {
                // When converting to string, value must be a DynamicProperty; the cast throws for
                // any other type.
                dynamicProperty = (DynamicProperty)value;

                if (dynamicProperty.HasValue)
                {
                    // The converter is picked from the runtime type of the stored value, so an int
                    // is formatted by the int converter.
                    return TypeDescriptor.GetConverter(dynamicProperty.ValueAsObject).ConvertTo(dynamicProperty.ValueAsObject, destinationType);
                }
                else
                    return dynamicProperty.Expression; 
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Sort with no arguments orders the descriptors alphabetically by property name.
            return TypeDescriptor.GetProperties(value, attributes).Sort();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Returning true lets a grid expand the object and show the sorted properties.
            return true;
        }
    }
}
