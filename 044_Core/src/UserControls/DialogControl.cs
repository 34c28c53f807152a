using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Core.Common;
using Core.Lib.Interface;
using Core.Utils;

namespace Core.UserControls
{
	/// <summary>
	/// Custom dialog window
	/// </summary>
	public class DialogControl : System.Windows.Controls.UserControl
	{
		private readonly Core.Interfaces.IPumpMessage _pumpMessageImpl;
		private Core.Common.CustomDialog _customWindow = null;
		private System.EventHandler _closedEvent;
		private bool _disableCloseButton = false;
		private DialogEnums.ButtonShowType _showButtons = DialogEnums.ButtonShowType.Both;
		private bool _waitUntilRenderFinished;

		public static readonly DependencyProperty DialogTitleProperty = DependencyProperty.Register("DialogTitle", typeof(string),
				typeof(DialogControl), new UIPropertyMetadata(string.Empty));

		public static readonly DependencyProperty DialogWidthProperty = DependencyProperty.Register("DialogWidth", typeof(int),
				typeof(DialogControl), new UIPropertyMetadata(300));
		/// <summary>
		/// The field name is misspelled, but the registered name "DialogHeight" is what bindings
		/// use.
		/// </summary>
		public static readonly DependencyProperty DialogHeigthProperty = DependencyProperty.Register("DialogHeight", typeof(int),
				typeof(DialogControl), new UIPropertyMetadata(300));

		public static readonly DependencyProperty DialogOkButtonTextProperty = DependencyProperty.Register("DialogOkButtonText", typeof(string),
				typeof(DialogControl), new UIPropertyMetadata("Ok"));
		/// <summary>
		/// No default metadata is given, so the value would be false; the constructor sets it to
		/// true.
		/// </summary>
		public static readonly DependencyProperty CanResizeWithGripProperty = DependencyProperty.Register("DialogCanResizeWithGrip", typeof(bool),
			typeof(DialogControl));

		public static readonly DependencyProperty DialogCancelButtonTextProperty = DependencyProperty.Register("DialogCancelButtonText", typeof(string),
				typeof(DialogControl), new UIPropertyMetadata("Cancel"));

		public static readonly DependencyProperty DialogEnsureWindowSizeProperty = DependencyProperty.Register("DialogEnsureWindowSize", typeof(bool),
				typeof(DialogControl), new UIPropertyMetadata(false));

		public static readonly DependencyProperty DialogWindowStartUpLocationProperty = DependencyProperty.Register("DialogWindowStartUpLocation", typeof(System.Windows.WindowStartupLocation),
				typeof(DialogControl), new UIPropertyMetadata(System.Windows.WindowStartupLocation.CenterOwner));

		public static readonly DependencyProperty ParentWindowProperty = DependencyProperty.Register("ParentWindow", typeof(System.Windows.Window),
				typeof(DialogControl), new UIPropertyMetadata(null));

		/// <summary>
		/// default contructor
		/// </summary>
		public DialogControl()
		{
			_pumpMessageImpl = new PumpMessage();

			// Defaults the owner to the application's main window. Set ParentWindow before
			// CreateCustomWindow to use another owner.
			this.ParentWindow = Core.Lib.Utils.Helpers.MainWindow;
			this.ShowButtons = DialogEnums.ButtonShowType.Both;
			this.DialogCanResizeWithGrip = true;
		}

		/// <summary>
		/// close the window
		/// </summary>
		public event System.EventHandler Closed
		{
			// Lock-free add: retries Combine until no other thread has replaced _closedEvent in
			// between. Adding the same handler twice registers it twice.
			add
			{
				EventHandler handler = _closedEvent;
				EventHandler desired;
				do
				{
					desired = (EventHandler)System.Delegate.Combine(handler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref _closedEvent, desired, handler);
				} while (handler != desired);
			}
			// Lock-free remove, using the same retry loop. Removing a handler that was never added
			// leaves the list unchanged.
			remove
			{
				EventHandler handler = _closedEvent;
				EventHandler desired;
				do
				{
					desired = (EventHandler)System.Delegate.Remove(handler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref _closedEvent, desired, handler);
				} while (handler != desired);
			}
		}

		/// <summary>
		/// Set the flag of the close button enable
		/// </summary>
		public bool DisableCloseButton
		{
			get { return _disableCloseButton; }
			set { _disableCloseButton = value; }
		}

		/// <summary>
		/// get or set show buttons
		/// </summary>
		public Core.Lib.Interface.DialogEnums.ButtonShowType ShowButtons
		{
			get { return _showButtons; }
			set { _showButtons = value; }
		}

		/// <summary>
		/// get or set wait until rendering finished
		/// </summary>
		public bool WaitUntilRenderFinished
		{
			get { return _waitUntilRenderFinished; }
			set { _waitUntilRenderFinished = value; }
		}

		/// <summary>
		/// Get or set the title of the dialog
		/// </summary>
		public string DialogTitle
		{
			get { return (string)GetValue(DialogTitleProperty); }
			set { SetValue(DialogTitleProperty, value); }
		}

		/// <summary>
		/// Get or set the width the dialog
		/// </summary>
		public int DialogWidth
		{
			get { return (int)GetValue(DialogWidthProperty); }
			set { SetValue(DialogWidthProperty, value); }
		}

		/// <summary>
		/// Get or set the height the dialog
		/// </summary>
		public int DialogHeight
		{
			get { return (int)GetValue(DialogHeigthProperty); }
			set { SetValue(DialogHeigthProperty, value); }
		}

		/// <summary>
		/// Get or set the ok button text of the dialog
		/// </summary>
		public string DialogOkButtonText
		{
			get { return (string)GetValue(DialogOkButtonTextProperty); }
			set { SetValue(DialogOkButtonTextProperty, value); }
		}

