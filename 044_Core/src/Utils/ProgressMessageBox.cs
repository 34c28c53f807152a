/*
 * Shows a topmost, modeless progress window above a parent window. The bar is either determinate,
 * driven by the caller, or indeterminate. An optional cancel button runs a callback supplied by
 * the caller. Each static Show overload builds and displays the window, then returns it through
 * out parameters. Once the native window exists, its system-menu style is cleared; on the first
 * layout pass where the parent has a usable position, the box centres itself on the parent once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace Core.Utils
{
	public partial class ProgressMessageBox : Window
	{
		Window parent;

		/// <summary>
		/// Set after the first centring so later layout passes leave the position alone.
		/// </summary>
		bool close = false;
		StopWorkCallBack cancelCallBack;
		
		/// <summary>
		/// Uses GetWindowLongPtr in 64-bit processes and GetWindowLong in 32-bit ones.
		/// </summary>
		public static IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex)
		{
			if (IntPtr.Size == 8)
			{
				return GetWindowLongPtr64(hWnd, nIndex);
			}
			return GetWindowLong32(hWnd, nIndex);
		}
		
		[DllImport("user32.dll", EntryPoint = "GetWindowLong")]
		private static extern IntPtr GetWindowLong32(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
		private static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);
		
		public static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
		{
			if (IntPtr.Size == 8)
			{
				return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
			}
			// In 32-bit processes the new value is narrowed to Int32 and the previous value is
			// widened back.
			return new IntPtr(SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));
		}

		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		private static extern Int32 SetWindowLong32(IntPtr hWnd, Int32 nIndex, Int32 dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
		private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
		
		void SetMinimizeButton(Window win)
		{
			const int GWL_STYLE = (-16);   // Retrieves the window styles
			const int WS_SYSMENU = 0x00080000;

			IntPtr hWnd = new WindowInteropHelper(win).Handle;
			IntPtr oldWinLongVal = GetWindowLongPtr(hWnd, GWL_STYLE);
			// Clears only the WS_SYSMENU bit and keeps all other style bits, which removes the
			// caption's system menu and buttons.
			IntPtr newWinLongVal = (IntPtr)((Int32)oldWinLongVal & ~WS_SYSMENU);
			SetWindowLongPtr(hWnd, GWL_STYLE, newWinLongVal);
		}
		
		public ProgressMessageBox()
		{
			InitializeComponent();
		}

		public static void Show(Window parent, string title, string message, out ProgressBar progress, out Window wnd, StopWorkCallBack cancel)
		{
			// Only this overload hands out the bar and leaves it determinate, so the caller sets
			// its range and value.
			var wn = new ProgressMessageBox { parent = parent };
			wn.Title = title;
			wn.Msg.Text = message;
			wn.Topmost = true;
			// Manual placement lets the Top and Left computed in WindowLayoutUpdated take effect.
			wn.WindowStartupLocation = WindowStartupLocation.Manual;
			wn.cancelCallBack = cancel;
			wn.Show();
			wnd = wn;
			progress = wn.Progress;
		}
		
		public static void Show(Window parent, string title, string message, out Window wnd)
		{
			var wn = new ProgressMessageBox { parent = parent };
			wn.Title = title;
			wn.parent = parent;
			wn.Msg.Text = message;
			wn.Topmost = true;
			wn.WindowStartupLocation = WindowStartupLocation.Manual;
			wn.Show();
			wnd = wn;
			wn.ButtonCancel.Visibility = Visibility.Hidden;
			wn.Progress.IsIndeterminate = true;
		}

		public static void Show(Window parent, string title, string message, out Window wnd, StopWorkCallBack cancel)
		{
			var wn = new ProgressMessageBox { parent = parent };
			wn.Title = title;
			wn.parent = parent;
			wn.Msg.Text = message;
			wn.Topmost = true;
			wn.WindowStartupLocation = WindowStartupLocation.Manual;
			wn.cancelCallBack = cancel;
			wn.Show();
			wnd = wn;
			wn.ButtonCancel.Visibility = Visibility.Visible;
			wn.Progress.IsIndeterminate = true;
		}

		public void ConfigureProgress(double min, double max)
		{
			Progress.Minimum = min;
			Progress.Maximum = max;
		}

		public void UpdateProgress(double val)
		{
			Progress.Value = val;
		}

		void ButtonCancelClick(object sender, RoutedEventArgs e)
		{
			// With no callback a click does nothing; the window never closes itself here.
			if (cancelCallBack != null)
				cancelCallBack();
		}

		void WindowLayoutUpdated(object sender, EventArgs e)
		{
			if (parent == null || close)
				return;
			// Returns without setting close, so a later layout pass retries once the parent has a
			// real position.
			if (double.IsNaN(parent.Top) || double.IsInfinity(parent.Top))
				return;
			// x holds the parent's Top and y its Left. Example: parent Top 100 and Height 400, box
			// Height 100, gives Top 100 + 200 - 50 = 250.
			double x = parent.Top, y = parent.Left;
			Top = x + parent.Height / 2 - this.Height / 2;
			Left = y + parent.Width / 2 - this.Width / 2;
			close = true;
		}

		void WindowSourceInitialized(object sender, EventArgs e)
		{
			// Done at SourceInitialized because the window handle exists from then on.
			this.SetMinimizeButton(this);
		}
	}
}
