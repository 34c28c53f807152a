/*
 * A WPF window that MEF exports as the dialog view for ProgressViewModel. It is non-shared, so
 * each import gets a new window. Callers pass a view model that becomes the DataContext, then open
 * the window either modally or modelessly. One overload first places the window centered on a
 * given point. Window_Closing asks the user to confirm and can cancel the close.
 */
#pragma warning disable 1591

namespace Dravevio.NextGenAP.App.Dialogs
{
    using System.Windows;
    using Dravevio.NextGenAP.Core.Factories;
    using Dravevio.NextGenAP.Core.Interfaces;
    using Dravevio.NextGenAP.Core.Models;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using Dravevio.Tools.Common.Localization;

    /// <summary>
    ///     View for ProgressViewModel, showing a progressbar
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ViewDialogExport(typeof (ProgressViewModel))]
    public partial class ProgressReportDialog : Window, IDialogWindow
    {
        #region Constructor

        public ProgressReportDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        #region Interface Implementation

        /// <summary>
        ///     Shows the progress dialog setting the datacontext to the given viewModel
        /// </summary>
        public bool? ShowDialog<TViewModel>(TViewModel dataContext)
            where TViewModel : class
        {
            DataContext = dataContext;
            // Blocks until the window closes, then returns the window's DialogResult.
            return ShowDialog();
        }

        public bool? ShowDialog<TViewModel>(TViewModel dataContext, double centerx, double centery)
            where TViewModel : class
        {
            // The position is computed from Width and MinHeight rather than the rendered size, so
            // Width must be a fixed number. For example, centerx 500 with Width 300 gives Left
            // 350.
            Left = centerx - (this.Width / 2);
            Top = centery - (this.MinHeight / 2);
            DataContext = dataContext;
            return ShowDialog();
        }

        public void Show<TViewModel>(TViewModel dataContext)
            where TViewModel : class
        {
            DataContext = dataContext;
            // Returns at once and leaves the window open beside its owner.
            base.Show();
        }

        /// <summary>
        /// Window.Close raises Closing, so the confirmation prompt can still stop a close requested
        /// through the interface.
        /// </summary>
        void IDialogWindow.Close()
        {
            Close();
        }
        #endregion

        #region Eventhandler

        private void Close(object sender, RoutedEventArgs e)
        {
        }

        private void Cancel(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        ///     Asks the user to confirm closing and cancels closing when the user declines.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The prompt is owned by this window, and its texts are looked up by key from the
            // localization resources.
            if (MessageBox.Show(this,
                    LocalizationManager.Instance[this, "PROGRESS_WINDOW_MESSAGE_FORCE_CLOSE"],
                    LocalizationManager.Instance[this, "PROGRESS_WINDOW_TITLE_FORCE_CLOSE"],
                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation) ==
                MessageBoxResult.No)
            {
                // Only a No answer keeps the window open. Yes lets the close go ahead.
                e.Cancel = true;
            }
        }

        #endregion

        #endregion
    }
}
