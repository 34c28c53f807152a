using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Core.UserControls.WindowServices;

namespace Core.UserControls.MessageWindowServices
{
    /// <summary>
    /// Localization keys for the default button texts; a custom text from the configuration
    /// replaces them per button.
    /// </summary>
    public class MessageWindowViewModel : BaseViewModel, IMessageWindowViewModel
    {
        public const string OkButtonDefaultXPath = "/Core/UserControls/Dialogs/OkButton";
        public const string YesButtonDefaultXPath = "/Core/UserControls/Dialogs/YesButton";
        public const string NoButtonDefaultXPath = "/Core/UserControls/Dialogs/NoButton";
        public const string CancelButtonDefaultXPath = "/Core/UserControls/Dialogs/CancelButton";

        #region Private Fields

        private readonly ILocalizationProvider _localizationProvider;
        private readonly IWindowService _windowService;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="MessageWindowViewModel"/>.
        /// </summary>
        /// <param name="localizationProvider"></param>
        /// <param name="windowService"></param>
        public MessageWindowViewModel(ILocalizationProvider localizationProvider,
            IWindowService windowService)
        {
            _localizationProvider = localizationProvider;
            _windowService = windowService;

            // The can-execute predicates always return true, so these buttons are never disabled
            // by their commands.
            CancelCommand = new DelegateCommand<IDisplayable>((a) => CancelCommand_Executed(a), (obj) => true);
            CheckBoxClickCommand = new DelegateCommand<object>(CheckBoxClickCommand_Executed);
            HyperLinkClickCommand = new DelegateCommand<object>(HyperLinkClickCommand_Executed);
            NoCommand = new DelegateCommand<IDisplayable>((a) => NoCommand_Executed(a), (obj) => true);
            YesOkCommand = new DelegateCommand<IDisplayable>((a) => YesOkCommand_Executed(a), (obj) => true);
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Sends message about clicked chechbox.
        /// </summary>
        public event EventHandler<EventArgs> CheckBoxClicked;

        /// <summary>
        /// Sends the result chosen by the user.
        /// </summary>
        public event EventHandler<DialogResultReceivedEventArgs> DialogResultReceived;

        /// <summary>
        /// Sends message about clicking the hyperlink.
        /// </summary>
        public event EventHandler<EventArgs> HyperLinkClicked;

        #endregion

        #region Private Fields

        private string _cancelButtonText;
        private bool _cancelButtonVisible;
        private string _caption;
        private string _checkBoxHelpText;
        private string _checkBoxText;
        private bool _checkBoxVisible;
        private ContentDisplayMethod _contentDisplayMethod;
        private DialogType _dialogType;
        private string _dialogWindowAutoId;
        private string _hyperLinkText;
        private string _lastMessage;
        private bool _lastMessageVisible;
        private string _message;
        private string _noButtonText;
        private bool _noButtonVisible;
        private string _scrollableMessage;
        private int _scrollableMessageRow;
        private int _scrollableMessageRowSpan;
        private IList<TaskResult> _tasks;
        private string _yesOkButtonText;
        private string _yesButtonText;
        private MessageBoxButton _messageBoxButton;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the text to display on the "Cancel" button.
        /// </summary>
        public string CancelButtonText => (string)_localizationProvider.GetTranslation(_cancelButtonText);

        /// <summary>
        /// Gets a value that indicates whether the "Cancel" button is visible.
        /// </summary>
        public bool CancelButtonVisible
        {
            get { return _cancelButtonVisible; }
            private set
            {
                if (_cancelButtonVisible != value)
                {
                    _cancelButtonVisible = value;
                    NotifyPropertyChanged(nameof(CancelButtonVisible));
                }
            }
        }

        /// <summary>
        /// Gets the command to execute when the "Cancel" button is pressed.
        /// </summary>
        public DelegateCommand<IDisplayable> CancelCommand { get; }

        /// <summary>
        /// Gets the title to display in the window.
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            private set
            {
                if (_caption != value)
                {
                    _caption = value;
                    NotifyPropertyChanged(nameof(Caption));
                }
            }
        }

        /// <summary>
        /// Gets the command to execute when the checkbox is clicked.
        /// Used with expanded dialogs only.
        /// </summary>
        public DelegateCommand<object> CheckBoxClickCommand { get; }

        /// <summary>
        /// Gets the text to display in the <see cref="ToolTip"/> for the checkbox.
        /// Used with expanded dialogs only.
        /// </summary>
        public string CheckBoxHelpText
        {
            get { return _checkBoxHelpText; }
            private set
            {
                if (_checkBoxHelpText != value)
                {
                    _checkBoxHelpText = value;
                    NotifyPropertyChanged(nameof(CheckBoxHelpText));
                }
            }
        }

