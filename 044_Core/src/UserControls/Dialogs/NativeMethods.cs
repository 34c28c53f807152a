/*
 * Declares the user32 calls that read and write window long values, with separate 32-bit and
 * 64-bit entry points, because GetWindowLongPtr and SetWindowLongPtr are exported only by 64-bit
 * user32. The caller must use the pair that matches the process bitness.
 */
using System;
using System.Runtime.InteropServices;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// helper class to disable window close button
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        internal static extern IntPtr GetWindowLongPtr32(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        internal static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Takes and returns int, so it fits only 32-bit values.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        internal static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        internal static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
    }
}
