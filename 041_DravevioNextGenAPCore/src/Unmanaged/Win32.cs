/*
 * Declares user32 entry points and the native structures they fill, for P/Invoke. The structs use
 * sequential layout so their fields keep the native order. MONITORINFOEX is a class, so it goes by
 * reference and GetMonitorInfo fills it in place. MouseHelper reads the cursor through
 * GetCursorPos and maps it into a visual's coordinates.
 */
using System;
using System.Runtime.InteropServices;

namespace Dravevio.NextGenAP.Core.Unmanaged
{
    /// <summary>
    /// The user32 calls the editor makes for window styles and monitor work areas.
    /// </summary>
    public static class Win32
    {
        public const int GWL_EXSTYLE = -20;
        /// <summary>
        /// These are bit flags, so several of them combine into one extended style value, read and
        /// written with GetWindowLong/SetWindowLong at index GWL_EXSTYLE.
        /// </summary>
        public const int WS_EX_TRANSPARENT = 0x20;
        public const int WS_EX_LAYERED = 0x80000;

        public enum SPI
        {
            SPI_GETWORKAREA = 48
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            /// <summary>
            /// Example: left 100 and right 1380 give a width of 1280; a rectangle whose right lies
            /// left of its left gives a negative width.
            /// </summary>
            public int width => right - left;

            public int height => bottom - top;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFOEX
        {
            /// <summary>
            /// Set to the marshaled size of this class before the call, so the native side knows
            /// how much of the structure to fill.
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFOEX));
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szDevice = string.Empty;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int nIndex);

        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromWindow(HandleRef hwnd, int dwFlags);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool GetMonitorInfo(HandleRef hmonitor, [In, Out] MONITORINFOEX info);

        [DllImport("user32.dll")]
        public static extern bool SystemParametersInfo(int nAction, int nParam, ref RECT rc, int nUpdate);

        public static bool SystemParametersInfo(SPI nAction, int nParam, ref RECT rc, int nUpdate)
        {
            return SystemParametersInfo((int)nAction, nParam, ref rc, nUpdate);
        }

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out POINT point);
    }
}
