/*
 * Shows a topmost splash window with a message and a progress bar while other work runs. It
 * centres itself once over a parent window on its first usable layout pass, and it strips the
 * system menu from its native window once the handle exists. One Show overload hands the progress
 * bar to the caller. The other makes the bar indeterminate and stores the message text block in a
 * static field. SetMessage and SetProgressColor post their changes through the application
 * dispatcher, while ConfigureProgress and UpdateProgress set the bar directly and so need the UI
 * thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace Core.UserControls.Dialogs
{
    public partial class TorvimexSplashScreen : Window
    {
        private const int GWL_STYLE = -16;
        /// <summary>
        /// Win32 style bit for the title-bar window menu; clearing it also hides the caption
        /// buttons that depend on it.
        /// </summary>
        private const int WS_SYSMENU = 0x80000;

        /// <summary>
        /// Static, so it holds the text block of the most recent splash created by the returning
        /// Show overload, not of each instance.
        /// </summary>
        private static TextBlock messageText;
        private Window parentWindow;
        /// <summary>
        /// Set after the first successful centring so later layout passes never move the window
        /// again.
        /// </summary>
        private bool positioned;

        public TorvimexSplashScreen()
        {
            InitializeComponent();
        }

        public static IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex)
        {
            // A pointer size of 8 means a 64-bit process, which needs the pointer-width native
            // call.
            if (IntPtr.Size == 8)
            {
                return NativeMethods.GetWindowLongPtr64(hWnd, nIndex);
            }
            else
            {
                return NativeMethods.GetWindowLongPtr32(hWnd, nIndex);
            }
        }

        public static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            if (IntPtr.Size == 8)
            {
                return NativeMethods.SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
            }
            else
            {
                // The 32-bit call takes and returns an int, so the value is narrowed going in and
                // widened coming back.
                return new IntPtr(NativeMethods.SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));
            }
        }

        private void HideSystemMenu(Window window)
        {
            IntPtr handle = new WindowInteropHelper(window).Handle;
            IntPtr style = GetWindowLongPtr(handle, GWL_STYLE);
            style = (IntPtr)(style.ToInt32() & ~WS_SYSMENU);
            SetWindowLongPtr(handle, GWL_STYLE, style);
        }

        /// <summary>
        /// Leaves messageText untouched, so SetMessage has no effect on a splash shown this way;
        /// the caller drives the progress bar instead.
        /// </summary>
        public static void Show(Window parent, string title, string message, out ProgressBar progress, out Window wnd)
        {
            TorvimexSplashScreen splash = new TorvimexSplashScreen() { parentWindow = parent };
            splash.Title = title;
            splash.Msg.Text = message;
            progress = splash.Progress;
            wnd = splash;
            splash.Topmost = true;
            // Manual placement leaves positioning to OnLayoutUpdated, which centres over the
            // parent.
            splash.WindowStartupLocation = WindowStartupLocation.Manual;
            splash.Show();
        }

        public static TorvimexSplashScreen Show(Window parent, string title, string message, out Window wnd)
        {
            TorvimexSplashScreen splash = new TorvimexSplashScreen() { parentWindow = parent };
            splash.Title = title;
            splash.Msg.Text = message;
            messageText = splash.Msg;
            splash.Progress.IsIndeterminate = true;
            wnd = splash;
            splash.Topmost = true;
            splash.WindowStartupLocation = WindowStartupLocation.Manual;
            splash.Show();
            return splash;
        }

        public void ConfigureProgress(double min, double max)
        {
            Progress.Minimum = min;
            Progress.Maximum = max;
        }

        public void SetMessage(string message)
        {
            // Only the returning Show overload sets this, so otherwise the call does nothing.
            if (messageText == null)
            {
                return;
            }
            if (Application.Current == null)
            {
                return;
            }
            // BeginInvoke queues the change and returns at once, so this may be called from worker
            // threads.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => messageText.Text = message), DispatcherPriority.Normal);
        }

        public void SetProgressColor(Brush foreGround)
        {
            if (foreGround == null)
            {
                return;
            }
            if (Application.Current == null)
            {
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() => Progress.Foreground = foreGround), DispatcherPriority.Normal);
        }

        public void UpdateProgress(double val)
        {
            Progress.Value = val;
        }

        private void OnClosed(object sender, EventArgs e)
        {
            // Detaches all three handlers so the closed window no longer holds subscriptions to
            // its own events.
            SourceInitialized -= OnSourceInitialized;
            LayoutUpdated -= OnLayoutUpdated;
            Closed -= OnClosed;
        }

        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            if (parentWindow == null)
            {
                return;
            }
            if (positioned)
            {
                return;
            }
            // Skips passes where the parent has no real position yet; a later pass retries.
            if (double.IsNaN(parentWindow.Top) || double.IsInfinity(parentWindow.Top))
            {
                return;
            }
            double parentTop = parentWindow.Top;
            double parentLeft = parentWindow.Left;
            double parentWidth = parentWindow.Width;
            double parentHeight = parentWindow.Height;
            // Center over the parent window
            Top = parentTop + parentHeight / 2d - Height / 2d;
            // Example: parent Top 100 and Height 600 with splash Height 200 gives Top = 100 + 300
            // - 100 = 300.
            Left = parentLeft + parentWidth / 2d - Width / 2d;
            positioned = true;
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            // SourceInitialized is raised once the native handle exists, which is the earliest
            // point its style can be changed.
            HideSystemMenu(this);
        }
    }
}
