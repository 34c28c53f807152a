using System;
using System.Collections.Generic;
using System.Windows;

namespace Core.UserControls.SelectItemWindowServices
{
    /// <summary>
    ///     Service interface for creating <see cref="SelectItemWindow"/> windows.
    /// </summary>
    public interface ISelectItemWindowService
    {
        /// <summary>
        ///     Invoked when the window is closed.
        /// </summary>
        event EventHandler<SelectableItemEventArgs> Closed;

        /// <summary>
        ///     Shows a modeless window.
        /// </summary>
        /// <param name="items">List of available items.</param>
        /// <param name="captionXPath">XPath to UI message to use as window caption.</param>
        /// <param name="parent">Owner window for the shown window.</param>
        void Show(List<SelectableItem> items, string captionXPath, Window parent);

        /// <summary>
        ///     Shows a modal window.
        /// </summary>
        /// <param name="items">List of available items.</param>
        /// <param name="captionXPath">XPath to UI message to use as window caption.</param>
        /// <param name="parent">Owner window for the shown window.</param>
        /// <returns>Selected item.</returns>
        SelectableItem ShowDialog(List<SelectableItem> items, string captionXPath, Window parent);
    }
}
