namespace Core.UserControls.Dialogs
{
    using System.Windows;

    /// <summary>
    /// Interface containg methods shared between FirstTimeDialog and FirstTimeDialogViewModel.
    /// </summary>
    public interface IFirstTimeDialog : System.IDisposable
    {
        /// <summary>
        /// Gets or sets the parent window.
        /// </summary>
        Window ParentWindow { get; set; }

        /// <summary>
        /// show the dialog.
        /// </summary>
        /// <returns>true if the user hit ok.</returns>
        bool ShowDialog();
    }
}
