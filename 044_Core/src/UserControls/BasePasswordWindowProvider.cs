/*
 * Holds password-entry state for a window provider. Error and MaxLength go through SetField.
 * ValidatePassword copies ValidationErrorMessage into Error when a non-empty password fails the
 * pattern check.
 */
namespace Core.UserControls {
    using System.Windows;
    using Core.Lib.Interface;
    using System.Text.RegularExpressions;


    /// <summary>
    /// Base password window provider
    /// </summary>
    public abstract class BasePasswordWindowProvider<TWindow> : BaseWindowProvider<TWindow>, IBasePasswordWindowProvider where TWindow : Window {
        private string _error = string.Empty;

        public string Error
        {
            get => _error;
            set => SetField(ref _error, value);
        }

        private int _maxLength;

        public int MaxLength
        {
            get => _maxLength;
            set => SetField(ref _maxLength, value);
        }

        private string _validationErrorMessage;

        public string ValidationErrorMessage
        {
            get => _validationErrorMessage;
            set => _validationErrorMessage = value;
        }

        /// <summary>
        /// Empty or null input counts as valid; Error is cleared first so a stale
        /// message never survives a passing check.
        /// </summary>
        protected virtual bool ValidatePassword(string password)
        {
            Error = string.Empty;

            if (string.IsNullOrEmpty(password))
            {
                return true;
            }

            // The pattern needs at least one lowercase letter, one uppercase letter, and one digit
            // or listed symbol. It also needs 6 to 50 characters, drawn only from letters, digits
            // and @$!#%*?&. For example, "Abc123" passes and "abc123" fails.
            Regex regex = new Regex(@"^(?=.*[a-z])(?=.*[A-Z])(?=.*[\d|@#$!%*?&])[A-Za-z\d@$!#%*?&]{6,50}$");
            if (!regex.Match(password).Success)
            {
                Error = ValidationErrorMessage;
                return false;
            }

            return true;
        }
    }
}
