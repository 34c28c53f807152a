namespace Core.Lib.DynamicViewModels
{
    using System.ComponentModel;

    /// <summary>
    /// Provides some data for the PropertyValueChanged event.
    /// </summary>
    public class PropertyValueChangedEventArgs
        : PropertyChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValueChangedEventArgs"/> class.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        /// <param name="value">The new value of the property.</param>
        public PropertyValueChangedEventArgs(string propertyName, object value)
            : base(propertyName)
        {
            // Carries the new value so handlers need not read the property back from the sender.
            Value = value;
        }

        /// <summary>
        /// Gets the new value of the property.
        /// </summary>
        public object Value { get; }
    }
}
