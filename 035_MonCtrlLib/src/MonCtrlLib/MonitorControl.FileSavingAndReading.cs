/*
 * Saves the control's recorded signals to a single binary file and loads them back, using
 * background worker threads. On save, the header string, sample count, timestamp, list sizes,
 * signal definitions, combined-signal definitions and the per-signal samples are written in that
 * order. The samples come from per-block files on disk followed by the in-memory buffer. On load,
 * the same layout is read back in the same order. Full blocks are split out again into block
 * files, and the remainder goes into the in-memory buffer. Errors from each worker thread are
 * stored in a field for the starting code to inspect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        /// <summary>
        /// Accepts a path only if it starts with the source name and its last segment, after the
        /// final backslash, is at least 16 characters made only of digits and underscores. With no
        /// backslash, LastIndexOf gives -1, so the whole string is checked and must be at least 16
        /// characters long.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasValidFileName(String o)
        {
            if (!StringStartsWith(o, GetSourceName()))
                return false;
            // o.Length minus the backslash index is the segment length plus one, so 17 here means
            // a 16-character segment is the shortest accepted.
            if (o.Length - o.LastIndexOf('\\') < 17)
                return false;
            for (int s = o.LastIndexOf('\\') + 1; s < o.Length; s++)
            {
                char u = o[s];
                if (u == '_')
                    continue;
                if (u < '0' || u > '9')
                    return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteSaveFile()
        {
            // Progress starts at 0 and rises to 100 as each signal's samples are written.
            SetWorkerPriority(progressWorker, 0);
            try
            {
                var o = new BinaryWriter(new FileStream(filePath, FileMode.Create));
                try
                {
                    // The header string marks the file format. ReadSaveFile accepts it and uses it
                    // to decide whether tag lists and the elapsed time follow.
                    if (previousVersion == ComposerVersion.Entry)
                        WriteString(o, FormatItem(13328));
                    else WriteString(o, FormatItem(13424));
                    int s = 0;
                    // A negative padding trims samples from the written count, clamped at zero.
                    // For example, 1000 samples with padding -200 gives 800 per signal, and
                    // padding -1500 gives 0.
                    if (paddingCount < 0)
                        s = GetSampleCount() + paddingCount;
                    else s = GetSampleCount();
                    if (s < 0)
                        s = 0;
                    // Every signal's sample section below is filled to exactly this count, so the
                    // reader can split it without per-signal lengths.
                    o.Write(s);

                    o.Write(lastUpdateTime.ToBinary());

                    o.Write(GetSignals().Count);

                    o.Write(GetChannels().Count);

                    WriteInt32(o, GetSampleInterval(tickCounter));

                    // Each signal record is written field by field in a fixed order that
                    // ReadSaveFile reads back one for one. Colours are stored as ARGB integers in
                    // text form.
                    for (int u = 0; u < GetSignals().Count; u++)
                    {
                        WriteString(o, GetChannelName(GetSignals()[u]));
                        WriteInt32(o, GetChannelGroup(GetSignals()[u]));
                        WriteInt32(o, GetChannelIndex(GetSignals()[u]));
                        WriteString(o, GetChannelLabel(GetSignals()[u]));
                        WriteInt32(o, (int)GetDisplayFormat(GetSignals()[u]));
                        WriteString(o, GetTraceColor(GetDisplayText(GetSignals()[u])).ToArgb().ToString());
                        WriteInt32(o, (int)GetTraceDashStyle(GetDisplayText(GetSignals()[u])));
                        WriteDouble(o, GetTraceWidth(GetDisplayText(GetSignals()[u])));
                        WriteDouble(o, GetChannelMinValue(GetSignals()[u]));
                        WriteDouble(o, GetChannelMaxValue(GetSignals()[u]));
                        WriteDouble(o, GetSignalValue(GetSignals()[u]));
                        WriteDouble(o, GetSignalAverage(GetSignals()[u]));
                        WriteString(o, GetChannelRange(GetSignals()[u]));
                        // A null tag list is written as a count of 0, which the reader treats the
                        // same as an empty list.
                        if (GetSignals()[u].GetTags() == null)
                        {
                            WriteInt32(o, 0);
                        }
                        else
                        {
                            WriteInt32(o, GetStringListCount(GetSignals()[u].GetTags()));
                            for (int t = 0; t < GetStringListCount(GetSignals()[u].GetTags()); t++)
                            {
                                WriteString(o, GetSignals()[u].GetTags()[t]);
                            }
                        }
                    }

                    // Combined signals store their two inputs as positions in the signal list
                    // rather than by name. This is why the signal list must be written first and
                    // read first.
                    for (int u = 0; u < GetChannels().Count; u++)
                    {
                        WriteString(o, GetSignalName(GetChannels()[u]));
                        for (int t = 0; t < GetSignals().Count; t++)
                        {
                            if (ObjectsEqual(GetSignalA(GetChannels()[u]), GetSignals()[t]))
                            {
                                o.Write(t);
                                break;
                            }
                        }

                        for (int t = 0; t < GetSignals().Count; t++)
                        {
                            if (ObjectsEqual(GetSignalB(GetChannels()[u]), GetSignals()[t]))
                            {
                                o.Write(t);
                                break;
                            }
                        }

                        // The operator is stored by its enum name. The reader matches it against
                        // the names ADD, SUB and DIV.
                        WriteString(o, GetArithmeticOperator(GetChannels()[u]).ToString());
                        WriteString(o, GetTraceColor(GetResult(GetChannels()[u])).ToArgb().ToString());
                        WriteInt32(o, (int)GetTraceDashStyle(GetResult(GetChannels()[u])));
                        WriteDouble(o, GetTraceWidth(GetResult(GetChannels()[u])));
                        WriteDouble(o, GetSignalMinValue(GetChannels()[u]));
                        WriteDouble(o, GetSignalMaxValue(GetChannels()[u]));
                        WriteDouble(o, GetSignalAlarmLow(GetChannels()[u]));
                        WriteDouble(o, GetSignalAlarmHigh(GetChannels()[u]));
                    }

                    for (int u = 0; u < GetSignals().Count; u++)
                    {
                        int v = 0;
                        // Only signals whose index is within columnCount..rangeEnd are shifted. A
                        // positive padding writes that many filler values before their data. A
                        // negative padding starts v below zero, so the first samples read are
                        // skipped rather than written.
                        if (u >= columnCount && u <= rangeEnd)
                        {
                            if (paddingCount < 0)
                                v = paddingCount;
                            for (int y = 0; y < paddingCount; y++)
                            {
                                o.Write(9.87654321e+09);
                                v++;
                            }
                        }

                        // Older samples live in block files with up to GetSamplePeriod values
                        // each. They are copied in block order and stop once v reaches the target
                        // count s.
                        for (int y = 0; y < blockCount; y++)
                        {
                            BinaryReader w = new BinaryReader(new FileStream(BuildFilePath(basePath, y, u),
                                FileMode.Open, FileAccess.Read));
                            try
                            {
                                for (int z = 0; z < GetSamplePeriod() && v < s; z++, v++)
                                {
                                    // While v is negative, the value is still read so that the
                                    // block reader advances past the skipped samples.
                                    if (v >= 0)
                                        o.Write(w.ReadDouble());
                                    else w.ReadDouble();
                                }
                            }
                            finally
                            {
                                if (w != null)
                                    ((IDisposable)w).Dispose();
                            }
                        }
                        // Halfway mark for this signal. For example, with 4 signals the second
                        // signal reports 25 here and 50 once finished.
                        SetWorkerPriority(progressWorker, 50 * (u + 1) / GetSignals().Count);
                        // Newest samples come from the in-memory buffer after all block files, up
                        // to bufferIndex entries.
                        for (int y = 0; y < bufferIndex && v < s; v++, y++)
                        {
                            if (v >= 0)
                                o.Write(samples[u][y]);
                        }
                        GetSampleCount();
                        // Any shortfall is filled with the filler value, so every signal section
                        // has exactly s values.
                        for (; v < s; v++)
                        {
                            o.Write(9.87654321e+09);
                        }
                        SetWorkerPriority(progressWorker, 100 * (u + 1) / GetSignals().Count);
                    }
                    // The elapsed time is the last field. The reader only reads it for four of the
                    // accepted header strings.
                    o.Write(elapsedSeconds);

                    FlushWriter(o);
                }
                finally
                {
                    if (o != null)
                        ((IDisposable)o).Dispose();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Worker body for saving. If the thread is aborted, the partly written file is deleted.
        /// Any other exception is kept in connectException for BeginSave to report instead of
        /// escaping the thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FileSavingThread()
        {
            try
            {
                WriteSaveFile();
            }
            catch (ThreadAbortException)
            {
                File.Delete(filePath);
            }
            catch (Exception s)
            {
                connectException = s;
            }
            // The worker stays alive for three seconds after writing finishes.
            Thread.Sleep(3000);
        }

        /// <summary>
        /// Prepares and starts a save. It returns true only when the worker is no longer running
        /// after StartWorker returns and no exception was recorded. The three integer arguments
        /// become the range start, range end and padding used by WriteSaveFile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool BeginSave(string o, int s, int u, int v)
        {
            connectException = null;
            // The value obtained for the target's parent directory, minus the estimated total
            // size, must be at least 100. Otherwise an error message is shown and nothing is
            // saved.
            if (GetTimeInTicks(GetParentDirectory(o)) - EstimateTotalSize() < 100d)
            {
                ShowMessageWithOptions(JoinFour(ConvertValue(FormatItem(13824)), FormatItem(9048), filePath, FormatItem(6)),
                    ConvertValue(FormatItem(12664)), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // These fields are set before the worker starts because WriteSaveFile reads them from
            // the worker thread.
            columnCount = s;
            rangeEnd = u;
            paddingCount = v;
            // The current version is captured here so that the header choice in WriteSaveFile uses
            // the version from when the save began.
            previousVersion = this.ComposerVersion;
            filePath = o;
            SetRunning(progressWorker, true);
            SetWorkerName(progressWorker, ConvertValue(FormatItem(13876)));
            StartWorker(progressWorker, new ThreadStart(FileSavingThread));
            // A worker that is still running is reported as an unsuccessful save without showing a
            // message.
            if (IsWorkerRunning(progressWorker))
                return false;
            if (connectException != null)
            {
                ShowMessageWithOptions(JoinStrings(new string[]
                    {
                        (string)ConvertValue(FormatItem(13824)), (string)FormatItem(9048), filePath,
                        (string)FormatItem(8880), (string)ConvertValue(FormatItem(12524)), (string)FormatItem(9048),
                        (string)GetErrorMessage(connectException)
                    }),
                    ConvertValue(FormatItem(770)), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the signal and combined-signal lists and the sample storage from a saved file.
        /// It sets loadState to 0 on start and to 2 when the header is not recognised. Other
        /// failures propagate to FileReadingThread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadSaveFile()
        {
            try
            {
                loadState = (0);
                SetWorkerPriority(progressWorker, 0);
                var o = new BinaryReader(new FileStream(loadPath, FileMode.Open, FileAccess.Read));
                try
                {
                    string s = o.ReadString();
                    // Seven header strings are accepted. Anything else stops the load before any
                    // existing signals are cleared.
                    if (!IsEqualText(s, FormatItem(12868)) && !IsEqualText(s, FormatItem(12964))
                        && !IsEqualText(s, FormatItem(13056)) && !IsEqualText(s, FormatItem(13140))
                        && !IsEqualText(s, FormatItem(13236)) && !IsEqualText(s, FormatItem(13328))
                        && !IsEqualText(s, FormatItem(13424)))
                    {
                        loadState = (2);
                        return;
                    }

                    int u = o.ReadInt32();

                    lastUpdateTime = DateTime.FromBinary(o.ReadInt64());

                    int v = o.ReadInt32();

                    int y = o.ReadInt32();

                    SetSampleInterval(tickCounter, o.ReadInt32());

                    // The existing lists are emptied only after the header and counts are read
                    // successfully.
                    ClearSignals(GetSignals());
                    ClearCombinedSignals(GetChannels());

                    // The fields are read in exactly the order WriteSaveFile writes each signal
                    // record. The first string becomes the signal's constructor argument.
                    for (int w = 0; w < v; w++)
                    {
                        var z = new TrendModels.Signal(o.ReadString(), 0d, 0d, (List<string>)null);
                        SetSignalGroup(z, o.ReadInt32());
                        SetSignalIndex(z, o.ReadInt32());
                        SetSignalName(z, o.ReadString());
                        SetDisplayFormat(z, (DisplayFormat)o.ReadInt32());

                        string colorText = o.ReadString();

                        SetLineColor(GetDisplayText(z), ParseColor(colorText));
                        SetDashStyle(GetDisplayText(z), (DashStyle)o.ReadInt32());
                        SetLineWidth(GetDisplayText(z), (float)o.ReadDouble());
                        SetSignalMinimum(z, o.ReadDouble());
                        SetSignalMaximum(z, o.ReadDouble());
                        SetSignalScale(z, o.ReadDouble());
                        SetSignalOffset(z, o.ReadDouble());
                        SetSignalUnit(z, o.ReadString());

                        // Only the two newest headers include a tag count and tag strings. For
                        // older files, the tags stay as passed to the constructor.
                        if (IsEqualText(s, FormatItem(13424)) || IsEqualText(s, FormatItem(13328)))
                        {
                            int tagCount = o.ReadInt32();
                            // A tag count of 0 leaves the tags untouched rather than setting an
                            // empty list.
                            if (tagCount > 0)
                            {
                                List<string> tags = new List<string>();
                                for (int t = 0; t < tagCount; t++)
                                {
                                    string tag = o.ReadString();
                                    tags.Add(tag);
                                }
                                z.SetTags(tags);
                            }
                        }

                        GetSignals().Add(z);
                    }

                    for (int w = 0; w < y; w++)
                    {
                        var z = new AlarmModels.CombinedSignal();
                        SetCombinedName(z, o.ReadString());
                        int indexA = o.ReadInt32();
                        // The stored indices refer to signals already added above, so the signal
                        // loop must finish first.
                        SetSignalA(z, GetSignals()[indexA]);
                        int indexB = o.ReadInt32();
                        SetSignalB(z, GetSignals()[indexB]);
                        string operatorText = o.ReadString();
                        // Any operator text other than the names ADD, SUB or DIV falls back to
                        // MUL.
                        if (IsEqualText(operatorText, ArithmeticOprator.ADD.ToString()))
                            SetOperator(z, ArithmeticOprator.ADD);
                        else if (IsEqualText(operatorText, ArithmeticOprator.SUB.ToString()))
                            SetOperator(z, ArithmeticOprator.SUB);
                        else if (IsEqualText(operatorText, ArithmeticOprator.DIV.ToString()))
                            SetOperator(z, ArithmeticOprator.DIV);
                        else SetOperator(z, ArithmeticOprator.MUL);
                        SetLineColor(GetResult(z), ParseColor(o.ReadString()));
                        SetDashStyle(GetResult(z), (DashStyle)o.ReadInt32());
                        SetLineWidth(GetResult(z), (float)o.ReadDouble());
                        SetCombinedMinimum(z, o.ReadDouble());
                        SetCombinedMaximum(z, o.ReadDouble());
                        SetAlarmLow(z, o.ReadDouble());
                        SetAlarmHigh(z, o.ReadDouble());

                        GetChannels().Add(z);
                    }

                    // Buffers and tables are set up for the new signal list before samples are
                    // read, because the samples are written into samples[w].
                    InitializeBuffers();
                    InitializeLogFile();
                    InitializeSignalTable();

                    // Each signal's u samples are split into full blocks written to block files,
                    // with the rest kept in memory. For example, u=2500 with period 1000 gives
                    // blocks 0 and 1 plus 500 buffered samples. Because the comparison is strict,
                    // u=2000 gives one block and 1000 buffered samples.
                    for (int w = 0; w < GetSignals().Count; w++)
                    {
                        int z = u;
                        int block = 0;
                        while (z > GetSamplePeriod())
                        {
                            var blockWriter = new BinaryWriter(new FileStream(BuildFilePath(basePath, block, w), FileMode.Create));
                            try
                            {
                                for (int lp = 0; lp < GetSamplePeriod(); lp++)
                                {
                                    blockWriter.Write(o.ReadDouble());
                                    // Progress is the share of all samples read so far across
                                    // every signal, scaled to 0..100.
                                    SetWorkerPriority(progressWorker, (int)(100.0 * (w * u + block * GetSamplePeriod() + lp)
                                        / (GetSignals().Count * u)));
                                }
                            }
                            finally
                            {
                                if (blockWriter != null)
                                    ((IDisposable)blockWriter).Dispose();
                            }
                            z -= GetSamplePeriod();
                            block++;
                        }

                        for (int t = 0; t < z; t++)
                        {
                            samples[w][t] = o.ReadDouble();
                        }
                        // These are overwritten for every signal. Since all signals have the same
                        // count u, the final values describe each of them.
                        blockCount = block;
                        bufferIndex = z;
                    }
                    // Files with the older headers have no elapsed-time field, so it is reset to
                    // zero.
                    if (IsEqualText(s, FormatItem(13140)) || IsEqualText(s, FormatItem(13236)) || IsEqualText(s, FormatItem(13328))
                        || IsEqualText(s, FormatItem(13424)))
                        elapsedSeconds = o.ReadDouble();
                    else elapsedSeconds = 0d;
                    SetWorkerPriority(progressWorker, 100);
                }
                finally
                {
                    if (o != null)
                        ((IDisposable)o).Dispose();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Turns stored colour text back into a colour. Empty or non-integer text falls back to
        /// GetSignalColor(1), and an integer is treated as the ARGB value produced when saving.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Color ParseColor(String o)
        {
            if (IsEmptyText(o))
                return GetSignalColor(1);
            var s = 0;
            if (int.TryParse(o, out s))
                return CreateColor(s);
            else return GetSignalColor(1);
        }

        /// <summary>
        /// Worker body for loading. It clears loadException first so a stale error from an earlier
        /// load is not reported, then records any exception from ReadSaveFile instead of letting it
        /// escape the thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FileReadingThread()
        {
            loadException = null;
            try
            {
                ReadSaveFile();
            }
            catch (Exception o)
            {
                loadException = o;
            }
            // The worker stays alive for three seconds after reading ends, whether or not it
            // succeeded.
            Thread.Sleep(3000);
        }
    }
}
