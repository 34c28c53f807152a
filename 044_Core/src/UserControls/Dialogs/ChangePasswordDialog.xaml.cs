/*
 * A modal dialog that exposes the text of three password boxes, the current password and the new
 * one entered twice, and clears all three with Reset.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;

using Core.UserControls.Dialogs;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for ChangePasswordDialog.xaml
    /// </summary>
    public partial class ChangePasswordDialog : ModalDialogControl
    {
        public ChangePasswordDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each property reads its box at call time, so it returns whatever is typed at that
        /// moment.
        /// </summary>
        public string OldPassword
        {
            get { return this.OldPasswordBox.Password; }
        }
        public string NewPassword1
        {
            get { return this.NewPasswordBox1.Password; }
        }
        /// <summary>
        /// This class never compares NewPassword1 with NewPassword2.
        /// </summary>
        public string NewPassword2
        {
            get { return this.NewPasswordBox2.Password; }
        }
        public void Reset()
        {
            OldPasswordBox.Password = string.Empty;
            NewPasswordBox1.Password = string.Empty;
            NewPasswordBox2.Password = string.Empty;
        }
    }
}