        /// <summary>
        /// Gets the text to display for the checkbox.
        /// Used with expanded dialogs only.
        /// </summary>
        public string CheckBoxText
        {
            get { return _checkBoxText; }
            private set
            {
                _checkBoxText = value;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the checkbox is visible.
        /// Used with expanded dialogs only.
        /// </summary>
        public bool CheckBoxVisible
        {
            get { return _checkBoxVisible; }
            private set
            {
                _checkBoxVisible = value;
            }
        }

        /// <summary>
        /// Gets a value that indicates how the main content of the dialog should be displayed.
        /// </summary>
        public ContentDisplayMethod ContentDisplayMethod
        {
            get { return _contentDisplayMethod; }
            private set
            {
                if (_contentDisplayMethod != value)
                {
                    _contentDisplayMethod = value;
                    NotifyPropertyChanged(nameof(ContentDisplayMethod));
                }
            }
        }

        /// <summary>
        /// Gets the dialog type.
        /// </summary>
        public DialogType DialogType
        {
            get { return _dialogType; }
            private set
            {
                if (_dialogType != value)
                {
                    _dialogType = value;
                    NotifyPropertyChanged(nameof(DialogType));
                }
            }
        }

        public string DialogWindowAutoId
        {
            get { return _dialogWindowAutoId; }
            private set
            {
                if (_dialogWindowAutoId != value)
                {
                    _dialogWindowAutoId = value;
                    NotifyPropertyChanged(nameof(DialogWindowAutoId));
                }
            }
        }

        /// <summary>
        /// Gets the command to execute when the hyperlink is clicked.
        /// </summary>
        public DelegateCommand<object> HyperLinkClickCommand { get; }

        /// <summary>
        /// Gets the text to display in the hyperlink.
        /// </summary>
        public string HyperLinkText
        {
            get { return _hyperLinkText; }
            private set
            {
                if (_hyperLinkText != value)
                {
                    _hyperLinkText = value;
                    NotifyPropertyChanged(nameof(HyperLinkText));
                }
            }
        }

        /// <summary>
        /// Gets text to display at the bottom of the window.
        /// </summary>
        public string LastMessage
        {
            get { return _lastMessage; }
            private set
            {
                if (_lastMessage != value)
                {
                    _lastMessage = value;
                    NotifyPropertyChanged(nameof(LastMessage));
                }
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the text at the bottom of the window is visible.
        /// </summary>
        public bool LastMessageVisible
        {
            get { return _lastMessageVisible; }
            private set { _lastMessageVisible = value; }
        }

        /// <summary>
        /// Gets the message for the dialog.
        /// </summary>
        public string Message
        {
            get { return _message; }
            private set
            {
                if (_message != value)
                {
                    _message = value;
                    NotifyPropertyChanged(nameof(Message));
                }
            }
        }

        /// <summary>
        /// Gets the text to display on the "No" button.
        /// </summary>
        public string NoButtonText => (string)_localizationProvider.GetTranslation(_noButtonText);

        /// <summary>
        /// Gets a value that indicates whether the "No" button is visible.
        /// </summary>
        public bool NoButtonVisible
        {
            get { return _noButtonVisible; }
            private set
            {
                if (_noButtonVisible != value)
                {
                    _noButtonVisible = value;
                    NotifyPropertyChanged(nameof(NoButtonVisible));
                }
            }
        }

        /// <summary>
        /// Gets the command to execute when the "No" button is pressed.
        /// </summary>
        public DelegateCommand<IDisplayable> NoCommand { get; }

        /// <summary>
        /// Gets the result of the dialog.
        /// </summary>
        public MessageBoxResult Result { get; private set; }

        /// <summary>
        /// Gets the message for the dialog.
        /// </summary>
        public string ScrollableMessage
        {
            get { return _scrollableMessage; }
            private set
            {
                if (_scrollableMessage != value)
                {
                    _scrollableMessage = value;
                    NotifyPropertyChanged(nameof(ScrollableMessage));
                }
            }
        }

        public int ScrollableMessageRow
        {
            get { return _scrollableMessageRow; }
            private set
            {
                if (_scrollableMessageRow != value)
                {
                    _scrollableMessageRow = value;
                    NotifyPropertyChanged(nameof(ScrollableMessageRow));
                }
            }
        }

        public int ScrollableMessageRowSpan
        {
            get { return _scrollableMessageRowSpan; }
            private set
            {
                if (_scrollableMessageRowSpan != value)
                {
                    _scrollableMessageRowSpan = value;
                    NotifyPropertyChanged(nameof(ScrollableMessageRowSpan));
                }
            }
        }

        /// <summary>
        /// Gets or sets the collection of tasks that are shown with the dialog.
        /// </summary>
        public IList<TaskResult> Tasks
        {
            get => _tasks;
            private set
            {
                if(_tasks != value)
                {
                    _tasks = value;
                    NotifyPropertyChanged(nameof(Tasks));
                }
            }
        }

        /// <summary>
        /// Gets the text to display on the "Ok" button, or on the "Yes" button when YesNo layout is used.
        /// </summary>
        public string YesOkButtonText
        {
            get
            {
                // Yes and OK share one button. Layouts that contain No show the Yes text, while
                // every other layout, including OK and OKCancel, shows the OK text.
                switch (_messageBoxButton)
                {
                    case MessageBoxButton.YesNo:
                    case MessageBoxButton.YesNoCancel:
                        return (string)_localizationProvider.GetTranslation(_yesButtonText);
                    default:
                        return (string)_localizationProvider.GetTranslation(_yesOkButtonText);
                }
            }
        }

        /// <summary>
        /// Gets the command to execute when the "Ok" button is pressed when YesNo layout is not used.
        /// Also known as the "Yes" command.
        /// </summary>
        public DelegateCommand<IDisplayable> YesOkCommand { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tasks is always assigned, so omitting it clears tasks from an earlier call.
        /// </summary>
        public void Configure(DialogType dialogType, DialogConfiguration configuration = null, IList<TaskResult> tasks = null)
        {
            Configure(dialogType, configuration);
            Tasks = tasks;
        }

        /// <summary>
        /// Configure window to use ScrollableContent, because of long messages eg. large stack trace
        /// </summary>
        /// <param name="dialogType"></param>
        /// <param name="configuration"></param>
        /// <param name="scrollableMessage"></param>
        public void Configure(DialogType dialogType, DialogConfiguration configuration, string scrollableMessage)
        {
            Configure(dialogType, configuration);
            ScrollableMessage = scrollableMessage;
            SetScrollActions(configuration);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The base implementation is not called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // There are no subscribtions to events etc. to clean up in this class.
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Resets every display field on each call, with null values becoming empty strings, so a
        /// reused instance carries no text over from an earlier dialog. ConfigureButtonText runs
        /// last so it can see the chosen layout.
        /// </summary>
        private void Configure(DialogType type, DialogConfiguration properties = null)
        {
            DialogType = type;

            Message = properties?.Message ?? string.Empty;
            Caption = properties?.Caption ?? string.Empty;

            LastMessage = properties?.LastMessage ?? string.Empty;
            HyperLinkText = properties?.HyperLinkText ?? string.Empty;

            CheckBoxText = properties?.CheckBoxText ?? string.Empty;
            // The checkbox and the bottom text are shown only when their text holds non-whitespace
            // characters. Unlike most setters, these do not raise PropertyChanged, so the values
            // must be in place before the view binds.
            CheckBoxVisible = !String.IsNullOrWhiteSpace(CheckBoxText) ? true : false;
            CheckBoxHelpText = properties?.CheckBoxHelpText ?? string.Empty;
            LastMessageVisible = !String.IsNullOrWhiteSpace(LastMessage) ? true : false;

            // AutomationId is read with ?. only on properties, so the id is upper-cased to give a
            // case-insensitive value; with no configuration the id is an empty string.
            DialogWindowAutoId = (properties?.AutomationId.ToString() ?? string.Empty).ToUpperInvariant();

            // The button layout defaults to a single OK button. Visibility of the Cancel and No
            // buttons is derived from this value, and YesOkButtonText and the Yes/OK result read
            // it later.
            _messageBoxButton = properties?.ButtonLayout ?? MessageBoxButton.OK;
            CancelButtonVisible = _messageBoxButton == MessageBoxButton.OKCancel ||
                                  _messageBoxButton == MessageBoxButton.YesNoCancel;
            NoButtonVisible = _messageBoxButton == MessageBoxButton.YesNo ||
                              _messageBoxButton == MessageBoxButton.YesNoCancel;

            ContentDisplayMethod = properties?.ContentDisplayMethod ?? default(ContentDisplayMethod);

            ConfigureButtonText(properties);
        }

        private void SetScrollActions(DialogConfiguration properties)
        {
            // Without a configuration the row and span keep their previous values, so a reused
            // view model retains the layout of the last scrollable dialog.
            if (properties is null)
            {
                return;
            }

            // Grid placement for the scrollable text: it starts in row 1 when there is no main
            // message to occupy that row, otherwise in row 2 below the message.
            ScrollableMessageRow = String.IsNullOrWhiteSpace(properties.Message) ? 1 : 2;
            ScrollableMessageRowSpan = 1;

            // Each empty neighbour row is absorbed into the span. For example, no Message and no
            // LastMessage gives row 1 with span 3; a Message with no LastMessage gives row 2 with
            // span 2; both present gives row 2 with span 1.
            if (String.IsNullOrWhiteSpace(properties.Message))
            {
                ScrollableMessageRowSpan = ScrollableMessageRowSpan + 1;
            }
            if (String.IsNullOrWhiteSpace(properties.LastMessage))
            {
                ScrollableMessageRowSpan = ScrollableMessageRowSpan + 1;
            }
        }

        private void CancelCommand_Executed(IDisplayable source)
        {
            _windowService.Close(source);

            Result = MessageBoxResult.Cancel;

            DialogResultReceived?.Invoke(this, new DialogResultReceivedEventArgs()
            {
                Result = Result
            });
        }

        private void CheckBoxClickCommand_Executed(object obj)
        {
            // The command parameter is passed on as the event sender, unlike the other events,
            // which send this view model.
            CheckBoxClicked?.Invoke(obj, EventArgs.Empty);
        }

        private void HyperLinkClickCommand_Executed(object obj)
        {
            HyperLinkClicked?.Invoke(this, EventArgs.Empty);
        }

        private void NoCommand_Executed(IDisplayable source)
        {
            // Closing with false marks the answer as negative to the window service; Cancel passes
            // no flag.
            _windowService.Close(source, false);

            Result = MessageBoxResult.No;

            DialogResultReceived?.Invoke(this, new DialogResultReceivedEventArgs()
            {
                Result = Result
            });
        }

        private void YesOkCommand_Executed(IDisplayable source)
        {
            // The window is closed before Result is set and the event is raised, so handlers of
            // DialogResultReceived run after Close has returned.
            _windowService.Close(source, true);

            // The same command reports Yes for layouts that contain No and OK for all others,
            // matching the text shown on the button.
            if (_messageBoxButton == MessageBoxButton.YesNoCancel ||
                _messageBoxButton == MessageBoxButton.YesNo)
            {
                Result = MessageBoxResult.Yes;
            }
            else
            {
                Result = MessageBoxResult.OK;
            }

            DialogResultReceived?.Invoke(this, new DialogResultReceivedEventArgs()
            {
                Result = Result
            });
        }

        /// <summary>
        /// Stores either the caller's custom text for this result or the default localization path
        /// into the given field. A null dictionary, or one without this key, always yields the
        /// default path.
        /// </summary>
        private void ConfigurationCustomButtonField(Dictionary<MessageBoxResult, string> resultDictionary, MessageBoxResult checkResult, ref string buttonText, string defaultXPath)
        {
            if (resultDictionary is null)
            {
                buttonText = defaultXPath;
                return;
            }

            // TryGetValue sets buttonText to null when the key is missing, so the fallback on the
            // next line is required to keep a usable localization path.
            var foundTranslatedPath = resultDictionary.TryGetValue(checkResult, out buttonText);
            buttonText = foundTranslatedPath ? buttonText : defaultXPath;
        }

        /// <summary>
        /// Each text field is stored as a localization key, and the Text properties translate it on
        /// every read, so a PropertyChanged notification must follow each update for bindings to
        /// re-read the translation.
        /// </summary>
        private void ConfigureButtonText(DialogConfiguration configuration)
        {
            // If custom texts behind buttons are delivered then they are used.
            // If not then default values are set.

            ConfigurationCustomButtonField(configuration?.ButtonsText, MessageBoxResult.No, ref _noButtonText, NoButtonDefaultXPath);
            NotifyPropertyChanged(nameof(NoButtonText));

            // Both the Yes and OK keys are stored because YesOkButtonText chooses between them on
            // each read according to the current layout.
            ConfigurationCustomButtonField(configuration?.ButtonsText, MessageBoxResult.Yes, ref _yesButtonText, YesButtonDefaultXPath);
            ConfigurationCustomButtonField(configuration?.ButtonsText, MessageBoxResult.OK, ref _yesOkButtonText, OkButtonDefaultXPath);
            // One notification covers both the Yes and OK fields, since YesOkButtonText is the
            // only property derived from them.
            NotifyPropertyChanged(nameof(YesOkButtonText));

            ConfigurationCustomButtonField(configuration?.ButtonsText, MessageBoxResult.Cancel, ref _cancelButtonText, CancelButtonDefaultXPath);
            NotifyPropertyChanged(nameof(CancelButtonText));
        }

        #endregion
    }
}
