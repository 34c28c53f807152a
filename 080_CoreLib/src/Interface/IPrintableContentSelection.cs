namespace Core.Lib.Interface {
    using System.Windows.Controls;

    /// <summary>
    /// Declares a printable content selection for parameter lists.
    /// </summary>
    public interface IPrintableContentSelection {
        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether it has a content selection.
        /// </summary>
        bool HasContentSelection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it has a pre print notification.
        /// </summary>
        bool HasPrePrintNotification { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Gets the printable content control.
        /// </summary>
        /// <returns>A UserControl.</returns>
        UserControl GetPrintContentSelection();

        /// <summary>
        /// Gets the print progress control.
        /// </summary>
        /// <returns>THe UserControl printable.</returns>
        UserControl GetPrintProgressControl();

        /// <summary>
        /// Shows the pre print notification message.
        /// </summary>
        /// <returns>Returns true if they user wants to continue.</returns>
        bool ShowPreNotificationMessage();

        #endregion Public Methods
    }
}
