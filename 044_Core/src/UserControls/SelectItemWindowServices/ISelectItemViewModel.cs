using System;
using System.Collections.Generic;

namespace Core.UserControls.SelectItemWindowServices
{
    /// <summary>
    ///     Interface for acting as view model for <see cref="SelectItemWindow"/> window.
    /// </summary>
    public interface ISelectItemViewModel
    {
        /// <summary>
        /// Raised when the view model wants its window closed, for example after a selection.
        /// </summary>
        event EventHandler CloseRequired;

        /// <summary>
        /// Item chosen by the user; null when nothing was selected.
        /// </summary>
        SelectableItem Selected { get; set; }

        /// <summary>
        /// The captionXPath points to the localized caption text; items fill the list.
        /// </summary>
        void Configure(string captionXPath, List<SelectableItem> items);
    }
}
