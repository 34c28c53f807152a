/*
 * Shows a table of recent samples, toggles the first panel, forwards toolbar clicks, and saves and
 * loads monitor result files. UpdateListView opens a new NumericSignalList window and fills it row
 * by row, going back in time through sampleGrid. SaveDataFile asks for a path, calls BeginSave,
 * and on success switches to file-data mode with just that file in fileNames. LoadDataFile
 * confirms stopping the monitor and picks a mode from the file suffix and the current mode. It
 * then loads the file or resets buffers, and, unless the overwrite prompt is cancelled, ends by
 * recomputing series, checkboxes and items.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MonCtrlLib
{
    /// <summary>
    /// 監視コントロール
    /// </summary>
    public partial class MonitorControl: UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateListView(object o, EventArgs s)
        {
            // The row count is one more than RoundValue(GetRate()), capped at visibleRows. The cap
            // comes before the rows < 1 check, so a zero or negative visibleRows leaves the method
            // before any window opens.
            int rows = 1 + (int)RoundValue(GetRate());
            if (visibleRows < rows) rows = visibleRows;
            double time = ComputeScaledValue(graphBox.Width);
            if (rows < 1) return;

            // Any earlier list window is closed first, so signalList only ever refers to the
            // newest one.
            if (signalList != null) CloseSignalList(signalList);
            signalList = new NumericSignalList();
            ShowControl(signalList);
            SetControlCursor(signalList, GetWaitCursor());
            // Puts the mouse cursor at the centre of the new window, where the wait cursor was
            // just set.
            Cursor.Position = new Point(GetControlLeft(signalList) + GetControlWidth(signalList) / 2,
                                        GetControlTop(signalList) + GetControlHeightValue(signalList) / 2);
            ListView view = (ListView)GetSignalListView(signalList);
            SetControlCaption(signalList, ConvertValue(FormatItem(17782)));
            // The first column holds time, followed by one column per signal.
            view.Columns.Add((string)ConvertValue(FormatItem(17832)), 70, HorizontalAlignment.Left);
            for (int ch = 0; ch < GetSignalCount(GetSignals()); ch++) {
                view.Columns.Add((string)GetChannelLabel(GetSignals()[ch]), 100, HorizontalAlignment.Left);
            }
            // ToolButton18 stays disabled while rows are built and is enabled again at the end.
            SetControlEnabled(ToolButton18, false);

            ListViewItem[] items = new ListViewItem[rows];
            int index = 0;
            // Starts at column rowCount and walks backward through sampleGrid, one column per row.
            int column = rowCount;
            while (rows > 0) {
                items[index] = new ListViewItem("");
                items[index].SubItems.Add("");
                long interval = GetSampleInterval(tickCounter);
                string format;
                // The format is chosen by the largest power of ten that divides the interval. For
                // example, 250000 is not divisible by 1000000 or 100000 but is by 10000, so format
                // 17868 is used.
                if (interval % 1000000 == 0) {
                    format = (string)FormatItem(17852);
                } else if (interval % 100000 == 0) {
                    format = (string)FormatItem(17860);
                } else if (interval % 10000 == 0) {
                    format = (string)FormatItem(17868);
                } else if (interval % 1000 == 0) {
                    format = (string)FormatItem(17876);
                } else if (interval % 100 == 0) {
                    format = (string)FormatItem(17884);
                } else if (interval % 10 == 0) {
                    format = (string)FormatItem(17892);
                } else {
                    format = (string)FormatItem(17900);
                }
                items[index].SubItems[0].Text = time.ToString(format);
                // Once the formatted time turns negative, the array is cut down to the rows
                // already filled. This keeps negative times out of the list and leaves no null
                // entries for AddRange.
                if (items[index].SubItems[0].Text[0] == '-') {
                    Array.Resize(ref items, index);
                    break;
                }
                // Channels are limited both by the signal count and by the first dimension of
                // sampleGrid, so a grid with fewer rows than signals leaves the extra columns
                // blank.
                for (int ch = 0; ch < GetSignalCount(GetSignals()) && ch <= sampleGrid.GetUpperBound(0); ch++) {
                    items[index].SubItems.Add("");
                    double value = sampleGrid[ch, column];
                    // A sample exactly equal to either constant shows fixed text from
                    // FormatItem(17908) instead of a scaled value.
                    if (value == 9.87654321e+09 || value == 1.122334455667789e+17) {
                        items[index].SubItems[ch + 1].Text = (string)FormatItem(17908);
                    } else {
                        items[index].SubItems[ch + 1].Text = (string)ScaleSampleValue(GetSignals()[ch], value);
                    }
                }
                index++;
                // Each row is one sample interval earlier; the interval is divided by 1e6 to match
                // the units of time.
                time -= GetSampleInterval(tickCounter) / 1e+06;
                column--;
                // Wraps the column like a ring buffer. With rowCount 1 and columnStep 100, the
                // rows read columns 1, 0, 99, 98 and so on.
                if (column < 0) column = columnStep - 1;
                rows--;
            }
            view.Items.AddRange(items);
            SetControlCursor(signalList, GetArrowCursor());
            SetControlEnabled(ToolButton18, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnableControlPanel(object o, EventArgs s)
        {
            // Changing panel visibility needs LayoutControls so the other controls fill or give up
            // the space.
            FirstPanel.Visible = true;
            LayoutControls();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisableControlPanel(object o, EventArgs s)
        {
            FirstPanel.Visible = false;
            LayoutControls();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleStartRequest(object o, EventArgs s)
        {
            ConfirmReset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleSecondAction(object o, EventArgs s)
        {
            ApplyPauseState();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleThirdAction(object o, EventArgs s)
        {
            StopMonitor();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleFourthAction(object o, EventArgs s)
        {
            UpdateControlState();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveButtonClicked(object o, EventArgs s)
        {
            // Clicks are ignored while saveButton is disabled.
            if (!IsControlEnabled(saveButton)) return;
            SaveDataFile();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SaveDataFile()
        {
            bool flug;
            //----------------
            SaveFileDialog sfd = new SaveFileDialog();
            try{
                // The dialog title depends only on whether ComposerVersion is Entry.
                if (ComposerVersion == ComposerVersion.Entry) {
                    sfd.Title = "Monitor graph saving";
                }else{
                    sfd.Title = "DAP-Conductor monitor result file saving";
                }
                sfd.Filter = (string)ConvertValue("DAPGUI file (*.upd)|*.upd|All file (*.*)|*.*");
                // The last folder is used as the start folder only when it is not empty.
                if (GetLastFolder() != "") SetInitialFolder(sfd, GetLastFolder());
                // Cancelling the dialog, or an empty file name, returns false without saving.
                if (sfd.ShowDialog() != DialogResult.OK) return false;
                if (sfd.FileName == "") return false;
                flug = BeginSave(sfd.FileName, 0, 0, 0);
                if (flug) {
                    MessageBox.Show((string)ConvertValue("ファイルに保存しました。"), "確認", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // After a successful save, fileNames holds only the saved path. The control
                    // switches to FileData, raises the update event, goes idle and allows closing.
                    fileNames.Clear();
                    fileNames.Add(sfd.FileName);
                    SetMonitorMode(MonitorMode.FileData);
                    RaiseFilesUpdated();
                    monitorState = MonitorState.idle;
                    allowClose = true;
                }
            }finally{
                // The dialog is disposed here even when an early return above skips the rest.
                if (sfd != null) sfd.Dispose();
            }
            //
            return flug;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadButtonClicked(object o, EventArgs s)
        {
            LoadDataFile();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadDataFile()
        {
            // Nothing opens if ToolButton01 is disabled or the user cancels stopping the monitor.
            if (!IsControlEnabled(ToolButton01)) return;
            if (ConfirmStopMonitor(true) == DialogResult.Cancel) return;
            OpenFileDialog ofd = new OpenFileDialog();
            try{
                if (ComposerVersion == ComposerVersion.Entry) {
                    ofd.Title = "Monitor graph reading";
                }else{
                    ofd.Title = "DAP-Conductor monitor result file reading";
                }
                ofd.Filter = (string)ConvertValue("DAP-Conductor Monitor result file (*.upd)|*.upd|Entry Monitor graph file(*.gph)|*.gph|Graph file1 (*.graph1.csv)|*.graph1.csv|All files (*.*)|*.*");
                if (GetLastFolder() != "") SetInitialFolder(ofd, GetLastFolder());
                if (ofd.ShowDialog() == DialogResult.OK) {
                    // The Entry version, a chosen file whose last six characters match the suffix,
                    // or a first fileNames entry that matches it each forces OnLineData before the
                    // switch.
                    if (ComposerVersion == ComposerVersion.Entry) {
                        SetMonitorMode(MonitorMode.OnLineData);
                    }
                    string suffix = (string)FormatItem(18360);
                    if (ofd.FileName.Substring(ofd.FileName.Length - 6, 6) == suffix) {
                        SetMonitorMode(MonitorMode.OnLineData);
                    }
                    if (fileNames.Count > 0 && fileNames[0].Substring(fileNames[0].Length - 6, 6) == suffix) {
                        SetMonitorMode(MonitorMode.OnLineData);
                    }

                    MonitorMode _mode = GetMonitorMode();
                    DialogResult ret;

                    // In OnLineData and LoggerData, a failed LoadFile resets buffers, the signal
                    // table and the log file. List columns are rebuilt in either case. Any other
                    // mode loads nothing.
                    switch (_mode) {
                        case MonitorMode.OnLineData:
                        case MonitorMode.LoggerData:
                            autoStart = true;
                            if (!LoadFile(ofd.FileName)) {
                                InitializeBuffers();
                                InitializeSignalTable();
                                InitializeLogFile();
                            }
                            InitializeListColumns();
                            break;
                        case MonitorMode.FileData:
                            // In FileData the user chooses Yes, No or Cancel. Cancel returns at
                            // once: the finally block still disposes the dialog, but the refresh
                            // after it is skipped and autoStart is left unchanged.
                            ret = MessageBox.Show((string)ConvertValue("記録されたモニタリング結果を開いて測定モードを上書きしてよろしいですか?"), (string)ConvertValue("測定モード上書き"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                            switch (ret) {
                                case DialogResult.Cancel:
                                    return;
                                case DialogResult.Yes:
                                    autoStart = true;
                                    // If TryLoadSignal fails, buffers and the log file are reset
                                    // and listeners are told about a brief OnLineData mode. The
                                    // view is then reset to no scroll and 1.0 zoom, and the mode
                                    // returns to FileData.
                                    if (!TryLoadSignal(ofd.FileName)) {
                                        InitializeBuffers();
                                        InitializeLogFile();
                                        SetMonitorMode(MonitorMode.OnLineData);
                                        RaiseMonitorUpdated();
                                    }
                                    timeScrollBar.Value = 0;
                                    SetZoomFactorX(zoomDialog, 1.0);
                                    SetZoomFactorY(zoomDialog, 1.0);
                                    InitializeSignalTable();
                                    EvaluateFormula(-1);
                                    SetMonitorMode(MonitorMode.FileData);
                                    break;
                                case DialogResult.No:
                                    // No drops the recorded file list and loads the file as in the
                                    // online branch.
                                    fileNames.Clear();
                                    autoStart = true;
                                    if (!LoadFile(ofd.FileName)) {
                                        InitializeBuffers();
                                        InitializeSignalTable();
                                        InitializeLogFile();
                                    }
                                    InitializeListColumns();
                                    break;
                            }
                            break;
                    }
                    LaunchFile(GetParentDirectory(ofd.FileName));
                    // Files-updated is raised only when the mode ends as FileData.
                    if (GetMonitorMode() == MonitorMode.FileData) {
                        RaiseFilesUpdated();
                    }
                }
            }finally{
                if (ofd != null) ofd.Dispose();
            }

            // This refresh also runs when the open dialog was cancelled.
            ComputeSeries();
            SyncCheckBoxes();
            RefreshItems();
            SetControlsEnabled(true);
            // autoStart is set only while loading and is cleared here.
            autoStart = false;
        }
    }
}
