using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Core.UserControls.WindowServices;
using Core.Lib.UserControls.MessageWindowServices;

namespace Core.UserControls.MessageWindowServices
{
	public partial class MessageWindowService : IMessageWindowService
	{
		#region DATA MEMBERS / FIELDS
		//
		// The window service used to show the dialog windows.
		//
		private readonly IWindowService _windowService;

		/// <summary>
		/// Backing fields for the custom event accessors; each holds the combined delegate list or
		/// null when nobody listens.
		/// </summary>
		private EventHandler? _checkBoxClicked;
		private EventHandler? _closed;
		private EventHandler? _hyperLinkClicked;
		/// <summary>
		/// Holds the last button chosen; it persists across dialogs until a new result arrives.
		/// </summary>
		private MessageBoxResult _result;
		#endregion

		#region CTORS / DTORS
		/// <summary>
		/// Instantiates a new instance of the <see cref="MessageWindowService" /> class.
		/// </summary>
		/// <param name="windowService">The window service to use for showing the dialog.</param>
		public MessageWindowService(IWindowService windowService)
		{
			// Every dialog is shown through this service, which creates the window and its view
			// model.
			_windowService = windowService;
		}
		#endregion

		#region PROPERTIES / INDEXERS

		/// <summary>
		/// Occurs when the shown dialog is closed.
		/// </summary>
		public event EventHandler? Closed
		{
			// The compare-exchange loop retries until no other thread changed the field between
			// reading and writing, so concurrent subscriptions are not lost.
			add
			{
				EventHandler? handler = _closed;
				EventHandler others;
				do
				{
					others = handler;
					// Delegate.Combine with a null list returns value itself, so the first
					// subscriber needs no special case.
					EventHandler newCheckBoxClicked = (EventHandler?)Delegate.Combine(others, value);
					handler = Interlocked.CompareExchange(ref _closed, newCheckBoxClicked, others);
				} while (handler != others);
			}

			// Removing the last subscriber makes Delegate.Remove return null, which restores the
			// no-listener state.
			remove
			{
				EventHandler? handler = _closed;
				EventHandler others;
				do
				{
					others = handler;
					EventHandler? newHyperLinkClicked = (EventHandler?)Delegate.Remove(others, value);
					handler = Interlocked.CompareExchange(ref _closed, newHyperLinkClicked, others);
				} while (handler != others);
			}
		}
		/// <summary>
		/// Occurs when a checkbox on the shown dialog is clicked.
		/// </summary>
		public event EventHandler? CheckBoxClicked
		{
			// Same lock-free pattern as Closed: read, combine, and swap only if the field is
			// unchanged.
			add
			{
				var handler  = _checkBoxClicked;
				EventHandler? others;
				do
				{
					others = handler;
					var newCheckBoxClicked = (EventHandler?)Delegate.Combine(others, value);
					handler = Interlocked.CompareExchange(ref _checkBoxClicked, newCheckBoxClicked, others);
				} while (handler != others);
			}

			// Removing a handler that is not in the list leaves it unchanged, and the loop ends on
			// the first pass.
			remove
			{
				EventHandler? handler = _checkBoxClicked;
				EventHandler others;
				do
				{
					others = handler;
					EventHandler newHyperLinkClicked = (EventHandler?)Delegate.Remove(others, value);
					handler = Interlocked.CompareExchange(ref _checkBoxClicked, newHyperLinkClicked, others);
				} while (handler != others);
			}
		}

		/// <summary>
		/// Occurs when a hyperlink on the shown dialog is clicked.
		/// </summary>
		public event EventHandler? HyperLinkClicked
		{
			// Same lock-free subscription pattern as Closed.
			add
			{
				EventHandler? handler = _hyperLinkClicked;
				EventHandler others;
				do
				{
					others = handler;
					var newHyperLinkClicked = (EventHandler?)Delegate.Combine(others, value);
					handler = Interlocked.CompareExchange(ref _hyperLinkClicked, newHyperLinkClicked, others);
				} while (handler != others);
			}
			// Same lock-free removal pattern as Closed.
			remove
			{
				EventHandler? handler = _hyperLinkClicked;
				EventHandler others;
				do
				{
					others = handler;
					var newHyperLinkClicked = (EventHandler?)Delegate.Remove(others, value);
					handler = Interlocked.CompareExchange(ref _hyperLinkClicked, newHyperLinkClicked, others);
				} while (handler != others);
			}
		}

