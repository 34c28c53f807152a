/*
 * Shows a WPF-style message box through a reusable window whose content binds to this provider's
 * properties. Every Show and ShowDialog overload funnels into Try or TryDialog. Each of those
 * first wipes all settings back to defaults, then runs a lambda that stores only the arguments
 * that overload takes, and then opens the window through the base provider with whatever owner
 * ended up stored. The button and image settings drive computed properties for button visibility,
 * labels and the icon, and the three execute handlers record a MessageBoxResult and close the
 * window. ShowDialog returns that recorded result, while Show discards it.
 */
using ActiproSoftware.Windows.Input;
using Core.Lib.Interface;
using Core.UserControls.Dialogs;
using Core.Utils;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Media;

namespace Core.UserControls
{
    /// <summary>
    /// Holds one message's settings at a time in its fields, so each call overwrites the previous
    /// call's state rather than keeping separate state per message.
    /// </summary>
    public class MessageWindowProvider : BaseWindowProvider<MessageWindow>, IMessageWindowProvider
    {
        #region [ Private declarations ]

        private MessageBoxButton _messageBoxButton = default;
        private string _caption = default;
        private MessageBoxImage _messageBoxImage = default;
        /// <summary>
        /// Custom label for the Yes/OK button; when empty, YesOkButtonText falls back to a
        /// localized Yes or Ok.
        /// </summary>
        private string _okButtonText = default;
        /// <summary>
        /// Parent window passed to the base Show or ShowDialog; it is null when the overload takes
        /// no owner, because each call resets it.
        /// </summary>
        private Window _owner = default;
        /// <summary>
        /// Set by the button handlers and read by TryDialog; it stays None after a reset until one
        /// of them runs.
        /// </summary>
        private MessageBoxResult _result = default;
        private string _text = default;
        #endregion

        #region [ Public declarations ]
        public DelegateCommand<object> CancelCommand { get; private set; }
        public string Caption
        {
            get { return _caption; }
            set { SetField(ref _caption, value, nameof(Caption)); }
        }

