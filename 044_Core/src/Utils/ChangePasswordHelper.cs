using Core.Lib.Interface;
using Core.UserControls;
using System.Windows;
using Core.UserControls.Dialogs;

namespace Core.Utils
{
    /// <summary>
    /// 改变用户密码帮助类
    /// </summary>
    class ChangePasswordHelper : IChangePassword
    {
        // 修改密码的窗口
        private ChangePasswordDialog _changePasswordFrm;


        /// <summary>
        /// Before Show has created a dialog, these return an empty string rather than null.
        /// </summary>
        public string OldPassword
        {
            get
            {
                if (_changePasswordFrm != null)
                    return _changePasswordFrm.OldPassword;
                else
                    return string.Empty;
            }
        }

        public string NewPassword1
        {
            get
            {
                if (_changePasswordFrm != null)
                    return _changePasswordFrm.NewPassword1;
                else
                    return string.Empty;
            }
        }

        public string NewPassword2
        {
            get
            {
                if (_changePasswordFrm != null)
                    return _changePasswordFrm.NewPassword2;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// 最大密码输入位数
        /// </summary>
        private int maxLen = 0;
        /// <summary>
        /// Before Show the stored value is returned; after Show the old-password box's limit is
        /// read, so changes made on the box itself show up here.
        /// </summary>
        public int MaxLength
        {
            get
            {
                if (_changePasswordFrm != null)
                    return _changePasswordFrm.OldPasswordBox.MaxLength;
                else
                    return maxLen;
            }
            set
            {
                // Stored first so a dialog created later by Show picks up the same limit.
                maxLen = value;

                // Only the current dialog is updated; with no dialog yet, the value waits in
                // maxLen.
                if (_changePasswordFrm != null)
                    _changePasswordFrm.OldPasswordBox.MaxLength = value;

                if (_changePasswordFrm != null)
                    _changePasswordFrm.NewPasswordBox1.MaxLength = value;

                if (_changePasswordFrm != null)
                    _changePasswordFrm.NewPasswordBox2.MaxLength = value;
            }
        }

        /// <summary>
        /// 弹出修改密码画面
        /// </summary>
        /// <returns>true：Ok，false：Cancel</returns>
        public bool Show()
        {
            _changePasswordFrm = new ChangePasswordDialog();
            // Button captions come from application resources, so FindResource throws if either
            // key is missing.
            _changePasswordFrm.DialogCancelButtonText = Application.Current.FindResource("ButtonCancel").ToString();
            _changePasswordFrm.DialogOkButtonText = Application.Current.FindResource("ButtonOk").ToString();

            // All three boxes get the same limit; the default 0 means PasswordBox applies no
            // limit.
            _changePasswordFrm.OldPasswordBox.MaxLength = maxLen;
            _changePasswordFrm.NewPasswordBox1.MaxLength = maxLen;
            _changePasswordFrm.NewPasswordBox2.MaxLength = maxLen;

            // 返回：用户点击Ok：true，用户点击Cancel：false
            return _changePasswordFrm.CreateCustomWindow(_changePasswordFrm.OldPasswordBox);

        }
    }
}