		/// <summary>
		/// Get or set use grip in custom sized window to resize itself
		/// </summary>
		public bool DialogCanResizeWithGrip
		{
			get { return (bool)GetValue(CanResizeWithGripProperty); }
			set { SetValue(CanResizeWithGripProperty, value); }
		}

		/// <summary>
		/// Get or set the cancel button text of the dialog
		/// </summary>
		public string DialogCancelButtonText
		{
			get { return (string)GetValue(DialogCancelButtonTextProperty); }
			set { SetValue(DialogCancelButtonTextProperty, value); }
		}

		/// <summary>
		/// Get or set the flag if the window size is to ensure
		/// </summary>
		public bool DialogEnsureWindowSize
		{
			get { return (bool)GetValue(DialogEnsureWindowSizeProperty); }
			set { SetValue(DialogEnsureWindowSizeProperty, value); }
		}

		/// <summary>
		/// Get or set the startup location of the window
		/// </summary>
		public System.Windows.WindowStartupLocation DialogWindowStartUpLocation
		{
			get { return (System.Windows.WindowStartupLocation)GetValue(DialogWindowStartUpLocationProperty); }
			set { SetValue(DialogWindowStartUpLocationProperty, value); }
		}

		/// <summary>
		/// Get or set the parent window
		/// </summary>
		public System.Windows.Window ParentWindow
		{
			get { return (System.Windows.Window)GetValue(ParentWindowProperty); }
			set { SetValue(ParentWindowProperty, value); }
		}

		/// <summary>
		/// close the custom window
		/// </summary>
		public virtual void CloseCustomWindow()
		{
			if (_customWindow != null)
			{
				// Closing and refocusing run on the UI thread, so this method can be called from
				// any thread. _customWindow is checked again inside because it may already have
				// been cleared by an earlier queued close.
				ThreadUtil.ExecuteInUiThread(() =>
				{
					if (_customWindow != null)
					{
						_customWindow.Close();
					}

					// ensure the main window is focused
					Application application = Application.Current;
					Window mainWindow = application?.MainWindow;
					mainWindow?.Focus();

					// Clearing the reference makes a repeated CloseCustomWindow a no-op.
					_customWindow = null;
				}, DispatcherPriority.Normal);
			}
		}

		/// <summary>
		/// create custom window for wizard
		/// </summary>
		public virtual void CreateCustomWindow()
		{
			// Detaches the content from this control before handing it to the dialog. A UIElement
			// can have only one logical parent.
			this.RemoveLogicalChild(this.Content);

			this._customWindow = new Core.Common.CustomDialog(this.Content as UIElement, this.ParentWindow)
			{
				Title = this.DialogTitle,
				WindowStartupLocation = this.DialogWindowStartUpLocation,
				Width = this.DialogWidth,
				Height = this.DialogHeight,
				IsWindowSizeEnsured = this.DialogEnsureWindowSize,
				OkButtonName = this.DialogOkButtonText,
				CancelButtonName = this.DialogCancelButtonText,
				DataContext = this.DataContext,
				ShowButtons = this.ShowButtons,
				CanResizeWithGrip = this.DialogCanResizeWithGrip
			};

			// Called after the initializer so ShowButtons is already assigned when visibilities
			// are computed.
			_customWindow.DetermineButtonVisibilities();

			#region signals

			EventHandler handler = null;
			System.Threading.ManualResetEventSlim resetEvent = new ManualResetEventSlim(false);

			// Detaches itself on the first ContentRendered so the event is not raised twice, then
			// signals the wait loop below. It falls back to the sender only when _customWindow is
			// already null.
			handler = (sender, e) =>
			{
				Window window = null;

				if ((_customWindow != null) && (_customWindow is Window))
				{
					window = _customWindow;
				}
				else
				{
					window = sender as Window;
				}

				if (window != null)
				{
					window.ContentRendered -= handler;
				}

				resetEvent.Set();
			};

			#endregion

			// OnClosed forwards the dialog's Closed event to subscribers of this control's Closed
			// event.
			_customWindow.Closed += new System.EventHandler(OnClosed);

			// Evaluated each time the dialog asks whether it may close, so changing
			// DisableCloseButton takes effect while the window is open.
			_customWindow.CanCloseDelegate = () => !this.DisableCloseButton;

			// Without waiting, the window is shown and the method returns at once. The render
			// handler is never attached, so resetEvent is never set.
			if (this.WaitUntilRenderFinished == false)
			{
				_customWindow.Show();
				return;
			}

			// Subscribes before Show() so the first ContentRendered cannot be missed.
			_customWindow.ContentRendered += handler;

			_customWindow.Show();

			// wait until the window is rendered and
			// execute the message loop meanwhile
			{
				int i;

				// Waits at most 30 × 100 ms, so about 3 seconds. If ContentRendered has not fired
				// by then, the method returns anyway and the window stays open.
				for (i = 0; i < 30; i++)
				{
					if (resetEvent.IsSet)
					{
						break;
					}

					Thread.Sleep(100);

					// Sleeping alone would block the UI thread and keep the window from ever
					// rendering. Pumping messages here lets ContentRendered fire while this method
					// is still on the stack.
					_pumpMessageImpl.DoEvents();
				}
			}
		}

		/// <summary>
		/// OnClosed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnClosed(object sender, System.EventArgs e)
		{
			// Copies the delegate first, so a concurrent unsubscribe cannot make it null between
			// the check and the call.
			EventHandler handler = _closedEvent;

			if (handler == null)
			{
				return;
			}

			handler(sender, e);
		}
	}
}
