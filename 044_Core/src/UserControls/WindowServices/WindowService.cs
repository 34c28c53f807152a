/*
 * Creates windows and their view models through the Unity container, shows them modeless or as
 * dialogs, and closes them on request. Show and ShowDialog first move onto the dispatcher thread
 * when needed, then CreateWindow links window and view model and hooks both handlers. Every close
 * attempt is cancelled until Close detaches that handler; after closing, handlers are removed and
 * Closed is raised.
 */
namespace Core.UserControls.WindowServices
{
	using System;
    using System.ComponentModel;
    using System.Threading;

    using Core.Lib.Extensions;
    using Core.Lib.Interface;
    using Core.Lib.Threading;

    using Microsoft.Practices.Prism.PubSubEvents;
    using Unity;

    using Window = System.Windows.Window;
	using WindowStartupLocation = System.Windows.WindowStartupLocation;

	public class WindowService : IWindowService
	{
		#region Fields

		private readonly IDispatcherProxy dispatcherProxy;
		private readonly IUnityContainer unityContainer;

		/// <summary>
		/// Backing delegate for Closed; the accessors replace it by compare-exchange, so readers
		/// copy it to a local before invoking.
		/// </summary>
		private EventHandler closed;

		#endregion


		#region Constructors and Deconstructors

		public WindowService(IUnityContainer unityContainer, IDispatcherProxy dispatcherProxy)
		{
			this.unityContainer = unityContainer;
			this.dispatcherProxy = dispatcherProxy;
		}

		#endregion
		#region Public Events

		/// <summary>
		/// The name is <c>Closed</c>.
		/// </summary>
		public event EventHandler Closed
		{
			add
			{
				EventHandler handler;
				EventHandler oldHandler;

				// Retries if another thread swapped the delegate between the read and the
				// exchange, so no concurrent subscription is lost.
				do
				{
					handler = closed;
					oldHandler = handler;
					handler = (EventHandler)Delegate.Combine(oldHandler, value);
				} while (oldHandler != Interlocked.CompareExchange(ref closed, handler, oldHandler));
			}
			remove
			{
				EventHandler handler;
				EventHandler oldHandler;

				do
				{
					handler = closed;
					oldHandler = handler;
					handler = (EventHandler)Delegate.Remove(oldHandler, value);
				} while (oldHandler != Interlocked.CompareExchange(ref closed, handler, oldHandler));
			}
		}
		#endregion
		#region Public Methods and Operators

		public void Close(IDisplayable window)
		{
			Close(window, null);
		}

		public void Close(IDisplayable window, bool? result)
		{
			if (window == null || window.IsVisible == false)
			{
				return;
			}

			// remove handler to avoid cancellation of closing of the window
			window.Closing -= OnWindowClosing;

			// A window shown modally with a non-null result gets its DialogResult set instead;
			// every other case closes directly.
			if (YieldsResuls(window) == false || result == null)
			{
				window.Close();
			}
			else
			{
				window.DialogResult = result;
			}
		}

		
		public void Show<TWindow, TViewModel>(Action<TViewModel> viewModelConfigurator = null, Window owner = null)
			where TWindow : IDisplayable
		{
			// Off the dispatcher thread, the call reruns itself through Invoke and returns; with
			// no dispatcher assigned it runs in place.
			if (this.dispatcherProxy.DispatcherAssigned() && !this.dispatcherProxy.CheckAccess())
			{
				dispatcherProxy.Invoke(
					() =>
						{
							Show<TWindow, TViewModel>(viewModelConfigurator, owner);
						});

				return;
			}
			var window = CreateWindow<TWindow, TViewModel>(viewModelConfigurator, owner);
			window.Show();
		}
		
		public bool? ShowDialog<TWindow, TViewModel>(Action<TViewModel> viewModelConfigurator = null, Window owner = null)
			where TWindow : IDisplayable
		{
			if (this.dispatcherProxy.DispatcherAssigned() && !this.dispatcherProxy.CheckAccess())
			{
				// Invoke carries the dialog result back from the dispatcher thread.
				return dispatcherProxy.Invoke(
					() =>
						{
							return ShowDialog<TWindow, TViewModel>(viewModelConfigurator, owner);
						});
			}
			var window = CreateWindow<TWindow, TViewModel>(viewModelConfigurator, owner);
			return window.ShowDialog();
		}
		#endregion
		#region Methods

		private TWindow CreateWindow<TWindow, TViewModel>(Action<TViewModel> viewModelConfigurator = null, Window owner = null)
			where TWindow : IDisplayable
		{
			// The configurator runs after both are resolved but before the view model becomes
			// DataContext.
			var viewModel = unityContainer.Resolve<TViewModel>();
			var window = unityContainer.Resolve<TWindow>();

			if (viewModelConfigurator != null)
			{
				viewModelConfigurator(viewModel);
			}

			window.Owner = owner;
			if (window.Owner != null)
			{
				window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

			}

			window.DataContext = viewModel;
			// This handler cancels every close, so only Close, which detaches it first, can shut
			// the window.
			window.Closing += OnWindowClosing;
			window.Closed += OnWindowClosed;

			return window;
		}

		private bool YieldsResuls(IDisplayable window)
		{
			// WPF windows report modality through IsModal; other IDisplayable types use the
			// dispatcher's thread-modal flag.
			var s = window as Window;
			if (s != null)
			{
				// If window is displayed as a dialog than it can yield dialog results
				return s.IsModal();
			}

			// else window could be a TaskpaneWindow which is starts new thread and is shown as modal thread
			return this.dispatcherProxy.IsThreadModal;
		}

		private void OnWindowClosed(object sender, EventArgs e)
		{
			var window = sender as IDisplayable;

			if (window != null)
			{
				// remove event handlers
				window.Closing -= OnWindowClosing;
				window.Closed -= OnWindowClosed;
			}

			// raise Closed event
			var handler = closed;
			if (handler != null)
			{
				// window is null here when the sender is not IDisplayable.
				handler(this, new DataEventArgs<IDisplayable>(window));
			}
		}

		private void OnWindowClosing(object sender, CancelEventArgs e)
		{
			e.Cancel = true;
		}
		#endregion
	}
}
