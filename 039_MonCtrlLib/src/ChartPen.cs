/*
 * Wraps a GDI+ Pen so a chart and a property grid can edit its colour, dash style and width as
 * plain properties. Each instance creates and owns its pen, hands it out through Pen for drawing
 * and frees it in Dispose. Equality and hashing compare only the three settings, not the pen
 * objects.
 */
#region Imports

using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Drawing.Drawing2D;
using Core.Lib.UserControls.MessageWindowServices;

#endregion

namespace MonCtrlLib
{
	/// <summary>
	/// Simplified pen for use in property grid and Chart class
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	internal class ChartPen : GlobalizedTypeDescriptor, IChartPen, IDisposable
	{
		private readonly IMessageWindowService messageWindowService;
		private Pen pen;

		public ChartPen(IMessageWindowService messageWindowService)
		{
			this.messageWindowService = messageWindowService;
			// A new pen starts black, with the Pen class's default width of 1.
			pen = new Pen(Color.Black);
		}

		// Copies colour, dash style and width of the given pen into a pen of its own.
		public ChartPen(IChartPen copyFrom, IMessageWindowService messageWindowService) : this(messageWindowService)
		{
			// This writes the pen directly, so the transparency check in the Color setter is not
			// applied to copied colours.
			pen.Color = copyFrom.Color;
			pen.DashStyle = copyFrom.DashStyle;
			pen.Width = copyFrom.Width;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object value)
		{
			ChartPen other = value as ChartPen;
			if (other == null)
			{
				return false;
			}
			if (!other.Color.Equals(this.Color))
			{
				return false;
			}
			if (!other.DashStyle.Equals(this.DashStyle))
			{
				return false;
			}
			// Float equality is exact, so 1.0f and 1.0000001f count as different widths.
			return other.Width.Equals(this.Width);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// This uses the same three values Equals compares, so equal pens get equal hashes.
			return this.Color.GetHashCode() ^ this.DashStyle.GetHashCode() ^ this.Width.GetHashCode();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return string.Empty;
		}

		[Description("")]
		public Color Color
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return pen.Color;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// When this check is true, the current colour is kept unchanged.
				if (MonCtrlStyleUtils.IsColorTransparent(value, messageWindowService))
				{
					return;
				}
				pen.Color = value;
			}
		}

		[Description("")]
		public DashStyle DashStyle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return pen.DashStyle;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				pen.DashStyle = value;
			}
		}

		[Description("")]
		public float Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return pen.Width;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				pen.Width = value;
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Pen Pen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The pen stays owned by this object, which disposes it itself.
				return pen;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}
			// Clearing the field makes a second Dispose call do nothing.
			if (pen != null)
			{
				pen.Dispose();
				pen = null;
			}
		}
	}
}
