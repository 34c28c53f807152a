/*
 * Extends the WinForms label so that, when it is disabled and DisabledColor is set, its text is
 * drawn again over the base painting in that color. The static constructor finds a non-public
 * parameterless method of the base label once, through reflection. Each such paint calls that
 * method to get the text format flags.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
	[ToolboxBitmap(typeof(Label), "Resources.DRAVEVIO.DriveStartup.Forms.Label.bmp")]
	public partial class Label : System.Windows.Forms.Label
	{
		private static MethodInfo textFormatFlagsMethod;

		private Color? disabledColor;

		static Label()
		{
			textFormatFlagsMethod = typeof(System.Windows.Forms.Label).GetMethod((string)oC5qpQUJEP6TDFdin2.h85OQPrtbSFeEwibJ3.k04PeKrLlt(88), BindingFlags.Instance | BindingFlags.NonPublic, Type.DefaultBinder, Type.EmptyTypes, null);
		}

		public Color? DisabledColor
		{
			get
			{
				return disabledColor;
			}
			set
			{
				disabledColor = value;
			}
		}

		/// <summary>
		/// Shrinks the rectangle inward by the padding; e.g. (0,0,100,20) with padding 2 on every
		/// side gives (2,2,96,16).
		/// </summary>
		public static Rectangle DeflateRect(Rectangle rect, Padding padding)
		{
			rect.X += padding.Left;
			rect.Y += padding.Top;
			rect.Width -= padding.Horizontal;
			rect.Height -= padding.Vertical;
			return rect;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (Enabled)
			{
				return;
			}
			Color? color = DisabledColor;
			// With no DisabledColor set, the base label's own disabled drawing stays as is.
			if (!color.HasValue)
			{
				return;
			}
			Rectangle rect = DeflateRect(ClientRectangle, Padding);
			// Uses the base label's own format flags and padded area, so the new text lies exactly
			// over the text base.OnPaint drew.
			TextRenderer.DrawText(e.Graphics, Text, Font, rect, color.Value, GetTextFormatFlags());
		}

		private TextFormatFlags GetTextFormatFlags()
		{
			MethodInfo methodInfo = textFormatFlagsMethod;
			object[] parameters = Type.EmptyTypes;
			return (TextFormatFlags)methodInfo.Invoke(this, parameters);
		}

		public Label()
		{
			GsTsEr69p3PVm7COXWa(this);
		}
	}
}
