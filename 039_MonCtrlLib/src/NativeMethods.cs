/*
 * Declares internal P/Invoke bindings to kernel32 and winmm. They cover waiting on and creating
 * Win32 event objects, yielding the thread, reading the high-resolution performance counter,
 * setting and querying the system timer resolution, and reading free disk space.
 */
using System;
using System.Runtime.InteropServices;

namespace MonCtrlLib
{
    internal static class NativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        internal struct TimeCaps
        {
            internal uint wPeriodMin;
            internal uint wPeriodMax;
        } // TimeCaps

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);

        [DllImport("kernel32.dll")]
        internal static extern bool SwitchToThread();

        [DllImport("kernel32.dll")]
        internal static extern bool QueryPerformanceCounter(out Int64 count);

        [DllImport("kernel32.dll")]
        internal static extern bool QueryPerformanceFrequency(out Int64 frequency);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        /// <summary>
        /// Each timeBeginPeriod call has to be matched by a timeEndPeriod call with the same value.
        /// </summary>
        [DllImport("winmm.dll")]
        internal static extern uint timeBeginPeriod(uint uMilliseconds);

        [DllImport("winmm.dll")]
        internal static extern uint timeEndPeriod(uint uMilliseconds);

        [DllImport("winmm.dll", SetLastError = true)]
        internal static extern uint timeGetDevCaps(ref TimeCaps timeCaps, uint sizeTimeCaps);

        /// <summary>
        /// Free bytes are sectors per cluster times bytes per sector times free clusters, e.g. 8 ×
        /// 512 × 1,000,000 = 4,096,000,000.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern bool GetDiskFreeSpace(string lpRootPathName,
           out uint lpSectorsPerCluster,
           out uint lpBytesPerSector,
           out uint lpNumberOfFreeClusters,
           out uint lpTotalNumberOfClusters);
    }
}
