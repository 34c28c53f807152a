/*
 * Handles the monitor control's toolbar actions: choosing which signals to record, pausing,
 * stopping, resetting zoom, toggling an armed flag and opening a property inspector. Most handlers
 * first check whether their toolbar button is checked and return if it is not. They then update
 * the shared monitorState field or another flag, adjust tooltips and repaint graphBox. Signal
 * selection asks for confirmation and lets LaunchDialog return a new parameter list. It then
 * rebuilds the signals, carries settings over from matching old signals, drops channels whose
 * signals are gone, rebuilds buffers, tables and layout, and saves settings.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using MonCtrlLib;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Drives.Parameters;
using PropertyInspector;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LaunchSelectedItems(object o, EventArgs s)
        {
            // Selection is refused while monitoring is running or paused: the user gets a message
            // and nothing changes.
            if (monitorState == MonitorState.running || monitorState == MonitorState.paused)
            {
                ShowMessageBox(ConvertValue(FormatItem(17262)), ConvertValue(FormatItem(17342)), MessageBoxButtons.OK);
                return;
            }
            // Both confirmations must pass. ConfirmStopMonitoring must answer Yes, and then a
            // Cancel from ConfirmStopMonitor (including a failed save) aborts.
            if (ConfirmStopMonitoring() != DialogResult.Yes)
                return;
            if (ConfirmStopMonitor(true) == DialogResult.Cancel)
                return;

            // The current signals are turned back into their source parameter objects, so the
            // dialog starts from the present selection.
            List<ParameterBaseDTO> selectedParameters = new List<ParameterBaseDTO>();
            for (int index = 0; index < GetSignalCount(GetSignals()); index++)
                selectedParameters.Add((ParameterBaseDTO)ReadSourceObject(GetSignals()[index]));

            selectedParameters = LaunchDialog.Invoke(selectedParameters);

            // The old signals are copied before the list is cleared, because they are needed later
            // to detect a change, to restore the list, and to copy settings.
            List<DriveParameterView> previousSignals = new List<DriveParameterView>();
            foreach (DriveParameterView signal in GetSignals())
                previousSignals.Add(signal);
            ClearSignals(GetSignals());

            foreach (ParameterBaseDTO parameter in selectedParameters)
            {
                // A null result from BuildSignal gets no color. Otherwise the color index is the
                // signal count read after BuildSignal returns.
                DriveParameterView newSignal = BuildSignal(parameter, true, null);
                if (ObjectsNotEqual(newSignal, null))
                    SetLineColor(GetDisplayText(newSignal), GetSignalColor(GetSignalCount(GetSignals())));
            }

            // changed starts from gIAyrdrIFu and becomes true if the count differs or any position
            // holds an unequal signal. Because positions are compared, the same signals in a new
            // order count as a change.
            bool changed = gIAyrdrIFu;
            if (GetSignalCount(previousSignals) != GetSignalCount(GetSignals()))
            {
                changed = true;
            }
            else
            {
                for (int index = 0; index < GetSignalCount(previousSignals); index++)
                {
                    if (ObjectsNotEqual(previousSignals[index], GetSignals()[index]))
                        changed = true;
                }
            }

            // With no change, the old list replaces the rebuilt one and nothing is reinitialized.
            if (!changed)
            {
                SetSignals(previousSignals);
                return;
            }

            // Each new signal equal to an old one receives that old signal's offset, scale,
            // format, limits, mask and display text. LowerEstimates and MaxValues at the new index
            // are then refreshed from the copied limits. For example, a signal moved from index 0
            // to index 2 brings its settings to index 2.
            for (int previousIndex = 0; previousIndex < GetSignalCount(previousSignals); previousIndex++)
            {
                for (int index = 0; index < GetSignalCount(GetSignals()); index++)
                {
                    if (!ObjectsEqual(previousSignals[previousIndex], GetSignals()[index]))
                        continue;
                    SetSignalOffset(GetSignals()[index], GetSignalAverage(previousSignals[previousIndex]));
                    SetSignalScale(GetSignals()[index], GetSignalValue(previousSignals[previousIndex]));
                    SetDisplayFormat(GetSignals()[index], GetDisplayFormat(previousSignals[previousIndex]));
                    SetSignalMaximum(GetSignals()[index], GetChannelMaxValue(previousSignals[previousIndex]));
                    SetSignalMinimum(GetSignals()[index], GetChannelMinValue(previousSignals[previousIndex]));
                    SetChannelMask(GetSignals()[index], GetChannelMask(previousSignals[previousIndex]));
                    SetDisplayText(GetSignals()[index], GetDisplayText(previousSignals[previousIndex]));
                    LowerEstimates[index] = GetChannelMinValue(GetSignals()[index]);
                    MaxValues[index] = GetChannelMaxValue(GetSignals()[index]);
                }
            }

            // Each channel pairs an A and a B signal, and a channel is removed if either is no
            // longer in the list. After a removal the indices shift, so the scan restarts from
            // channel 0. The loop ends only after a full pass removes nothing.
            bool channelsValid = false;
            while (!channelsValid)
            {
                channelsValid = true;
                for (int channel = 0; channel < GetCombinedCount(GetChannels()); channel++)
                {
                    DriveParameterView signalA = null;
                    DriveParameterView signalB = null;
                    for (int index = 0; index < GetSignalCount(GetSignals()); index++)
                    {
                        if (ObjectsEqual(GetSignalA(GetChannels()[channel]), GetSignals()[index]))
                            signalA = GetSignals()[index];
                        if (ObjectsEqual(GetSignalB(GetChannels()[channel]), GetSignals()[index]))
                            signalB = GetSignals()[index];
                        // Once both signals are found, the channel is repointed at the instances
                        // in the current list and the search stops.
                        if (ObjectsNotEqual(signalA, null) && ObjectsNotEqual(signalB, null))
                        {
                            SetSignalA(GetChannels()[channel], signalA);
                            SetSignalB(GetChannels()[channel], signalB);
                            break;
                        }
                    }
                    if (ObjectsEqual(signalA, null) || ObjectsEqual(signalB, null))
                    {
                        GetChannels().Remove(GetChannels()[channel]);
                        channelsValid = false;
                        break;
                    }
                }
            }

            // All views that depend on the signal set are rebuilt in this order, and settings are
            // saved last.
            InitializeBuffers();
            InitializeSignalTable();
            InvalidateControl(ControlPanel);
            SyncCheckBoxes();
            RefreshItems();
            InitializeListColumns();
            SetControlsEnabled(true);
            LayoutControls();
            LayoutControls(true);
            SaveSettings();
        }

        /// <summary>
        /// Asks whether to save recorded data, using YesNoCancel when allowCancel is set and YesNo
        /// otherwise. When not stopped, it returns No without asking unless the mode is LoggerData
        /// and allowClose is false. Yes saves the data, a failed save becomes Cancel, and No
        /// discards by setting the state to idle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        DialogResult ConfirmStopMonitor(bool allowCancel)
        {
            DialogResult result = DialogResult.No;
            if (monitorState != MonitorState.stopped)
            {
                if (GetMonitorMode() != MonitorMode.LoggerData || allowClose)
                    return result;
            }

            if (allowCancel)
                result = ShowMessageWithOptions(ConvertValue(FormatItem(17402)), FormatItem(17462), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            else
                result = ShowMessageWithOptions(ConvertValue(FormatItem(17402)), FormatItem(17462), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.Cancel)
                return result;
            if (result == DialogResult.Yes)
            {
                // A failed save is reported as Cancel so that callers abort instead of going on.
                if (!SaveDataFile())
                    return DialogResult.Cancel;
            }
            else if (result == DialogResult.No)
            {
                monitorState = MonitorState.idle;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPauseClick(object o, EventArgs s)
        {
            ApplyPauseState();
        }

        /// <summary>
        /// Acts only when ToolButton07 is checked. It sets the paused state, updates the tooltips
        /// of mehlQOIpis and ToolButton23, and repaints the graph. Nothing here resumes monitoring.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyPauseState()
        {
            if (!IsButtonChecked(ToolButton07))
                return;
            monitorState = MonitorState.paused;
            SetControlTooltip(toolTip, mehlQOIpis, ConvertValue(FormatItem(17494)));
            SetControlTooltip(toolTip, ToolButton23, ConvertValue(FormatItem(17494)));
            InvalidateControl(graphBox);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStopClick(object o, System.EventArgs s)
        {
            StopMonitor();
        }

        /// <summary>
        /// Acts only when ToolButton08 is checked. It sets the stopped state, updates the same two
        /// tooltips, repaints, and then calls LoadServerItems.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopMonitor()
        {
            if (!IsButtonChecked(ToolButton08))
                return;
            monitorState = MonitorState.stopped;
            SetControlTooltip(toolTip, mehlQOIpis, ConvertValue(FormatItem(15622)));
            SetControlTooltip(toolTip, ToolButton23, ConvertValue(FormatItem(15622)));
            InvalidateControl(graphBox);
            LoadServerItems();
        }

        /// <summary>
        /// Public entry to StopMonitor, so the ToolButton08 check still applies to outside callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopMonitorExternal()
        {
            StopMonitor();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnResetClick2(object o, EventArgs s)
        {
            UpdateControlState();
        }

        /// <summary>
        /// previousState is captured before any checks so it can be compared after ResetZoom. The
        /// method returns early when ToolButton11 is unchecked or when both zoom factors are
        /// already exactly 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateControlState()
        {
            MonitorState previousState = monitorState;
            if (!IsButtonChecked(ToolButton11))
                return;
            if (GetZoomFactorX(zoomDialog) == 1d && GetZoomFactorY(zoomDialog) == 1d)
                return;

            ResetZoom(zoomDialog);
            // In Sweep mode, if the state left running while the zoom was reset, the monitored
            // items are collected.
            if (GetMonitorMode() == MonitorMode.Sweep && previousState == MonitorState.running && monitorState != MonitorState.running)
                CollectMonitorItems();
            // When elapsed seconds do not exceed progressPercent, the time scrollbar goes back to
            // 0.
            if (GetElapsedSeconds() <= progressPercent)
                SetScrollPosition(timeScrollBar, 0);
            EvaluateFormula(-1);
            InvalidateControl(graphBox);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGridClick(object o, EventArgs s)
        {
            if (!IsButtonChecked(ToolButton10))
                return;
            // isArmed is flipped first, and the tooltip then shows the text for its new value.
            isArmed = !isArmed;
            if (isArmed)
                SetControlTooltip(toolTip, ToolButton10, ConvertValue(FormatItem(17544)));
            else
                SetControlTooltip(toolTip, ToolButton10, ConvertValue(FormatItem(14914)));
            InvalidateControl(graphBox);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOpenClick(object o, System.EventArgs s)
        {
            // The inspector is disposed in finally, even if showing it or applying its results
            // throws. Results are applied only after ShowInspector returns.
            InspectorForm inspector = null;
            if (!IsButtonChecked(ToolButton03))
                return;
            inspector = new InspectorForm();
            try
            {
                SetInspectorSettings(inspector, GetConversionSettings());
                ShowInspector(inspector, this);
                ApplyInspectorResults(inspector);
            }
            finally
            {
                if (inspector != null)
                    DisposeObject(inspector);
            }
        }
    }
}
