/*
 * Shows a progress window on its own background STA thread, sized and placed from a parent window,
 * and lets other threads update it or shut it down. The constructor starts the thread, which
 * creates the window, shows it and runs a dispatcher loop. Each setter first waits briefly for the
 * window to exist, then queues its change onto that thread with BeginInvoke.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Core.UserControls.Dialogs
{
    public class ShowProgressMessage
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ShowProgressMessage(Window parent)
		{
			Initialize(parent);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Close()
		{
			// Stops the worker dispatcher; does nothing if the window never appears.
			if (!WaitForWindow())
			{
				return;
			}
			_window.Dispatcher.InvokeShutdown();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsCancelled()
		{
			return _window != null && _window.Cancelled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetCloseCaption(string caption)
		{
			if (!WaitForWindow())
			{
				return;
			}
			_window.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate()
			{
				_window.SetCloseCaption(caption);
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMessage(string message)
		{
			if (!WaitForWindow())
			{
				return;
			}
			TextBlock msg = (TextBlock)_window.GetMessabox();
			if (msg != null)
			{
				msg.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate()
				{
					msg.Text = message;
				});
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTitle(string title)
		{
			if (!WaitForWindow())
			{
				return;
			}
			_window.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate()
			{
				_window.Title = title;
			});
		}

		/// <summary>
		/// Polls up to 5 times at 100 ms, so a caller blocks for at most about half a second; if
		/// the window still isn't there, the update is dropped.
		/// </summary>
		private bool WaitForWindow()
		{
			if (_window == null)
			{
				int num = 0;
				while (num < 5)
				{
					Thread.Sleep(100);
					if (_window != null)
					{
						break;
					}
					num++;
				}
			}
			return _window != null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Initialize(Window a)
		{
			// The parent's bounds are copied here, on the calling thread, because WPF only allows
			// a Window to be read on its own thread.
			_bounds = new Rect(a.Left, a.Top, a.Width, a.Height);
			_thread = new Thread(RunWindowThread);
			_thread.Name = "Progress Message Thread";
			// WPF windows need an STA thread; as a background thread it won't keep the process
			// alive.
			_thread.SetApartmentState(ApartmentState.STA);
			_thread.IsBackground = true;
			_thread.Start();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RunWindowThread()
		{
			SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));
			_window = new ProgressMessageWindow(_bounds, null);
			// Closing the window ends the dispatcher loop, so the thread can exit.
			_window.Closed += delegate(object s, EventArgs ev)
			{
				Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
			};
			_window.Show();
			// Blocks until Close or the Closed handler shuts the dispatcher down.
			Dispatcher.Run();
		}

		private Rect _bounds;

		private ProgressMessageWindow _window;

		private Thread _thread;
	}
}
