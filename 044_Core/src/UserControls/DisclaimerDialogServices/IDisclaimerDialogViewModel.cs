/*
 * View model for a disclaimer dialog: Configure applies a configuration, and the dialog result
 * arrives through an event.
 */
using Core.Lib.UserControls.MessageWindowServices;
using System;
using System.Windows;

namespace Core.UserControls.DisclaimerDialogServices
{
    public interface IDisclaimerDialogViewModel
    {
		event EventHandler<DialogResultReceivedEventArgs> DialogResultReceived;

		void Configure(DisclaimerDialogConfiguration disclaimerDialogConfiguration);
	}
}
