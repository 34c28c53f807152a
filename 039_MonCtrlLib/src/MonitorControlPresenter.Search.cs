/*
 * Searches one signal's display buffer for a crossing of a level, scrolling the horizontal scroll
 * bar a step at a time until a crossing is found, the scroll bar runs out or the search is
 * aborted. The two toolbox handlers only record a request on the model (2 for backwards, 1 for
 * forwards), and SearchData does the scanning. SearchingInProgress blocks a second search from
 * starting while one runs, and each exit that finishes a search clears it and refetches the
 * display buffer. IsTriggerCrossing decides, per trigger mode, whether two neighbouring samples
 * cross the level.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MonCtrlLib
{
	/// <summary>
	/// Summary description for MonitorControlPresenter.
	/// </summary>
	public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SearchData(bool backwards, int iSignal, double dLevel, int trigger)
		{
			const double invalidValue = 9876543210.0;
			const double gapValue = 1.122334455667789E+17;

			if (this._view == null)
			{
				return;
			}
			// A search already running returns at once, so nested calls made during
			// Application.DoEvents cannot start a second loop.
			if (this._model.SearchingInProgress)
			{
				return;
			}
			if (iSignal > this._model.DisplayBuffer.GetUpperBound(0))
			{
				return;
			}
			if (!this._view.HScrollBar.Enabled)
			{
				return;
			}

			this._model.SearchingInProgress = true;
			this._model.AbortSearching = false;

			while (true)
			{
				// AbortSearching is checked once per page, so an abort takes effect only after the
				// current page has been scanned and events processed.
				if (this._model.AbortSearching)
				{
					_view.ChartCtrl.Refresh();
					this._model.SearchingInProgress = false;
					this.FetchDataIntoDisplayBuffer(-1);
					this._view.ChartCtrl.Invalidate();
					return;
				}

				double pointsPerPixel = this.GetSamplesPerPixel();
				// Worked example: width 801, PlotOffset 0 and 2 samples per pixel give 1600
				// visible points, so with DataCount 2000 the scan starts at sample 399.
				int visiblePoints = (int)((this._view.ChartCtrl.Width - 1 - this._model.PlotOffset) * pointsPerPixel);
				int start = this._model.DataCount - 1 - visiblePoints;
				if (start < 1)
				{
					start = 1;
				}
				if (start >= this._model.BufferLength)
				{
					start = this._model.BufferLength - 1;
				}
				// With the same numbers, first is 2000 - 1 - 1602 = 397, the left-hand limit used
				// for pixel positions.
				int first = this._model.DataCount - 1 - (int)(pointsPerPixel * this._view.ChartCtrl.Width);
				if (first < 0)
				{
					first = 0;
				}

				double[,] data = this._model.DisplayBuffer;
				ScrollBar scrollBar = this._view.HScrollBar;

				if (backwards)
				{
					double previous = data[iSignal, start];
					for (int y = start - 1; y > first; y--)
					{
						// Indices past the buffer's second dimension are skipped.
						if (y > data.GetUpperBound(1))
						{
							continue;
						}
						double value = data[iSignal, y];
						if (value == gapValue || value == invalidValue)
						{
							continue;
						}
						// If the start sample is the invalid value, previous takes the current
						// sample, so the first comparison cannot report a crossing.
						if (previous == invalidValue)
						{
							previous = value;
						}
						if (IsTriggerCrossing(previous, value, dLevel, trigger))
						{
							// Converts the sample index to a pixel, e.g. y 1500, first 1000 and
							// 2.5 samples per pixel give pixel 200.
							int position = (int)((y - first) / pointsPerPixel);
							// A crossing at the same pixel as the last result is passed over, so
							// repeating the search moves on to the next one.
							if (position != this._model.SearchPosition)
							{
								this._model.SearchPosition = position;
								this.SetFirstCursor(position);
								this._model.SearchingInProgress = false;
								this.FetchDataIntoDisplayBuffer(-1);
								this._view.ChartCtrl.Invalidate();
								this._view.CursorCtrl.Invalidate();
								_view.ChartCtrl.Refresh();
								return;
							}
						}
						previous = value;
					}

					int step = (int)this.GetScrollStep();
					// Caps scrolling at this value; once the scroll bar already sits here, the
					// search ends and the cursor is set to -1.
					int maxValue = scrollBar.Maximum - scrollBar.LargeChange + scrollBar.SmallChange;
					if (scrollBar.Value + step < maxValue)
					{
						scrollBar.Value = scrollBar.Value + step;
					}
					else if (scrollBar.Value != maxValue)
					{
						scrollBar.Value = maxValue;
					}
					else
					{
						this._model.SearchingInProgress = false;
						this.FetchDataIntoDisplayBuffer(-1);
						this._view.ChartCtrl.Invalidate();
						this.SetFirstCursor(-1);
						this._view.CursorCtrl.Invalidate();
						_view.ChartCtrl.Refresh();
						return;
					}
					this.SetFirstCursor(this._view.ChartCtrl.Width);
				}
				else
				{
					double previous = data[iSignal, start];
					int x = start + 1;
					if (x < 1)
					{
						x = 1;
					}
					for (; x < this._model.DataCount; x++)
					{
						if (x > data.GetUpperBound(1))
						{
							continue;
						}
						double value = data[iSignal, x];
						if (value == gapValue || value == invalidValue)
						{
							continue;
						}
						if (previous == invalidValue)
						{
							previous = value;
						}
						if (IsTriggerCrossing(previous, value, dLevel, trigger))
						{
							int position = (int)((x - first) / pointsPerPixel);
							if (position != this._model.SearchPosition)
							{
								this._model.SearchPosition = position;
								this.SetFirstCursor(position);
								this._model.SearchingInProgress = false;
								this.FetchDataIntoDisplayBuffer(-1);
								this._view.ChartCtrl.Invalidate();
								this._view.CursorCtrl.Invalidate();
								_view.ChartCtrl.Refresh();
								return;
							}
						}
						previous = value;
					}

					int step = (int)this.GetScrollStep();
					// Worked example: step 50 and Value 30 jumps to 0; a Value of 0 or 1 ends the
					// search instead.
					if (scrollBar.Value >= step)
					{
						scrollBar.Value = scrollBar.Value - step;
						this.SetFirstCursor(0);
					}
					else if (scrollBar.Value >= 2)
					{
						this.SetFirstCursor(0);
						scrollBar.Value = 0;
					}
					else
					{
						this._model.SearchingInProgress = false;
						this.FetchDataIntoDisplayBuffer(-1);
						this.SetFirstCursor(-1);
						this._view.ChartCtrl.Invalidate();
						this._view.CursorCtrl.Invalidate();
						_view.ChartCtrl.Refresh();
						return;
					}
				}

				this._view.HorzScale.Invalidate();
				// Refills the buffer for the scrolled range so the next pass scans the new page.
				this.FetchDataIntoDisplayBuffer(iSignal);
				_view.ChartCtrl.Update();
				// Processes pending window events, which can set AbortSearching or change the
				// signals and mode checked below.
				Application.DoEvents();
				if ((_model.Signals.Count == 0))
				{
					return;
				}
				if ((this._model.MonitorMode == MonitorMode.OnLineData))
				{
					return;
				}
			}
		}

		/// <summary>
		/// Trigger 0 matches only rising crossings, 1 only falling, 2 either; any other value never
		/// matches. A sample equal to the level counts on either side.
		/// </summary>
		private static bool IsTriggerCrossing(double previous, double current, double level, int trigger)
		{
			if (trigger == 0 || trigger == 2)
			{
				if (previous <= level && current > level)
				{
					return true;
				}
				if (previous < level && current >= level)
				{
					return true;
				}
			}
			if (trigger == 1 || trigger == 2)
			{
				if (previous >= level && current < level)
				{
					return true;
				}
				if (previous > level && current <= level)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Search in backwards direction
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void toolboxButtonSearchBackwards_Click(object sender, EventArgs e)
		{
			if (this._view == null)
			{
				return;
			}
			if ((_model.Signals.Count == 0))
			{
				return;
			}
			if ((this._model.MonitorMode == MonitorMode.OnLineData))
			{
				return;
			}
			if (this._view.ToolboxButtonSearchBackwards.Enabled)
			{
				// Only records the request; the search itself runs when SearchData is called.
				this._model.AskedToSearch = 2;
			}
		}

		/// <summary>
		/// Search in forwards direction
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void toolboxButtonSearchForwards_Click(object sender, EventArgs e)
		{
			if (this._view == null)
			{
				return;
			}
			if ((_model.Signals.Count == 0))
			{
				return;
			}
			if ((this._model.MonitorMode == MonitorMode.OnLineData))
			{
				return;
			}
			if (this._view.ToolboxButtonSearchForwards.Enabled)
			{
				this._model.AskedToSearch = 1;
			}
		}
	}
}
