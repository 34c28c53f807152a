/*
 * A WPF window that places a caller-supplied element in its customContent panel beneath an
 * OK/Cancel button row. Callers set the public properties before the window loads. OnLoad then
 * applies them in order: it clamps the size to the owner, sets button visibility and enablement,
 * sets the resize mode, and applies the captions and focus. OK sets DialogResult to true, and any
 * close can be vetoed through CanCloseDelegate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Interface;

namespace Core.Common
{
    /// <summary>
    /// Interaction logic for CustomDialog.xaml
    /// </summary>
    public partial class CustomDialog : Window
    {
        public string CancelButtonName { get; set; }
        /// <summary>
        /// When set, this is asked on every close attempt, including the one triggered by OK;
        /// returning false keeps the window open.
        /// </summary>
        public Func<bool> CanCloseDelegate { get; set; }
        public bool CanResizeWithGrip { get; set; }
        public bool IsOkButtonEnabled { get; set; }
        public bool IsWindowSizeEnsured { get; set; }
        public string OkButtonName { get; set; }
        public DialogEnums.ButtonShowType ShowButtons { get; set; }

        public CustomDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The parent becomes Owner, which EnsureWindowSize reads when IsWindowSizeEnsured is true.
        /// </summary>
        public CustomDialog(UIElement content, Window parent)
        {
            InitializeComponent();
            ShowButtons = DialogEnums.ButtonShowType.Both;
            IsOkButtonEnabled = true;
            ShowInTaskbar = false;
            CanResizeWithGrip = true;
            // If Prism's popupwindowaction with bewindowcenteredonparentcommand behavior is used, the action always sets a width for child windows. 
            // Therefore to have a window size-to-content, we must not use Prism
            // Instead, we can add any UIElement with this CustomDialog class, which has the same properties and behavior as Prism.
            Owner = parent;
            customContent.Children.Add(content);
        }

        public void AddContent(UIElement content)
        {
            // Unlike the two-argument constructor, which sets ShowInTaskbar to false, this shows
            // the dialog in the taskbar.
            ShowInTaskbar = true;
            customContent.Children.Add(content);
        }

        public void AddCustomButton(Button button)
        {
            ButtonContainer.Children.Add(button);
        }

        /// <summary>
        /// Both and any unlisted value leave visibility as it is. This method only ever collapses
        /// buttons and never restores them to Visible.
        /// </summary>
        public void DetermineButtonVisibilities()
        {
            OkButton.IsEnabled = IsOkButtonEnabled;
            switch (ShowButtons)
            {
                case DialogEnums.ButtonShowType.Cancel:
                    OkButton.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case DialogEnums.ButtonShowType.Ok:
                    CancelButton.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case DialogEnums.ButtonShowType.None:
                    OkButton.Visibility = System.Windows.Visibility.Collapsed;
                    CancelButton.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }

        public void OnLoad(object sender, RoutedEventArgs e)
        {
            EnsureWindowSize();
            DetermineButtonVisibilities();
            ResizeMode = CanResizeWithGrip ? ResizeMode.CanResizeWithGrip : ResizeMode.NoResize;
            // None also shrinks the button row to zero height and returns early, so the captions
            // and the focus step are skipped.
            if (ShowButtons == DialogEnums.ButtonShowType.None)
            {
                OkButton.Visibility = Visibility.Collapsed;
                CancelButton.Visibility = Visibility.Collapsed;
                ButtonRow.Height = new GridLength(0);
                return;
            }

            // OK takes focus only when a custom caption is supplied.
            if (!String.IsNullOrEmpty(OkButtonName))
            {
                OkButton.IsEnabled = IsOkButtonEnabled;
                OkButton.Content = OkButtonName;
                if (!OkButton.IsFocused)
                {
                    OkButton.Focus();
                }
            }

            if (!String.IsNullOrEmpty(CancelButtonName))
            {
                CancelButton.Content = CancelButtonName;
            }
        }

        /// <summary>
        /// Owner must be non-null when this is enabled. Example: for an owner 600 tall and a dialog
        /// 700 tall, Height becomes 580. Width is clamped to the owner's width with no margin.
        /// </summary>
        private void EnsureWindowSize()
        {
            if (!IsWindowSizeEnsured)
            {
                return;
            }

            double ownerHeight = Owner.Height;
            double ownerWidth = Owner.Width;
            if (ownerHeight < Height)
            {
                Height = ownerHeight - 20;
            }
            if (ownerWidth < Width)
            {
                Width = ownerWidth;
            }
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(CanCloseDelegate!=null)
            {
                // The Func returns true to allow closing, so its result is inverted to get Cancel.
                e.Cancel = !CanCloseDelegate();
            }
        }
    }
}
