using System.Windows;

namespace Dravevio.NextGenAP.Controls.Models.Events
{
    /// <summary>
    /// EventArgs for ValueChanged event
    /// </summary>
    /// <typeparam name="T">type of variable</typeparam>
    public class ValueChangedEventArgs<T> : RoutedEventArgs
    {
        /// <summary>
        /// Gets or sets the new value which are passed in the value changed event
        /// </summary>
        public T NewValue { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueChangedEventArgs{T}"/> class.
        /// </summary>
        /// <param name="newValue">New Value</param>
        /// <param name="routedEvent">Routed Event</param>
        public ValueChangedEventArgs(T newValue, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            // The base constructor has already set RoutedEvent, so only the payload is stored
            // here.
            this.NewValue = newValue;
        }
    }
}
