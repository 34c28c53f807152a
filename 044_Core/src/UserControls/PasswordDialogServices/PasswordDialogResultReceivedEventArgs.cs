/*
 * Carries a PasswordDialogResult as event data, built either from a finished result or from a
 * message box answer plus the entered password.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Core.UserControls.PasswordDialogServices
{
    public class PasswordDialogResultReceivedEventArgs : EventArgs
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PasswordDialogResultReceivedEventArgs(PasswordDialogResult result)
        {
            this.Result = result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PasswordDialogResultReceivedEventArgs(MessageBoxResult dialogResult, string password)
        {
            // Packs both values into one PasswordDialogResult, so handlers read a single Result
            // property.
            this.Result = new PasswordDialogResult(dialogResult, password);
        }

        public PasswordDialogResult Result { get; }
    }
}
