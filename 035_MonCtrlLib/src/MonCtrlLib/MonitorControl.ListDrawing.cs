/*
 * Custom-draws the cells and column headers of an item list whose rows are the signals followed by
 * the combined channels, and keeps the paired check boxes, the current row and repaints in step.
 * DrawSubItem paints column 1 as a sample line in that row's chart pen and every other column as a
 * filled, outlined text cell in the legend colours. Any row index at or past the signal count maps
 * to the channel at index minus that count. SyncCheckBoxes handles toggles of a channel check box,
 * and selection changes set currentIndex, which SyncCheckBoxes also moves.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Windows.Forms;

namespace MonCtrlLib
{
	public partial class MonitorControl : System.Windows.Forms.UserControl
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DrawSubItem(object o, System.Windows.Forms.DrawListViewSubItemEventArgs s)
		{
			System.Drawing.Rectangle bounds;
			System.Drawing.Bitmap bitmap;
			// With ShowSelection set, the handler returns before applying fonts or painting
			// anything.
			if (this.ShowSelection)
			{
				return;
			}
			SetControlFont(this.itemList, GetListFont(GetConversionSettings()));
			TextFormatFlags textFlags = TextFormatFlags.Default;
			bounds = s.Bounds;
			bitmap = (bounds.Width > 0 && bounds.Height > 0) ? new Bitmap(bounds.Width, bounds.Height) : null;
			try
			{
				StringFormat stringFormat = new StringFormat();
				try
				{
					int num = s.ColumnIndex;
					// Column 0 is left-aligned; every other column is centred, both for the
					// StringFormat and for the flags later passed to DrawText.
					if (num != 0)
					{
						stringFormat.Alignment = StringAlignment.Center;
						textFlags = TextFormatFlags.HorizontalCenter;
					}
					else
					{
						stringFormat.Alignment = StringAlignment.Near;
						textFlags = TextFormatFlags.Default;
					}
					if (s.ColumnIndex == 1)
					{
						SolidBrush solidBrush = new SolidBrush(GetChartBackgroundColor(GetConversionSettings()));
						s.Graphics.FillRectangle(solidBrush, bounds);
						solidBrush.Dispose();
						Pen pen = null;
						// The active row takes the alarmed-signal pen, which overrides the row's
						// own signal or channel pen.
						if (s.ItemIndex == this.ActiveRowIndex)
						{
							pen = new Pen(GetPenColor(GetChartPen(GetAlarmedSignalPen(GetConversionSettings()))), GetPenWidth(GetChartPen(GetAlarmedSignalPen(GetConversionSettings()))));
							pen.DashStyle = GetPenDashStyle(GetChartPen(GetAlarmedSignalPen(GetConversionSettings())));
						}
						else if (s.ItemIndex < GetSignalCount(GetSignals()))
						{
							pen = new Pen(GetPenColor(GetChartPen(GetDisplayText(GetSignals()[s.ItemIndex]))), GetPenWidth(GetChartPen(GetDisplayText(GetSignals()[s.ItemIndex]))));
							pen.DashStyle = GetPenDashStyle(GetChartPen(GetDisplayText(GetSignals()[s.ItemIndex])));
						}
						else if (s.ItemIndex < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()))
						{
							// Built from the colour alone, so this pen keeps the Pen default width
							// of 1 rather than a configured width.
							pen = new Pen(GetPenColor(GetChartPen(GetResult(GetChannels()[s.ItemIndex - GetSignalCount(GetSignals())]))));
							pen.DashStyle = GetPenDashStyle(GetChartPen(GetResult(GetChannels()[s.ItemIndex - GetSignalCount(GetSignals())])));
						}
						if (pen != null)
						{
							// The line runs across the full cell at its vertical middle; for Top
							// 20 and Height 16 it is drawn at y = 28.
							s.Graphics.DrawLine(pen, bounds.X, bounds.Top + bounds.Height / 2, bounds.X + bounds.Width, bounds.Top + bounds.Height / 2);
						}
						if (pen != null)
						{
							pen.Dispose();
						}
					}
					else
					{
						// Non-chart cells are filled with the chart foreground colour, outlined in
						// the legend grid colour, and then the item's own text is drawn over them.
						SolidBrush solidBrush2 = new SolidBrush(GetChartForegroundColor(GetConversionSettings()));
						SetSubItemFont(GetSubItem(s), GetLegendFont(GetConversionSettings()));
						SetListViewGridLines(this.itemList, false);
						Pen pen2 = new Pen(GetLegendGridColor(GetConversionSettings()));
						try
						{
							s.Graphics.FillRectangle(solidBrush2, bounds);
							s.Graphics.DrawRectangle(pen2, bounds);
						}
						finally
						{
							if (pen2 != null)
							{
								pen2.Dispose();
							}
						}
						solidBrush2.Dispose();
						s.DrawText(textFlags);
					}
				}
				finally
				{
					if (stringFormat != null)
					{
						stringFormat.Dispose();
					}
				}
			}
			finally
			{
				if (bitmap != null)
				{
					bitmap.Dispose();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DrawColumnHeader(object o, System.Windows.Forms.DrawListViewColumnHeaderEventArgs s)
		{
			StringFormat stringFormat;
			LayoutControls(false);
			stringFormat = new StringFormat();
			try
			{
				int columnIndex = GetColumnHeaderArgsHeader(s).Index;
				if (columnIndex == 0)
				{
					stringFormat.Alignment = StringAlignment.Near;
				}
				else
				{
					stringFormat.Alignment = StringAlignment.Center;
				}
				DrawColumnHeaderBackground(s);
				Rectangle bounds = GetColumnHeaderBounds(s);
				// The background is always drawn, but the title text only when the header has a
				// positive width.
				if (bounds.Width > 0)
				{
					DrawStringWithFont(GetColumnHeaderGraphics(s), GetColumnHeaderText(GetColumnHeaderArgsHeader(s)), GetLegendTitleFont(GetConversionSettings()), GetBlackBrush(), ToRectangleF(GetColumnHeaderBounds(s)), stringFormat);
				}
			}
			finally
			{
				if (stringFormat != null)
				{
					stringFormat.Dispose();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SyncCheckBoxes(object o, System.EventArgs s)
		{
			CheckBox checkBox = (CheckBox)o;
			int num;
			int num2;
			for (num = 0; num < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()); num++)
			{
				// Only the entry whose channel check box is the sender is changed; checking it
				// just re-enables its secondary box.
				if (checkBox != this.channelCheckBoxes[num])
				{
					continue;
				}
				if (IsChecked(checkBox))
				{
					SetControlEnabled(this.secondaryCheckBoxes[num], true);
					continue;
				}
				// When the unchecked row is the one GsKWSPkitR points at, the index steps forward
				// cyclically, wrapping to 0, and stops at the first checked row. If no row is
				// checked, it runs a full lap back to the same row. currentIndex follows it.
				if (this.GsKWSPkitR == num)
				{
					for (num2 = 0; num2 < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()); num2++)
					{
						this.GsKWSPkitR++;
						if (this.GsKWSPkitR >= GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()))
						{
							this.GsKWSPkitR = 0;
						}
						this.currentIndex = this.GsKWSPkitR;
						if (IsChecked(this.channelCheckBoxes[this.GsKWSPkitR]))
						{
							break;
						}
					}
				}
				// An unchecked channel's secondary box is both cleared and disabled.
				SetChecked(this.secondaryCheckBoxes[num], false);
				SetControlEnabled(this.secondaryCheckBoxes[num], false);
			}
			// After the loop, the parameterless overload runs, then the graph, list and panel are
			// invalidated so they repaint.
			SyncCheckBoxes();
			InvalidateControl(this.graphBox);
			InvalidateControl(this.itemList);
			InvalidateControl(this.ControlPanel);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnResetClick(object o, System.EventArgs s)
		{
			LayoutControls();
			InvalidateControl(this.iconPicture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnItemSelectionChanged(object o, System.Windows.Forms.ListViewItemSelectionChangedEventArgs s)
		{
			// The selected item's index becomes currentIndex, replacing any row chosen by
			// SyncCheckBoxes, and only the graph is repainted.
			this.currentIndex = GetItemIndex(GetSelectedItem(s));
			InvalidateControl(this.graphBox);
		}
	}
}
