/*
 * Wraps a LoginDialog behind ILoginWindow. Show builds a new dialog on each call, sets its button
 * texts, copies the stored length limit into its password box and returns what CreateCustomWindow
 * returns. Username and Password read from the most recently built dialog, or give empty strings
 * before the first Show. MaxLength is kept in a field, so a value set before Show reaches the
 * dialog once it exists.
 */
using Core.Lib.Interface;
using Core.UserControls.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Core.Utils
{
    public class LoginDialogHelper : ILoginWindow
    {
        private LoginDialog loginWindow;                   // The Login Modal popup
        /// <summary>
        /// Password length limit held until Show creates the dialog; it stays 0 until set.
        /// </summary>
        private int maxLength = 0;

        #region Pass through variables - communicates directly with the LoginDialog

        public String Username
        {
            get 
            {
                if (loginWindow != null)
                {
                    return loginWindow.LoginName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public String Password
        {
            get 
            {
                if (loginWindow != null)
                {
                    return loginWindow.Password;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public int MaxLength
        {
            get
            {
                if (loginWindow != null)
                {
                    // Once a dialog exists, its password box is read directly rather than the
                    // field.
                    return loginWindow.Passwordbox.MaxLength;
                }
                else
                {
                    return maxLength;
                }
            }

            set
            {
                if (loginWindow != null)
                {
                    loginWindow.Passwordbox.MaxLength = value;
                }
                // Stored even when a dialog exists, so the next Show applies the same limit.
                maxLength = value;
            }
        }

        #endregion

        #region Fucntions
        /// <summary>
        /// Creates a custom modal window with a LoginDialog control	
        /// </summary>
        /// <returns></returns>
        public bool Show()
        {
            // Each call replaces the previous dialog, so Username and Password then come from this
            // one.
            loginWindow = new LoginDialog();
            loginWindow.DialogCancelButtonText = "Cancel";
            loginWindow.DialogOkButtonText = "Login";
            loginWindow.Passwordbox.MaxLength = maxLength;
            return loginWindow.CreateCustomWindow(loginWindow.Passwordbox);
        }
        #endregion

        #region Construction

        public LoginDialogHelper() 
        {
        }
        #endregion
    }
}
