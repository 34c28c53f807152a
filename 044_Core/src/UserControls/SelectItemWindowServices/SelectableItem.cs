namespace Core.UserControls.SelectItemWindowServices
{
    /// <summary>
    /// Represents an item that can be selected in the window.
    /// </summary>
    public class SelectableItem
    {
        /// <summary>
        /// A constant value that represents an empty selectable item.
        /// </summary>
        private static readonly SelectableItem _empty;

        /// <summary>
        /// Name of the item to display in the selector.
        /// </summary>
        private readonly string _name;

        /// <summary>
        /// Value of the selectable item.
        /// Value will be returned to the caller.
        /// </summary>
        private readonly object _value;

        /// <summary>
        /// Public constructor to create a SelectableItem.
        /// </summary>
        /// <param name="name">Name of the item to be displayed in the selector.</param>
        /// <param name="value">Value of the corresponding item.</param>
        public SelectableItem(string name, object value)
        {
            // The name is stored as given; a null name is not replaced, so callers that bind Name
            // should pass a string.
            this._name = name;
            this._value = value;
        }

        /// <summary>
        /// Returns a constant value that represents an empty selectableItem.
        /// </summary>
        public static SelectableItem Empty
        {
            // Shared instance with an empty name and a null value; the fields are readonly, so
            // sharing it cannot leak changes between dialogs.
            get { return _empty; }
        }

        /// <summary>
        /// Gets the name of the item as it would appear in the selector.
        /// </summary>
        public string Name
        {
            get { return this._name; }
        }

        /// <summary>
        /// Gets the value of the selectable item.
        /// This value will be returned to the caller when the selector window exits.
        /// </summary>
        public object Value
        {
            get { return this._value; }
        }

        /// <summary>
        /// Static constructor for the selectableItem class.
        /// </summary>
        static SelectableItem()
        {
            // Built once per AppDomain, so Empty always returns the same instance and callers can
            // compare against it by reference to detect "nothing selected".
            SelectableItem._empty = new SelectableItem(string.Empty, null);
        }
    }
}
