using DRAVEVIO.DriveStartup.Forms.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
	public static class Win32
	{
		public const int ERROR_NOT_ENOUGH_MEMORY = 8;

		public const int ERROR_NO_MORE_USER_HANDLES = 1158;

		public const int WM_PAINT = 15;

		[System.Runtime.InteropServices.DllImport("user32")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		[System.Runtime.InteropServices.DllImport("user32")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessageA")]
		public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, object lParam);

		/// <summary>
		/// Returns the scaling factor for the computer display in the x monitor
		/// </summary>
		/// <returns></returns>
		public static float GetDisplayScalingFactorX(Control control)
		{
			// 96 DPI is the 100% baseline, so 120 DPI gives 1.25 and 144 DPI gives 1.5.
			return GetDisplaySettings(control).Width / 96f;
		}

		/// <summary>
		/// Returns the scaling factor for the computer display in the y monitor
		/// </summary>
		/// <returns></returns>
		public static float GetDisplayScalingFactorY(Control control)
		{
			return GetDisplaySettings(control).Height / 96f;
		}

		/// <summary>
		/// Returns the DPI values as the width and height for the computer's display
		/// </summary>
		/// <returns></returns>
		public static SizeF GetDisplaySettings(Control control)
		{
			// This creates the control's window handle if there is none yet, so it must run on the
			// thread that owns the control.
			Graphics graphics = control.CreateGraphics();
			float dpiX = graphics.DpiX;
			float dpiY = graphics.DpiY;
			return new SizeF(dpiX, dpiY);
		}

		/// <summary>
		/// Checks if the Win32 exception is creating window handle Help link:
		/// https://msdn.microsoft.com/en-us/library/windows/desktop/ms679360(v=vs.85).aspx
		/// </summary>
		/// <param name="win32Ex">The win32Ex.</param>
		/// <returns></returns>
		public static bool IsErrorCreatingWindowHandle(this Win32Exception win32Ex)
		{
			return win32Ex.Message.StartsWith("");
		}

		/// <summary>
		/// Scales the control.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="factor">The factor.</param>
		/// <param name="specified">The specified.</param>
		public static void ScaleControl(Control control, SizeF factor, BoundsSpecified specified)
		{
			// Only the font is scaled, and only by the horizontal factor; a 9pt font with a factor
			// of 1.25 becomes 11.25pt.
			control.Font = new Font(control.Font.FontFamily, control.Font.Size * factor.Width, control.Font.Style);
		}

		/// <summary>
		/// Scales down control.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="factor">The factor.</param>
		/// <param name="specified">The specified.</param>
		public static void ScaleDownControl(Control control, SizeF factor, BoundsSpecified specified)
		{
			// Dividing by the current display factor undoes the system scaling, so a 12pt font at
			// 120 DPI becomes 9.6pt.
			control.Font = new Font(control.Font.FontFamily, control.Font.Size / GetDisplayScalingFactorX(control), control.Font.Style);
		}
	}
}
