/*
 * Declares the view model behind a RADIUS log-on dialog. It holds the username and a SecureString
 * password, and exposes start and cancel commands plus processing, executable and error state for
 * binding. It declares the OnUserAuthenticated and OnCancelPress events. Its view and its
 * IUserAuthenticationLogOn are supplied through settable properties.
 */
using ActiproSoftware.Windows.Input;
using Core.Lib.Events;
using Core.Radius.RadiusLogon.Views;
using Core.UserAuthentication;
using System;
using System.Security;

namespace Core.Radius.RadiusLogon.ViewModels
{
    public interface IRadiusLogOnViewModel
    {
        event EventHandler<EventArgs> OnCancelPress;

        event EventHandler<UserCredentialsInputViewClosedEventArgs> OnUserAuthenticated;

        IRadiusLogOnView View { get; set; }

        IUserAuthenticationLogOn UserAuthenticator { get; set; }

        DelegateCommand<object> CancelCommand { get; }

        DelegateCommand<object> StartLogOnCommand { get; }

        bool IsLogOnProcessing { get; }

        bool IsLogOnExecutable { get; }

        string LogOnErrorDescription { get; }

        bool IsLogOnErrorVisible { get; }

        string Username { get; set; }

        SecureString Password { get; set; }

        void CancelAndClose();
    }
}
