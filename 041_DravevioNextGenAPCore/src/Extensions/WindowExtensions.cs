/*
 * Returns a window's top-left position: its Left and Top when not maximized, otherwise the
 * top-left corner of a Win32 work area, taken from the window's monitor via MonitorFromWindow and
 * GetMonitorInfo when GetSystemMetrics(80) is nonzero, or from SystemParametersInfo otherwise.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Dravevio.NextGenAP.Core.Unmanaged;
using Point = System.Windows.Point;

namespace Dravevio.NextGenAP.Core.Extensions
{
    internal static class WindowExtensions
    {
        /// <summary>Gets the top left position of the window, using the work area of its monitor when it is maximized.</summary>
        /// <param name="source">The window.</param>
        /// <returns>The <see cref="Point"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetActualPosition(this object source)
        {
            // The extension targets object, so any argument that is not a Window throws
            // InvalidCastException here.
            var window = (Window)source;

            if (window.WindowState != WindowState.Maximized)
            {
                return new Point(window.Left, window.Top);
            }

            Int32Rect workArea;

            if (Win32.GetSystemMetrics(80) != 0)
            {
                // EnsureHandle creates the native handle if the window has none yet, so the
                // monitor lookup works even before the window is shown.
                var helper = new WindowInteropHelper(window);
                var monitor = Win32.MonitorFromWindow(new HandleRef(null, helper.EnsureHandle()), 2);
                var info = new Win32.MONITORINFOEX();
                Win32.GetMonitorInfo(new HandleRef(null, monitor), info);
                workArea = new Int32Rect(info.rcWork.left, info.rcWork.top, info.rcWork.width, info.rcWork.height);
            }
            else
            {
                var rect = default(Win32.RECT);
                Win32.SystemParametersInfo(Win32.SPI.SPI_GETWORKAREA, 0, ref rect, 0);
                workArea = new Int32Rect(rect.left, rect.top, rect.width, rect.height);
            }

            return new Point(workArea.X, workArea.Y);
        }
    }
}
