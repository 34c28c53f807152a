/*
 * Routes every designer-wired event of MonitorControl to the presenter field. There is one private
 * handler per control event, and each passes sender and the event args on unchanged. No handler
 * keeps state, checks input or decides anything, so each control's behaviour is whatever the
 * matching presenter method does. Every handler carries NoInlining, so the JIT keeps it as its own
 * method and frame in stack traces.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.IO.Abstractions;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Core.Lib;
using MonCtrlLib.Properties;

#endregion

namespace MonCtrlLib
{
	/// <summary>
	///  This partial class contains methods dealing with designer controls and
	///  their properties, events etc. which do not contain any specific logic.
	/// </summary>
	public partial class MonitorControl : UserControl, IMonitorControl
	{
		#region Instance variables

		/// <summary>
		/// Every handler below reads this field without a null check. It must hold a presenter
		/// before any wired event is raised, or that event throws NullReferenceException.
		/// </summary>
		private IMonitorControlPresenter presenter;

		#endregion

		#region Designer Events

		/// <summary>
		/// EventArgs carries no checked state, so the new value is reachable only through sender,
		/// which is passed on as is.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void checkBoxVisible_CheckedChanged(object sender, EventArgs e)
		{
			presenter.checkBoxVisible_CheckedChanged(sender, e);
		}

		#endregion

		/// <summary>
		/// TextChanged also fires while typing into an editable combo, while SelectedIndexChanged
		/// fires only when the list index changes. A pick from the list can therefore reach the
		/// presenter through both handlers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void comboColor_TextChanged(object sender, EventArgs e)
		{
			presenter.comboColor_TextChanged(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void comboColor_SelectedIndexChanged(object sender, EventArgs e)
		{
			presenter.comboColor_SelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// DrawItem is raised only when the combo's DrawMode is not Normal. The args carry the
		/// Graphics, bounds and item index, and all the drawing is done by the presenter with them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void comboColor_DrawItem(object sender, DrawItemEventArgs e)
		{
			presenter.comboColor_DrawItem(sender, e);
		}

		/// <summary>
		/// The same TextChanged and SelectedIndexChanged pairing as the color combo, here for the
		/// line width combo.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void comboLineWidth_TextChanged(object sender, EventArgs e)
		{
			presenter.comboLineWidth_TextChanged(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void comboLineWidth_SelectedIndexChanged(object sender, EventArgs e)
		{
			presenter.comboLineWidth_SelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// The line style combo is wired the same way as color and width, through two separate
		/// presenter entry points.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void comboLineStyle_TextChanged(object sender, EventArgs e)
		{
			presenter.comboLineStyle_TextChanged(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void comboLineStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			presenter.comboLineStyle_SelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// The signal combo also forwards both text edits and index changes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void comboSignal_TextChanged(object sender, EventArgs e)
		{
			presenter.comboSignal_TextChanged(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void comboSignal_SelectedIndexChanged(object sender, EventArgs e)
		{
			presenter.comboSignal_SelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// Toolbox button clicks carry no data, so the action is chosen only by which presenter
		/// method is called. Rewiring a button in the designer must keep it pointed at the matching
		/// handler here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonOpen_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonOpen_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonSave_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonSave_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonChartConfiguration_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonChartConfiguration_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonMonitorConfiguration_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonMonitorConfiguration_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonArithmeticSignals_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonArithmeticSignals_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonCopyToClipboard_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonCopyToClipboard_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonAutoScale_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonAutoScale_Click(sender, e);
		}

		/// <summary>
		/// No ordering among stop, start and pause is enforced in these three handlers. Each click
		/// is forwarded regardless of the monitor's state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonStopMonitor_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonStopMonitor_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonStartMonitor_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonStartMonitor_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonPauseMonitor_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonPauseMonitor_Click(sender, e);
		}

		/// <summary>
		/// Clicks on the panel area itself are forwarded separately from clicks on the buttons it
		/// holds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void panelMonitorControls_Click(object sender, EventArgs e)
		{
			presenter.panelMonitorControls_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonShowValues_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonShowValues_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonShowMeasuringPoints_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonShowMeasuringPoints_Click(sender, e);
		}

		/// <summary>
		/// Only index changes are forwarded for the active signal combo; text edits in it raise
		/// nothing here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void comboActiveSignal_SelectedIndexChanged(object sender, EventArgs e)
		{
			presenter.comboActiveSignal_SelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// The backward and forward search buttons are two independent entry points with no shared
		/// argument telling them apart.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonSearchBackwards_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonSearchBackwards_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonSearchForwards_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonSearchForwards_Click(sender, e);
		}

		/// <summary>
		/// e.Graphics is valid only for the duration of this call. The presenter has to finish its
		/// drawing before returning rather than keep the Graphics object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void panelActiveSignal_Paint(object sender, PaintEventArgs e)
		{
			presenter.panelActiveSignal_Paint(sender, e);
		}

		/// <summary>
		/// Each tick is forwarded straight through. Any throttling or skipping of repaints is not
		/// done here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PaintTimer_Tick(object sender, EventArgs e)
		{
			presenter.PaintTimer_Tick(sender, e);
		}

		/// <summary>
		/// Scroll carries the scroll type and new value. ValueChanged, forwarded below, also fires
		/// when Value is set from code, so a programmatic change reaches the presenter only through
		/// that second handler.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			presenter.hScrollBar_Scroll(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void hScrollBar_ValueChanged(object sender, EventArgs e)
		{
			presenter.hScrollBar_ValueChanged(sender, e);
		}

		/// <summary>
		/// The same KeyPressEventArgs object goes to the presenter. Setting e.Handled there stops
		/// the character from reaching the text box.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void textBoxMaxValue_KeyPress(object sender, KeyPressEventArgs e)
		{
			presenter.textBoxMaxValue_KeyPress(sender, e);
		}

		/// <summary>
		/// Leave fires when focus moves off the text box, by mouse or by Tab, independent of any
		/// key handling.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void textBoxMaxValue_Leave(object sender, EventArgs e)
		{
			presenter.textBoxMaxValue_Leave(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void textBoxMinValue_KeyPress(object sender, KeyPressEventArgs e)
		{
			presenter.textBoxMinValue_KeyPress(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void textBoxMinValue_Leave(object sender, EventArgs e)
		{
			presenter.textBoxMinValue_Leave(sender, e);
		}

		/// <summary>
		/// Only ValueChanged is wired for the vertical bar, unlike the horizontal one, which also
		/// forwards Scroll.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void vScrollBar_ValueChanged(object sender, EventArgs e)
		{
			presenter.vScrollBar_ValueChanged(sender, e);
		}

		/// <summary>
		/// Like the min and max boxes, the alarm limits are handled in a KeyPress and Leave pair.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void textBoxAlarmLow_KeyPress(object sender, KeyPressEventArgs e)
		{
			presenter.textBoxAlarmLow_KeyPress(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void textBoxAlarmLow_Leave(object sender, EventArgs e)
		{
			presenter.textBoxAlarmLow_Leave(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void textBoxAlarmHigh_KeyPress(object sender, KeyPressEventArgs e)
		{
			presenter.textBoxAlarmHigh_KeyPress(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void textBoxAlarmHigh_Leave(object sender, EventArgs e)
		{
			presenter.textBoxAlarmHigh_Leave(sender, e);
		}

		/// <summary>
		/// DrawColumnHeader and DrawSubItem are raised only when the list view's OwnerDraw is true.
		/// The presenter then paints every header and cell from these args.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void listViewLegend_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			presenter.listViewLegend_DrawColumnHeader(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void listViewLegend_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
		{
			presenter.listViewLegend_DrawSubItem(sender, e);
		}

		/// <summary>
		/// This event is raised once for each item whose selection state changes, with e.IsSelected
		/// giving the new state, so one click can produce a deselect and a select.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void listViewLegend_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			presenter.listViewLegend_ItemSelectionChanged(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void listViewLegend_MouseClick(object sender, MouseEventArgs e)
		{
			presenter.listViewLegend_MouseClick(sender, e);
		}

		/// <summary>
		/// MouseDown is raised before MouseClick for the same press. Both go to the presenter in
		/// that order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void listViewLegend_MouseDown(object sender, MouseEventArgs e)
		{
			presenter.listViewLegend_MouseDown(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void panelToolbox_Click(object sender, EventArgs e)
		{
			presenter.panelToolbox_Click(sender, e);
		}

		/// <summary>
		/// Zoom and reset zoom are forwarded as separate clicks. This layer keeps no zoom state
		/// between them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonZoom_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonZoom_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonChangeDrive_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonChangeDrive_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxAlignSignals_Click(object sender, EventArgs e)
		{
			presenter.toolboxAlignSignals_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonExport_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonExport_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonResetZoom_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonResetZoom_Click(sender, e);
		}

		/// <summary>
		/// Adding a signal and opening the signal list are independent entry points with no shared
		/// state in this file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonAddSignal_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonAddSignal_Click(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void toolboxButtonSignalList_Click(object sender, EventArgs e)
		{
			presenter.toolboxButtonSignalList_Click(sender, e);
		}

		/// <summary>
		/// Clicking the active signal panel is forwarded separately from its Paint event above.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void panelActiveSignal_Click(object sender, EventArgs e)
		{
			presenter.panelActiveSignal_Click(sender, e);
		}
	}
}
