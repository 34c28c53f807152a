/*
 * Handles the graph's time-scale input and the export of recorded samples. Changing the scale
 * moves timeScrollBar so that the value under the middle of graphBox stays about where it was.
 * Export asks DialogExportGraph what to write and pauses a running monitor while it works. It then
 * either turns a whole binary recording into delimited text through ExportCsv or passes a computed
 * range to ExportReport. ExportCsv copies the signal-by-signal recording into one temporary file
 * per signal, then reads those files together to write one text row per sample.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Core.Lib;

namespace MonCtrlLib {
    public partial class MonitorControl : UserControl {
        /// <summary>
        /// Applies the scale typed into o9OSpoxUtr, redraws, then moves timeScrollBar until the
        /// middle pixel of graphBox maps back to the value it showed before the change.
        /// </summary>
        private void UpdateScrollPosition() {
            int scrollRes = 0;
            bool resChanged = false;
            double centerPosition;
            double currentPosition;
            int width;

            try {
                // Text that is not an integer shows a message and leaves the current scale as it
                // is.
                scrollRes = int.Parse(o9OSpoxUtr.Text);
            } catch {
                MessageBox.Show(strings.invalidTimeScale);
                return;
            }

            // Out-of-range input is clamped rather than rejected. For example, 150 becomes 120 and
            // 0 becomes 1, and resChanged forces the update even if the clamped value equals the
            // current scale.
            if (scrollRes < 1 || scrollRes > 120) {
                MessageBox.Show(strings.timeScaleOutOfRange);
                if (scrollRes < 1) scrollRes = 1;
                if (scrollRes > 120) scrollRes = 120;
                resChanged = true;
            }

            // Nothing is redrawn or scrolled when the scale would not change.
            if (GetTimeScaleLength(GetConversionSettings()) == scrollRes && !resChanged) return;

            // The centre value must be taken before SetTimeScaleLength, because afterwards the
            // same pixel maps to a different value.
            centerPosition = ComputeScaledValue(graphBox.Width / 2);
            SetTimeScaleLength(GetConversionSettings(), scrollRes);
            // Writes back the stored scale, so clamped input such as "150" is shown as "120".
            o9OSpoxUtr.Text = GetTimeScaleLength(GetConversionSettings()).ToString();
            EvaluateFormula(-1);
            graphBox.Invalidate();
            // Pending events are processed here so that layout changes from the redraw and
            // evaluation settle before ComputeScaledValue is sampled in the search below.
            ProcessPendingEvents();

            if (!timeScrollBar.Visible) return;
            // In Normal mode, a scroll value of 0 skips the re-centring, so the view is left at
            // that position.
            if (GetMonitorMode() == MonitorMode.Normal && timeScrollBar.Value == 0) return;

            // Each pass divides width by ten before searching, giving passes with steps of 100, 10
            // and 1; the loop stops once width reaches 1. Coarse steps cover large distances
            // quickly and the final pass refines to a single unit.
            width = 1000;
            while (width > 1) {
                width /= 10;
                currentPosition = ComputeScaledValue(graphBox.Width / 2);
                // While the middle pixel maps above the old centre, the value is raised, never
                // past Maximum. The value is raised by the step or, if that would pass Maximum,
                // set to Maximum.
                while (currentPosition > centerPosition && timeScrollBar.Value < timeScrollBar.Maximum) {
                    if (timeScrollBar.Value + width <= timeScrollBar.Maximum) timeScrollBar.Value += width;
                    else timeScrollBar.Value = timeScrollBar.Maximum;
                    currentPosition = ComputeScaledValue(graphBox.Width / 2);
                }
                currentPosition = ComputeScaledValue(graphBox.Width / 2);
                // While the middle pixel maps below the old centre, the value is lowered, never
                // below 0. This is the mirror of the loop above, so each pass can correct an
                // overshoot from the previous one.
                while (currentPosition < centerPosition && timeScrollBar.Value > 0) {
                    if (timeScrollBar.Value - width >= 0) timeScrollBar.Value -= width;
                    else timeScrollBar.Value = 0;
                    currentPosition = ComputeScaledValue(graphBox.Width / 2);
                }
            }

            // Finally the view is stepped back one unit at a time until the left edge no longer
            // maps to a negative value, or the bar reaches 0.
            currentPosition = ComputeScaledValue(0);
            while (currentPosition < 0 && timeScrollBar.Value > 0) {
                timeScrollBar.Value -= 1;
                currentPosition = ComputeScaledValue(0);
            }
        }
        /// <summary>
        /// Runs the whole export: options dialog, optional temporary recording, target file choice,
        /// then the CSV or range export.
        /// </summary>
        private void OnExportClicked(object s, EventArgs args) {
            // restartMonitor is passed to the dialog as true only when the monitor is neither
            // paused nor running.
            bool restartMonitor = true;
            if (monitorState == MonitorState.paused || monitorState == MonitorState.running)
                restartMonitor = false;
            DialogExportGraph exportGraphForm = new DialogExportGraph(restartMonitor);
            try {
                if (exportGraphForm.ShowDialog() == DialogResult.OK) {
                    bool tempMonitor = false;
                    // A running monitor is switched to paused for the export and scrolled to value
                    // 1. Each return path below that follows this pause sets it back to running
                    // with the bar at 0.
                    if (monitorState == MonitorState.running) {
                        monitorState = MonitorState.paused;
                        tempMonitor = true;
                        timeScrollBar.Value = 1;
                        ProcessPendingEvents();
                    }
                    System.String tempFile = System.String.Empty;
                    // The first entry of fileNames, if any, is the recording that an all-samples
                    // export reads.
                    if (fileNames.Count > 0) tempFile = fileNames[0];
                    bool tempFlag = false;
                    // When all samples are wanted but no recording file exists, the current data
                    // is first saved to a temporary file with BeginSave so ExportCsv has a file to
                    // read.
                    if (exportGraphForm.radioAllSamples.Checked && tempFile == System.String.Empty) {
                        if (monitorState == MonitorState.stopped || GetMonitorMode() != MonitorMode.Normal && tempFile.Length == 0) {
                            tempFile = Path.GetTempFileName();
                            tempFlag = true;
                            // If saving fails, the temporary file is removed (errors ignored) and
                            // the export ends without asking for a target.
                            if (!BeginSave(tempFile, 0, 0, 0)) {
                                try {
                                    File.Delete(tempFile);
                                } catch {
                                }
                                if (tempMonitor) {
                                    monitorState = MonitorState.running;
                                    timeScrollBar.Value = 0;
                                }
                                return;
                            }
                        }
                    }
                    SaveFileDialog dialog = new SaveFileDialog();
                    try {
                        dialog.Title = strings.exportGraphTitle;
                        dialog.Filter = strings.exportGraphFilter;
                        // The last exported name, when set, is offered as the default file name.
                        if (monitorSettingsSingleton.lastFileExported != "")
                            dialog.FileName = monitorSettingsSingleton.lastFileExported;
                        if (dialog.ShowDialog() == DialogResult.OK) {
                            if (dialog.FileName == "") {
                                if (tempMonitor) {
                                    monitorState = MonitorState.running;
                                    timeScrollBar.Value = 0;
                                }
                                return;
                            }
                            // An existing target is deleted first. If that fails, the error is
                            // shown with the file name and the export stops.
                            if (File.Exists(dialog.FileName)) {
                                try {
                                    File.Delete(dialog.FileName);
                                } catch (Exception exc) {
                                    MessageBox.Show(exc.Message, dialog.FileName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    if (tempMonitor) {
                                        monitorState = MonitorState.running;
                                        timeScrollBar.Value = 0;
                                    }
                                    return;
                                }
                            }
                            // textBoxFilePath.Text is passed on as the column separator for the
                            // CSV and as the last argument to ExportReport.
                            if (exportGraphForm.radioAllSamples.Checked) {
                                ExportCsv(tempFile, dialog.FileName, exportGraphForm.textBoxFilePath.Text);
                            } else {
                                double xStart = 0;
                                double xEnd = 0;
                                // The range is either what graphBox currently shows (pixel 0 to
                                // its width) or the span between the progress and track positions,
                                // each converted by ComputeScaledValue.
                                if (exportGraphForm.radioSampleRange.Checked)
                                {
                                    xStart = ComputeScaledValue(0);
                                    xEnd = ComputeScaledValue(graphBox.Width);
                                } else
                                {
                                    xStart = ComputeScaledValue(GetProgressPosition());
                                    xEnd = ComputeScaledValue(GetTrackPosition());
                                }
                                // Negative ends are raised to 0 before the range is handed to
                                // ExportReport.
                                if (xStart < 0) xStart = 0;
                                if (xEnd < 0) xEnd = 0;
                                ExportReport(dialog.FileName, xStart, xEnd, exportGraphForm.textBoxFilePath.Text);
                            }
                            MessageBox.Show(dialog.FileName, strings.exportGraphTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    } finally {
                        if (dialog != null) {
                            dialog.Dispose();
                        }
                    }
                    // The temporary recording is removed once the target file has been written or
                    // the save dialog was cancelled.
                    if (tempFlag) File.Delete(tempFile);

                    if (tempMonitor) {
                        monitorState = MonitorState.running;
                        timeScrollBar.Value = 0;
                    }
                }
            } finally {
                if (exportGraphForm != null) {
                    exportGraphForm.Dispose();
                }
            }
        }
        /// <summary>
        /// Converts the binary recording at input into a delimited text file at output, with one
        /// row per sample. Each row holds a timestamp followed by one value per signal, each value
        /// preceded by colSep. Any exception is reported in a message box and not rethrown.
        /// </summary>
        private void ExportCsv(System.String input, System.String output, System.String colSep) {
            try {
                StreamWriter sw = new StreamWriter(output);
                try {
                    // WriteSection writes its header text to the output before any sample rows.
                    WriteSection(sw, colSep);
                    System.String[] dataNames = null;
                    SetWorkerPriority(progressWorker, 0);
                    BinaryReader[] inFiles;
                    System.IO.BinaryReader inFile = new System.IO.BinaryReader(new System.IO.FileStream(input, System.IO.FileMode.Open, System.IO.FileAccess.Read));
                    try {
                        System.String inFileId = inFile.ReadString();
                        // Only the listed format tags are accepted. Any other tag shows a failure
                        // message and ends the export.
                        switch (inFileId) {
                            case "TIMESTAMP_FILE":
                            case "TIMESTAMP_FILE3":
                            case "TIMESTAMP_FILE4":
                            case "GRAPH_FILE":
                            case "GRAPH_FILE3":
                            case "GRAPH_FILE4":
                            case "CORRUPTED_TIMESTAMP_FILE":
                                break;
                            default:
                                MessageBox.Show(strings.exportDataFail3, strings.exportDataNotification, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                        }
                        // The header and metadata must be read field by field in exactly this
                        // order. Skipping or adding a read would misalign every following value,
                        // including the sample data.
                        int sampleCount = inFile.ReadInt32();
                        ReadTimestamp(inFile);
                        int dataLines = inFile.ReadInt32();
                        int nPows = inFile.ReadInt32();
                        inFile.ReadInt32();
                        // Each data-line record is read and discarded. Records in GRAPH_FILE4 and
                        // CORRUPTED_TIMESTAMP_FILE files also end with a count followed by that
                        // many strings.
                        for (int i = 0; i < dataLines; i++) {
                            inFile.ReadString();
                            inFile.ReadInt32();
                            inFile.ReadInt32();
                            inFile.ReadString();
                            inFile.ReadInt32();
                            inFile.ReadString();
                            inFile.ReadInt32();
                            inFile.ReadDouble();
                            inFile.ReadDouble();
                            inFile.ReadDouble();
                            inFile.ReadDouble();
                            inFile.ReadDouble();
                            inFile.ReadString();
                            if (inFileId == "GRAPH_FILE4" || inFileId == "CORRUPTED_TIMESTAMP_FILE") {
                                int nSteps = inFile.ReadInt32();
                                if (nSteps > 0) for (int j = 0; j < nSteps; j++) inFile.ReadString();
                            }
                        }
                        // The nPows records have their own fixed layout and are likewise skipped.
                        for (int i = 0; i < nPows; i++) {
                            inFile.ReadString();
                            inFile.ReadInt32();
                            inFile.ReadInt32();
                            inFile.ReadString();
                            inFile.ReadString();
                            inFile.ReadInt32();
                            inFile.ReadDouble();
                            inFile.ReadDouble();
                            inFile.ReadDouble();
                            inFile.ReadDouble();
                            inFile.ReadDouble();
                        }
                        // The samples are stored signal by signal, sampleCount doubles each.
                        // Copying every signal into its own temporary file lets the row loop below
                        // read one value from each signal in turn.
                        dataNames = new System.String[GetSignalCount(GetSignals())];
                        for (int i = 0; i < GetSignalCount(GetSignals()); i++) {
                            dataNames[i] = System.IO.Path.GetTempFileName();
                            System.IO.BinaryWriter outFile = new System.IO.BinaryWriter(new System.IO.FileStream(dataNames[i], System.IO.FileMode.Create));
                            try {
                                for (int j = 0; j < sampleCount; j++) {
                                    outFile.Write(inFile.ReadDouble());
                                }
                                outFile.Flush();
                            } finally {
                                if (outFile != null) {
                                    outFile.Dispose();
                                }
                            }
                        }
                    } finally {
                        if (inFile != null) {
                            inFile.Dispose();
                        }
                    }
                    // All per-signal files are open at the same time, so each row advances every
                    // reader by one value.
                    inFiles = new System.IO.BinaryReader[dataNames.Length];
                    for (int i = 0; i < GetSignalCount(GetSignals()); i++) {
                        inFiles[i] = new System.IO.BinaryReader(new System.IO.FileStream(dataNames[i], System.IO.FileMode.Open, System.IO.FileAccess.Read));
                    }
                    // The number of rows comes from GetTotalSamples().
                    for (int i = 0; i < GetTotalSamples(); i++) {
                        System.String writeValue;
                        // Decimals follow the largest power of ten dividing the interval. For
                        // example, with an interval of 250000 only the 10000 test divides it,
                        // giving F2, so row 3 prints 0.75. With InvariantCulture, "F" gives two
                        // decimals.
                        double timeStamp = GetSampleInterval(tickCounter) * i / 1e6;
                        if (GetSampleInterval(tickCounter) % 1000000 == 0) {
                            writeValue = timeStamp.ToString("F", CultureInfo.InvariantCulture);
                        } else if (GetSampleInterval(tickCounter) % 100000 == 0) {
                            writeValue = timeStamp.ToString("F1", CultureInfo.InvariantCulture);
                        } else if (GetSampleInterval(tickCounter) % 10000 == 0) {
                            writeValue = timeStamp.ToString("F2", CultureInfo.InvariantCulture);
                        } else if (GetSampleInterval(tickCounter) % 1000 == 0) {
                            writeValue = timeStamp.ToString("F3", CultureInfo.InvariantCulture);
                        } else if (GetSampleInterval(tickCounter) % 100 == 0) {
                            writeValue = timeStamp.ToString("F4", CultureInfo.InvariantCulture);
                        } else if (GetSampleInterval(tickCounter) % 10 == 0) {
                            writeValue = timeStamp.ToString("F5", CultureInfo.InvariantCulture);
                        } else {
                            writeValue = timeStamp.ToString("F6", CultureInfo.InvariantCulture);
                        }
                        sw.Write(writeValue);
                        for (int j = 0; j < GetSignalCount(GetSignals()); j++) {
                            double tempData = inFiles[j].ReadDouble();
                            // A value equal to either of these two constants is written as an
                            // empty cell.
                            if (tempData == 9.87654321e+09 || tempData == 1.122334455667789e+17) {
                                writeValue = "";
                            } else {
                                // The pattern has one zero after the point per decimal place of
                                // the signal. For example, 3 places gives "0.000", so 2.5 is
                                // written as "2.500"; 0 places gives "0", so values are rounded to
                                // integers.
                                System.String precision = "0";
                                if (GetDecimalPlaces(GetSignals()[j]) > 0) {
                                    precision += ".";
                                    for (int k = 0; k < GetDecimalPlaces(GetSignals()[j]); k++) {
                                        precision = precision + "0";
                                    }
                                }
                                writeValue = tempData.ToString(precision, CultureInfo.InvariantCulture);
                            }
                            sw.Write(colSep + writeValue);
                        }
                        sw.WriteLine();
                    }
                    // The readers are closed before their temporary files are deleted, since an
                    // open file cannot be deleted.
                    for (int i = 0; i < GetSignalCount(GetSignals()); i++) {
                        inFiles[i].Close();
                        File.Delete(dataNames[i]);
                    }
                } finally {
                    if (sw != null) {
                        sw.Dispose();
                    }
                }
            } catch (Exception exc) {
                // Errors from opening, reading or writing any file end up here, showing both
                // failure strings and the exception text.
                MessageBox.Show(strings.exportDataFail + "\n" + strings.exportDataFail2 + "\n" + exc.Message, strings.exportDataNotification, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
