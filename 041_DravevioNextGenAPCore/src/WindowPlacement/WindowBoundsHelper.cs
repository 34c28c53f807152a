/*
 * Finds the screen position of a window's top-left corner. A restored window reports its Left and
 * Top directly. A maximized window instead reports the origin of the work area of its nearest
 * monitor, or of the system work area when no monitor count is available.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Dravevio.NextGenAP.Core.Unmanaged;

namespace WindowPlacement
{
    internal static class WindowBoundsHelper
    {
        private const int SPI_GETWORKAREA = 48;
        private const int SM_CMONITORS = 80;
        private const int MONITOR_DEFAULTTONEAREST = 2;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetWindowOrigin(this object e)
        {
            // Throws InvalidCastException when the argument is not a Window.
            Window window = (Window)e;
            if (window.WindowState != WindowState.Maximized)
            {
                return new Point(window.Left, window.Top);
            }

            Int32Rect int32Rect;
            // A monitor count of zero sends the lookup to the system work area instead.
            if (Win32.GetSystemMetrics(SM_CMONITORS) != 0)
            {
                WindowInteropHelper windowInteropHelper = new WindowInteropHelper(window);
                // EnsureHandle creates the window handle if needed. The nearest-monitor flag still
                // yields a monitor when the window lies off every screen.
                IntPtr hMonitor = Win32.MonitorFromWindow(new HandleRef(null, windowInteropHelper.EnsureHandle()), MONITOR_DEFAULTTONEAREST);
                Win32.MONITORINFOEX mONITORINFOEX = new Win32.MONITORINFOEX();
                Win32.GetMonitorInfo(new HandleRef(null, hMonitor), mONITORINFOEX);
                // rcWork is the monitor's area without taskbars and docked bars.
                int32Rect = new Int32Rect(mONITORINFOEX.rcWork.left, mONITORINFOEX.rcWork.top, mONITORINFOEX.rcWork.width, mONITORINFOEX.rcWork.height);
            }
            else
            {
                Win32.RECT rECT = default(Win32.RECT);
                Win32.SystemParametersInfo(SPI_GETWORKAREA, 0, ref rECT, 0);
                int32Rect = new Int32Rect(rECT.left, rECT.top, rECT.width, rECT.height);
            }
            // Only the origin is returned; the work area's width and height are dropped.
            return new Point(int32Rect.X, int32Rect.Y);
        }
    }
}
