using System;

namespace Core.UserControls.SelectItemWindowServices
{
    /// <summary>
    /// Event arguments containing a selectableItem that has been selected.
    /// </summary>
    public class SelectableItemEventArgs : EventArgs
    {
        /// <summary>
        /// The selectableItem instance that has been selected.
        /// </summary>
        private readonly SelectableItem _selected;

        /// <summary>
        /// Public constructor for selectableItemEventArgs.
        /// </summary>
        /// <param name="selected">The selected selectableItem.</param>
        public SelectableItemEventArgs(SelectableItem selected)
        {
            // The item is kept as passed, including null or SelectableItem.Empty, so handlers must
            // check for either before using Value.
            this._selected = selected;
        }

        /// <summary>
        /// Gets the selected selectableItem instance.
        /// </summary>
        public SelectableItem Selected
        {
            // Returns the same instance that was passed in; no copy is made.
            get { return this._selected; }
        }
    }
}
