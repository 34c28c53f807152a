/*
 * Exports the part of the recorded curves that is visible in the graph area to a text file, and
 * runs an alignment workflow that shifts one file's signals in time. ExportReport converts the
 * graph box's pixel edges to times, writes a header through WriteSection, then walks sampleGrid
 * one sample interval at a time, writing a line for each time inside the requested range.
 * Alignment runs in order: HandleAlignmentSetup sets alignPending and opens the dialog, the dialog
 * calls SelectAlignmentPosition1 and SelectAlignmentPosition2, and then AlignCancelled or Align
 * clears alignPending. Align rewrites the file holding the selected signal, shifted, into a
 * temporary file, reloads it and scrolls so the end time sits under the progress marker.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
// ReSharper disable UnusedMember.Global

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        //This routine writes the visible part of the curves to a file
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportReport(string fileName, double startTime, double endTime, string version)
        {
            // Pixel columns 0 and graphBox.Width become times; negative results are clamped to 0
            // so the export never starts before the recording.
            var startP = ComputeScaledValue(0.0);
            var endP = ComputeScaledValue(graphBox.Width);
            if (startP < 0)
                startP = 0;
            if (endP < 0)
                endP = 0;
            try
            {
                using (var sw = new StreamWriter(fileName))
                {
                    WriteSection(sw, version);
                    var separator = FormatItem(21114);
                    // The window length is scaled by 1e+6 before dividing by the sample interval,
                    // giving a sample count; for example, 0.5 s at an interval of 1000 gives 500.
                    var remaining = (int) (1e+6*(endP - startP)/GetSampleInterval(tickCounter));
                    // The starting grid column steps back remaining entries from rowCount and
                    // wraps by columnStep when negative; for example, rowCount 100, remaining 500
                    // and columnStep 1000 give -400 + 1000 = 600.
                    var level = rowCount - remaining;
                    if (level < 0)
                        level += columnStep;
                    var step = 0;
                    while (remaining > 0)
                    {
                        // step advances even for times outside startTime..endTime, so level stays
                        // in step with time when lines are skipped.
                        var time = startP + GetSampleInterval(tickCounter)*step/1e+6;
                        step++;
                        if (time >= startTime && time <= endTime)
                        {
                            string timeString;
                            // The number of decimals follows the interval's divisibility; for
                            // example, 250000 is not a multiple of 1000000 or 100000 but is of
                            // 10000, so times print as "0.00 s".
                            if (GetSampleInterval(tickCounter)%1000000 == 0)
                                timeString = time.ToString("0 s", CultureInfo.InvariantCulture);
                            else if (GetSampleInterval(tickCounter)%100000 == 0)
                                timeString = time.ToString("0.0 s", CultureInfo.InvariantCulture);
                            else if (GetSampleInterval(tickCounter)%10000 == 0)
                                timeString = time.ToString("0.00 s", CultureInfo.InvariantCulture);
                            else if (GetSampleInterval(tickCounter)%1000 == 0)
                                timeString = time.ToString("0.000 s", CultureInfo.InvariantCulture);
                            else if (GetSampleInterval(tickCounter)%100 == 0)
                                timeString = time.ToString("0.0000 s", CultureInfo.InvariantCulture);
                            else if (GetSampleInterval(tickCounter)%10 == 0)
                                timeString = time.ToString("0.00000 s", CultureInfo.InvariantCulture);
                            else
                                timeString = time.ToString("0.000000 s", CultureInfo.InvariantCulture);
                            WriteText(sw, timeString);
                            // Bounded by both the signal count and the grid's first dimension, so
                            // a grid with fewer rows than signals is not indexed past its end.
                            for (var i = 0; i < GetSignalCount(GetSignals()) && i <= sampleGrid.GetUpperBound(0); i++) //For each channel of data
                            {
                                // When level is outside the grid's second dimension, no channel
                                // values are written and the line holds only the time.
                                if (level < 0 || level > sampleGrid.GetUpperBound(1))
                                    continue;
                                var voltage = sampleGrid[i, level];
                                object value;
                                if (voltage == 9.87654321e+9 || voltage == 1.122334455667789e+17)
                                    value = ""; //No sample stored at this position
                                else
                                    value = ScaleSampleValue(GetSignals()[i], voltage);
                                // Each value is prefixed by the separator, so a line is the time
                                // followed by separator and value pairs, in the same channel order
                                // as the header.
                                WriteText(sw, string.Concat(separator, value));
                            }
                            sw.WriteLine();
                        }
                        // level wraps to 0 at columnStep, so reading continues from the start of
                        // the ring of columns.
                        level++;
                        if (level >= columnStep)
                            level = 0;
                        remaining--;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from opening or writing the file are shown in a message box and not
                // rethrown; the using block has already closed the writer.
                MessageBox.Show("Something went wrong while saving to .wfm format.\r\n" + "Error shown below:\r\n" +
                                ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        //Writes the header of the file with the version, the sample interval and the channel names.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteSection(StreamWriter str, string version)
        {
            str.WriteLine(FormatItem(21174));
            str.WriteLine(string.Concat(ConvertValue(FormatItem(1880)), FormatItem(9048), version));
            str.WriteLine();
            str.WriteLine(string.Concat(ConvertValue(FormatItem(21256)), FormatItem(21114),
                GetSampleInterval(tickCounter).ToString()));
            str.WriteLine();
            var chStr = ConvertValue(FormatItem(21284));
            // Each channel label is appended after a separator, matching the column order of the
            // data lines written by ExportReport.
            for (var ch = 0; ch < GetSignalCount(GetSignals()); ch++)
                chStr = string.Concat(chStr, FormatItem(21114), GetChannelLabel(GetSignals()[ch]));
            str.WriteLine(chStr);
            str.WriteLine();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleAlignmentSetup(object sender, EventArgs e)
        {
            // alignPending blocks a second setup while one is in progress; it is cleared only by
            // AlignCancelled or at the end of Align.
            if (alignPending)
                return;
            alignPending = true;
            SetTrackPosition(graphBox.Width + 1);
            // The dialog is created once and reused on later setups.
            if (alignDialog == null)
                alignDialog = new DialogAlignSignals(this);
            // Both positions are reset each time the dialog opens, so values from an earlier run
            // are not reused.
            alignStartPosition = 0.0;
            alignEndPosition = 0.0;
            SetDialogStartPosition(alignDialog, alignStartPosition);
            SetDialogEndPosition(alignDialog, alignEndPosition);
            ShowControl(alignDialog);
        }


        //It's called from the dialog box in case it's closed by the user with the cancel button
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AlignCancelled()
        {
            alignPending = false;
            HideControl(alignDialog);
        }

        //Called from dialog box. It saves the start position of the curve
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectAlignmentPosition1()
        {
            // Records the time under the current progress marker.
            alignStartPosition = ComputeScaledValue(GetProgressPosition());
            SetDialogStartPosition(alignDialog, alignStartPosition);
        }

        //Called from dialog box. It saves the end position of the curve
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectAlignmentPosition2()
        {
            alignEndPosition = ComputeScaledValue(GetProgressPosition());
            SetDialogEndPosition(alignDialog, alignEndPosition);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Align()
        {
            HideControl(alignDialog);
            // The time difference becomes a sample count; for example, start 2.0 s, end 2.5 s and
            // interval 1000 give 500, and an end before the start gives a negative shift.
            var shift = (int) (1e+6*(alignEndPosition - alignStartPosition)/GetSampleInterval(tickCounter));
            var startLoc = 0;
            var endLoc = -1;
            // Each file's signals take a consecutive index range; files are loaded until the range
            // contains GsKWSPkitR. For example, files with 3 and 4 signals give 0–2 and 3–6, so
            // index 5 stops at the second file. Files with no signals leave the range unchanged.
            for (var i = 0; i < fileNames.Count; i++)
            {
                var numSig = LoadDataloggerFile(fileNames[i]);
                if (numSig > 0)
                {
                    startLoc = endLoc + 1;
                    endLoc = startLoc + numSig - 1;
                }
                if (GsKWSPkitR >= startLoc && GsKWSPkitR <= endLoc)
                    break;
            }
            // The selection and file list are saved here because reloading replaces them; they are
            // restored after LoadFile.
            var selected = GsKWSPkitR;
            var curvesList = new List<string>(fileNames);
            var parseString = (string) CreateTempFile();
            // The shifted range is written to the temporary file and loaded with autoStart set,
            // then the file is deleted; autoStart is cleared after the views are rebuilt.
            BeginSave(parseString, startLoc, endLoc, shift);
            autoStart = true;
            LoadFile(parseString);
            DeleteFile(parseString);
            fileNames = curvesList;
            GsKWSPkitR = selected;
            InitializeListColumns();
            ComputeSeries();
            SyncCheckBoxes();
            RefreshItems();
            autoStart = false;
            EvaluateFormula(-1);
            InvalidateControl(graphBox);
            ProcessPendingEvents();
            if (IsControlVisible(timeScrollBar))
            {
                // Coarse-to-fine search: incLocation becomes 100, then 10, then 1. Each pass moves
                // the scroll bar up while the time under the marker is past alignEndPosition, then
                // down while it is before it, staying within 0 and Maximum.
                var incLocation = 1000;
                while (incLocation > 1)
                {
                    incLocation /= 10;
                    var time = ComputeScaledValue(GetProgressPosition());
                    while (time > alignEndPosition && timeScrollBar.Value < timeScrollBar.Maximum)
                    {
                        if (timeScrollBar.Value + incLocation <= timeScrollBar.Maximum)
                            SetScrollPosition(timeScrollBar, timeScrollBar.Value + incLocation);
                        else
                            SetScrollPosition(timeScrollBar, timeScrollBar.Maximum);
                        time = ComputeScaledValue(GetProgressPosition());
                    }
                    time = ComputeScaledValue(GetProgressPosition());
                    while (time < alignEndPosition && timeScrollBar.Value > 0)
                    {
                        if (timeScrollBar.Value - incLocation >= 0)
                            SetScrollPosition(timeScrollBar, timeScrollBar.Value - incLocation);
                        else
                            SetScrollPosition(timeScrollBar, 0);
                        time = ComputeScaledValue(GetProgressPosition());
                    }
                }
            }
            // The marker is then moved pixel by pixel, within 0 and graphBox.Width, until its time
            // reaches alignEndPosition.
            var progress = GetProgressPosition();
            while (ComputeScaledValue(progress) > alignEndPosition && progress > 0)
                progress--;
            while (ComputeScaledValue(progress) < alignEndPosition && progress < graphBox.Width)
                progress++;
            SetProgressPosition(progress);
            InvalidateControl(graphBox);
            alignPending = false;
        }
    }
}
