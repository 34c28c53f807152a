using System;
using System.Windows;
using System.Windows.Controls;
using Core.Common;
using Core.Lib.Interface;
using Core.Lib.Utils;

namespace Core.UserControls
{
    public partial class ModalDialogControl : UserControl, IDisposable
    {
        private Button button;
        // Dependency Properties

        /// <summary>
        /// The can resize with grip property
        /// </summary>
        public static readonly DependencyProperty CanResizeWithGripProperty =
            DependencyProperty.Register("DialogCanResizeWithGrip", typeof(bool), typeof(CustomDialog), null);

        /// <summary>
        /// The Dialog cancel button text property
        /// </summary>
        public static readonly DependencyProperty DialogCancelButtonTextProperty =
            DependencyProperty.Register("DialogCancelButtonText", typeof(string), typeof(CustomDialog), new UIPropertyMetadata(Core.Lib.Resources.Properties.Resources.Common_Button_Cancel));

        /// <summary>
        /// The Dialog ensure window size property
        /// </summary>
        public static readonly DependencyProperty DialogEnsureWindowSizeProperty =
            DependencyProperty.Register("DialogEnsureWindowSize", typeof(bool), typeof(CustomDialog), new UIPropertyMetadata(false));

        /// <summary>
        /// The Dialog height property
        /// </summary>
        public static readonly DependencyProperty DialogHeigthProperty =
            DependencyProperty.Register("DialogHeight", typeof(int), typeof(CustomDialog), new UIPropertyMetadata(300));

        /// <summary>
        /// The Dialog ok button text property
        /// </summary>
        public static readonly DependencyProperty DialogOkButtonTextProperty =
            DependencyProperty.Register("DialogOkButtonText", typeof(string), typeof(CustomDialog), new UIPropertyMetadata(Core.Lib.Resources.Properties.Resources.Common_Button_Ok));

