/*
 * Sets up hover text for the monitor control's buttons and combo boxes, paints its background, and
 * moves focus to panels and the graph box when they are clicked. ComputeSeries fills
 * LowerEstimates and MaxValues for one combined index range, with signals first and channels after
 * them.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Core.Lib;
namespace MonCtrlLib
{
	public partial class MonitorControl : UserControl
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ConfigureToolTips()
		{
			// The delays are set first. Existing tips are then cleared before each control is
			// given its text.
			SetTooltipAutoPopDelay(toolTip, 5000);
			SetTooltipInitialDelay(toolTip, 1000);
			SetTooltipReshowDelay(toolTip, 500);
			SetTooltipShowAlways(toolTip, true);
			ClearTooltips(toolTip);
			// Each text is looked up by a numeric key through FormatItem and then passed through
			// ConvertValue. Some keys are reused, so several controls share one text; for example,
			// 14786 serves both ToolButton07 and ToolButton22.
			SetControlTooltip(toolTip, ToolButton01, ConvertValue(FormatItem(14470)));
			SetControlTooltip(toolTip, FirstCombo, ConvertValue(FormatItem(14516)));
			SetControlTooltip(toolTip, saveButton, ConvertValue(FormatItem(14568)));
			SetControlTooltip(toolTip, ToolButton03, ConvertValue(FormatItem(14634)));
			SetControlTooltip(toolTip, AZQlmBIgom, ConvertValue(FormatItem(14684)));
			SetControlTooltip(toolTip, ToolButton05, ConvertValue(FormatItem(14738)));
			SetControlTooltip(toolTip, ToolButton07, ConvertValue(FormatItem(14786)));
			SetControlTooltip(toolTip, ToolButton08, ConvertValue(FormatItem(14824)));
			SetControlTooltip(toolTip, ToolButton09, ConvertValue(FormatItem(14860)));
			SetControlTooltip(toolTip, ToolButton10, ConvertValue(FormatItem(14914)));
			SetControlTooltip(toolTip, ToolButton11, ConvertValue(FormatItem(14986)));
			SetControlTooltip(toolTip, ToolButton18, ConvertValue(FormatItem(15018)));
			SetControlTooltip(toolTip, ToolButton19, ConvertValue(FormatItem(15078)));
			SetControlTooltip(toolTip, SnapshotButton, ConvertValue(FormatItem(15110)));
			SetControlTooltip(toolTip, ToolButton13, ConvertValue(FormatItem(15182)));
			SetControlTooltip(toolTip, ToolButton14, ConvertValue(FormatItem(15216)));
			SetControlTooltip(toolTip, ToolButton15, ConvertValue(FormatItem(15252)));
			SetControlTooltip(toolTip, applyButton, ConvertValue(FormatItem(15300)));
			SetControlTooltip(toolTip, StopButton, ConvertValue(FormatItem(15342)));
			SetControlTooltip(toolTip, ToolButton27, ConvertValue(FormatItem(15386)));
			SetControlTooltip(toolTip, ToolButton26, ConvertValue(FormatItem(15440)));
			SetControlTooltip(toolTip, DeviceSelector, ConvertValue(FormatItem(15492)));
			SetControlTooltip(toolTip, DashStyleBox, ConvertValue(FormatItem(15530)));
			SetControlTooltip(toolTip, FourthCombo, ConvertValue(FormatItem(15576)));
			SetControlTooltip(toolTip, ToolButton20, ConvertValue(FormatItem(1922)));
			SetControlTooltip(toolTip, mehlQOIpis, ConvertValue(FormatItem(15622)));
			SetControlTooltip(toolTip, ToolButton23, ConvertValue(FormatItem(15622)));
			SetControlTooltip(toolTip, ToolButton22, ConvertValue(FormatItem(14786)));
			SetControlTooltip(toolTip, ToolButton21, ConvertValue(FormatItem(14824)));
			SetControlTooltip(toolTip, ToolButton24, ConvertValue(FormatItem(14986)));
			SetControlTooltip(toolTip, ToolButton25, ConvertValue(FormatItem(12)));
			SetControlTooltip(toolTip, ToolButton15, ConvertValue(FormatItem(15660)));
			// The item list's tip is built from four pieces joined in order. The first and third
			// are converted, while the second and fourth are taken from FormatItem as they are.
			SetControlTooltip(toolTip, itemList, JoinFour(ConvertValue(FormatItem(15710)), FormatItem(9186), ConvertValue(FormatItem(15778)), FormatItem(6)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PaintDisplay(object o, PaintEventArgs s)
		{
			// The brush is made on the first paint and kept in BackgroundBrush, so later paints
			// reuse it instead of making a new one.
			if (BackgroundBrush == null)
			{
				BackgroundBrush = new SolidBrush(GetWhiteColor());
			}
			// Fills from the origin to the control's full width and height, so the whole surface
			// is painted on every paint.
			FillGraphicsRectangle(GetPaintGraphics(s), BackgroundBrush, 0, 0, GetControlWidthPixels(this), GetControlHeightPixels(this));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleFirstPanelClick(object o, EventArgs s)
		{
			// Gives the clicked panel focus so that it takes the keyboard input that follows.
			FocusControl(FirstPanel);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleSecondPanelClick(object o, EventArgs s)
		{
			FocusControl(SecondPanel);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleThirdPanelClick(object o, EventArgs s)
		{
			FocusControl(ControlPanel);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ComputeSeries()
		{
			// The counts are re-read on each pass. For example, with 3 signals and 2 channels, i
			// runs from 0 to 4: indexes 0 to 2 come from signals and 3 to 4 from channels. Both
			// arrays must hold at least that total.
			for (int i = 0; i < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()); i++)
			{
				if (i < GetSignalCount(GetSignals()))
				{
					LowerEstimates[i] = GetChannelMinValue(GetSignals()[i]);
					MaxValues[i] = GetChannelMaxValue(GetSignals()[i]);
				}
				else
				{
					// Subtracting the signal count turns the shared index back into a channel
					// position, so i=3 reads channel 0.
					LowerEstimates[i] = GetSignalMinValue(GetChannels()[i - GetSignalCount(GetSignals())]);
					MaxValues[i] = GetSignalMaxValue(GetChannels()[i - GetSignalCount(GetSignals())]);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleGraphBoxMouseEvent(object o, MouseEventArgs s)
		{
			// Any mouse event routed here gives the graph box focus.
			FocusControl(graphBox);
		}
	}
}
