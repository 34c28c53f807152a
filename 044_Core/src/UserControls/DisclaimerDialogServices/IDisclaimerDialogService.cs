using System;
using System.Windows;

namespace Core.UserControls.DisclaimerDialogServices
{
    /// <summary>
    ///     Service interface for creating disclaimer dialogs.
    /// </summary>
    public interface IDisclaimerDialogService
    {
        /// <summary>
        ///     Invoked when the disclaimer dialog is closed.
        /// </summary>
        event EventHandler Closed;

        /// <summary>
        ///     Queries the result of the disclaimer dialog.
        /// </summary>
        MessageBoxResult Result { get; }

        /// <summary>
        ///     Shows the disclaimer dialog.
        /// </summary>
        /// <param name="disclaimerDialogConfiguration">Configuration for the disclaimer dialog.</param>
        /// <param name="parent">Parent for window.</param>
        void Show(DisclaimerDialogConfiguration disclaimerDialogConfiguration, Window parent = null);

        /// <summary>
        ///     Shows a modal disclaimer dialog.
        /// </summary>
        /// <returns>Result of the disclaimer dialog. <c>True</c> if the dialog is accepted when closed and <c>false</c> otherwise.</returns>
        /// <param name="disclaimerDialogConfiguration">Configuration for the disclaimer dialog.</param>
        /// <param name="parent">Parent for window.</param>
        bool ShowDialog(DisclaimerDialogConfiguration disclaimerDialogConfiguration, Window parent = null);
    }
}
