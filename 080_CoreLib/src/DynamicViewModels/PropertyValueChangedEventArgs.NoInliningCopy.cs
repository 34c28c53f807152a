/*
 * Extends property-changed event arguments to carry a value next to the property name, set once in
 * the constructor and read-only.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Core.Lib.DynamicViewModels {
    public class PropertyValueChangedEventArgs : PropertyChangedEventArgs {
        public PropertyValueChangedEventArgs(string propertyName, object value) : base(propertyName) {
            Value = value;
        }

        public object Value {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
    }
}
