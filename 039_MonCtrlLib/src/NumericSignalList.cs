/*
 * Provides a window holding an owner-drawn details list, plus a small stopwatch class. The form
 * exposes its list so callers can add columns and rows, and the list raises draw events that the
 * two handlers here answer by painting headers and cells by hand. The stopwatch takes frequency
 * and counter readings through NativeMethods when it is constructed or reset, and converts the
 * elapsed ticks to milliseconds on request.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MonCtrlLib
{
	/// <summary>
	/// Zusammenfassung für NumericSignals.
	/// </summary>
	public class NumericSignalList : System.Windows.Forms.Form
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ListView listViewSignals;

		public NumericSignalList()
		{
			//
			// Erforderlich für die Unterstützung des Windows Form-Designers
			//
			InitializeComponent();
		}

		/// <summary>
		/// Outside code fills columns and items through this property; since OwnerDraw is set,
		/// everything added is painted by the handlers below.
		/// </summary>
		public ListView ListViewSignals { get { return listViewSignals; }}

		private void listViewSignals_DrawColumnHeader(object c, DrawListViewColumnHeaderEventArgs e)
		{
			System.Drawing.StringFormat format = new System.Drawing.StringFormat();
			// The first column's caption is left-aligned and every other caption is centered.
			if(e.Header.Index != 0)
				format.Alignment = StringAlignment.Center;
			else
				format.Alignment = StringAlignment.Near;

			e.DrawBackground();
			// Columns collapsed to zero width get only their background, with no caption text.
			if(e.Bounds.Width > 0)
			{
				System.Drawing.Font headFont = new Font("Microsoft W", 10, FontStyle.Regular);
				e.Graphics.DrawString(e.Header.Text, headFont, Brushes.Black, 
					(System.Drawing.RectangleF)e.Bounds, format);
				headFont.Dispose();
			}
			format.Dispose();
		}

		private void listViewSignals_DrawSubItem(object c, DrawListViewSubItemEventArgs e)
		{
			StringFormat format;
			TextFormatFlags flags;
			flags = TextFormatFlags.Default;
			format = new StringFormat();
			// Maps the column's alignment to text flags; Left alignment keeps the Default flags.
			switch(e.Header.TextAlign)
			{
				case HorizontalAlignment.Center:
					format.Alignment = StringAlignment.Center;
					flags = TextFormatFlags.HorizontalCenter;
					break;
				case HorizontalAlignment.Right:
					format.Alignment = StringAlignment.Far;
					flags = TextFormatFlags.Right;
					break;
			}
			// Rows are shaded in bands of four: indices 0–3 are white, 4–7 light gray, 8–11 white
			// again. For example, row 13 gives 13 % 8 = 5, so it is gray.
			if(e.Item.Index % 8 < 4)
				using(SolidBrush brush = new SolidBrush(Color.White))
					e.Graphics.FillRectangle(brush, e.Bounds);
			else
				using(SolidBrush brush = new SolidBrush(Color.LightGray))
					e.Graphics.FillRectangle(brush, e.Bounds);
			e.DrawText(flags);
			// Draws a one-pixel separator inside the cell's right edge.
			using(Pen pen = new Pen(Color.DarkGray))
				e.Graphics.DrawLine(pen, new Point(e.Bounds.Right - 1, e.Bounds.Top), new Point(e.Bounds.Right - 1, e.Bounds.Bottom));
			format.Dispose();
		}

		#region Dispose
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.listViewSignals = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// listViewSignals
			// 
			this.listViewSignals.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listViewSignals.Location = new System.Drawing.Point(0, 0);
			this.listViewSignals.Name = "listViewSignals";
			this.listViewSignals.OwnerDraw = true;
			this.listViewSignals.Size = new System.Drawing.Size(595, 374);
			this.listViewSignals.TabIndex = 0;
			this.listViewSignals.UseCompatibleStateImageBehavior = false;
			this.listViewSignals.View = System.Windows.Forms.View.Details;
			this.listViewSignals.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewSignals_DrawColumnHeader);
			this.listViewSignals.DrawSubItem += new DrawListViewSubItemEventHandler(this.listViewSignals_DrawSubItem);
			this.listViewSignals.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			// 
			// NumericSignalList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(592, 373);
			this.Controls.Add(this.listViewSignals);
			this.Name = "NumericSignalList";
			this.ShowIcon = false;
			this.Text = "NumericSignalList";
			this.ResumeLayout(false);
		}
		#endregion
	}



	/// <summary>
	/// Klasse zur Laufzeitmessung
	/// </summary>
	public class PerformanceMeasure
	{
		long freq;
		long startTime;


		/// <summary>
		/// Start des Messvorgangs
		/// </summary>
		public PerformanceMeasure()
		{
			Reset();
		}


		/// <summary>
		///	Laufzeitmessung in ms
		/// </summary>
		/// <returns>gemessene Laufzeit in ms</returns>
		public double GetElapsedTime()
		{
			long endTime;

			NativeMethods.QueryPerformanceCounter(out endTime);
			// Ticks divided by ticks per second give seconds, and multiplying by 1000 gives
			// milliseconds. For example, 2500 ticks at 1,000,000 per second give 2.5 ms. The start
			// is not moved, so repeated calls all measure from the same point.
			return 1000.0 * (endTime - startTime) / freq;
		}


		/// <summary>
		///	Messung zurücksetzen und neu starten
		/// </summary>
		public void Reset()
		{
			NativeMethods.QueryPerformanceFrequency(out freq);
			// The start mark is taken last so the frequency query is not counted in the
			// measurement.
			NativeMethods.QueryPerformanceCounter(out startTime);
		}
	}
}
