/*
 * View model for a password dialog. Configure takes a configuration, and the view binds captions,
 * messages, button texts and enable flags. The user enters Password under the input restrictions,
 * and the OK and Cancel commands take the displayable window. The outcome is exposed both through
 * the DialogResultReceived event and the Result property.
 */
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Microsoft.Practices.Prism.Commands;
using System;
using System.ComponentModel;
using System.Windows;

namespace Core.UserControls.PasswordDialogServices
{
	public interface IPasswordDialogViewModel : INotifyPropertyChanged
    {
		event EventHandler<PasswordDialogResultReceivedEventArgs> DialogResultReceived;

        string AdditionalMessage { get; }

        string AdditionalMessageBoldStarter { get; }

        string CancelButtonText { get; }

        DelegateCommand<IDisplayable> CancelCommand { get; }

        string Caption { get; }

        DelegateCommand HyperlinkCommand { get; }

        string InvalidPasswordMessage { get; }

        bool IsAdditionalMessageVisible { get; }

        bool IsPasswordTypeValid { get; }

        string MainMessage { get; }

        string MainMessageHyperlinkText { get; }

        bool OkButtonEnabled { get; }

        string OkButtonText { get; }

        DelegateCommand<IDisplayable> OkCommand { get; }

        string Password { get; set; }

		string PasswordBoxTitle { get; }

		/// <summary>
		/// Settable, unlike most members, so the rules on password input can be replaced after
		/// construction.
		/// </summary>
		IInputRestrictions PasswordInputRestrictions { get; set; }

		MessageBoxResult Result { get; }

		void Configure(PasswordDialogConfiguration passwordDialogConfiguration);
    }
}
