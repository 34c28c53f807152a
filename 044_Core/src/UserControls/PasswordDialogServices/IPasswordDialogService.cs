using System;
using System.Windows;

namespace Core.UserControls.PasswordDialogServices
{
    /// <summary>
    ///     Service interface for creating password dialogs.
    /// </summary>
    public interface IPasswordDialogService
    {
        /// <summary>
        ///     Invoked when the password dialog is closed.
        /// </summary>
        event EventHandler Closed;

        /// <summary>
        ///     Queries the result of the password dialog.
        /// </summary>
        PasswordDialogResult Result { get; }

        /// <summary>
        ///     Shows the password dialog.
        /// </summary>
        /// <param name="passwordDialogConfiguration">Configuration for the password dialog.</param>
        /// <param name="parent">Parent for window.</param>
        void Show(PasswordDialogConfiguration passwordDialogConfiguration, Window parent = null);

        /// <summary>
        ///     Shows a modal password dialog.
        /// </summary>
        /// <returns>Result of the password dialog. <c>True</c> if the password is accepted and <c>false</c> otherwise.</returns>
        /// <param name="passwordDialogConfiguration">Configuration for the password dialog.</param>
        /// <param name="parent">Parent for window.</param>
        bool ShowDialog(PasswordDialogConfiguration passwordDialogConfiguration, Window parent = null);
    }
}
