using System;
using System.Windows;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    ///     Interface for the connection selection dialog. Call ShowDialog to show the dialog.
    /// </summary>
    public interface IConnectionSelectionDialog : IDisposable
    {
        /// <summary>
        ///     View model
        /// </summary>
        object DataContext { get; set; }

        /// <summary>
        ///     Reference to the main applicaiton window.
        /// </summary>
        Window ParentWindow { get; set; }

        /// <summary>
        /// Shows the connection dialog and returns specified ConnectionEnum
        /// </summary>
        /// <param name="height">Specifies initial height for the dialog</param>
        /// <returns> Returns the selected connection </returns>
        ConnectionEnum ShowDialog(int height);
    }
}
