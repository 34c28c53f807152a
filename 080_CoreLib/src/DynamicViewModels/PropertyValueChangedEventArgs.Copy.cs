/*
 * Extends property-change notification arguments with the changed property's new value, so
 * handlers get name and value together.
 */
using System.ComponentModel;

namespace Core.Lib.DynamicViewModels
{
    public class PropertyValueChangedEventArgs : PropertyChangedEventArgs
    {
        public PropertyValueChangedEventArgs(string propertyName, object value)
            : base(propertyName)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
