/*
 * Keeps the monitor's configuration text in a file and handles the collapsible item list with the
 * drag handle picture beneath it. SaveConfiguration writes MonitorConfiguration to a path, and
 * LoadConfiguration reads it back or clears the signals when loading fails. Dragging resizes
 * itemList within limits and moves bottomPicture to follow its bottom edge. SetControlsEnabled
 * switches between the list view and detailPanel, and every view change ends with LayoutControls.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MonCtrlLib
{
	public partial class MonitorControl : UserControl
	{
		private void ApplyInitialState(object o, EventArgs s)
		{
			this.itemList.Visible = false;
			this.bottomPicture.Visible = false;
			this.ToolButton13.Visible = true;
			this.ToolButton14.Visible = false;
			this.detailPanel.Visible = true;
			this.bottomPicture.Visible = false;
			this.LayoutControls();
		}

		internal bool SaveConfiguration(string o)
		{
			// With no composer version or no signals there is nothing to save, so this still
			// reports success.
			if (this.ComposerVersion == default(ComposerVersion))
			{
				return true;
			}
			if (GetSignalCount(this.GetSignals()) <= 0)
			{
				return true;
			}
			// The parent directory is created first so that opening the writer does not fail on a
			// missing folder.
			EnsureDirectory(GetParentDirectory(o));
			bool result;
			try
			{
				StreamWriter streamWriter = new StreamWriter(o);
				using (streamWriter)
				{
					streamWriter.Write(this.MonitorConfiguration);
				}
				result = true;
			}
			catch (Exception ex)
			{
				// Errors are shown to the user and turned into false instead of being thrown to
				// the caller.
				MessageBox.Show(ex.Message, "Error saving " + o, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns 0 on success and -1 on a missing file or read error. Both failure paths clear
		/// the signals, and s only decides whether a message box is shown.
		/// </summary>
		internal int LoadConfiguration(string o, bool s)
		{
			int result;
			try
			{
				StreamReader streamReader;
				if (!File.Exists(o))
				{
					ClearSignals(this.GetSignals());
					if (s)
					{
						MessageBox.Show("Error loading " + o, "Pathologic Monitor Configuration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					result = -1;
				}
				else
				{
					streamReader = new StreamReader(o);
					using (streamReader)
					{
						this.MonitorConfiguration = streamReader.ReadToEnd();
					}
					result = 0;
				}
			}
			catch (Exception ex)
			{
				ClearSignals(this.GetSignals());
				if (s)
				{
					MessageBox.Show(ex.Message, "Error loading " + o, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				result = -1;
			}
			return result;
		}

		private void ListMouseMove(object o, MouseEventArgs s)
		{
			Point point = new Point(s.X, s.Y);
			// Without the left button held, only the cursor changes and no resizing happens.
			if (s.Button != MouseButtons.Left)
			{
				this.bottomPicture.Cursor = Cursors.NoMoveVert;
				return;
			}
			// Growth stops once the list has room for every item plus one row plus 5 px. For
			// example, 3 items of 16 px give 5 + 4 × 16 = 69, so a client height over 69 blocks
			// further growth. An empty list stops growing past 30.
			if (point.Y > 0)
			{
				if (this.itemList.Items.Count > 0)
				{
					Size size = this.itemList.ClientSize;
					if (size.Height > 5 + (this.itemList.Items.Count + 1) * this.itemList.Items[0].Bounds.Height)
					{
						point.Y = 0;
					}
				}
				else if (this.itemList.Height > 30)
				{
					point.Y = 0;
				}
			}
			else if (this.itemList.Height < 19)
			{
				// Shrinking below 19 px collapses to the detail view instead of resizing further.
				point.Y = 0;
				this.SetControlsEnabled(false);
			}
			// The new height is capped at 192 px.
			int num = this.itemList.Height + point.Y;
			if (num > 192)
			{
				num = 192;
			}
			this.itemList.Height = num;
			if (this.bottomPicture.Top != this.itemList.Bottom)
			{
				this.bottomPicture.Top = this.itemList.Bottom;
				this.itemList.Invalidate();
				this.bottomPicture.Invalidate();
			}
		}

		private void PaintGraphBox(object o, PaintEventArgs s)
		{
			this.bottomPicture.Visible = GetSignalCount(this.GetSignals()) != 0;
			Pen pen = new Pen(Color.Blue);
			Pen pen2 = this.ShowSelection ? new Pen(Color.LightBlue) : new Pen(Color.White);
			// Four lines across the vertical middle form the bar, drawn light blue while
			// ShowSelection is set.
			for (int i = 0; i < 4; i++)
			{
				s.Graphics.DrawLine(pen2, 0, this.bottomPicture.Height / 2 - 1 + i, this.bottomPicture.Width, this.bottomPicture.Height / 2 - 1 + i);
			}
			s.Graphics.DrawEllipse(pen, this.bottomPicture.Width / 2, 0, this.bottomPicture.Height - 1, this.bottomPicture.Height - 1);
			s.Graphics.DrawEllipse(pen, this.bottomPicture.Width / 2 - this.bottomPicture.Height, 0, this.bottomPicture.Height - 1, this.bottomPicture.Height - 1);
			s.Graphics.DrawEllipse(pen, this.bottomPicture.Width / 2 + this.bottomPicture.Height, 0, this.bottomPicture.Height - 1, this.bottomPicture.Height - 1);
			pen.Dispose();
			pen2.Dispose();
		}

		private void OnPendingRefresh(object o, EventArgs s)
		{
			// The handle stays highlighted until a mouse-up or a refresh tick clears
			// ShowSelection.
			this.ShowSelection = true;
			this.bottomPicture.Invalidate();
		}

		private void OnListMouseUp(object o, MouseEventArgs s)
		{
			this.ShowSelection = false;
			this.itemList.Invalidate();
			this.LayoutControls();
			this.bottomPicture.Invalidate();
		}

		private void OnRefreshTick(object o, EventArgs s)
		{
			this.ShowSelection = false;
			this.itemList.Invalidate();
			this.LayoutControls();
			this.bottomPicture.Invalidate();
		}

		private void OnUpdateRequested(object o, EventArgs s)
		{
			this.LayoutControls();
		}

		private void HandleShowDetails(object o, EventArgs s)
		{
			this.SetControlsEnabled(true);
		}

		private void SetControlsEnabled(bool o)
		{
			this.ToolButton13.Visible = !o;
			this.ToolButton14.Visible = o;
			this.itemList.Visible = o;
			this.detailPanel.Visible = !o;
			this.bottomPicture.Visible = true;
			if (o)
			{
				// A list collapsed below 20 px is reopened at 42 px so it becomes visible again.
				if (this.itemList.Height < 20)
				{
					this.itemList.Height = 42;
				}
			}
			this.LayoutControls();
		}
	}
}