        /// <summary>
        /// True only for OKCancel and YesNoCancel; OK and YesNo show no Cancel button.
        /// </summary>
        public bool IsCancelButtonVisible
        {
            get
            {
                switch (_messageBoxButton)
                {
                    case MessageBoxButton.OKCancel:
                    case MessageBoxButton.YesNoCancel:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Because a reset stores an empty caption, overloads without a caption argument hide the
        /// caption area.
        /// </summary>
        public bool IsCaptionVisible
        {
            get { return !string.IsNullOrEmpty(Caption); }
        }

        /// <summary>
        /// True only for YesNo and YesNoCancel, the two layouts whose negative choice is No rather
        /// than Cancel.
        /// </summary>
        public bool IsNoButtonVisible
        {
            get
            {
                switch (_messageBoxButton)
                {
                    case MessageBoxButton.YesNo:
                    case MessageBoxButton.YesNoCancel:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Any image value other than None shows the picture, though Picture only yields an image
        /// for the four values it maps.
        /// </summary>
        public bool IsPictureVisible
        {
            get { return _messageBoxImage != MessageBoxImage.None; }
        }

        public DelegateCommand<object> NoCommand { get; private set; }
        /// <summary>
        /// Builds a fresh bitmap from the matching system icon each time it is read and passes it
        /// to ConvertToImageSource. The alias values Stop, Hand, Exclamation and Asterisk share
        /// numbers with Error, Warning and Information, so they hit the same cases.
        /// </summary>
        public ImageSource Picture
        {
            get
            {
                Bitmap image = default;
                MessageBoxImage messageBoxImage = _messageBoxImage;
                switch (messageBoxImage)
                {
                    case MessageBoxImage.Error:
                        image = SystemIcons.Error.ToBitmap();
                        break;
                    case MessageBoxImage.Warning:
                        image = SystemIcons.Warning.ToBitmap();
                        break;
                    case MessageBoxImage.Information:
                        image = SystemIcons.Information.ToBitmap();
                        break;
                    case MessageBoxImage.Question:
                        image = SystemIcons.Question.ToBitmap();
                        break;
                }
                // None, or any value not listed above, leaves image null, so the property yields
                // null and nothing is converted.
                if (image == null)
                    return default;
                return image.ConvertToImageSource();
            }
        }
        public MessageBoxResult Result
        {
            get { return _result; }
        }
        public string Text
        {
            get { return _text; }
            set { SetField(ref _text, value, nameof(Text)); }
        }

        /// <summary>
        /// Example: OKCancel with okButtonText "Save" shows "Save"; YesNo with no custom text shows
        /// the translation for the Yes key; OK with no custom text shows the Ok translation.
        /// </summary>
        public string YesOkButtonText
        {
            get
            {
                // A custom label wins for every button layout, including YesNo, where it replaces
                // Yes.
                if (!string.IsNullOrEmpty(_okButtonText))
                    return _okButtonText;

                switch (_messageBoxButton)
                {
                    case MessageBoxButton.YesNo:
                    case MessageBoxButton.YesNoCancel:
                        return (string)localizationProvider.GetTranslation("LangResx/Core/Yes");
                    default:
                        return (string)localizationProvider.GetTranslation("LangResx/Core/Ok");
                }
            }
        }

        public DelegateCommand<object> YesOkCommand { get; private set; }
        /// <summary>
        /// Non-modal. Settings not taken here, such as buttons and icon, keep the reset defaults: a
        /// single OK button and no picture. No result is returned to the caller.
        /// </summary>
        public void Show(string text)
        {
            Try(() =>
            {
                Text = text;
            });
        }

        public void Show(string text, string caption)
        {
            Try(() =>
            {
                Text = text;
                Caption = caption;
            });
        }

        public void Show(Window owner, string text)
        {
            Try(() =>
            {
                Text = text;
                _owner = owner;
            });
        }

        public void Show(string text, string caption, MessageBoxButton button)
        {
            Try(() =>
            {
                Text = text;
                Caption = caption;
                _messageBoxButton = button;
            });
        }

        public void Show(Window owner, string text, string caption)
        {
            Try(() =>
            {
                Text = text;
                Caption = caption;
                _owner = owner;
            });
        }

        public void Show(Window owner, string text, string caption, MessageBoxButton button)
        {
            Try(() =>
            {
                Text = text;
                Caption = caption;
                _owner = owner;
                _messageBoxButton = button;
            });
        }

        public void Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Try(() =>
            {
                Text = text;
                Caption = caption;
                _messageBoxButton = button;
                _messageBoxImage = icon;
            });
        }

        public void Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Try(() =>
            {
                Text = text;
                Caption = caption;
                _owner = owner;
                _messageBoxButton = button;
                _messageBoxImage = icon;
            });

        }

        /// <summary>
        /// okButtonText is stored alongside the button layout, so it also relabels the Yes button
        /// when button is YesNo or YesNoCancel.
        /// </summary>
        public void Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText)
        {
            Try(() =>
            {
                Text = text;
                Caption = caption;
                _okButtonText = okButtonText;
                _messageBoxButton = button;
                _messageBoxImage = icon;
            });
        }

        public void Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText)
        {
            Try(() =>
            {
                Text = text;
                Caption = caption;
                _okButtonText = okButtonText;
                _owner = owner;
                _messageBoxButton = button;
                _messageBoxImage = icon;
            });
        }

        /// <summary>
        /// Modal variant that returns what TryDialog reads from _result. With the default OK
        /// layout, that is OK when the button handler ran, or None otherwise.
        /// </summary>
        public MessageBoxResult ShowDialog(string text)
        {
            return TryDialog(() =>
            {
                Text = text;
            });
        }

        public MessageBoxResult ShowDialog(string text, string caption)
        {
            return TryDialog(() =>
            {
                Text = text;
                Caption = caption;
            });
        }

        public MessageBoxResult ShowDialog(Window owner, string text)
        {
            return TryDialog(() =>
            {
                Text = text;
                _owner = owner;
            });
        }

        public MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button)
        {
            return TryDialog(() =>
            {
                Text = text;
                Caption = caption;
                _messageBoxButton = button;
            });
        }

        public MessageBoxResult ShowDialog(Window owner, string text, string caption)
        {
            return TryDialog(() =>
            {
                Text = text;
                Caption = caption;
                _owner = owner;
            });
        }

        public MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return TryDialog(() =>
            {
                Text = text;
                Caption = caption;
                _messageBoxButton = button;
                _messageBoxImage = icon;
            });
        }

