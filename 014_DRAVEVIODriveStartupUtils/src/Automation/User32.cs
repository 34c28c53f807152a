/*
 * Declares the user32 calls that walk a window's child windows and read each child's text and
 * class name.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DRAVEVIO.DriveStartup.Utils.Automation
{
    /// <summary>
    /// The window calls that the controls structure builder makes.
    /// </summary>
    internal static class User32
    {
        /// <summary>
        /// Returning false from the callback stops EnumChildWindows early.
        /// </summary>
        public delegate bool EnumChildCallback(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool EnumChildWindows(IntPtr hWndParent, EnumChildCallback lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowTextLength(IntPtr hWnd);

        /// <summary>
        /// nMaxCount counts the terminating null, so the buffer needs GetWindowTextLength plus one
        /// to hold the whole text.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
    }
}
