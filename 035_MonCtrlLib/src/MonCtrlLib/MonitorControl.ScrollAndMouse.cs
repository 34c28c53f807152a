/*
 * Handles scrolling, timer ticks, resizing and mouse dragging for the monitor graph, keeping the
 * scroll bars, pause state and repaints in step. A zero time scroll position is treated as live,
 * so scroll and tick handlers resume a paused monitor there, and the tick handler pauses it
 * elsewhere. Mouse down records the start of a drag and mouse move uses it: left drags move a
 * marker point, and right drags pan both scroll bars. Fractional remainders in axisMin, axisStep
 * and accumulatedOffset carry sub-unit motion between move events.
 */
using System;
using System.Windows.Forms;

namespace MonCtrlLib
{
public partial class MonitorControl : UserControl
{
	void HandleScroll(object o, ScrollEventArgs s)
	{
		if (GetScrollValue(timeScrollBar) == 0)
		{
			if (monitorState == MonitorState.paused)
			{
				monitorState = MonitorState.running;
			}
		}
		UpdateScrollPosition();
		InvalidateControl(graphBox);
		InvalidateControl(OverlayBox);
	}
	void HandleTimerTick(object o, EventArgs s)
	{
		if (GetScrollValue(timeScrollBar) == 0)
		{
			// At the live position, any leftover pixel offset from panning is dropped.
			axisStep = 0;
			if (monitorState == MonitorState.paused)
			{
				monitorState = MonitorState.running;
			}
		}
		else if (monitorState == MonitorState.running)
		{
			monitorState = MonitorState.paused;
		}
		InvalidateControl(graphBox);
	}
	void ResetImage(object o, EventArgs s)
	{
		InvalidateControl(graphBox);
	}
	void UpdateScrollBars(object o, EventArgs s)
	{
		int newMaximum, newValue;
		// iFvWBjOWIG holds the graph height last seen, so the first call only records it.
		if (iFvWBjOWIG == 0)
		{
			iFvWBjOWIG = GetControlHeightValue(graphBox);
		}
		// Returning when the height is zero avoids dividing by zero on the next resize.
		if (iFvWBjOWIG == GetControlHeightValue(graphBox) || GetControlHeightValue(graphBox) == 0)
		{
			return;
		}
		// Maximum and position are scaled by new height over old height, e.g. old 200, new 300,
		// maximum 1000, position 100 gives 1500 and 150, with integer division truncating.
		newMaximum = GetControlHeightValue(graphBox) * GetScrollMaximum(verticalScroll) / iFvWBjOWIG;
		newValue = GetControlHeightValue(graphBox) * GetScrollValue(verticalScroll) / iFvWBjOWIG;
		// The position is zeroed before the maximum changes, so the old position is never checked
		// against the new maximum.
		SetScrollPosition(verticalScroll, 0);
		SetScrollMaximum(verticalScroll, newMaximum);
		SetScrollPosition(verticalScroll, newValue);
		InvalidateControl(graphBox);
		iFvWBjOWIG = GetControlHeightValue(graphBox);
	}
	void HandleMouseDown(object o, MouseEventArgs s)
	{
		if (GetMouseButton(s) == MouseButtons.Left)
		{
			if (GetZoomFactorX(zoomDialog) < 1000 && GetZoomFactorY(zoomDialog) < 1000 && clickCount > 0)
			{
				if (isAlarmActive)
				{
					// Returning here also skips focusing the graph.
					ShowMessageBox(ConvertValue(FormatItem(16648)), ConvertValue(FormatItem(16700)), MessageBoxButtons.OK);
					return;
				}
				// Moving dragStart away from dragAnchor marks a left drag as active for
				// HandleMouseMove.
				dragStart = GetMouseLocation(s);
				dragOrigin = dragAnchor;
				currentPoint = dragAnchor;
			}
		}
		if (GetMouseButton(s) == MouseButtons.Right)
		{
			if (IsControlVisible(timeScrollBar))
			{
				dragEndPosition = GetMouseLocation(s);
				cursorPoint = anchorPosition;
				// Clearing both fractional carries starts each right drag without leftover motion.
				axisMin = 0;
				accumulatedOffset = 0;
				SetControlCursor(graphBox, GetCustomCursor());
			}
		}
		FocusControl(graphBox);
	}
	void HandleMouseMove(object o, MouseEventArgs s)
	{
		double rate;
		int target, previous;
		if (GetMouseButton(s) == MouseButtons.Left)
		{
			if (PointsNotEqual(dragStart, dragAnchor))
			{
				dragOrigin = GetMouseLocation(s);
				InvalidateControl(graphBox);
				InvalidateControl(OverlayBox);
			}
		}
		if (GetMouseButton(s) == MouseButtons.Right)
		{
			if (PointsNotEqual(dragEndPosition, anchorPosition))
			{
				cursorPoint = GetMouseLocation(s);
				rate = GetScaledRate();
				// The remainder from earlier moves, plus the current position, plus the scaled X
				// delta gives the new position: e.g. remainder 0, position 10, rate 0.5, delta 5
				// gives 12.5, so the target is 12 and 0.5 is carried over.
				axisMin = axisMin + GetScrollValue(timeScrollBar) + rate * (cursorPoint.X - dragEndPosition.X);
				target = (int)axisMin;
				axisMin -= target;
				if (target < 0)
				{
					target = 0;
				}
				if (target > GetScrollMaximum(timeScrollBar) - GetScrollLargeChange(timeScrollBar))
				{
					target = GetScrollMaximum(timeScrollBar) - GetScrollLargeChange(timeScrollBar) + GetScrollSmallChange(timeScrollBar);
				}
				previous = GetScrollValue(timeScrollBar);
				SetScrollPosition(timeScrollBar, target);
				// axisStep collects the pixel offset, and each whole scroll unit moved then
				// removes 1/rate pixels from it.
				axisStep = axisStep + dragEndPosition.X - cursorPoint.X;
				while (previous > target)
				{
					axisStep -= 1 / rate;
					previous--;
				}
				while (previous < target)
				{
					axisStep += 1 / rate;
					previous++;
				}
				// Whole units still left in axisStep are turned into single scroll steps, within
				// the bar's range.
				while (axisStep > 1 / rate)
				{
					axisStep -= 1 / rate;
					if (GetScrollValue(timeScrollBar) > 0)
					{
						SetScrollPosition(timeScrollBar, GetScrollValue(timeScrollBar) - 1);
					}
				}
				while (axisStep < -1 / rate)
				{
					axisStep += 1 / rate;
					if (GetScrollValue(timeScrollBar) < GetScrollMaximum(timeScrollBar) - GetScrollLargeChange(timeScrollBar) + GetScrollSmallChange(timeScrollBar))
					{
						SetScrollPosition(timeScrollBar, GetScrollValue(timeScrollBar) + 1);
					}
				}
				if (GetScrollValue(timeScrollBar) >= GetScrollMaximum(timeScrollBar) - GetScrollLargeChange(timeScrollBar) + GetScrollSmallChange(timeScrollBar))
				{
					if (axisStep < 0)
					{
						axisStep = 0;
					}
				}
				// Vertical panning moves one scroll unit per pixel, with its own fractional carry.
				accumulatedOffset = accumulatedOffset + GetScrollValue(verticalScroll) + (dragEndPosition.Y - cursorPoint.Y);
				target = (int)accumulatedOffset;
				accumulatedOffset -= target;
				if (target < 0)
				{
					target = 0;
				}
				if (target > GetScrollMaximum(verticalScroll) - GetControlHeightValue(graphBox))
				{
					target = GetScrollMaximum(verticalScroll) - GetControlHeightValue(graphBox);
				}
				SetScrollPosition(verticalScroll, target);
				// Moving the reference point to the current point makes each move event add only
				// its own delta.
				dragEndPosition.X = cursorPoint.X;
				dragEndPosition.Y = cursorPoint.Y;
				InvalidateControl(graphBox);
				InvalidateControl(OverlayBox);
			}
		}
	}
}
} // MonCtrlLib
