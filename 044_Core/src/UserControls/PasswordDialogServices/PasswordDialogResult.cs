/*
 * Read-only pair of the button result a password dialog closed with and the password, which may be
 * null.
 */
using System.Windows;

namespace Core.UserControls.PasswordDialogServices;

public class PasswordDialogResult
{
    public PasswordDialogResult(MessageBoxResult dialogResult, string? password)
    {
        DialogResult = dialogResult;
        Password = password;
    }

    public MessageBoxResult DialogResult { get; }

    public string? Password { get; }
}
