/*
 * Sets up a WinForms text box with a single-line border, a width of 140 and a back color that
 * follows ReadOnly: white when editable, ReadOnlyBackColor when read-only. After each paint
 * message it draws a solid ControlDark border around the full control size through a window device
 * context.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
	[ToolboxBitmap(typeof(TextBox), "Resources.DRAVEVIO.DriveStartup.Forms.TextBox.bmp")]
	[DRAVEVIO.DriveStartup.ResourcesLib.Languages.LocalizedDisplayName("SD.Toolbox.Controls.TextBox.DisplayName")]
	public partial class TextBox : System.Windows.Forms.TextBox
	{
		private Color readOnlyBackColor;

		public TextBox()
		{
			MYBZuH64Zab2M0qXQyA(this);
			BorderStyle = BorderStyle.FixedSingle;
			Width = 140;
			ReadOnlyBackColor = Color.WhiteSmoke;
		}

		public new Point Location
		{
			get
			{
				return base.Location;
			}
			set
			{
				base.Location = value;
			}
		}

		[DefaultValue("WhiteSmoke")]
		public Color ReadOnlyBackColor
		{
			get
			{
				return readOnlyBackColor;
			}
			set
			{
				readOnlyBackColor = value;
			}
		}

		protected Color GetBackColor()
		{
			if (!ReadOnly)
			{
				return Color.White;
			}
			return ReadOnlyBackColor;
		}

		protected override void OnReadOnlyChanged(EventArgs e)
		{
			base.OnReadOnlyChanged(e);
			// The back color is only recomputed here, so a changed ReadOnlyBackColor shows after
			// the next ReadOnly change.
			BackColor = GetBackColor();
		}

		protected override void WndProc(ref Message m)
		{
			// Message 15 is WM_PAINT; every other message goes straight to the base handler.
			if (m.Msg != 15)
			{
				base.WndProc(ref m);
				return;
			}
			base.WndProc(ref m);
			// The border is drawn after base.WndProc, so it lands on top of the standard painting.
			IntPtr windowDC = Win32.GetWindowDC(Handle);
			Graphics graphics = Graphics.FromHdc(windowDC);
			DrawBorder(this, graphics);
			Win32.ReleaseDC(m.HWnd, windowDC);
			graphics.Dispose();
		}

		private static void DrawBorder(Control control, Graphics graphics)
		{
			Rectangle rectangle = new Rectangle(0, 0, control.Width, control.Height);
			ControlPaint.DrawBorder(graphics, rectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
		}
	}
}
