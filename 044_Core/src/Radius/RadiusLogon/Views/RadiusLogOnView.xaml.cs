/*
 * A WPF window that the logon view model drives from outside: it shows or hides an indeterminate
 * progress bar, clears the password, focuses the user name and closes itself, each step run
 * through the dispatcher proxy. Password edits flow the other way, from the box into the view
 * model.
 */
using System.Windows;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Radius.RadiusLogon.ViewModels;

namespace Core.Radius.RadiusLogon.Views
{
    /// <summary>
    /// The logon window of the authentication servers: its DataContext is the logon view model,
    /// which drives it through IRadiusLogOnView, from any thread.
    /// </summary>
    public partial class RadiusLogOnView : Window, IRadiusLogOnView
    {
        private readonly IRadiusLogOnViewModel viewModel;
        private readonly IDispatcherProxy dispatcherProxy;

        public RadiusLogOnView(ILocalizationProvider localizationProvider, IRadiusLogOnViewModel viewModel, IDispatcherProxy dispatcherProxy)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            this.dispatcherProxy = dispatcherProxy;
            DataContext = viewModel;
            // With no localization provider the title stays null.
            Title = localizationProvider?.GetTranslation("RadiusLogOnTitle");
        }

        /// <summary>
        /// Because this hides Window.Close with new, a call made through a Window-typed reference
        /// goes straight to Window.Close and skips the dispatcher.
        /// </summary>
        public new void Close()
        {
            dispatcherProxy.Invoke(() => base.Close());
        }

        public void StartProgressBar(int authenticationDataProcessTimeoutMs)
        {
            dispatcherProxy.Invoke(() =>
            {
                Progress.IsIndeterminate = true;
                Progress.Visibility = Visibility.Visible;
            });
        }

        public void StopProgressBar()
        {
            dispatcherProxy.Invoke(() =>
            {
                Progress.IsIndeterminate = false;
                Progress.Visibility = Visibility.Collapsed;
            });
        }

        public void ResetFocus()
        {
            dispatcherProxy.Invoke(() => UserNameInput.Focus());
        }

        public void ResetPassword()
        {
            dispatcherProxy.Invoke(() => PasswordInput.Clear());
        }

        private void PasswordInput_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // A PasswordBox password cannot be bound, so each edit copies the SecurePassword by
            // hand to the attached property and to the view model.
            PasswordBoxMVVMAttachedProperties.SetEncryptedPassword(PasswordInput, PasswordInput.SecurePassword);
            viewModel.Password = PasswordInput.SecurePassword;
        }
    }
}
