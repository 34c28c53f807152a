/*
 * Handles the change-password command by showing a dialog through the window provider and, only
 * when that dialog returns true, passing the old and new passwords it collected to
 * ModifyPasswordAsync.
 */
namespace SafetySetting2.ViewModel
{
    using SafetySetting2.Interfaces;
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Windows;

    internal partial class MainViewModel : ISafetySettingsViewModel, IDisposable, INotifyPropertyChanged
    {
        #region [Commands]

        public async Task OnChangePasswordCommandAsync(object owner)
        {
            // The owner is cast with as, so an argument that is not a Window reaches ShowDialog as
            // null instead of throwing.
            if (this._changePasswordWindowProvider.ShowDialog(owner as Window))
            {
                string oldPassword = this._changePasswordWindowProvider.OldPassword;
                string newPassword = this._changePasswordWindowProvider.NewPassword;

                // Awaiting the change means the command's task finishes only after the password
                // change itself does.
                await this.ModifyPasswordAsync(oldPassword, newPassword);
            }
        }

        #endregion [Commands]
    }
}
