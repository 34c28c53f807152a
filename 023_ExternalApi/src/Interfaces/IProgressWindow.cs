using System;
using System.Windows;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Progress window interface.
    /// </summary>
    public interface IProgressWindow
    {
        /// <summary>
        /// Gets the cancel procedure.
        /// </summary>
        /// <value>
        /// The cancel procedure.
        /// </value>
        Action CancelProcedure { get; set; }

        /// <summary>
        /// Closes the progress window.
        /// </summary>
        void Close();

        /// <summary>
        /// Shows the specified description.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="CancelButtonVisibility">The cancel button visibility.</param>
        /// <param name="blockToolBar">if set to <c>true</c> [block tool bar].</param>
        void Show(string description, Visibility CancelButtonVisibility, bool blockToolBar);
    }
}
