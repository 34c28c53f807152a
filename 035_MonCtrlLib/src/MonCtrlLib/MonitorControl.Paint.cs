/*
 * Paints the trend chart: the handler times its own drawing, sets up the scroll bars and grid, and
 * then draws every checked signal and combined channel from the circular sampleGrid buffer. The
 * newest sample sits at the right edge, and values are scaled between per-signal lower and upper
 * bounds and the y zoom. It then overlays the drag selection box, the cursor lines and the trigger
 * line, refreshes the side views, and restarts refreshTimer with an interval based on the measured
 * time. The early returns at the status label and autoStart checks happen before the timer is
 * stopped; the returns on a non-positive rate or during a drag leave it stopped.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace MonCtrlLib
{
	public partial class MonitorControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Marked unsafe because the selection overlay fills its bitmap through a raw byte pointer.
		/// </summary>
		private unsafe void MonitorControl_Paint(object o, System.Windows.Forms.PaintEventArgs s)
		{
			Graphics g = s.Graphics;

			// Starts the measurement that is read back near the end to size the next refresh
			// interval.
			ResetMeasure(performanceMeter);

			if (statusLabel.Visible)
			{
				return;
			}
			if (autoStart)
			{
				return;
			}

			// trendIndex caches the last time scale length, so the signal table is rebuilt and the
			// formula re-evaluated only once after each change of that length.
			if (trendIndex != GetTimeScaleLength(GetConversionSettings()))
			{
				trendIndex = GetTimeScaleLength(GetConversionSettings());
				InitializeSignalTable();
				EvaluateFormula(-1);
			}

			if (aborted)
			{
				// The flag is cleared before the blocking message box, so later paints do not show
				// the message again.
				aborted = false;
				ShowMessageWithOptions(JoinTwo(ConvertValue(FormatItem(16408)), FormatItem(6)), ConvertValue(FormatItem(16578)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}

			// Stopped for the duration of drawing; it is restarted at the end with an interval
			// derived from the drawing time.
			refreshTimer.Stop();
			legendBox.Invalidate();
			iconPicture.Invalidate();

			// horizontal time scroll bar
			timeScrollBar.Minimum = 0;
			// The bar is hidden while the zoomed sample span fits within columnStep minus 28.
			if (clickCount * GetZoomFactorX(zoomDialog) < columnStep - 28)
			{
				timeScrollBar.Visible = false;
			}
			else
			{
				double rate = GetRate();
				// Example: clickCount 1000, rate 200 and time scale length 5 give 1000 - 200 + 50
				// = 850, so Maximum is 848 and LargeChange is 50. A negative result becomes 2,
				// which yields Maximum 0.
				double maximum = clickCount - rate + 10 * GetTimeScaleLength(GetConversionSettings());
				if (maximum < 0d)
				{
					maximum = 2d;
				}
				timeScrollBar.Maximum = (int)maximum - 2;
				timeScrollBar.SmallChange = 1;
				timeScrollBar.LargeChange = GetTimeScaleLength(GetConversionSettings()) * 10;
				timeScrollBar.Visible = true;
				timeScrollBar.Enabled = true;
			}

			// vertical scroll bar for the y zoom
			verticalScroll.Minimum = 0;
			verticalScroll.SmallChange = 1;
			verticalScroll.LargeChange = graphBox.Height;
			// Maximum is the zoomed height; for example a 300 pixel box at zoom 2 gives 600 with a
			// page of 300.
			verticalScroll.Maximum = (int)(GetZoomFactorY(zoomDialog) * graphBox.Height);
			if (GetZoomFactorY(zoomDialog) > 1d)
			{
				verticalScroll.Visible = true;
			}
			else
			{
				verticalScroll.Visible = false;
			}

			graphBox.BackColor = GetChartBackgroundColor(GetConversionSettings());

			Pen borderPen = new Pen(Color.Black, 1f);
			g.DrawRectangle(borderPen, 0, 0, graphBox.Width - 1, graphBox.Height - 1);
			borderPen.Dispose();

			// grid lines
			for (int line = 1; line <= GetHorizontalGridLines(GetConversionSettings()); line++)
			{
				// N lines split the height into N + 1 equal parts; with height 300 and 3 lines
				// they fall at y 75, 150 and 225.
				Point lineStart = new Point(1, line * graphBox.Height / (GetHorizontalGridLines(GetConversionSettings()) + 1));
				Point lineEnd = new Point(graphBox.Width - 1, line * graphBox.Height / (GetHorizontalGridLines(GetConversionSettings()) + 1));
				g.DrawLine(GetChartPen(GetHorizontalGridPen(GetConversionSettings())), lineStart, lineEnd);
			}
			for (int line = 1; line <= GetVerticalGridLines(GetConversionSettings()); line++)
			{
				Point lineStart = new Point(line * graphBox.Width / (GetVerticalGridLines(GetConversionSettings()) + 1), 1);
				Point lineEnd = new Point(line * graphBox.Width / (GetVerticalGridLines(GetConversionSettings()) + 1), graphBox.Height);
				g.DrawLine(GetChartPen(GetVerticalGridPen(GetConversionSettings())), lineStart, lineEnd);
			}

			Pen markPen = new Pen(GetMeasuringValueMarkColor(GetConversionSettings()));

			// When scrolled fully to the start and not paused, clickCount follows the live sample
			// count.
			if (timeScrollBar.Value == 0 && monitorState != MonitorState.paused)
			{
				clickCount = GetSampleCount();
			}

			// trendCount remembers the last scroll position, so the formula is re-evaluated only
			// when the bar has moved and no drag is running.
			if (timeScrollBar.Visible && trendCount != timeScrollBar.Value)
			{
				if (!IsDragging)
				{
					EvaluateFormula(-1);
				}
				trendCount = timeScrollBar.Value;
			}

			// This value chooses the drawing mode below: one or more samples per pixel, or several
			// pixels per sample.
			double samplesPerPixel = GetScaledRate();
			if (samplesPerPixel <= 0d)
			{
				return;
			}
			if (IsDragging)
			{
				return;
			}

			// the second pass draws the selected signal again on top of the others
			for (int pass = 0; pass < 2 && visibleRows != 0; pass++)
			{
				// Indexes below the signal count are signals; higher indexes are combined channels
				// at index signal minus signalCount. The loop is also bounded by the first
				// dimension of sampleGrid.
				for (int signal = 0; signal < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()) && signal <= sampleGrid.GetUpperBound(0); signal++)
				{
					try
					{
						// Bounds closer than 0.1 would make the divisor high minus low nearly
						// zero; for example, low 5 and high 5.05 becomes high 6.
						if (Math.Abs(LowerEstimates[signal] - MaxValues[signal]) < 0.1)
						{
							MaxValues[signal] = LowerEstimates[signal] + 1d;
						}
					}
					catch
					{
						continue;
					}

					// On the second pass the first iteration jumps straight to selectedSignal.
					// After that trace (or after it is skipped as unchecked), the index exceeds
					// selectedSignal and the loop breaks, so only the selected trace is redrawn on
					// top.
					if (pass == 1)
					{
						if (signal > selectedSignal)
						{
							break;
						}
						signal = selectedSignal;
					}

					try
					{
						if (!channelCheckBoxes[signal].Checked)
						{
							continue;
						}
					}
					catch
					{
						continue;
					}

					try
					{
						// These start at extreme opposite values so the first sample replaces
						// them; they are updated only while isAlarmActive.
						minLevels[signal] = 9.99999e+09;
						currentValues[signal] = -9.99999e+09;
					}
					catch
					{
						continue;
					}

					int signalCount = GetSignalCount(GetSignals());

					Color traceColor;
					if (signal < signalCount)
					{
						try
						{
							// Any failure to look up the signal's pen falls back to Aquamarine.
							traceColor = GetChartPen(GetDisplayText(GetSignals()[signal])).Color;
						}
						catch
						{
							traceColor = Color.Aquamarine;
						}
					}
					else
					{
						try
						{
							traceColor = GetChartPen(GetResult(GetChannels()[signal - signalCount])).Color;
						}
						catch
						{
							traceColor = Color.Aquamarine;
						}
					}
					SolidBrush traceBrush = new SolidBrush(traceColor);

					Pen tracePen;
					try
					{
						if (signal < signalCount)
						{
							tracePen = new Pen(GetChartPen(GetDisplayText(GetSignals()[signal])).Color, GetTraceWidth(GetDisplayText(GetSignals()[signal])));
							tracePen.DashStyle = GetChartPen(GetDisplayText(GetSignals()[signal])).DashStyle;
						}
						else
						{
							var channel = GetResult(GetChannels()[signal - signalCount]);
							tracePen = new Pen(GetTraceColor(channel), GetTraceWidth(channel));
							tracePen.DashStyle = GetTraceDashStyle(channel);
						}

						// The row at ActiveRowIndex is drawn with the alarmed signal pen from the
						// settings. That same pen is also used when building the normal pen
						// throws.
						if (signal == ActiveRowIndex)
						{
							tracePen.Color = GetChartPen(GetAlarmedSignalPen(GetConversionSettings())).Color;
							tracePen.Width = GetChartPen(GetAlarmedSignalPen(GetConversionSettings())).Width;
							tracePen.DashStyle = GetChartPen(GetAlarmedSignalPen(GetConversionSettings())).DashStyle;
						}
					}
					catch
					{
						tracePen = new Pen(GetChartPen(GetAlarmedSignalPen(GetConversionSettings())).Color, GetChartPen(GetAlarmedSignalPen(GetConversionSettings())).Width);
						tracePen.DashStyle = GetChartPen(GetAlarmedSignalPen(GetConversionSettings())).DashStyle;
					}

					// A previous point equal to origin means nothing has been drawn yet for this
					// trace, so the first point becomes a dot of pen width instead of a line.
					Point origin = new Point(0, 0);
					Point previous = origin;
					Point current = new Point(0, 0);
					int pixel = 0;
					int sampleCount = 0;
					// Up to visibleRows steps are taken, reading the buffer backwards from column
					// rowCount and wrapping to columnStep - 1.
					int remaining = visibleRows;
					double lastValue = double.MinValue;
					int column = rowCount;

					while (remaining > 0)
					{
						if (column < 0)
						{
							column = columnStep - 1;
						}

						if (samplesPerPixel >= 1d)
						{
							// several samples per pixel: keep the one that differs most from the previous pixel
							double value = double.MinValue;
							bool failed = false;
							// Samples are consumed until sampleCount reaches pixel times
							// samplesPerPixel. At 2.5, pixel 0 takes none, pixel 1 takes three and
							// pixel 2 takes two. The kept sample is the one farthest from the last
							// drawn value, so spikes survive the reduction.
							while (sampleCount < pixel * samplesPerPixel)
							{
								try
								{
									double sample = sampleGrid[signal, column];
									// Samples equal to either of these two fixed values are passed
									// over and neither drawn nor counted in the minimum and
									// maximum.
									if (sample != 1.122334455667789e+17 && sample != 9.87654321e+09)
									{
										if (value == double.MinValue || Math.Abs(sample - lastValue) > Math.Abs(value - lastValue))
										{
											value = sample;
										}
										if (isAlarmActive)
										{
											if (sample > currentValues[signal])
											{
												currentValues[signal] = sample;
											}
											if (sample < minLevels[signal])
											{
												minLevels[signal] = sample;
											}
										}
									}
								}
								catch
								{
									failed = true;
									break;
								}
								sampleCount++;
								column--;
								if (column < 0)
								{
									column = columnStep - 1;
								}
							}

							// A failed read of the grid ends this trace.
							if (failed)
							{
								break;
							}
							remaining--;
							if (remaining <= 0)
							{
								break;
							}
							pixel++;
							if (pixel > graphBox.Width)
							{
								break;
							}
							// A pixel with no usable sample draws nothing and keeps previous
							// unchanged, so the next drawn point joins across the gap.
							if (value == double.MinValue)
							{
								continue;
							}

							lastValue = value;
							// X is counted leftwards from the right edge; for example, pixel 1
							// lands at width minus 2.
							current.X = graphBox.Width - 1 - pixel;
							if (current.X <= 0)
							{
								break;
							}

							double scaled = value;
							double low = 0d;
							double high = 0d;
							try
							{
								low = LowerEstimates[signal];
								high = MaxValues[signal];
							}
							catch
							{
								low = 0d;
								high = 0d;
							}
							// Values outside the bounds are clamped to one unit beyond them, so
							// they are drawn just off the bound.
							if (scaled > high)
							{
								scaled = high + 1d;
							}
							if (scaled < low)
							{
								scaled = low - 1d;
							}

							// Lower maps to the bottom and upper to the top. For example, height
							// 200, bounds 0 to 10 and value 2.5 give y 150; zoom 2 around the
							// centre gives 100 + 2 × 50 = 200.
							double y = graphBox.Height - graphBox.Height * (scaled - low) / (high - low);
							y = graphBox.Height / 2d + GetZoomFactorY(zoomDialog) * (y - graphBox.Height / 2d);
							if (GetZoomFactorY(zoomDialog) > 1d)
							{
								double overflow = verticalScroll.Maximum - graphBox.Height;
								// The zoomed trace is shifted by half the extra height, minus the
								// scroll position; for the example above, Maximum 400 with Value
								// 100 gives 200 + 100 - 100 = 200.
								y = y + overflow / 2d - verticalScroll.Value;
							}
							current.Y = (int)(y + 0.5);

							try
							{
								if (previous != origin)
								{
									g.DrawLine(tracePen, previous, current);
								}
								else if (value != 9.87654321e+09)
								{
									g.FillEllipse(traceBrush, new Rectangle(current.X - (int)tracePen.Width / 2, current.Y - (int)tracePen.Width / 2, (int)tracePen.Width, (int)tracePen.Width));
								}
							}
							catch
							{
								continue;
							}

							// The selected trace gets a blinking 10 by 10 X at each point. When
							// armed, the scaled value text is also drawn there, falling back to
							// the FormatItem text if scaling throws.
							if (signal == selectedSignal && blinkOn)
							{
								markPen.Width = tracePen.Width;
								g.DrawLine(markPen, current.X - 5, current.Y - 5, current.X + 5, current.Y + 5);
								g.DrawLine(markPen, current.X - 5, current.Y + 5, current.X + 5, current.Y - 5);
								if (isArmed)
								{
									string valueText = "";
									if (signal < signalCount)
									{
										try
										{
											valueText = (string)ScaleSampleValue(GetSignals()[signal], value);
										}
										catch
										{
											valueText = (string)FormatItem(16642);
										}
									}
									else
									{
										try
										{
											valueText = (string)ScaleAlternateSample(GetChannels()[signal - signalCount], value);
										}
										catch
										{
											valueText = (string)FormatItem(16642);
										}
									}
									SolidBrush textBrush = new SolidBrush(GetMeasuringValueTextColor(GetConversionSettings()));
									try
									{
										g.DrawString(valueText, GetMeasuringValueTextFont(GetConversionSettings()), textBrush, current.X, current.Y);
									}
									finally
									{
										textBrush.Dispose();
									}
								}
							}
							previous = current;
						}
						else
						{
							// fewer samples than pixels: one point per sample
							try
							{
								double sample = sampleGrid[signal, column];
								if (sample != 9.87654321e+09 && sample != 1.122334455667789e+17)
								{
									// Each sample steps 1 / samplesPerPixel pixels left. At 0.5,
									// with width 400 and axisStep 0, pixel 3 lands at 400 - 1 - 6
									// = 393.
									current.X = graphBox.Width - (int)axisStep - 1 - (int)(pixel / samplesPerPixel);
									if (isAlarmActive)
									{
										if (sample > currentValues[signal])
										{
											currentValues[signal] = sample;
										}
										if (sample < minLevels[signal])
										{
											minLevels[signal] = sample;
										}
									}

									double scaled = sample;
									double low = LowerEstimates[signal];
									double high = MaxValues[signal];
									if (scaled > high)
									{
										scaled = high + 1d;
									}
									if (scaled < low)
									{
										scaled = low - 1d;
									}

									double y = graphBox.Height - graphBox.Height * (scaled - low) / (high - low);
									y = graphBox.Height / 2d + GetZoomFactorY(zoomDialog) * (y - graphBox.Height / 2d);
									if (GetZoomFactorY(zoomDialog) > 1d)
									{
										double overflow = verticalScroll.Maximum - graphBox.Height;
										y = y + overflow / 2d - verticalScroll.Value;
									}
									// This mode truncates, while the other mode rounds by adding
									// 0.5.
									current.Y = (int)y;

									if (previous != origin)
									{
										g.DrawLine(tracePen, previous, current);
									}
									else
									{
										g.FillEllipse(traceBrush, new Rectangle(current.X - (int)tracePen.Width / 2, current.Y - (int)tracePen.Width / 2, (int)tracePen.Width, (int)tracePen.Width));
									}

									if (signal == selectedSignal && blinkOn)
									{
										markPen.Width = tracePen.Width;
										g.DrawLine(markPen, current.X - 5, current.Y - 5, current.X + 5, current.Y + 5);
										g.DrawLine(markPen, current.X - 5, current.Y + 5, current.X + 5, current.Y - 5);
										if (isArmed)
										{
											string valueText;
											if (signal < signalCount)
											{
												valueText = (string)ScaleSampleValue(GetSignals()[signal], sampleGrid[signal, column]);
											}
											else
											{
												valueText = (string)ScaleAlternateSample(GetChannels()[signal - signalCount], sampleGrid[signal, column]);
											}
											SolidBrush textBrush = new SolidBrush(GetMeasuringValueTextColor(GetConversionSettings()));
											try
											{
												g.DrawString(valueText, GetMeasuringValueTextFont(GetConversionSettings()), textBrush, current.X, current.Y);
											}
											finally
											{
												textBrush.Dispose();
											}
										}
									}

									previous = current;
									// The trace stops once a point has been drawn past the left
									// edge.
									if (current.X < 0)
									{
										break;
									}
								}
							}
							catch
							{
							}

							// The pixel, column and remaining counters advance even when the read
							// threw or the sample was skipped, because the empty catch swallows
							// the error.
							pixel++;
							column--;
							if (column < 0)
							{
								column = columnStep - 1;
							}
							remaining--;
						}
					}

					traceBrush.Dispose();
					tracePen.Dispose();
					NativeInterop.NativeTimer.SwitchToThread();
				}

				// Runs once after each pass, so twice whenever visibleRows is non-zero.
				RefreshDisplay();
			}

			markPen.Dispose();

			// drag selection box with a translucent overlay
			if (dragStart != dragAnchor && dragOrigin != dragAnchor)
			{
				// The box is drawn only while both dragStart and dragOrigin differ from
				// dragAnchor. Its corners are swapped into order so the width and height are never
				// negative.
				Pen selectionPen = new Pen(Color.Black);
				selectionPen.DashStyle = DashStyle.Solid;

				int leftX = dragStart.X;
				int rightX = dragOrigin.X;
				int topY = dragStart.Y;
				int bottomY = dragOrigin.Y;
				if (leftX > rightX)
				{
					int swap = leftX;
					leftX = rightX;
					rightX = swap;
				}
				if (topY > bottomY)
				{
					int swap = topY;
					topY = bottomY;
					bottomY = swap;
				}

				g.DrawRectangle(selectionPen, leftX, topY, rightX - leftX, bottomY - topY);
				selectionPen.Dispose();

				// A zero width or height would make the Bitmap constructor throw, so a flat box is
				// drawn as an outline only.
				if (rightX != leftX && bottomY != topY)
				{
					Bitmap bgBmp = new Bitmap(rightX - leftX, bottomY - topY);
					try
					{
						System.Drawing.Imaging.BitmapData image_data =
							bgBmp.LockBits(
							new Rectangle(0, 0,
							rightX-leftX, bottomY-topY),
							ImageLockMode.ReadWrite,
							PixelFormat.Format32bppArgb);

						Color argb = Color.DimGray;
						byte r = argb.R;
						byte g2 = argb.G;
						byte b = argb.B;
						// small selections are tinted red
						if ((rightX - leftX) < 20 && (bottomY - topY) < 20)
						{
							r = 255;
							g2 = 0;
							b = 0;
						}

						// Format32bppArgb stores each pixel as blue, green, red and alpha bytes,
						// and rows start Stride bytes apart. An alpha of 170 out of 255 keeps the
						// chart visible under the tint.
						byte* tptr = (byte*)image_data.Scan0.ToPointer();

						for (int row = 0; row < (bottomY-topY); row++)
						{
							for (int col = 0; col < (rightX - leftX) * 4; )
							{
								tptr[(row * image_data.Stride) + col++] = b;
								tptr[(row * image_data.Stride) + col++] = g2;
								tptr[(row * image_data.Stride) + col++] = r;
								tptr[(row * image_data.Stride) + col++] = 170;
							}
						}

						bgBmp.UnlockBits(image_data);
						g.DrawImageUnscaled(bgBmp, new Point(leftX, topY));
					}
					finally
					{
						bgBmp.Dispose();
					}
				}
			}

			// Failures here are swallowed, so the trigger line and the timer restart below still
			// run.
			try
			{
				// Cursor 1 is drawn only at positive x, and cursor 2 only left of the right edge.
				if (GetProgressPosition() > 0)
				{
					g.DrawLine(GetChartPen(GetCursorPen1(GetConversionSettings())), GetProgressPosition(), 0, GetProgressPosition(), graphBox.Height);
				}
				if (GetTrackPosition() < graphBox.Width)
				{
					g.DrawLine(GetChartPen(GetCursorPen2(GetConversionSettings())), GetTrackPosition(), 0, GetTrackPosition(), graphBox.Height);
				}
				UpdateLabels();
				RefreshListView();
				RefreshItems2();
				if (isAlarmActive)
				{
					UpdateSignals();
				}
				UpdateStatus(false);
			}
			catch
			{
			}

			// trigger line
			if (elapsedSeconds > 0d)
			{
				// ComputeScaledValue maps pixel x to a time, and the trigger is interpolated
				// linearly between the two ends. For example, with span 10 to 20 and width 401,
				// elapsed 12.5 lands at x 100.
				double startTime = ComputeScaledValue(0d);
				double endTime = ComputeScaledValue(graphBox.Width - 1);
				if (elapsedSeconds > startTime && elapsedSeconds < endTime)
				{
					int triggerX = (int)((elapsedSeconds - startTime) * (graphBox.Width - 1) / (endTime - startTime));
					if (triggerX > 0 && triggerX < graphBox.Width - 1)
					{
						g.DrawLine(GetChartPen(GetTriggerPen(GetConversionSettings())), triggerX, 0, triggerX, graphBox.Height);
					}
				}
			}

			// adapt the refresh interval to the time spent drawing
			double drawTime = GetMeasureElapsedTime(performanceMeter);
			// A drawing time under 30 keeps the interval at 50; above that, the time is added as
			// milliseconds, so 45 gives 95.
			if (drawTime + 20d < 50d)
			{
				refreshTimer.Interval = 50;
			}
			else
			{
				refreshTimer.Interval = 50 + (int)drawTime;
			}
			refreshTimer.Start();
		}
	}
}