		/// <summary>
		/// Gets the result of the message box.
		/// </summary>
		public MessageBoxResult Result
		{
			get { return _result; }
			// Only set when the view model reports a button choice.
			private set
			{
				_result = value;
			}
		}
		#endregion

		#region METHODS
		/// <summary>
		/// Show the message box and wait for a button response.
		/// </summary>
		/// <param name="dialogType">Type of the dialog.</param>
		/// <param name="configuration">Message to show to the user.</param>
		/// <param name="tasks">List of tasks to show, null otherwise.</param>
		/// <param name="parent">The parent/owner window of the dialog.</param>
		public void Show(DialogType dialogType, DialogConfiguration configuration,
						 IList<TaskResult>? tasks = null, Window? parent = null)
		{
			// Show the window as a non-modal window
			_windowService.Show<DialogWindow, IMessageWindowViewModel>
				(
					x => OnDialogShowing(x, dialogType,
										 configuration, tasks),
					parent
				);
		}

		/// <summary>
		/// Show the message box and wait for a button response.
		/// </summary>
		/// <param name="dialogType">Type of the dialog.</param>
		/// <param name="configuration">Message to show to the user.</param>
		/// <param name="scrollableMessage">Message to show to the user that can be scrolled.</param>
		/// <param name="parent">The parent/owner window of the dialog.</param>
		public void Show(DialogType dialogType,
						 DialogConfiguration configuration,
						 string? scrollableMessage,
						 Window? parent = null)
		{
			// Show the window as a non-modal window
			_windowService.Show<DialogWindow, IMessageWindowViewModel>
				(
					x => OnDialogShowing(x, dialogType,
										 configuration, scrollableMessage),
					parent
				);
		}

		/// <summary>
		/// Show the message box and wait for a button response.
		/// </summary>
		/// <param name="dialogType">Type of the dialog.</param>
		/// <param name="configuration">Message to show to the user.</param>
		/// <param name="tasks">List of tasks to show, null otherwise.</param>
		/// <param name="parent">The parent/owner window of the dialog.</param>
		/// <returns>
		/// <c>true</c> if dialog was closed with one of the accept buttons;
		/// <c>false</c> if declined or dialog was shown with the close button.
		/// </returns>
		public bool ShowDialog(DialogType dialogType,
							   DialogConfiguration configuration,
							   IList<TaskResult>? tasks = null,
							   Window? parent = null)
		{
			// Show the window as modal dialog
			bool? result = _windowService.ShowDialog<DialogWindow, IMessageWindowViewModel>
				(
					x => OnDialogShowing(x, dialogType,
										 configuration, tasks),
					parent
				);

			// A null dialog result counts as declined, for example when the window is closed
			// without a button.
			return result ?? false;
		}

		/// <summary>
		/// Show the message box and wait for a button response.
		/// </summary>
		/// <param name="dialogType">Type of the dialog.</param>
		/// <param name="configuration">Message to show to the user.</param>
		/// <param name="scrollableMessage">Message to show to the user that can be scrolled.</param>
		/// <param name="parent">The parent/owner window of the dialog.</param>
		/// <returns>
		/// <c>true</c> if dialog was closed with one of the accept buttons;
		/// <c>false</c> if declined or dialog was shown with the close button.
		/// </returns>
		public bool ShowDialog(DialogType dialogType,
							   DialogConfiguration configuration,
							   string? scrollableMessage,
							   Window? parent = null)
		{
			// Show window as modal dialog
			var result = _windowService.ShowDialog<DialogWindow, IMessageWindowViewModel>
				(
					x => OnDialogShowing(x, dialogType,
										 configuration, scrollableMessage),
					parent
				);

			// Null is treated as declined, matching the task-list overload.
			return result ?? false;
		}

		#endregion
	}
}
