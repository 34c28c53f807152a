/*
 * Handles the monitor control's toolbar actions: the start dialog that rebuilds signals and
 * series, a timer tick that blinks a button tooltip, and starting or resuming monitoring against
 * OPCServer. The stop handler goes through ConfirmReset to CollectMonitorItems.
 * CollectMonitorItems either resumes a paused session or resets loggers, buffers, log file, scroll
 * and zoom. It then builds a deduplicated item list from the signals and passes it to
 * OPCServer.StartMonitoring. LoadServerItems re-adds items to the server when that start fails,
 * and monitorState, clickCount and lastUpdateTime are updated along the way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Resources;
using Core.Lib.Interface;
using Core.Lib;

namespace MonCtrlLib
{
    public partial class MonitorControl : System.Windows.Forms.UserControl
    {
        private void HandleStartClick(object o, System.EventArgs s)
        {
            // A click does nothing unless ToolButton05 is enabled.
            if (!IsButtonEnabled(ToolButton05))
                return;

            // The dialog instance from GetStartDialog is prepared before it is shown.
            InitializeStartDialog(GetStartDialog());
            if (ShowStartDialog(GetStartDialog()) == DialogResult.OK)
            {
                // Only an OK result rebuilds the signal table and recomputes formula and series;
                // after a cancel, the selection, check boxes, items and columns below are still
                // refreshed.
                InitializeSignalTable();
                EvaluateFormula(-1);
                ComputeSeries();
            }
            ApplySelection(null);
            SyncCheckBoxes();
            RefreshItems();
            InitializeListColumns();
        }

        private void OnBlinkTick(object o, System.EventArgs s)
        {
            if (!IsButtonEnabled(ToolButton09))
                return;

            // Each tick flips blinkOn and switches ToolButton09's tooltip between two texts, then
            // invalidates graphBox so it is redrawn.
            if (blinkOn)
            {
                blinkOn = false;
                SetControlTooltip(toolTip, ToolButton09, ConvertValue(FormatItem(14860)));
            }
            else
            { 
                blinkOn = true;
                SetControlTooltip(toolTip, ToolButton09, ConvertValue(FormatItem(16922)));
            }

            InvalidateControl(graphBox);
        }

        private void LoadServerItems()
        {
            if (gIAyrdrIFu)
            {
                // itemIDs is indexed like the signal list, so a signal with no source object
                // leaves its slot null in the array passed to AddServerItems.
                string[] itemIDs = new string[GetSignalCount(GetSignals())];
                for (int i = 0; i < GetSignalCount(GetSignals()); i++ )
                {
                    if (ReadSourceObject(GetSignals()[i]) == null) 
                        continue;
                    itemIDs[i] = (string)FormatString(FormatItem(16976), GetParameterChannel(ReadSourceObject(GetSignals()[i])), GetParameterNode(ReadSourceObject(GetSignals()[i])));
                }
                AddServerItems(OPCServer, itemIDs);
            }

            // The server is refreshed whether or not items were added.
            RefreshServer(OPCServer);
        }

        private void HandleStopClick(object o, System.EventArgs s)
        {
            ConfirmReset();
        }

        private void ConfirmReset()
        {
            // Nothing happens unless mehlQOIpis is enabled and the user answers Yes.
            if (!IsButtonEnabled(mehlQOIpis))
                return;

            if (ConfirmStopMonitoring() == DialogResult.Yes)
                CollectMonitorItems();
        }

        /// <summary>
        /// Resumes when paused, otherwise restarts monitoring; monitorState ends as running on
        /// every path that gets past the stop confirmation, unless the server fails to start
        /// monitoring.
        /// </summary>
        private void CollectMonitorItems()
        {
            if (monitorState == MonitorState.paused)
            {
                // A paused session only rewinds the scroll bar to 0 and re-evaluates; buffers and
                // server items are left as they are.
                SetScrollPosition(timeScrollBar, 0);
                EvaluateFormula(-1);
                monitorState = MonitorState.running;
                return;
            }

            // The cursor position is read before the confirmation dialog and restored after the
            // wait cursor is set.
            Point showAt = GetCursorPosition();
            if (ConfirmStopMonitor(true) == DialogResult.Cancel)
                return;

            SetMonitorMode(MonitorMode.OnLineData);
            RaiseMonitorUpdated();
            monitorState = MonitorState.idle;
            SetControlCursor(this, GetWaitCursor());
            SetCursorPosition(showAt);
            this.ProcessPendingEvents();
            ConfigureDataLoggers();
            ClearStringList(fileNames);
            InitializeBuffers();
            InitializeSignalTable();
            InitializeLogFile();
            SetScrollPosition(timeScrollBar, 0);
            clickCount = 0;
            EvaluateFormula(-1);
            SaveSettings();
            ResetZoomDialog(zoomDialog);
            SetScrollPosition(timeScrollBar, 0);
            InvalidateControl(graphBox);

            if (monitorState == MonitorState.idle && gIAyrdrIFu)
            {
                List<string> logList = new List<string>();
                String item = String.Empty;

                // Each signal gives one item from its source object, or from its target object
                // when it has no source. Signals with neither give an empty string and are
                // skipped. Repeated text is not added again, so two signals with the same channel
                // and node give one entry.
                foreach (var signal in GetSignals())
                {
                    item = String.Empty;
                    if (ReadSourceObject(signal) != null)
                        item = (string)FormatString(FormatItem(16976), GetParameterChannel(ReadSourceObject(signal)), GetParameterNode(ReadSourceObject(signal)));
                    else if (ReadTargetObject(signal) != null)
                        item = (string)FormatString(FormatItem(16976), GetParameterChannel(ReadTargetObject(signal)), GetParameterNode(ReadTargetObject(signal)));

                    if (IsNotEqual(item, String.Empty) && !logList.Contains(item))
                        logList.Add(item);
                }

                string[] array = new string[GetStringListCount(logList)];
                for (int i = 0; i < GetStringListCount(logList); i++)
                {
                    array[i] = logList[i];
                }

                string sErr = "";
                // The cast to uint happens before the integer division by 1000, so an interval of
                // 2500 gives 2 and anything below 1000 gives 0.
                if (OPCServer.StartMonitoring(array, (uint)GetSampleInterval(tickCounter) / 1000, ref sErr))
                {
                    // With autoCheckBox checked the server refreshes automatically; otherwise it
                    // is refreshed once here.
                    if (IsChecked(autoCheckBox))
                    {
                        StartAutoRefresh(OPCServer);
                    }
                    else
                    {
                        RefreshServer(OPCServer);
                    }
                }
                else
                {
                    // On failure the error text from the server is shown and the items are
                    // re-added, and monitorState stays idle.
                    monitorState = MonitorState.idle;
                    ShowMessage(JoinThree(ConvertValue(FormatItem(17008)), FormatItem(14156), sErr));
                    LoadServerItems();
                    SetControlCursor(this, GetArrowCursor());
                    return;
                }
            }

            // lastUpdateTime is set only when StartMonitoring succeeds or the server block is
            // skipped.
            lastUpdateTime = GetCurrentTime();
            monitorState = MonitorState.running;
            SetControlCursor(this, GetArrowCursor());
        }
    }
}
