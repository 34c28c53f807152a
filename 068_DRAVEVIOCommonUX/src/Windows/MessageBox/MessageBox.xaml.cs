/*
 * Shows a modal message window whose buttons are built in code from a WPF MessageBoxButton choice,
 * and reports through Result which button closed it. The constructor stores the title, message and
 * button choice and builds the XAML tree. SetButtonsToContainer then turns the list from
 * GetButtonConfig into styled buttons, each tagged with its MessageBoxResult. Btn_Click copies the
 * clicked button's tag into Result and closes the window. Closing the window any other way leaves
 * Result at its registered default of Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DRAVEVIO.CommonUX.Controls.Button;
using DRAVEVIO.CommonUX.Models;
using DRAVEVIO.CommonUX.Utils;
using DRAVEVIO.CommonUX.Windows.ModalDialog;
using MessageBoxButton = DRAVEVIO.CommonUX.Models.MessageBoxButton;

namespace DRAVEVIO.CommonUX.Windows.MessageBox
{
    public partial class MessageBox : ModalDialog.ModalDialog
    {
        #region Dependency Properties

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(MessageBox));

        public static readonly DependencyProperty ButtonTypeProperty =
            DependencyProperty.Register("ButtonType", typeof(System.Windows.MessageBoxButton), typeof(MessageBoxButton));

        /// <summary>
        /// Cancel is the value a caller reads if the window closes without a button click.
        /// </summary>
        public static readonly DependencyProperty ResultProperty =
            DependencyProperty.Register("Result", typeof(MessageBoxResult), typeof(MessageBox), new PropertyMetadata(MessageBoxResult.Cancel));

        #endregion

        #region Public Properties

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public System.Windows.MessageBoxButton ButtonType
        {
            get => (System.Windows.MessageBoxButton)GetValue(ButtonTypeProperty);
            set => SetValue(ButtonTypeProperty, value);
        }

        public MessageBoxResult Result
        {
            get => (MessageBoxResult)GetValue(ResultProperty);
            set => SetValue(ResultProperty, value);
        }

        #endregion

        #region Constructors

        public MessageBox(Window owner, string title, string message, System.Windows.MessageBoxButton buttonType)
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Owner = owner;
            Title = title;
            Message = message;
            ButtonType = buttonType;
            // Set before InitializeComponent so bindings to Title and Message resolve as soon as
            // the tree is built.
            DataContext = this;
            InitializeComponent();

            // Must run after InitializeComponent, which creates ButtonContainer, and after
            // ButtonType has been assigned, since the button list is derived from it.
            SetButtonsToContainer();
        }

        private void SetButtonsToContainer()
        {
            // Buttons are added in list order. The default entry gets the primary style and
            // keyboard focus, and the IsCancel entry is the one Esc activates.
            var buttonConfigs = GetButtonConfig(this.ButtonType);
            // Every branch of GetButtonConfig returns at least one entry, so for the cases shown
            // this check never skips the loop.
            if (buttonConfigs.Any())
            {
                foreach (var config in buttonConfigs)
                {
                    var btn = new Controls.Button.Button()
                    {
                        Content = config.Text,
                        Margin = new Thickness(5),
                        SizeClass = Controls.ElementSize.Small,
                        Shape = ButtonShape.Rounded,
                        Type = config.IsDefault ? Controls.Button.ButtonType.PrimaryBlue : Controls.Button.ButtonType.Normal,
                        IsCancel = config.IsCancel,
                        IsDefault = config.IsDefault,
                    };
                    btn.Click += Btn_Click;
                    // The tag carries the result, so one Btn_Click handler serves every button.
                    btn.Tag = config.Result;
                    this.ButtonContainer.Children.Add(btn);

                    if (config.IsDefault)
                    {
                        btn.Focus();
                    }
                }
            }
        }

        private IEnumerable<MessageBoxButton> GetButtonConfig(System.Windows.MessageBoxButton button)
        {
            // In each list the cancel-style entry comes first and the default entry comes last.
            switch (button)
            {
                case System.Windows.MessageBoxButton.OKCancel:
                    return new List<MessageBoxButton>
                                {
                                    new MessageBoxButton
                                    {
                                        Text = "Cancel",
                                        IsCancel = true,
                                        Result = MessageBoxResult.Cancel
                                    },
                                    new MessageBoxButton
                                    {
                                        Text = "Ok",
                                        IsDefault = true,
                                        Result = MessageBoxResult.OK
                                    }
                                };
                case System.Windows.MessageBoxButton.YesNoCancel:
                    return new List<MessageBoxButton>
                                {
                                    new MessageBoxButton
                                    {
                                        Text = "Cancel",
                                        IsCancel = true,
                                        Result = MessageBoxResult.Cancel
                                    },
                                    new MessageBoxButton
                                    {
                                        Text = "No",
                                        Result = MessageBoxResult.No
                                    },new MessageBoxButton
                                    {
                                        Text = "Yes",
                                        IsDefault = true,
                                        Result = MessageBoxResult.Yes
                                    }
                                };
                // Here No is also the cancel button, so Esc yields No instead of Cancel.
                case System.Windows.MessageBoxButton.YesNo:
                    return new List<MessageBoxButton>
                                {
                                    new MessageBoxButton
                                    {
                                        Text = "No",
                                        IsCancel= true,
                                        Result = MessageBoxResult.No
                                    },
                                    new MessageBoxButton
                                    {
                                        Text = "Yes",
                                        IsDefault = true,
                                        Result = MessageBoxResult.Yes
                                    }
                                };
                // Covers OK and any value not matched above. Its single button is both default and
                // cancel, so Enter and Esc both give OK.
                default:
                    return new List<MessageBoxButton>
                                {
                                    new MessageBoxButton
                                    {
                                        Text = "Ok",
                                        IsDefault = true,
                                        IsCancel = true,
                                        Result = MessageBoxResult.OK
                                    }
                                };
            }
        }

        #endregion

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            // Reads back the MessageBoxResult stored in Tag by SetButtonsToContainer.
            this.Result = (MessageBoxResult)((Button)sender).Tag;
            Close();
        }
    }
}
