/*
 * Shows a login window that binds its own dependency properties as data context and passes the
 * typed username and password to a validator supplied by the caller. It closes with DialogResult
 * true only when that validator reports success. Any change to ShowForm queues showForm or
 * hideForm on the dispatcher. Those methods animate the Shrinking element and ParentBorder heights
 * in opposite directions by a fixed 165 units and fade in the optional panels. The Show* flags
 * decide which panel heights go into the height sum, while the Disable* flags only decide which
 * panels fade. A failed attempt shows the validator's message and locks the login button briefly.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DRAVEVIO.CommonUX.Controls.TextBox;
using DRAVEVIO.CommonUX.Controls.Window;

namespace DRAVEVIO.CommonUX.Windows.LoginDialog
{
    public partial class LoginDialog
    {
        /// <summary>
        /// Fades from fully transparent to opaque over 950 ms. It is shared by every panel fade in
        /// showForm and hideForm, and it outlasts the 750 ms height animations, so the panels
        /// finish appearing after the resize ends.
        /// </summary>
        private DoubleAnimation OpacityAnimation = new DoubleAnimation()
        {
            From = 0,
            To = 1,
            Duration = TimeSpan.FromMilliseconds(950)
        };

        #region Dependency Properties

        public static readonly DependencyProperty ForgotPasswordActionProperty =
            DependencyProperty.Register("ForgotPasswordAction", typeof(Action), typeof(LoginDialog));

        /// <summary>
        /// Defaults to false, so the forgot-password control stays hidden unless the caller turns
        /// it on.
        /// </summary>
        public static readonly DependencyProperty ShowForgotPasswordProperty =
            DependencyProperty.Register("ShowForgotPassword", typeof(bool), typeof(LoginDialog), new PropertyMetadata(false));

        public static readonly DependencyProperty ForgotButtonTextProperty =
            DependencyProperty.Register("ForgotButtonText", typeof(string), typeof(LoginDialog));

        /// <summary>
        /// Registered under the name CancelButtonText, which is the name XAML bindings use; the
        /// CancelButtonText wrapper below reads and writes through this field.
        /// </summary>
        public static readonly DependencyProperty MyPropertyProperty =
            DependencyProperty.Register("CancelButtonText", typeof(string), typeof(LoginDialog));

        public static readonly DependencyProperty LogInButtonTextProperty =
            DependencyProperty.Register("LogInButtonText", typeof(string), typeof(LoginDialog));

        /// <summary>
        /// Defaults to false, so the cancel control stays hidden unless the caller turns it on.
        /// </summary>
        public static readonly DependencyProperty ShowCancelProperty =
            DependencyProperty.Register("ShowCancel", typeof(bool), typeof(LoginDialog), new PropertyMetadata(false));

        public static readonly DependencyProperty ProductNameAndVersionLabelProperty =
            DependencyProperty.Register("ProductNameAndVersionLabel", typeof(string), typeof(LoginDialog));

        public static readonly DependencyProperty ProductNameLabelProperty =
            DependencyProperty.Register("ProductNameLabel", typeof(string), typeof(LoginDialog));

        public static readonly DependencyProperty ProductSiteLabelProperty =
            DependencyProperty.Register("ProductSiteLabel", typeof(string), typeof(LoginDialog));

        public static readonly DependencyProperty ShowCustomFieldsProperty = DependencyProperty.Register(
            "ShowCustomFields", typeof(bool), typeof(LoginDialog));

        public static readonly DependencyProperty ShowLoginControlsProperty =
            DependencyProperty.Register("ShowLoginControls", typeof(bool), typeof(LoginDialog));

        public static readonly DependencyProperty ShowBottomTextBoxProperty =
            DependencyProperty.Register("ShowBottomTextBox", typeof(bool), typeof(LoginDialog));

        /// <summary>
        /// Written by Ok_OnClick after a failed attempt.
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register(
            "ErrorMessage", typeof(string), typeof(LoginDialog));

        /// <summary>
        /// Changes to this value are observed through the value-changed subscription made in the
        /// constructor, which runs ShowFormHandler.
        /// </summary>
        public static readonly DependencyProperty ShowFormProperty = DependencyProperty.Register(
            "ShowForm", typeof(bool), typeof(LoginDialog));

        #endregion

        #region Public Properties
        /// <summary>
        /// Called on each login click with the username text and the password. Item1 true accepts
        /// and closes the dialog; otherwise Item2 becomes ErrorMessage. If this is left null, every
        /// click counts as a failure with no message.
        /// </summary>
        public Func<string, string, Tuple<bool, string>> CredentialValidator;

        public Action ForgotPasswordAction
        {
            get => (Action)GetValue(ForgotPasswordActionProperty);
            set => SetValue(ForgotPasswordActionProperty, value);
        }
        public bool ShowForgotPassword
        {
            get => (bool)GetValue(ShowForgotPasswordProperty);
            set => SetValue(ShowForgotPasswordProperty, value);
        }
        public string ForgotButtonText
        {
            get => (string)GetValue(ForgotButtonTextProperty);
            set => SetValue(ForgotButtonTextProperty, value);
        }
        public string CancelButtonText
        {
            get => (string)GetValue(MyPropertyProperty);
            set => SetValue(MyPropertyProperty, value);
        }
        public string LogInButtonText
        {
            get => (string)GetValue(LogInButtonTextProperty);
            set => SetValue(LogInButtonTextProperty, value);
        }

        public bool ShowCancel
        {
            get => (bool)GetValue(ShowCancelProperty);
            set => SetValue(ShowCancelProperty, value);
        }
        public string ProductNameAndVersionLabel
{
            get => (string)GetValue(ProductNameAndVersionLabelProperty);
            set => SetValue(ProductNameAndVersionLabelProperty, value);
        }

        public string ProductNameLabel
        {
            get => (string)GetValue(ProductNameLabelProperty);
            set => SetValue(ProductNameLabelProperty, value);
        }

        public string ProductSiteLabel
        {
            get => (string)GetValue(ProductSiteLabelProperty);
            set => SetValue(ProductSiteLabelProperty, value);
        }
        public bool ShowCustomFields
        {
            get => (bool)GetValue(ShowCustomFieldsProperty);
            set => SetValue(ShowCustomFieldsProperty, value);
        }
        public bool ShowLoginControls
        {
            get => (bool)GetValue(ShowLoginControlsProperty);
            set => SetValue(ShowLoginControlsProperty, value);
        }
        public bool ShowBottomTextBox
        {
            get => (bool)GetValue(ShowBottomTextBoxProperty);
            set => SetValue(ShowBottomTextBoxProperty, value);
        }
        public string ErrorMessage
        {
            get => (string)GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }
        public bool ShowForm
        {
            get => (bool)GetValue(ShowFormProperty);
            set => SetValue(ShowFormProperty, value);
        }


        /// <summary>
        /// Plain properties with no change notification. When one is true, that panel's fade is
        /// skipped in showForm and hideForm, but the height sum is unaffected because it follows
        /// the matching Show* property.
        /// </summary>
        public bool DisableCustomFields { get; set; }
        public bool DisableLoginControls { get; set; }
        public string RememberThePasswordText { get; set; }
        public string BottomTextBoxContent { get; set; }
        public bool DisableBottomTextBox { get; set; }

        #endregion

        #region Constructors

        public LoginDialog()
        {
            // The Light theme dictionary is merged before InitializeComponent so resource
            // references in the XAML can resolve against it while the element tree is built.
            System.Windows.ResourceDictionary resourceDictionary = Application.LoadComponent(new Uri("DRAVEVIO.CommonUX;component/Themes/Light.xaml", UriKind.Relative)) as ResourceDictionary;
            this.Resources.MergedDictionaries.Add(resourceDictionary);
            InitializeComponent();
            // Makes the window its own binding source, so XAML bindings reach the dependency
            // properties declared above.
            DataContext = this;
            DependencyPropertyDescriptor.FromProperty(ShowFormProperty, typeof(LoginDialog)).AddValueChanged(this, ShowFormHandler);
        }

        private void ShowFormHandler(object sender, EventArgs e)
        {
            // Deferred at Loaded priority, which the dispatcher runs after pending layout work.
            // This means the DesiredSize values read by showForm and hideForm reflect the current
            // layout.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(delegate
            {
                if (ShowForm)
                {
                    showForm();
                }
                else
                {
                    hideForm();
                }
            }));
        }

        #endregion

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            // Success needs both a validator and a returned tuple whose Item1 is true; a null
            // validator or a null tuple falls through to the failure branch.
            Tuple<bool, string> validation = null;
            if (CredentialValidator != null)
            {
                validation = CredentialValidator.Invoke(this.usernameTextBox.Text, this.passwordTextBox.Password);
            }
            if (validation != null && validation.Item1)
            {
                // Setting DialogResult throws InvalidOperationException unless the window was
                // opened with ShowDialog, so the accept and cancel paths depend on modal use.
                this.DialogResult = true;
                Close();
            }
            else
            {
                // When validation is null, the null-conditional yields null and clears any earlier
                // message.
                ErrorMessage = validation?.Item2;


                // Disabling the button keeps failed attempts at least 800 ms apart. The delay runs
                // on a pool thread, so re-enabling has to go back through Dispatcher.Invoke,
                // because the button belongs to the UI thread.
                this.loginButton.IsEnabled = false;
                Task.Run(async () =>
                {
                    await Task.Delay(800);
                    this.Dispatcher.Invoke(() =>
                    {
                        this.loginButton.IsEnabled = true;
                    });
                });
            }
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void Forgot_OnClick(object sender, RoutedEventArgs e)
        {
            // Does nothing when no action has been assigned.
            this.ForgotPasswordAction?.Invoke();
        }

        private void showForm()
        {

            // Shrinking collapses from 165 to 0 while ParentBorder grows by the visible panel
            // heights minus that same 165, so the two changes together differ only by the panel
            // heights.
            DoubleAnimation animationA = new DoubleAnimation()
            {
                From = 165,
                To = 0,
                Duration = TimeSpan.FromMilliseconds(750)
            };
            Shrinking.BeginAnimation(FrameworkElement.HeightProperty, animationA);

            // Example: ParentBorder desired height 300, custom fields shown at 80, login controls
            // shown at 120 and the bottom box hidden give 300 + 80 + 120 - 165 = 335.
            double targetHeight = this.ParentBorder.DesiredSize.Height
                                  + (this.ShowCustomFields ? this.CustomFieldsPanel.DesiredSize.Height : 0)
                                  + (this.ShowLoginControls ? this.LoginControlsPanel.DesiredSize.Height : 0)
                                  + (this.ShowBottomTextBox ? this.BottomTextBoxBorder.DesiredSize.Height : 0)
                                  - 165;

            // Both ends are truncated to whole units, so a desired height of 300.6 animates from
            // 300.
            DoubleAnimation animationB = new DoubleAnimation()
            {
                From = (int)this.ParentBorder.DesiredSize.Height,
                To = (int)targetHeight,
                Duration = TimeSpan.FromMilliseconds(750)
            };
            ParentBorder.BeginAnimation(FrameworkElement.HeightProperty, animationB);

            if (!DisableCustomFields)
            {
                this.CustomFieldsPanel.BeginAnimation(UIElement.OpacityProperty, OpacityAnimation);
            }

            if (!DisableLoginControls)
            {
                this.LoginControlsPanel.BeginAnimation(UIElement.OpacityProperty, OpacityAnimation);
            }

            if (!DisableBottomTextBox)
            {
                this.BottomTextBoxBorder.BeginAnimation(UIElement.OpacityProperty, OpacityAnimation);
            }

            this.CustomFieldsPanel.BeginAnimation(UIElement.OpacityProperty, OpacityAnimation);
        }

        private void hideForm()
        {
            // Mirrors showForm: Shrinking grows back to 165 while ParentBorder loses the shown
            // panel heights.
            DoubleAnimation animationA = new DoubleAnimation()
            {
                From = 0,
                To = 165,
                Duration = TimeSpan.FromMilliseconds(750)
            };
            Shrinking.BeginAnimation(FrameworkElement.HeightProperty, animationA);

            // With the numbers from showForm: 300 - 80 - 120 + 165 = 265.
            double targetHeight = this.ParentBorder.DesiredSize.Height
                                  - (this.ShowCustomFields ? this.CustomFieldsPanel.DesiredSize.Height : 0)
                                  - (this.ShowLoginControls ? this.LoginControlsPanel.DesiredSize.Height : 0)
                                  - (this.ShowBottomTextBox ? this.BottomTextBoxBorder.DesiredSize.Height : 0)
                                  + 165;

            DoubleAnimation animationB = new DoubleAnimation()
            {
                From = (int)this.ParentBorder.DesiredSize.Height,
                To = (int)targetHeight,
                Duration = TimeSpan.FromMilliseconds(750)
            };
            ParentBorder.BeginAnimation(FrameworkElement.HeightProperty, animationB);

            if (!DisableCustomFields)
            {
                this.CustomFieldsPanel.BeginAnimation(UIElement.OpacityProperty, OpacityAnimation);
            }

            if (!DisableLoginControls)
            {
                this.LoginControlsPanel.BeginAnimation(UIElement.OpacityProperty, OpacityAnimation);
            }

            if (!DisableBottomTextBox)
            {
                this.BottomTextBoxBorder.BeginAnimation(UIElement.OpacityProperty, OpacityAnimation);
            }

            this.CustomFieldsPanel.BeginAnimation(UIElement.OpacityProperty, OpacityAnimation);
        }
        private void LoginDialog_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, hence the
            // check.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
