/*
 * Declares P/Invoke bindings to Windows kernel32 and winmm functions for timer resolution,
 * waiting, event creation, high-resolution counters and free disk space.
 */
using System;
using System.Runtime.InteropServices;

namespace NativeInterop
{
	static class NativeTimer
	{
		[DllImport("kernel32.dll")]
		internal static extern bool SwitchToThread();

		[DllImport("kernel32", SetLastError = true)]
		internal static extern UInt32 WaitForSingleObject(IntPtr hHandle, UInt32 dwMilliseconds);

		/// <summary>
		/// Windows expects each timeBeginPeriod call to be matched by a timeEndPeriod call with the
		/// same period.
		/// </summary>
		[DllImport("winmm.dll")]
		internal static extern UInt32 timeBeginPeriod(UInt32 uPeriod);

		[DllImport("winmm.dll")]
		internal static extern UInt32 timeEndPeriod(UInt32 uPeriod);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		internal static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, String lpName);

		/// <summary>
		/// Sequential layout keeps PeriodMin before PeriodMax, matching the native TIMECAPS
		/// structure; pass its size as uSize.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
		internal struct DeviceCaps
		{
			internal UInt32 PeriodMin;
			internal UInt32 PeriodMax;
		}

		[DllImport("winmm.dll", SetLastError = true)]
		internal static extern UInt32 timeGetDevCaps(ref DeviceCaps lpTimeCaps, UInt32 uSize);

		[DllImport("Kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern bool GetDiskFreeSpace(String lpRootPathName, out UInt32 lpSectorsPerCluster, out UInt32 lpBytesPerSector, out UInt32 lpNumberOfFreeClusters, out UInt32 lpTotalNumberOfClusters);

		/// <summary>
		/// Counter ticks divided by this frequency give seconds, e.g. 30,000,000 ticks at
		/// 10,000,000 per second is 3 s.
		/// </summary>
		[DllImport("kernel32.dll")]
		internal static extern bool QueryPerformanceFrequency(out long lpFrequency);

		[DllImport("kernel32.dll")]
		internal static extern bool QueryPerformanceCounter(out long lpPerformanceCount);
	}
}
