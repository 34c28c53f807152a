#pragma warning disable 1591

namespace Dravevio.NextGenAP.App.ErrorHandling
{
    using System;
    using System.Windows;

    /// <summary>
    /// Shows the ExceptionModel it is given as DataContext
    /// </summary>
    public partial class ExceptionMessageWindow : Window
    {
        public ExceptionMessageWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Shows an ExceptionMessageWindow for a given error
    /// </summary>
    public static class ExceptionNotifyer
    {
        #region Methods

        /// <summary>
        /// Blocks until the user closes the window, because ShowDialog is modal; the model is built
        /// before the window is shown.
        /// </summary>
        public static void ShowNotification(string header, Exception error, string applicationName, string applicationVersion)
        {
            ExceptionMessageWindow messageWindow = new ExceptionMessageWindow();
            messageWindow.DataContext = new ExceptionModel(header, error, applicationName, applicationVersion);
            messageWindow.ShowDialog();
        }

        #endregion
    }
}
