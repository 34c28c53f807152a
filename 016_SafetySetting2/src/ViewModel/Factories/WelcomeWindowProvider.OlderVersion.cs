/*
 * Backs the welcome window with a password-change form holding an old password, a new password,
 * its repetition, a maximum length and an error text. Each password setter stores its value,
 * reruns validation and only then raises its change notification. Validation sets Error and asks
 * the save command to requery. Saving is allowed only when all three passwords are non-empty and
 * Error is empty. Show and ShowDialog always reset the form first.
 */
using ActiproSoftware.Windows.Input;
using Core.Lib.Interface;
using Core.UserControls;
using SafetySetting2.Interfaces;
using SafetySetting2.View;
using System;
using System.Globalization;

namespace SafetySetting2.ViewModel.Factories
{
    internal class WelcomeWindowProvider : BaseWindowProvider<WelcomeWindow>, IWelcomeWindowProvider
    {
        private string _Error;
        private int _MaxLength;
        private string _NewPassword;
        private string _OldPassword;
        private string _RepeatedNewPassword;
        private DelegateCommand<object> _SaveCommand;

        public string Error
        {
            get => _Error;
            set
            {
                if (string.Equals(_Error, value, StringComparison.Ordinal) == true) return;
                SetField(ref _Error, value, nameof(Error));
                OnPropertyChanged(nameof(Error));
            }
        }

        public int MaxLength
        {
            get => _MaxLength;
            set
            {
                if (_MaxLength == value) return;
                SetField(ref _MaxLength, value, nameof(MaxLength));
                OnPropertyChanged(nameof(MaxLength));
            }
        }

        public string NewPassword
        {
            get => _NewPassword;
            set
            {
                if (string.Equals(_NewPassword, value, StringComparison.Ordinal) == true) return;
                SetField(ref _NewPassword, value, nameof(NewPassword));
                // Validation runs after the field is stored but before the notification, so
                // listeners that see NewPassword change also find Error already updated.
                ValidateParameters();
                OnPropertyChanged(nameof(NewPassword));
            }
        }

        public string OldPassword
        {
            get => _OldPassword;
            set
            {
                if (string.Equals(_OldPassword, value, StringComparison.Ordinal) == true) return;
                SetField(ref _OldPassword, value, nameof(OldPassword));
                ValidateParameters();
                OnPropertyChanged(nameof(OldPassword));
            }
        }

        public string RepeatedNewPassword
        {
            get => _RepeatedNewPassword;
            set
            {
                if (string.Equals(_RepeatedNewPassword, value, StringComparison.Ordinal) == true) return;
                SetField(ref _RepeatedNewPassword, value, nameof(RepeatedNewPassword));
                ValidateParameters();
                OnPropertyChanged(nameof(RepeatedNewPassword));
            }
        }

        public DelegateCommand<object> SaveCommand
        {
            get => _SaveCommand;
            private set
            {
                if (ReferenceEquals(_SaveCommand, value) == true) return;
                _SaveCommand = value;
                OnPropertyChanged(nameof(SaveCommand));
            }
        }

        public override System.Windows.Window Show(System.Windows.Window owner)
        {
            // Reset writes the backing fields directly, so it triggers no validation and no
            // notification before the base method opens the window.
            Reset();
            return base.Show(owner);
        }

        public override bool ShowDialog(System.Windows.Window owner)
        {
            Reset();
            return base.ShowDialog(owner);
        }

        public override void ShowOnce(System.Windows.Window owner)
        {
            // Resetting only when the once-shown window is not visible keeps whatever the user has
            // typed if ShowOnce is called again while it is open.
            if (IsShownOnceVisible == false) Reset();
            base.ShowOnce(owner);
        }

        protected override WelcomeWindow CreateWindow() => new WelcomeWindow(eventAggregator);

        /// <summary>
        /// After Reset, Error is empty but the new fields are empty too, so these checks keep Save
        /// disabled until the user has typed something.
        /// </summary>
        private bool CanExecuteSaveCommand(object parameter)
        {
            if (string.IsNullOrEmpty(OldPassword) == true) return false;
            if (string.IsNullOrEmpty(NewPassword) == true) return false;
            if (string.IsNullOrEmpty(RepeatedNewPassword) == true) return false;
            return string.IsNullOrEmpty(Error);
        }

        /// <summary>
        /// The parameter goes through an as cast, so any object other than a WelcomeWindow reaches
        /// CloseWindow as null.
        /// </summary>
        private void ExecuteSaveCommand(object parameter) => base.CloseWindow(parameter as WelcomeWindow, true);

        private void Reset()
        {
            _OldPassword = "0000";
            _NewPassword = string.Empty;
            _RepeatedNewPassword = string.Empty;
            _MaxLength = 8;
            _Error = string.Empty;
        }

        private void ValidateParameters()
        {
            // The mismatch check comes first and wins. With New "ab", Repeated "ac" and Old "ab",
            // the mismatch is reported. With New, Repeated and Old all "ab", the same-as-old error
            // appears. Unlike the ordinal setter checks, this comparison is culture-invariant and
            // case-sensitive.
            if (string.Compare(NewPassword, RepeatedNewPassword, false, CultureInfo.InvariantCulture) != 0)
            {
                Error = (string)localizationProvider.GetTranslation(TranslationId.Error_PasswordsNotMatch);
            }
            else if (string.Compare(NewPassword, OldPassword, false, CultureInfo.InvariantCulture) == 0)
            {
                Error = (string)localizationProvider.GetTranslation(TranslationId.Error_NewPasswordsIsSameWithOldPassword);
            }
            else
            {
                Error = string.Empty;
            }
            // The null-conditional skips the requery while no command is set. Otherwise the UI
            // re-evaluates CanExecuteSaveCommand after every validation.
            SaveCommand?.RaiseCanExecuteChanged();
        }
    }
}
