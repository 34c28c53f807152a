/*
 * Runs on each tick of refreshTimer and drives the monitor control's periodic upkeep. On the first
 * tick after isFrozen is set, it saves or clears signal state, rebuilds lists, buffers and tables,
 * and offers to reload the newest recorded folder. Every tick then finishes any delayed reveal and
 * applies a pending buttonMode request. It also either shows scheduled start or stop text or
 * repaints the graph, stopping the monitor once the time window is used up. Finally it moves the
 * list hover highlight, hides the caption where it overlaps axis labels, and collects samples.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Lib;


namespace MonCtrlLib {
	public partial class MonitorControl : UserControl {

		private void HandleRefresh(object sender, EventArgs e)
		{
			// Ticks that arrive before initialization return at once, so nothing below runs before
			// setup.
			if (!isInitialized)
			{
				return;
			}

			if (isFrozen)
			{
				// The flag is cleared first, so the rebuild and reload offer run once per freeze.
				isFrozen = false;

				// Existing signals get their settings saved; with none, channels and signals are
				// cleared only when ResolveFileCount is nonzero.
				if (GetSignalCount(GetSignals()) != 0)
				{
					SaveSettings();
				}
				else if (ResolveFileCount() != 0)
				{
					ClearCombinedSignals(GetChannels());
					ClearSignals(GetSignals());
				}

				SyncCheckBoxes();
				RefreshItems();
				FillDashStyles();
				FillWidthValues();
				PopulateUnitCombo();
				LoadColorNames();
				ComputeSeries();
				InitializeBuffers();
				InitializeSignalTable();
				InitializeListColumns();
				SetControlsEnabled(true);

				// Offer to reload the most recent recorded data
				bool restored = false;
				if (DirectoryExists(GetSourceName()))
				{
					string[] folders = (string[])GetSubdirectories(GetSourceName(), FormatItem(15840));
					if (folders.Length != 0)
					{
						string latest = folders[0];
						// The scan starts from folders[0] and keeps whichever folder compares
						// highest with CompareStrings, so sort order does not matter.
						for (int i = 0; i < folders.Length; i++)
						{
							if (CompareStrings(latest, folders[i]) < 0)
							{
								latest = folders[i];
							}
						}

						string[] files = (string[])GetFilesInDirectory(latest, FormatItem(15884));
						if (files.Length != 0 &&
						    ShowMessageWithOptions(ConvertValue(FormatItem(15916)), ConvertValue(FormatItem(15960)),
							    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							InitializeSignalTable();
							InitializeBuffers();

							if (GetSignalCount(GetSignals()) > 0)
							{
								// Integer division gives files per signal: 10 files over 3 signals
								// yields 3, and the remainder is dropped. Zero signals yields 0,
								// which avoids dividing by zero.
								blockCount = files.Length / GetSignalCount(GetSignals());
							}
							else
							{
								blockCount = 0;
							}

							basePath = latest;
							EvaluateFormula(-1);
							monitorState = MonitorState.stopped;
							restored = true;
						}
					}
				}

				// A restored session calls the cleanup with its second flag false and keeps the
				// current log. Otherwise the flag is true and a new log file is initialized.
				if (restored)
				{
					StartTemporaryFileCleanup(false, false);
				}
				else
				{
					StartTemporaryFileCleanup(false, true);
					InitializeLogFile();
				}
			}

			if (hostSizeStep > 0)
			{
				// Each tick subtracts interval/50 in integer math. With a 100 ms interval, 2 is
				// removed per tick, so a step of 10 reveals the control after 5 ticks; intervals
				// below 50 subtract nothing.
				hostSizeStep -= GetTimerInterval(refreshTimer) / 50;
				if (hostSizeStep <= 0)
				{
					SetVisible(this, true);
					LayoutControls();
				}
			}

			SetControlActive(this, !autoStart);

			// buttonMode is a one-shot request: 1 applies state false and 2 applies true. Both
			// reset it to 0, so each request runs only once.
			if (buttonMode == 1)
			{
				buttonMode = 0;
				ApplyState(false);
			}

			if (buttonMode == 2)
			{
				buttonMode = 0;
				ApplyState(true);
			}

			UpdateSignals();
			if (GetSignalCount(GetSignals()) == 0)
			{
				SetControlVisible(itemList, false);
				SetControlVisible(detailPanel, false);
			}

			string status = "";
			// The status text appears only in mode 0 while stopped and only when a scheduled start
			// is not Off.
			if ((int)GetMonitorMode() == 0 && monitorState == MonitorState.stopped &&
			    GetTimeWindowTimestamp(tickCounter) != TimerState.Active.Off)
			{
				if (GetTimeWindowTimestamp(tickCounter) == TimerState.Active.On)
				{
					SetControlWidth(statusLabel, GetControlWidth(graphBox));
					SetControlHeight(statusLabel, GetControlHeightValue(graphBox));
					DateTime startTime = GetTimeWindowStartTime(tickCounter);
					status = (string)JoinFour(status, ConvertValue(FormatItem(16012)), FormatItem(92), startTime.ToString());
					status = (string)JoinFour(status, FormatItem(9186), ConvertValue(FormatItem(16066)), FormatItem(6));
				}

				if (GetTimeWindowEnd(tickCounter) == TimerState.Active.Off)
				{
					status = (string)JoinFour(status, FormatItem(16140), ConvertValue(FormatItem(16148)), FormatItem(6));
				}
				else
				{
					// The window count is treated as seconds: 5400 gives 1 hour and 30 minutes,
					// and leftover seconds are dropped.
					int hours = GetTimeWindowCount(tickCounter) / 3600;
					int minutes = GetTimeWindowCount(tickCounter) % 3600 / 60;
					status = (string)JoinStrings(new string[]
					{
						status, (string)FormatItem(16140), (string)ConvertValue(FormatItem(16224)), (string)FormatItem(92),
						hours.ToString(), (string)FormatItem(92), (string)ConvertValue(FormatItem(9240)),
						(string)FormatItem(92), minutes.ToString(), (string)FormatItem(92),
						(string)ConvertValue(FormatItem(9268)), (string)FormatItem(6)
					});
					status = (string)JoinFour(status, FormatItem(14156), ConvertValue(FormatItem(16276)), FormatItem(6));
				}

				SetControlCaption(statusLabel, status);
				ShowControl(statusLabel);

				// The scheduled start time has been reached
				if (GetTimeWindowTimestamp(tickCounter) == TimerState.Active.On &&
				    IsDateAfterOrEqual(GetCurrentTime(), GetTimeWindowStartTime(tickCounter)))
				{
					// After confirming the reset, the scheduled start is switched Off so it fires
					// just once.
					ConfirmReset();
					SetTimeWindowStart(tickCounter, TimerState.Active.Off);
				}
			}
			else
			{
				HideControl(statusLabel);

				// The graph is repainted when running at scroll position zero or when the hover
				// row has changed.
				if ((GetScrollValue(timeScrollBar) == 0 && monitorState == MonitorState.running) ||
				    hoverIndex != ActiveRowIndex)
				{
					InvalidateControl(graphBox);
				}

				if (monitorState == MonitorState.running || monitorState == MonitorState.paused)
				{
					if (GetTimeWindowEnd(tickCounter) == TimerState.Active.On)
					{
						int microsecondsPerSecond = 1000000;
						// Stop once the recorded duration reaches the time window
						if (GetSampleCount() * GetSampleInterval(tickCounter) / microsecondsPerSecond >= GetTimeWindowCount(tickCounter))
						{
							StopMonitor();
							SetTimeWindowEnd(tickCounter, TimerState.Active.Off);
							ShowMessage(ConvertValue(FormatItem(16350)), ConvertValue(FormatItem(16408)));
							InvalidateControl(graphBox);
						}
					}
				}
			}

			// A list that shrank would leave hoverIndex pointing past its end, so it is reset to
			// -1.
			if (hoverIndex >= GetListViewItemCount(GetListViewItems(itemList)))
			{
				hoverIndex = -1;
			}

			// Only column 1 of the old and new rows is invalidated, and each is checked against
			// the current item count; then hoverIndex catches up to ActiveRowIndex.
			if (hoverIndex != ActiveRowIndex)
			{
				Rectangle bounds = new Rectangle(0, 0, 1, 1);
				if (ActiveRowIndex != -1 && ActiveRowIndex < GetListViewItemCount(GetListViewItems(itemList)))
				{
					bounds = GetSubItemBounds(GetListViewSubItemAt(GetListViewSubItems(GetListViewItemAt(GetListViewItems(itemList), ActiveRowIndex)), 1));
					InvalidateRegion(itemList, bounds);
				}

				if (hoverIndex != -1 && hoverIndex < GetListViewItemCount(GetListViewItems(itemList)))
				{
					bounds = GetSubItemBounds(GetListViewSubItemAt(GetListViewSubItems(GetListViewItemAt(GetListViewItems(itemList), hoverIndex)), 1));
					InvalidateRegion(itemList, bounds);
				}

				hoverIndex = ActiveRowIndex;
			}

			InvalidateControl(OverlayBox);
			LayoutControls(false);
			BuildStatusMessage();

			// isReady triggers a single relabel of captions, tooltips, columns and the unit combo,
			// then it is cleared.
			if (isReady)
			{
				ConfigureToolTips();
				InitializeListColumns();
				SetControlCaption(titleLabel, ConvertValue(FormatItem(16450)));
				SetControlCaption(averageLabel, ConvertValue(FormatItem(16488)));
				SetControlCaption(noteLabel, ConvertValue(FormatItem(16512)));
				SetControlCaption(averageLabel, ConvertValue(FormatItem(16488)));
				SetControlCaption(autoCheckBox, ConvertValue(FormatItem(16536)));
				PopulateUnitCombo();
				isReady = false;
			}

			// The caption is set only when the time scale length changes, so unchanged ticks skip
			// the update.
			if (progressPercent != GetTimeScaleLength(GetConversionSettings()))
			{
				progressPercent = GetTimeScaleLength(GetConversionSettings());
				SetControlCaption(o9OSpoxUtr, IntToString(progressPercent));
			}

			// Hide the caption when it overlaps one of the axis labels
			bool showCaption = true;
			// Both rectangles are converted to screen coordinates, so labels under different
			// parents can be compared.
			Rectangle overlap = IntersectRectangles(ToScreenRectangle(caption, GetClientRectangle(caption)), ToScreenRectangle(minLabel, GetClientRectangle(minLabel)));
			if (!overlap.IsEmpty)
			{
				showCaption = false;
			}

			overlap = IntersectRectangles(ToScreenRectangle(caption, GetClientRectangle(caption)), ToScreenRectangle(maxLabel, GetClientRectangle(maxLabel)));
			if (!overlap.IsEmpty)
			{
				showCaption = false;
			}

			overlap = IntersectRectangles(ToScreenRectangle(caption, GetClientRectangle(caption)), ToScreenRectangle(scaleLabel, GetClientRectangle(scaleLabel)));
			if (!overlap.IsEmpty)
			{
				showCaption = false;
			}

			overlap = IntersectRectangles(ToScreenRectangle(caption, GetClientRectangle(caption)), ToScreenRectangle(footerLabel, GetClientRectangle(footerLabel)));
			if (!overlap.IsEmpty)
			{
				showCaption = false;
			}

			SetControlVisible(caption, showCaption);
			CollectSamples();
		}

		/// <summary>
		/// For example, length 10, interval 1000 µs, zoom 2 and width 500 give 1e7 / 1e6 = 10.
		/// </summary>
		private double GetScaledRate()
		{
			return 1e6 * GetTimeScaleLength(GetConversionSettings()) /
			       (GetSampleInterval(tickCounter) *
			        GetZoomFactorX(zoomDialog) *
			        GetControlWidth(graphBox));
		}

		/// <summary>
		/// Same as GetScaledRate without the width term, so the result is GetScaledRate times the
		/// graph width; the example above gives 5000.
		/// </summary>
		private double GetRate()
		{
			return 1e6 * GetTimeScaleLength(GetConversionSettings()) /
			       (GetSampleInterval(tickCounter) *
			        GetZoomFactorX(zoomDialog));
		}
	}
}
