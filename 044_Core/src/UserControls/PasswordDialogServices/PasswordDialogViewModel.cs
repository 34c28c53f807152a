/*
 * Builds every displayed text on demand by translating an XPath from the current configuration, so
 * a null configuration or XPath yields empty text. Configure swaps in the configuration and raises
 * change notifications for all derived properties. Each password edit or validation change
 * recomputes whether OK is allowed, and both commands close the window and report the result
 * through DialogResultReceived.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.UserControls.MessageWindowServices;
using Core.UserControls.WindowServices;
using Microsoft.Practices.Prism.Commands;

namespace Core.UserControls.PasswordDialogServices
{
    /// <summary>
    /// The password dialog: texts are the translations of the configuration's XPaths; OK is enabled
    /// while the password has no validation error and fits the input restrictions.
    /// </summary>
    public class PasswordDialogViewModel : BaseViewModel, IPasswordDialogViewModel
    {
        private readonly ILocalizationProvider localizationProvider;
        private readonly IWindowService windowService;
        private PasswordDialogConfiguration configuration;
        private string password;
        private int validationErrorCount;

        public PasswordDialogViewModel(ILocalizationProvider localizationProvider, IWindowService windowService)
        {
            this.localizationProvider = localizationProvider;
            this.windowService = windowService;
            // The command's can-execute reads OkButtonEnabled, so it changes only when
            // RefreshOkButton raises CanExecuteChanged.
            OkCommand = new DelegateCommand<IDisplayable>(OkCommand_Executed, x => OkButtonEnabled);
            CancelCommand = new DelegateCommand<IDisplayable>(CancelCommand_Executed);
        }

        public event EventHandler<PasswordDialogResultReceivedEventArgs> DialogResultReceived;

        public string AdditionalMessage => Translate(configuration?.AdditionalMessageXPath);

        public string AdditionalMessageBoldStarter => Translate(configuration?.AdditionalMessageBoldStarterXPath);

        /// <summary>
        /// The cancel and OK captions fall back to the message window's default XPaths when the
        /// configuration gives none.
        /// </summary>
        public string CancelButtonText => Translate(configuration?.CancellButtonTextXPath ?? MessageWindowViewModel.CancelButtonDefaultXPath);

        public DelegateCommand<IDisplayable> CancelCommand { get; }

        public string Caption => Translate(configuration?.CaptionXPath);

        public DelegateCommand HyperlinkCommand => configuration?.HyperlinkCommand;

        public string InvalidPasswordMessage => Translate(configuration?.InvalidInputMessageXPath);

        public bool IsAdditionalMessageVisible => !string.IsNullOrEmpty(AdditionalMessage);

        /// <summary>
        /// Null restrictions make this false.
        /// </summary>
        public bool IsPasswordTypeValid => PasswordInputRestrictions != null && Enum.IsDefined(typeof(InputType), PasswordInputRestrictions.InputType);

        public string MainMessage => Translate(configuration?.MainMessageXPath);

        public string MainMessageHyperlinkText => Translate(configuration?.MainMessageHyperlinkXPath);

        /// <summary>
        /// The order matters: IsPasswordTypeValid is checked first and guards FitsRestrictions,
        /// which dereferences the restrictions without a null check.
        /// </summary>
        public bool OkButtonEnabled => IsPasswordTypeValid && validationErrorCount == 0 && FitsRestrictions(Password);

        public string OkButtonText => Translate(configuration?.OkButtonTextXPath ?? MessageWindowViewModel.OkButtonDefaultXPath);

        public DelegateCommand<IDisplayable> OkCommand { get; }

        public string Password
        {
            get => password;
            set
            {
                password = value;
                NotifyPropertyChanged(nameof(Password));
                RefreshOkButton();
            }
        }

        public string PasswordBoxTitle => Translate(configuration?.PasswordBoxTitleXPath);

        public IInputRestrictions PasswordInputRestrictions { get; set; }

        public MessageBoxResult Result { get; private set; }

        public void Configure(PasswordDialogConfiguration passwordDialogConfiguration)
        {
            configuration = passwordDialogConfiguration;
            PasswordInputRestrictions = passwordDialogConfiguration?.InputRestrictions;
            // These properties are computed getters, so each needs its own notification after the
            // configuration changes. The list must grow with any new configuration-driven
            // property.
            foreach (string name in new[] { nameof(Caption), nameof(MainMessage), nameof(MainMessageHyperlinkText), nameof(AdditionalMessage),
                nameof(AdditionalMessageBoldStarter), nameof(IsAdditionalMessageVisible), nameof(PasswordBoxTitle), nameof(OkButtonText),
                nameof(CancelButtonText), nameof(InvalidPasswordMessage), nameof(HyperlinkCommand), nameof(PasswordInputRestrictions), nameof(IsPasswordTypeValid) })
                NotifyPropertyChanged(name);
            RefreshOkButton();
        }

        /// <summary>Counts the password box's validation errors as they are added and removed.</summary>
        public void OnPasswordValidationChanged(object sender, ValidationErrorEventArgs e)
        {
            // Clamping at zero keeps a Removed event that arrives without a matching Added from
            // leaving a negative count. With that clamp, the sequence Added, Removed, Removed
            // gives 1, 0, 0.
            validationErrorCount = Math.Max(0, validationErrorCount + (e.Action == ValidationErrorEventAction.Added ? 1 : -1));
            RefreshOkButton();
        }

        private bool FitsRestrictions(string value)
        {
            // A null password counts as empty, so it passes only when MinInputLength is 0.
            value = value ?? string.Empty;
            IInputRestrictions restrictions = PasswordInputRestrictions;
            if (value.Length < restrictions.MinInputLength || value.Length > restrictions.MaxInputLength)
                return false;

            // For example, with lengths 4 to 6 and OnlyDigits, "12a4" passes the length check but
            // fails on 'a'. char.IsDigit also accepts non-ASCII decimal digits.
            switch (restrictions.InputType)
            {
                case InputType.OnlyDigits:
                    return value.All(char.IsDigit);
                case InputType.OnlyLetters:
                    return value.All(char.IsLetter);
                default:
                    return true;
            }
        }

        private void RefreshOkButton()
        {
            NotifyPropertyChanged(nameof(OkButtonEnabled));
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Null or empty XPaths return empty text without calling the provider.
        /// </summary>
        private string Translate(string xpath) => string.IsNullOrEmpty(xpath) ? string.Empty : localizationProvider.GetTranslation(xpath);

        private void OkCommand_Executed(IDisplayable source)
        {
            windowService.Close(source, true);
            Result = MessageBoxResult.OK;
            // Only OK passes the typed password. Cancel passes null.
            DialogResultReceived?.Invoke(this, new PasswordDialogResultReceivedEventArgs(Result, Password));
        }

        private void CancelCommand_Executed(IDisplayable source)
        {
            windowService.Close(source, false);
            Result = MessageBoxResult.Cancel;
            DialogResultReceived?.Invoke(this, new PasswordDialogResultReceivedEventArgs(Result, null));
        }
    }
}
