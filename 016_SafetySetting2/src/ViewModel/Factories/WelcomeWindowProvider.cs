/*
 * Drives the welcome window's password-change form. The form keeps old, new and repeated
 * passwords, a maximum length and an error message. Changing any password stores it, runs Evaluate
 * and then notifies. Evaluate writes Error and prompts the save command to requery whether saving
 * is possible. Show and ShowDialog always clear the form back to its preset values, while ShowOnce
 * clears it only when the window is not already showing. Saving closes the window passed as the
 * command parameter.
 */
using System;
using Core.Lib.Interface;
using SafetySetting2.Interfaces;
using SafetySetting2.View;
using ActiproSoftware.Windows.Input;
using Core.UserControls;
using System.Globalization;
using System.Reflection;

namespace SafetySetting2.ViewModel.Factories
{
    #region WelcomeWindowProvider
    /// <summary>
    /// Class holds the welcome window and its viewmodel.
    /// </summary>
    class WelcomeWindowProvider : BaseWindowProvider<WelcomeWindow>, IWelcomeWindowProvider
    {
        #region InterfaceMembers
        #endregion InterfaceMembers

        #region OwnMembers

        private string error;
        private int maxLength;
        private string newPassword;
        private string oldPassword;
        private string repeatedNewPassword;
        private DelegateCommand<object> saveCommand;

        /// <summary>
        /// Gets or sets a error.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public string Error
        {
            get => this.error;
            set
            {
                // An ordinal match, including null against null, leaves the setter without any
                // notification, so Evaluate can assign the same message repeatedly without causing
                // churn.
                if (string.Equals(this.error, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.SetField(ref this.error, value);
                this.OnPropertyChanged(nameof(this.Error));
            }

        }

        /// <summary>
        /// Gets or sets a max. length of password.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public int MaxLength
        {
            get => this.maxLength;
            set
            {
                if (this.maxLength == value)
                {
                    return;
                }
                this.SetField(ref this.maxLength, value);
                this.OnPropertyChanged(nameof(this.MaxLength));
            }
        }

        /// <summary>
        /// Gets or sets a new password.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public string NewPassword
        {
            get => this.newPassword;
            set
            {
                if (string.Equals(this.newPassword, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.SetField(ref this.newPassword, value);
                // Evaluate runs between storing and notifying, so Error and the command state are
                // already current when NewPassword change listeners run.
                this.Evaluate();
                this.OnPropertyChanged(nameof(this.NewPassword));
            }
        }

        /// <summary>
        /// Gets or sets a old password.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public string OldPassword
        {
            get => this.oldPassword;
            set
            {
                if (string.Equals(this.oldPassword, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.SetField(ref this.oldPassword, value);
                this.Evaluate();
                this.OnPropertyChanged(nameof(this.OldPassword));
            }
        }


        /// <summary>
        /// Gets or sets a repeated new password.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public string RepeatedNewPassword
        {
            get => this.repeatedNewPassword;
            set
            {
                // The inverted condition gives the same result as the early-return form in the
                // other setters: it stores, evaluates and notifies only when the value really
                // changes.
                if (!String.Equals(this.repeatedNewPassword, value, StringComparison.Ordinal))
                {
                    this.SetField(ref this.repeatedNewPassword, value);
                    this.Evaluate();
                    this.OnPropertyChanged(nameof(this.RepeatedNewPassword));
                }
            }
        }

        /// <summary>
        /// Gets a command to save.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public DelegateCommand<object> SaveCommand
        {
            get => this.saveCommand;
            private set
            {
                // The equality test keeps reassignment of the same command from raising a change
                // notification.
                if (this.saveCommand == value)
                {
                    return;
                }
                this.saveCommand = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
            }
        }

        /// <summary>
        /// Opens window.
        /// </summary>
        /// <param name="owner">Owner window.</param>
        /// <returns>Opened window.</returns>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public override System.Windows.Window Show(System.Windows.Window owner)
        {
            // Reset bypasses the property setters, so clearing the form neither runs Evaluate nor
            // raises notifications before the base method shows the window.
            this.Reset();
            return base.Show(owner);
        }

        /// <summary>
        /// Opens window as dialog.
        /// </summary>
        /// <param name="owner">Owner window.</param>
		/// <returns>Result.</returns>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public override bool ShowDialog(System.Windows.Window owner)
        {
            this.Reset();
            return base.ShowDialog(owner);
        }
        /// <summary>
        /// Do onceshow.
        /// </summary>
        /// <param name="owner"></param>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public override void ShowOnce(System.Windows.Window owner)
        {
            // When the once-shown window is already visible, the current input is kept and only
            // the base ShowOnce runs.
            if (!this.IsShownOnceVisible)
            {
                this.Reset();
            }
            base.ShowOnce(owner);
        }
        #endregion OwnMemebers

        #region Events
        #endregion Events

        #region ConstructionDestruction
        #endregion ConstructionDestruction

        #region Creating
        /// <summary>
        /// Creates a window instance.
        /// </summary>
        /// <returns>Window instance.</returns>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        protected override WelcomeWindow CreateWindow()
        {
            return new WelcomeWindow(eventAggregator);
        }

        /// <summary>
        /// This check complements Evaluate by also requiring non-empty fields. After Reset, the
        /// empty new and repeated values differ from the preset old one, so Evaluate clears Error,
        /// but this check still disables Save until all three are filled.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        private bool CheckCanSaveExecute(object a) => !string.IsNullOrEmpty(this.OldPassword) &&
                                                !string.IsNullOrEmpty(this.NewPassword) &&
                                                !string.IsNullOrEmpty(this.RepeatedNewPassword) &&
                                                string.IsNullOrEmpty(this.Error);

        /// <summary>
        /// The command parameter is expected to be the window itself. Anything else becomes null
        /// through the as cast before CloseWindow receives it with true.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        private void SaveExecute(object a) => this.CloseWindow(a as WelcomeWindow, true);


        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        private void Reset()
        {
            // Fields are written directly so that a reset does not fire Evaluate once per field
            // with half-cleared values.
            this.newPassword = string.Empty;
            this.repeatedNewPassword = string.Empty;
            this.maxLength = 8;
            // Old password is preset to a fixed value.
            this.oldPassword = "admin";
            this.error = string.Empty;
        }
        #endregion Creating

        #region Internal
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        void Evaluate()
        {
            // Branch order matters: a mismatch between new and repeated is reported before the
            // old-password rule is considered. For example, New and Repeated both "pw1" with Old
            // set to something else reaches the second branch and clears Error. New and Repeated
            // equal to Old reach the last branch. The comparison is culture-invariant and
            // case-sensitive.
            if (string.Compare(this.NewPassword, this.RepeatedNewPassword, false, CultureInfo.InvariantCulture) != 0)
            {
                this.Error = this.localizationProvider.GetTranslation(StringTable.NotAgreedPasswords);
            }
            else if (string.Compare(this.NewPassword, this.OldPassword, false, CultureInfo.InvariantCulture) != 0)
            {
                this.Error = string.Empty;
            }
            else
            {
                this.Error = this.localizationProvider.GetTranslation(StringTable.NewPasswordDifferentFromOld);
            }

            // Raising the requery after each evaluation lets the UI re-ask CheckCanSaveExecute.
            // The null-conditional makes this a no-op while no command is assigned.
            this.SaveCommand?.RaiseCanExecuteChanged();
        }
        #endregion Internal
    }
    #endregion WelcomeWindowProvider
}
