/*
 * Lets a SecureString be stored on any WPF DependencyObject through an attached property, with
 * static accessors that read and write it.
 */
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows;

namespace Core.Radius.RadiusLogon.Views
{
    public static class PasswordBoxMVVMAttachedProperties
    {
        #region EncryptedPassword Variables

        /// <summary>
        /// Registered without metadata, so an object that was never set reads back as null.
        /// </summary>
        public static readonly DependencyProperty EncryptedPasswordProperty = DependencyProperty.RegisterAttached
        (
            "EncryptedPassword",
            typeof(SecureString),
            typeof(PasswordBoxMVVMAttachedProperties)
        );

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SecureString GetEncryptedPassword(DependencyObject obj)
        {
            // A null target reads as null instead of throwing.
            if (obj == null)
            {
                return null;
            }

            return (SecureString)obj.GetValue(EncryptedPasswordProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEncryptedPassword(DependencyObject obj, SecureString value)
        {
            // A null target is ignored, so nothing is stored.
            obj?.SetValue(EncryptedPasswordProperty, value);
        }

        #endregion
    }
}
