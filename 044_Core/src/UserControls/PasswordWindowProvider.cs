/*
 * Backs a password prompt: title, notification message and entered password are change-notifying
 * properties, and the password is cleared before each showing. The window is closed through Done
 * or Cancel handlers, and Done is gated by ValidatePassword on the current password.
 */
using ActiproSoftware.Windows.Input;
using Core.Lib.Interface;
using Core.UserControls.Dialogs;

namespace Core.UserControls
{
    public class PasswordWindowProvider : BasePasswordWindowProvider<PasswordWindow>, IPasswordWindowProvider
    {
        private string notificationMessage;
        private string password;
        private string title;

        public DelegateCommand<object> CancelCommand { get; private set; }

        public DelegateCommand<object> DoneCommand { get; private set; }

        public string NotificationMessage
        {
            get => notificationMessage;
            set => SetField(ref notificationMessage, value, nameof(NotificationMessage));
        }

        public string Password
        {
            get => password;
            set
            {
                SetField(ref password, value, nameof(Password));
                // Re-raising CanExecuteChanged after each edit makes bound buttons re-query
                // availability; the null-conditional calls skip commands not yet assigned.
                CancelCommand?.RaiseCanExecuteChanged();
                DoneCommand?.RaiseCanExecuteChanged();
            }
        }

        public string Title
        {
            get => title;
            set => SetField(ref title, value, nameof(Title));
        }

        public override System.Windows.Window Show(System.Windows.Window owner)
        {
            ResetView();
            return base.Show(owner);
        }

        public override bool ShowDialog(System.Windows.Window owner)
        {
            ResetView();
            return base.ShowDialog(owner);
        }

        public override void ShowOnce(System.Windows.Window owner)
        {
            // Resetting only when the window is not already visible keeps text typed into an open
            // window from being wiped by a repeated call.
            if (!IsShownOnceVisible)
            {
                ResetView();
            }
            base.ShowOnce(owner);
        }

        protected override PasswordWindow CreateWindow()
        {
            return new PasswordWindow(eventAggregator);
        }

        private bool CancelCommand_CanExecute(object arg)
        {
            return true;
        }

        private bool DoneCommand_CanExecute(object arg)
        {
            // Right after ResetView this validates the empty string.
            return ValidatePassword(Password);
        }

        private void DoneCommand_Executed(object args)
        {
            // The 'as' cast yields null for a non-PasswordWindow argument; Done passes false here,
            // Cancel passes true.
            CloseWindow(args as PasswordWindow, false);
        }

        private void CancelCommand_Executed(object args)
        {
            CloseWindow(args as PasswordWindow, true);
        }

        private void ResetView()
        {
            // Going through the property also raises change notification and command
            // re-evaluation.
            Password = string.Empty;
        }
    }
}
