/*
 * Holds the old, new and repeated passwords for a change-password window and checks them each time
 * one is set. Every setter stores the value and then runs OnPasswordChanged, which sets Error and
 * asks the OK command to query CanOk again. As a result, OK is enabled only when all three fields
 * are non-empty and Error is empty. The show methods clear the fields and Error before the window
 * opens. OK and Cancel close the window passed as the command argument, with true or false.
 */
using ActiproSoftware.Windows.Input;
using Core.Lib.Interface;
using Core.UserControls.Dialogs;
using System.Globalization;
using System.Windows;

namespace Core.UserControls
{
    /// <summary>
    /// Enables the calling modules to interact with the ChangePasswordWindow.
    /// </summary>
    public class ChangePasswordWindowProvider : BasePasswordWindowProvider<ChangePasswordWindow>, IChangePasswordWindowProvider
    {
        #region Private Fields
        private string _newPassword;
        private string _oldPassword;
        private string _repeatedNewPassword;
        #endregion

        #region Properties
        public DelegateCommand<object> CancelCommand { get; private set; }

        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                SetField(ref _newPassword, value);
                // Validation runs after SetField so the checks below read the value just stored.
                OnPasswordChanged(NewPassword);
            }
        }

        public DelegateCommand<object> OkCommand { get; private set; }

        public string OldPassword
        {
            get { return _oldPassword; }
            set
            {
                SetField(ref _oldPassword, value);
                OnPasswordChanged(OldPassword);
            }
        }

        public string RepeatedNewPassword
        {
            get { return _repeatedNewPassword; }
            set
            {
                SetField(ref _repeatedNewPassword, value);
                OnPasswordChanged(RepeatedNewPassword);
            }
        }
        #endregion

        public override Window Show(Window owner)
        {
            ClearProperties();

            return base.Show(owner);
        }

        public override bool ShowDialog(Window owner)
        {
            ClearProperties();

            return base.ShowDialog(owner);
        }

        public override void ShowOnce(Window owner)
        {
            // Fields are cleared only when IsShownOnceVisible is false; otherwise the entered
            // values are kept for the base call.
            if (!IsShownOnceVisible)
            {
                ClearProperties();
            }

            base.ShowOnce(owner);
        }

        protected override ChangePasswordWindow CreateWindow()
        {
            return new ChangePasswordWindow(eventAggregator);
        }

        private bool CanCancel(object a)
        {
            return true;
        }
        private bool CanOk(object a)
        {
            // Any empty field or a pending Error message keeps OK disabled; for example, old "a",
            // new "b" and repeat "" return false.
            if (string.IsNullOrEmpty(OldPassword) ||
                string.IsNullOrEmpty(RepeatedNewPassword) ||
                string.IsNullOrEmpty(NewPassword) ||
                !string.IsNullOrEmpty(Error))
            {
                return false;
            }

            return true;
        }
        private void OnCancel(object a)
        {
            CloseWindow(a as ChangePasswordWindow, false);
        }
        private void OnOk(object a)
        {
            CloseWindow(a as ChangePasswordWindow, true);
        }

        private void ClearProperties()
        {
            // Writes the backing fields directly so the setters, and so OnPasswordChanged, do not
            // run for the cleared values.
            _newPassword = string.Empty;
            _oldPassword = string.Empty;
            _repeatedNewPassword = string.Empty;
            Error = string.Empty;
        }

        private void OnPasswordChanged(string obj)
        {
            // Error is reset first so a message from an earlier edit does not remain once the
            // inputs change.
            Error = string.Empty;

            // When validation of the edited value or of the new password fails, OK is re-evaluated
            // and the method returns before the match checks.
            if (!ValidatePassword(obj) ||
                (!string.IsNullOrEmpty(NewPassword) && !ValidatePassword(NewPassword)))
            {
                OkCommand?.RaiseCanExecuteChanged();
                return;
            }

            // The comparison is case-sensitive, so "Abc" against "abc" sets the mismatch message.
            // That message takes precedence: the new-equals-old check runs only when new and
            // repeat match, e.g. old, new and repeat all "x1" give the second message.
            if (string.Compare(NewPassword, RepeatedNewPassword, false, CultureInfo.InvariantCulture) != 0)
            {
                Error = localizationProvider.GetTranslation("resChangePasswordNewRepeatNotMatch");
            }
            else if (string.Compare(NewPassword, OldPassword, false, CultureInfo.InvariantCulture) == 0)
            {
                Error = localizationProvider.GetTranslation("resChangePasswordNewAndOldNotMatch");
            }

            OkCommand?.RaiseCanExecuteChanged();
        }
    }
}