        public MessageBoxResult ShowDialog(Window owner, string text, string caption, MessageBoxButton button)
        {
            return TryDialog(() =>
            {
                Text = text;
                Caption = caption;
                _owner = owner;
                _messageBoxButton = button;
            });
        }

        public MessageBoxResult ShowDialog(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return TryDialog(() =>
            {
                Text = text;
                Caption = caption;
                _owner = owner;
                _messageBoxButton = button;
                _messageBoxImage = icon;
            });
        }

        public MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText)
        {
            return TryDialog(() =>
            {
                Text = text;
                Caption = caption;
                _okButtonText = okButtonText;
                _messageBoxButton = button;
                _messageBoxImage = icon;
            });
        }

        /// <summary>
        /// The fullest overload; every display setting that ResetProperties clears is supplied
        /// here, so none of the reset defaults remain apart from the result.
        /// </summary>
        public MessageBoxResult ShowDialog(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText)
        {
            return TryDialog(() =>
            {
                Text = text;
                Caption = caption;
                _okButtonText = okButtonText;
                _owner = owner;
                _messageBoxButton = button;
                _messageBoxImage = icon;
            });
        }
        #endregion

        #region [ Protected declarations ]
        /// <summary>
        /// Override that builds the window, passing the inherited eventAggregator to the
        /// MessageWindow constructor.
        /// </summary>
        protected override MessageWindow CreateWindow()
        {
            return new MessageWindow(eventAggregator);
        }

        /// <summary>
        /// Drops the owner reference before base disposal so the provider no longer holds on to a
        /// parent window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _owner = null;

            base.Dispose(disposing);
        }
        #endregion

        #region [ Private declarations ]
        /// <summary>
        /// Records Cancel and closes the window passed as the parameter; a parameter that is not a
        /// MessageWindow reaches CloseWindow as null.
        /// </summary>
        private void CanceExecute(object obj)
        {
            _result = MessageBoxResult.Cancel;
            CloseWindow(obj as MessageWindow, true);
        }

        private void NoExecute(object obj)
        {
            _result = MessageBoxResult.No;
            CloseWindow(obj as MessageWindow, true);
        }

        /// <summary>
        /// Maps the single affirmative button to the result that matches the layout. OK and
        /// OKCancel give OK, while YesNo and YesNoCancel fall to the default and give Yes.
        /// </summary>
        private void OkYesExecute(object obj)
        {
            switch (_messageBoxButton)
            {
                case MessageBoxButton.OK:
                    _result = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.OKCancel:
                    _result = MessageBoxResult.OK;
                    break;
                default:
                    _result = MessageBoxResult.Yes;
                    break;
            }

            CloseWindow(obj as MessageWindow, true);
        }

        /// <summary>
        /// Writes the fields directly rather than through the property setters. It restores the
        /// same values the field initializers give, except that the strings become empty instead of
        /// null.
        /// </summary>
        private void ResetProperties()
        {
            _result = MessageBoxResult.None;
            _text = string.Empty;
            _caption = string.Empty;
            _owner = null;
            _messageBoxButton = MessageBoxButton.OK;
            _messageBoxImage = MessageBoxImage.None;
            _okButtonText = string.Empty;
        }

        /// <summary>
        /// Order matters. Resetting before the action keeps an earlier call's icon, buttons or
        /// custom label from leaking into this message, and the action must finish before showing
        /// so the stored owner is the one passed here.
        /// </summary>
        private void Try(Action action)
        {
            ResetProperties();

            action?.Invoke();

            // _owner is null here unless the overload supplied one.
            base.Show(_owner);
        }

        /// <summary>
        /// Same reset, apply and show sequence as Try, but it goes through the base ShowDialog and
        /// hands the result back.
        /// </summary>
        private MessageBoxResult TryDialog(Action action)
        {
            ResetProperties();

            action?.Invoke();

            base.ShowDialog(_owner);

            // Read after ShowDialog returns; if the window closed without one of the three
            // handlers running, this is still the None set by the reset.
            return _result;
        }
        #endregion
    }
}
