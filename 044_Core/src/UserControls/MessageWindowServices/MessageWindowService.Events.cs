using System;
using System.Collections.Generic;
using Core.UserControls.WindowServices;
using Core.Lib.UserControls.MessageWindowServices;
using System.Windows;

namespace Core.UserControls.MessageWindowServices
{
	public partial class MessageWindowService : IMessageWindowService
	{
		#region EVENT HANDLERS
		/// <summary>
		/// Configures the view model/dialog before it is shown.
		/// </summary>
		/// <param name="dialogModel">View model of the dialog.</param>
		/// <param name="dialogType">Type of the dialog.</param>
		/// <param name="configuration">Configuration specifying texts to show on dialog.</param>
		/// <param name="tasks">Tasks to show.</param>
		private void OnDialogShowing(object dialogModel, DialogType dialogType,
							   DialogConfiguration configuration,
							   IList<TaskResult> tasks = null)
		{
			// A model that does not implement IMessageWindowViewModel is shown unconfigured and no
			// handlers are attached, so no result or close is reported for it.
			IMessageWindowViewModel? vm = dialogModel as IMessageWindowViewModel;
			if (vm != null)
			{
				// Configure the VM to adopt what type of dialog it will show.
				vm.Configure(dialogType, configuration, tasks);
				// Hook to the dialog result received event, because we need to close
				// the dialog when the user has clicked one of the dialog buttons.
				vm.DialogResultReceived += HandleClose;
				// These two are only hooked in the task-list overload; the scrollable overload
				// leaves them unhooked, and removing them later is harmless.
				vm.HyperLinkClicked += OnHyperLinkClicked;
				vm.CheckBoxClicked += OnCheckBoxClicked;
			}
		}

		/// <summary>
		/// Configures the view model/dialog before it is shown.
		/// </summary>
		/// <param name="dialogModel">View model of the dialog.</param>
		/// <param name="dialogType">Type of the dialog.</param>
		/// <param name="configuration">Configuration specifying texts to show on dialog.</param>
		/// <param name="scrollableMessage">Message to display that can be scrolled.</param>
		private void OnDialogShowing(object dialogModel, DialogType dialogType,
							   DialogConfiguration configuration,
							   string? scrollableMessage)
		{
			// Same cast as the task-list overload; a null or foreign model is skipped silently.
			IMessageWindowViewModel? vm = dialogModel as IMessageWindowViewModel;
			if (vm != null)
			{
				// Configure the VM to adopt what type of dialog it will show.
				vm.Configure(dialogType, configuration, scrollableMessage);
				// Hook to the dialog result received event, because we need to close
				// the dialog when the user has clicked one of the dialog buttons.
				vm.DialogResultReceived += HandleClose;
			}
		}

		/// <summary>
		/// Occurs when dialog is closing.
		/// </summary>
		/// <param name="dialogModel">View model of the dialog.</param>
		private void OnDialogClosing(object? dialogModel)
		{
			// Removing a handler that was never added does nothing, so this suits models
			// configured by either overload.
			IMessageWindowViewModel? vm = dialogModel as IMessageWindowViewModel;
			if (vm != null)
			{
				// Disconnect the handlers connected to the events.
				vm.DialogResultReceived -= HandleClose;
				// Detaching here keeps the service from holding on to a view model after its
				// dialog closes, and stops a reused model from raising to this service twice.
				vm.HyperLinkClicked -= OnHyperLinkClicked;
				vm.CheckBoxClicked -= OnCheckBoxClicked;
			}
		}

		/// <summary>
		/// Work to perform when the user has clicked a dialog button.
		/// </summary>
		/// <param name="e"><see cref="DialogResultReceivedEventArgs"/> instance containing the event data.</param>
		private void HandleDialogResultReceived(DialogResultReceivedEventArgs? e)
		{
			// Without event data the stored Result keeps its previous value and Closed is not
			// raised.
			if (e == null)
				return;

			Result = e.Result;

			// Close the dialog
			OnClosed();
		}

		/// <summary>
		/// Raises the <see cref="Closed" /> event.
		/// </summary>
		private void OnClosed()
		{
			// Copying the field first means a concurrent remove cannot null it between the check
			// and the call.
			EventHandler? handler = _closed;
			if (handler == null)
				return;

			// Closed carries this service as sender and null event data; listeners read Result
			// instead.
			handler(this, null);
		}

		/// <summary>
		/// Handles the dialog result received event of the view model.
		/// </summary>
		/// <param name="sender">The view model that received the event.</param>
		/// <param name="e"><see cref="DialogResultReceivedEventArgs"/> instance containing the event data.</param>
		private void HandleClose(object? sender, DialogResultReceivedEventArgs e)
		{
			// Unhooking comes before raising Closed, so a Closed listener that shows another
			// dialog does not get events from this one.
			OnDialogClosing(sender);
			HandleDialogResultReceived(e);
		}

		/// <summary>
		/// Handles the checkbox options clicked action, invoking <see cref="CheckBoxClicked" />.
		/// </summary>
		/// <param name="sender">The view model that received the event.</param>
		/// <param name="e">Event arguments.</param>
		private void OnCheckBoxClicked(object? sender, EventArgs e)
		{
			EventHandler? handler = _checkBoxClicked;
			if (handler == null)
				return;

			// Unlike the other two events, the sender passed on is the view model, not this
			// service.
			handler(sender, null);
		}

		/// <summary>
		/// Handles the hyperlink clicked, invoking <see cref="HyperLinkClicked" />.
		/// </summary>
		/// <param name="sender">The view model that received the event.</param>
		/// <param name="e">Event arguments.</param>
		private void OnHyperLinkClicked(object? sender, EventArgs e)
		{
			EventHandler? handler = _hyperLinkClicked;
			if (handler == null)
				return;

			// The sender is this service, not the view model that was clicked.
			handler(this, null);
		}
		#endregion
	}
}
