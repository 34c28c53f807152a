using Core.Lib.Interface;
using System.Collections.Generic;

namespace Core.Utils.Interfaces
{
    /// <summary>
    ///     Parameter copy/paste context.
    /// </summary>
    public interface IParameterCopyContext
    {
        /// <summary>
        ///     Adds an item to copy.
        /// </summary>
        /// <param name="pbc">Added item.</param>
        void AddItem(ParameterBrowserCopyItem pbc);

        /// <summary>
        ///     Clears all items from the copy list.
        /// </summary>
        void ClearBrowserCopyItems();

        /// <summary>
        ///     Returns number of items in the copy list.
        /// </summary>
        /// <returns>The number of items.</returns>
        int Count();

        /// <summary>
        ///     Gets the item at given location, but does not remove it.
        /// </summary>
        /// <param name="index">Index of the item.</param>
        /// <returns>The item.</returns>
        ParameterBrowserCopyItem ElementAt(int index);

        /// <summary>
        ///     Gets a list of all copy items.
        /// </summary>
        /// <returns>Copy item list.</returns>
        List<ParameterBrowserCopyItem> GetBrowserCopyItems();

        /// <summary>
        ///     Removes an item from copy list.
        /// </summary>
        /// <param name="pbc">The item to remove.</param>
        void RemoveItem(ParameterBrowserCopyItem pbc);

        /// <summary>
        ///     Removes the item from the specified location if possible..
        /// </summary>
        /// <param name="index">Index of the item.</param>
        /// <returns>True if the item was removed, false if index out of bounds.</returns>
        bool RemoveItemAt(int index);

        /// <summary>
        ///     Replaces the copy list items with given items.
        /// </summary>
        /// <param name="browserCopyItems">Items to place in to the list.</param>
        void SetBrowserCopyItems(List<ParameterBrowserCopyItem> browserCopyItems);

        /// <summary>
        ///     Toggles an item in the copy list.
        ///     If an item is not in the list it is added, if it is in the list
        ///     it is removed.
        /// </summary>
        /// <param name="pbc">The added item.</param>
        void ToggleItem(ParameterBrowserCopyItem pbc);
    }
}