        /// <summary>
        /// The Dialog title property
        /// </summary>
        public static readonly DependencyProperty DialogTitleProperty =
            DependencyProperty.Register("DialogTitle", typeof(string), typeof(CustomDialog), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// The Dialog width property
        /// </summary>
        public static readonly DependencyProperty DialogWidthProperty =
            DependencyProperty.Register("DialogWidth", typeof(int), typeof(CustomDialog), new UIPropertyMetadata(300));

        /// <summary>
        /// The Dialog window start up location property
        /// </summary>
        public static readonly DependencyProperty DialogWindowStartUpLocationProperty =
            DependencyProperty.Register("DialogWindowStartUpLocation", typeof(WindowStartupLocation), typeof(ModalDialogControl), new UIPropertyMetadata(WindowStartupLocation.CenterOwner));

        /// <summary> The parent window property </summary>
        public static readonly DependencyProperty ParentWindowProperty =
            DependencyProperty.Register("ParentWindow", typeof(Window), typeof(CustomDialog), new UIPropertyMetadata((PropertyChangedCallback)null));

        /// <summary> The custom dialogwindow </summary>
        private CustomDialog customDialog;

        /// <summary> Indicates if the control was already disposed </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModalDialogControl"/> class.
        /// </summary>
        public ModalDialogControl()
        {
            // No markup of its own: the dialogs deriving from it bring theirs, and a class built
            // from XAML cannot be the root of another XAML file.
            IsOkButtonEnabled = true;
            // OK and Cancel are shown unless the caller picks another button set before
            // CreateCustomWindow. Later changes only affect windows created after them.
            ShowButtons = DialogEnums.ButtonShowType.Both;
            DialogCanResizeWithGrip = true;
            // The application's main window is the default owner, which CenterOwner placement
            // uses. Callers may set another window before creating the dialog.
            ParentWindow = (Window)Helpers.MainWindow;
        }



        /// <summary>
        /// Gets or sets the Dialog cancel button text.
        /// </summary>
        public string DialogCancelButtonText
        {
            get
            {
                return (string)GetValue(DialogCancelButtonTextProperty);
            }
            set
            {
                SetValue(DialogCancelButtonTextProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Dialog canresizewithgrip.
        /// </summary>
        public bool DialogCanResizeWithGrip
        {
            get
            {
                return (bool)GetValue(CanResizeWithGripProperty);
            }
            set
            {
                SetValue(CanResizeWithGripProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Dialog ensurewindowsize.
        /// </summary>
        public bool DialogEnsureWindowSize
        {
            get
            {
                return (bool)GetValue(DialogEnsureWindowSizeProperty);
            }
            set
            {
                SetValue(DialogEnsureWindowSizeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Dialog height.
        /// </summary>
        public int DialogHeight
        {
            get
            {
                return (int)GetValue(DialogHeigthProperty);
            }
            set
            {
                SetValue(DialogHeigthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Dialog ok button text.
        /// </summary>
        public string DialogOkButtonText
        {
            get
            {
                return (string)GetValue(DialogOkButtonTextProperty);
            }
            set
            {
                SetValue(DialogOkButtonTextProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Dialog title.
        /// </summary>
        public string DialogTitle
        {
            get
            {
                return (string)GetValue(DialogTitleProperty);
            }
            set
            {
                SetValue(DialogTitleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Dialog width.
        /// </summary>
        public int DialogWidth
        {
            get
            {
                return (int)GetValue(DialogWidthProperty);
            }
            set
            {
                SetValue(DialogWidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Dialog window start up location.
        /// </summary>
        public WindowStartupLocation DialogWindowStartUpLocation
        {
            get
            {
                return (WindowStartupLocation)GetValue(DialogWindowStartUpLocationProperty);
            }
            set
            {
                SetValue(DialogWindowStartUpLocationProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is ok button enabled.
        /// </summary>
        /// <value><c>true</c> if there is no ok button yet or it is enabled; otherwise, <c>false</c>.</value>
        public bool IsOkButtonEnabled
        {
            get
            {
                // Reports true while no window or OK button exists, so callers can read it at any
                // time.
                return (customDialog == null || customDialog.OkButton == null || customDialog.OkButton.IsEnabled);
            }
            set
            {
                // The value only reaches an existing OK button. Before the window is created, or
                // after Close, it is dropped and not stored.
                if (customDialog != null && customDialog.OkButton != null)
                {
                    customDialog.OkButton.IsEnabled = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the parent window.
        /// </summary>
        /// <value>The parent window.</value>
        public Window ParentWindow
        {
            get
            {
                return (Window)GetValue(ParentWindowProperty);
            }
            set
            {
                SetValue(ParentWindowProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the buttons to show.
        /// </summary>
        public DialogEnums.ButtonShowType ShowButtons { get; set; }


        /// <summary>
        /// Stores the button for the next CreateCustomWindow call. A later call replaces the
        /// earlier button, and passing null means no extra button is added.
        /// </summary>
        public void AddCustomButton(Button button)
        {
            this.button = button;
        }
        /// <summary>
        /// Closes the window
        /// </summary>
        public void Close()
        {
            if (customDialog != null)
            {
                customDialog.Close();
            }

            // Clearing the field makes a repeated Close do nothing further, and IsOkButtonEnabled
            // reads true again afterwards.
            customDialog = null;
        }

        /// <summary>
        /// Creates the dialog window.
        /// </summary>
        /// <param name="focusedElement">The focused element.</param>
        /// <param name="IsOkButtonEnabled">if set to <c>true</c> the ok button is enabled.</param>
        /// <param name="topMost">if set to <c>true</c> [top most].</param>
        /// <returns>true, if successfull else false</returns>
        public bool CreateCustomWindow(UIElement focusedElement = null, bool IsOkButtonEnabled = true, bool topMost = true)
        {
            // Detach the content from this control's logical tree first, because a WPF element can
            // have only one logical parent. Otherwise hosting it inside the new window could fail
            // because it is still a child here.
            RemoveLogicalChild(Content);
            // Content that is not a UIElement reaches the window as null through the "as" cast. A
            // new window is built on every call, replacing any earlier one.
            customDialog = new CustomDialog(Content as UIElement, ParentWindow);
            customDialog.Title = DialogTitle;
            customDialog.WindowStartupLocation = DialogWindowStartUpLocation;
            customDialog.Width = DialogWidth;
            customDialog.Height = DialogHeight;
            customDialog.IsWindowSizeEnsured = DialogEnsureWindowSize;
            customDialog.OkButtonName = DialogOkButtonText;
            customDialog.CancelButtonName = DialogCancelButtonText;
            customDialog.DataContext = DataContext;
            customDialog.ShowButtons = ShowButtons;
            customDialog.CanResizeWithGrip = DialogCanResizeWithGrip;
            // This reads the method parameter, which hides the property of the same name. The
            // argument decides the initial state, not the property value.
            customDialog.IsOkButtonEnabled = IsOkButtonEnabled;

            if (focusedElement != null)
            {
                // Focus is requested before the window is shown.
                focusedElement.Focus();
            }

            // Only one custom button is kept. It is handed to every window this control creates.
            if (button != null)
                customDialog.AddCustomButton(button);

            // Subscribe before ShowDialog, because Loaded is raised while the modal window is
            // opening and a later subscription would miss it. Dispose removes this handler again.
            customDialog.Loaded += new RoutedEventHandler(OnLoaded);
            customDialog.Topmost = topMost;

            // ShowDialog blocks until the window closes and returns a nullable bool. Both null and
            // false count as not confirmed, so only an explicit true result returns true.
            return customDialog.ShowDialog() == true;
        }

        /// <summary>
        /// Will be invoked, when the control is initialized and loaded.
        /// </summary>
        /// <param name="sender">The object sender.</param>
        /// <param name="e">The RoutedEventArgs arguments.</param>
        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        #region IDisposable
        /// <summary>
        /// Disposes this instance of ModalDialogControl.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Frees all ressources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing. The window itself is not closed
            // here, only detached from this control.
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (customDialog != null)
                    {
                        // A fresh delegate for the same target and method compares equal to the
                        // one added, so this removes the earlier subscription.
                        customDialog.Loaded -= new RoutedEventHandler(OnLoaded);
                    }
                    customDialog = null;
                }

                isDisposed = true;
            }
        }
        #endregion
    }
}
