namespace Core.UserControls.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;


    /// <summary>
    /// Interaction logic for LoginDialog.xaml
    /// </summary>
    public partial class LoginDialog : ModalDialogControl
    {
        public LoginDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both values are read live from the controls, so they reflect whatever is typed at the
        /// moment of reading.
        /// </summary>
        public string LoginName
        {
            get
            {
                return UserName.Text;
            }
        }

        public string Password
        {
            get
            {
                return Passwordbox.Password;
            }
        }

        /// <summary>
        /// Clears both fields so a reused dialog shows no previous credentials.
        /// </summary>
        public void Reset()
        {
            UserName.Text = string.Empty;
            Passwordbox.Password = string.Empty;
        }
    }
}
