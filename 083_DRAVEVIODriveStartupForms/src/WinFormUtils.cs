/*
 * Runs a delegate asynchronously and blocks the caller until it finishes, while still pumping
 * window messages. EndInvoke then returns the delegate's result.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
	public static class WinFormUtils
	{
		public static T BeginInvokeAndWait<T>(this Func<T> func)
		{
			IAsyncResult result = func.BeginInvoke(OnInvokeCompleted, null);
			// Checks every 50 ms and calls DoEvents so the forms keep painting and handling input
			// while they wait.
			while (!result.IsCompleted)
			{
				Thread.Sleep(50);
				Application.DoEvents();
			}
			return func.EndInvoke(result);
		}

		public static void BeginInvokeAndWait(this Action func)
		{
			IAsyncResult result = func.BeginInvoke(OnInvokeCompleted, null);
			while (!result.IsCompleted)
			{
				Thread.Sleep(50);
				Application.DoEvents();
			}
			func.EndInvoke(result);
		}

		private static void OnInvokeCompleted(IAsyncResult result)
		{
		}
	}
}
