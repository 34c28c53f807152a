/*
 * Handles inline editing of an entry's range limits in the monitor view. Each of two edit boxes
 * has a key handler: Enter hides the box, and Escape hides it and redraws without parsing its
 * text. The apply handlers parse the box text and write it to the selected entry, as the maximum
 * from titleTextBox or as the minimum from SmplunOPUL. currentIndex covers signals first and then
 * channels, with channel positions offset by the signal count. A signal rejects a value that
 * crosses its opposite bound, while a channel instead moves that bound 2.0 away. Unless an alarm
 * is active, accepted values are also recorded in MaxValues and LowerEstimates.
 */
using Charting;
using Core;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MonCtrlLib
{
	public partial class MonitorControl : UserControl
	{
		/// <summary>
		/// Builds the dialog on first access, passing this control to it, and returns the same
		/// instance afterwards.
		/// </summary>
		private MonitorDialogForm MonitorGraph
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (monitorGraph == null)
				{
					monitorGraph = new MonitorDialogForm(this);
				}
				return monitorGraph;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LowerLimitKeyPress(object o, KeyPressEventArgs s)
		{
			if (GetKeyPressChar(s) == '\r')
			{
				HideControl(titleTextBox);
			}
			else if (GetKeyPressChar(s) == '\u001b')
			{
				SetControlVisible(titleTextBox, false);
				RefreshListView();
				InvalidateControl(ilelCJw8Z2);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyLowerLimits(object o, EventArgs s)
		{
			double value = 0.0;
			// Indices below the signal count address signals; higher indices address channels
			// after subtracting that count.
			if (currentIndex < GetSignalCount(GetSignals()))
			{
				// A nonzero result from the parse call rejects the entry, and no limit or array is
				// changed.
				if (GetSignals()[currentIndex].VIySK6MK8p((string)GetControlCaption(titleTextBox), out value) != 0)
				{
					ShowMessageWithOptions(ConvertValue(FormatItem(18940)), FormatItem(17462), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				// For a signal, a maximum at or below its current minimum is refused outright.
				if (value <= GetChannelMinValue(GetSignals()[currentIndex]))
				{
					ShowMessageWithOptions(ConvertValue(FormatItem(18988)), FormatItem(17462), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				else
				{
					SetSignalMaximum(GetSignals()[currentIndex], value);
				}
			}
			else
			{
				int channelIndex = currentIndex - GetSignalCount(GetSignals());
				if (GetChannels()[channelIndex].QRaXIc9JM((string)GetControlCaption(titleTextBox), out value) != 0)
				{
					ShowMessageWithOptions(ConvertValue(FormatItem(18940)), ConvertValue(FormatItem(19062)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				// For a channel, the error is shown but the edit still applies: the minimum drops
				// to 2.0 below the new maximum, so minimum 10 and input 8 give a range of 6 to 8.
				if (value <= GetSignalMinValue(GetChannels()[channelIndex]))
				{
					ShowMessageWithOptions(ConvertValue(FormatItem(18988)), ConvertValue(FormatItem(19062)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					SetCombinedMinimum(GetChannels()[channelIndex], value - 2.0);
					if (!isAlarmActive)
					{
						LowerEstimates[currentIndex] = value - 2.0;
					}
				}
				SetCombinedMaximum(GetChannels()[channelIndex], value);
			}
			// The arrays follow the edit only while no alarm is active, but the entry's own limits
			// change either way.
			if (!isAlarmActive)
			{
				MaxValues[currentIndex] = value;
			}
			SetControlVisible(titleTextBox, false);
			RefreshListView();
			InvalidateControl(ilelCJw8Z2);
			InvalidateControl(graphBox);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpperLimitKeyPress(object o, KeyPressEventArgs s)
		{
			if (GetKeyPressChar(s) == '\r')
			{
				HideControl(SmplunOPUL);
			}
			else if (GetKeyPressChar(s) == '\u001b')
			{
				SetControlVisible(SmplunOPUL, false);
				RefreshListView();
				InvalidateControl(ilelCJw8Z2);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyUpperLimits(object o, EventArgs s)
		{
			double value = 0.0;
			if (currentIndex < GetSignalCount(GetSignals()))
			{
				if (GetSignals()[currentIndex].VIySK6MK8p((string)GetControlCaption(SmplunOPUL), out value) != 0)
				{
					ShowMessageWithOptions(ConvertValue(FormatItem(18940)), ConvertValue(FormatItem(19062)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				// A signal refuses a minimum at or above its current maximum.
				if (value >= GetChannelMaxValue(GetSignals()[currentIndex]))
				{
					ShowMessageWithOptions(ConvertValue(FormatItem(19102)), ConvertValue(FormatItem(19062)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				else
				{
					SetSignalMinimum(GetSignals()[currentIndex], value);
				}
			}
			else
			{
				int channelIndex = currentIndex - GetSignalCount(GetSignals());
				if (GetChannels()[channelIndex].QRaXIc9JM((string)GetControlCaption(SmplunOPUL), out value) != 0)
				{
					ShowMessageWithOptions(ConvertValue(FormatItem(18940)), ConvertValue(FormatItem(19062)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				// A channel instead raises its maximum to 2.0 above the new minimum, so maximum 5
				// and input 9 give a range of 9 to 11.
				if (value >= WXjNnfoMaxFtSCosgS7(GetChannels()[channelIndex]))
				{
					ShowMessageWithOptions(ConvertValue(FormatItem(19102)), ConvertValue(FormatItem(19062)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					SetCombinedMaximum(GetChannels()[channelIndex], value + 2.0);
					if (!isAlarmActive)
					{
						MaxValues[currentIndex] = value + 2.0;
					}
				}
				SetCombinedMinimum(GetChannels()[channelIndex], value);
			}
			if (!isAlarmActive)
			{
				LowerEstimates[currentIndex] = value;
			}
			SetControlVisible(SmplunOPUL, false);
			RefreshListView();
			InvalidateControl(ilelCJw8Z2);
			InvalidateControl(graphBox);
		}
	}
}
