using System;
using System.ComponentModel;
using System.Linq;

namespace Core.Lib.DynamicViewModels
{
    /// <summary>
    /// Property Value Changed Event Arguments - Customization to PropertyChanged EventArgs
    /// The actual value is also retrieved along with the Property Name.
    /// Thus the Listener can avoid referring into the value by themselves
    /// </summary>
    public class PropertyValueChangedEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Creates the event arguments for the given property and its value.
        /// </summary>
        /// <param name="propertyName">Name of the changed property</param>
        /// <param name="value">Value of the changed property</param>
        public PropertyValueChangedEventArgs(string propertyName, object value)
            : base(propertyName)
        {
            // The value travels with the event, so a listener can read it without calling back
            // into the source, which may already hold a newer value by then.
            Value = value;
        }

        /// <summary>
        /// Get the Retrieved Value from the Controller.
        /// </summary>
        public object Value { get; }
    }
}
