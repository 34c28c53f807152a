/*
 * Declares a disposable, observable window provider exposing old and new password strings.
 */
using System;
using System.ComponentModel;
using Core.Lib.Interface;

namespace SafetySetting2.Interfaces
{
    public interface IWelcomeWindowProvider : IBaseWindowProvider, INotifyPropertyChanged, IDisposable
	{
		string NewPassword { get; }

		string OldPassword { get; }
	}
}
