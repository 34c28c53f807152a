/*
 * Loads a recorded file into the control and also rewrites a recorded file to a new sample
 * interval. LoadFile checks that the file exists and compares its size against two tickCounter
 * values. It then stores the path in loadPath, starts FileReadingThread on progressWorker, and
 * reports failures from loadState and c7Cy7aAPBE. After that it resets scrolling and zoom, and
 * only on success records the path in fileNames and switches to file-data mode. ConvertFile copies
 * the header, channel and marker records from currentFile to labelText, expanding each channel's
 * samples to the tickCounter interval by writing a fixed constant between them.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        /// <summary>
        /// Returns false with a message box when the file is missing, when it is too large, or when
        /// loadState is 2. It also returns false, after clearing signals, if progressWorker is
        /// still running or c7Cy7aAPBE holds an error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadFile(string o)
        {
            FileInfo fileInfo = new FileInfo(o);
            if (!FileExists2(fileInfo))
            {
                ShowMessageWithOptions(JoinThree(ConvertValue(FormatItem(13926)), FormatItem(9048), o), ConvertValue(FormatItem(770)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // Dividing the length in bytes by 2^20 gives mebibytes, e.g. 5,242,880 bytes give 5.0.
            // The load is refused when subtracting this from the GetAcquisitionTicks value leaves
            // less than the GetAcquisitionCount value.
            double fileSizeMb = GetFileLength(fileInfo) / 1048576d;
            if (GetAcquisitionTicks(tickCounter) - fileSizeMb < GetAcquisitionCount(tickCounter))
            {
                ShowMessageWithOptions(ConvertValue(FormatItem(12600)), ConvertValue(FormatItem(12664)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // The state the reader thread works from is set before the thread starts; the path
            // goes through loadPath because a ThreadStart delegate takes no arguments.
            GsKWSPkitR = 0;
            lastComposerVersion = this.ComposerVersion;
            loadPath = o;
            SetRunning(progressWorker, true);
            SetWorkerName(progressWorker, ConvertValue(FormatItem(13966)));
            StartWorker(progressWorker, new ThreadStart(FileReadingThread));
            // File-data mode is entered as soon as the worker reports running, before any of the
            // results below are checked.
            if (IsWorkerRunning(progressWorker))
            {
                SetMonitorMode(MonitorMode.FileData);
            }

            // A load state of 1 or 2 that the reader sets produces its own error message; state 1
            // is not exclusive of the exception report below, state 2 (a header the reader does
            // not know, nothing read) fails the load.
            if (loadState == 1)
            {
                ShowMessageWithOptions(ConvertValue(FormatItem(14018)), ConvertValue(FormatItem(770)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            if (loadState == 2)
            {
                ShowMessageWithOptions(ConvertValue(FormatItem(13772)), ConvertValue(FormatItem(770)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // A non-null c7Cy7aAPBE is shown as an error message together with the path. Signals,
            // combined channels, buffers and the signal table are then reset, so no partly read
            // data stays in them.
            if (c7Cy7aAPBE != null)
            {
                ShowMessageWithOptions(JoinStrings(new string[]
                {
                    (string)ConvertValue(FormatItem(13516)),
                    (string)FormatItem(92),
                    o,
                    (string)FormatItem(8880),
                    (string)ConvertValue(FormatItem(12524)),
                    (string)FormatItem(9048),
                    (string)GetErrorMessage(c7Cy7aAPBE)
                }), ConvertValue(FormatItem(770)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                ClearSignals(GetSignals());
                ClearCombinedSignals(GetChannels());
                InitializeBuffers();
                InitializeSignalTable();
            }

            // Below 100 seconds the value becomes whole seconds plus one, e.g. 2.7 gives 3, and
            // that number sets both the time scale length and the caption of o9OSpoxUtr.
            double elapsed = GetElapsedSeconds();
            if (elapsed < 100d)
            {
                progressPercent = (int)elapsed + 1;
                if (progressPercent > 100)
                {
                    progressPercent = 100;
                }
                SetTimeScaleLength(GetConversionSettings(), progressPercent);
                SetControlCaption(o9OSpoxUtr, progressPercent.ToString());
            }

            // The view goes back to the start at 1:1 zoom on both axes, and the signal table is
            // rebuilt from the samples per channel.
            SetScrollPosition(timeScrollBar, 0);
            SetZoomFactorX(zoomDialog, 1d);
            SetZoomFactorY(zoomDialog, 1d);
            clickCount = GetSamplesPerChannel();
            InitializeSignalTable();
            EvaluateFormula(-1);

            // An error or a still-running worker discards the loaded signals, so the path is not
            // recorded.
            if (IsWorkerRunning(progressWorker) || c7Cy7aAPBE != null)
            {
                ClearSignals(GetSignals());
                return false;
            }

            // Only a complete load replaces fileNames with this single path.
            ClearStringList(fileNames);
            fileNames.Add(o);
            SetMonitorMode(MonitorMode.FileData);
            return true;
        }

        /// <summary>
        /// The output keeps the input layout field for field, except that the sample count and
        /// interval are replaced and each channel's sample data is expanded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConvertFile()
        {
            // The reader is opened first and disposed last: nested finally blocks close the writer
            // and then the reader, also on the early return for an unknown header.
            BinaryReader reader = new BinaryReader((Stream)OpenFile(currentFile, FileMode.Open, FileAccess.Read));
            try
            {
                BinaryWriter writer = new BinaryWriter((Stream)OpenFileWithMode(labelText, FileMode.Create));
                try
                {
                    string header = (string)ReadText(reader);
                    // Only seven header strings are accepted; any other header returns before
                    // anything is written, leaving the output opened with FileMode.Create empty.
                    if (!(IsEqualText(header, FormatItem(13328))
                        || IsEqualText(header, FormatItem(12868))
                        || IsEqualText(header, FormatItem(13140))
                        || IsEqualText(header, FormatItem(13424))
                        || IsEqualText(header, FormatItem(13236))
                        || IsEqualText(header, FormatItem(12964))
                        || IsEqualText(header, FormatItem(13056))))
                    {
                        return;
                    }

                    WriteString(writer, header);
                    int sampleCount = ReadCount(reader);
                    long startTime = ReadTimestamp(reader);
                    int channelCount = ReadCount(reader);
                    int markerCount = ReadCount(reader);
                    int sourceInterval = ReadCount(reader);
                    // The sample count is scaled from the source interval to the GetSampleInterval
                    // value using integer division, e.g. 1000 samples at interval 3 converted to
                    // interval 2 gives 1000*3/2 = 1500.
                    WriteInt32(writer, sampleCount * sourceInterval / GetSampleInterval(tickCounter));
                    WriteInt64(writer, startTime);
                    WriteInt32(writer, channelCount);
                    WriteInt32(writer, markerCount);
                    WriteInt32(writer, GetSampleInterval(tickCounter));

                    for (int channel = 0; channel < channelCount; channel++)
                    {
                        WriteString(writer, ReadText(reader));
                        WriteInt32(writer, ReadCount(reader));
                        WriteInt32(writer, ReadCount(reader));
                        WriteString(writer, ReadText(reader));
                        WriteInt32(writer, ReadCount(reader));
                        WriteString(writer, ReadText(reader));
                        WriteInt32(writer, ReadCount(reader));
                        WriteDouble(writer, ReadSampleValue(reader));
                        WriteDouble(writer, ReadSampleValue(reader));
                        WriteDouble(writer, ReadSampleValue(reader));
                        WriteDouble(writer, ReadSampleValue(reader));
                        WriteDouble(writer, ReadSampleValue(reader));
                        WriteString(writer, ReadText(reader));
                        // Two of the header variants add a counted list of strings to each channel
                        // record, and that list is copied along with its count.
                        if (IsEqualText(header, FormatItem(13328)) || IsEqualText(header, FormatItem(13424)))
                        {
                            int optionCount = ReadCount(reader);
                            WriteInt32(writer, optionCount);
                            for (int option = 0; option < optionCount; option++)
                            {
                                WriteString(writer, ReadText(reader));
                            }
                        }
                    }

                    // Marker records have a fixed layout and are copied value for value.
                    for (int marker = 0; marker < markerCount; marker++)
                    {
                        WriteString(writer, ReadText(reader));
                        WriteInt32(writer, ReadCount(reader));
                        WriteInt32(writer, ReadCount(reader));
                        WriteString(writer, ReadText(reader));
                        WriteString(writer, ReadText(reader));
                        WriteInt32(writer, ReadCount(reader));
                        WriteDouble(writer, ReadSampleValue(reader));
                        WriteDouble(writer, ReadSampleValue(reader));
                        WriteDouble(writer, ReadSampleValue(reader));
                        WriteDouble(writer, ReadSampleValue(reader));
                        WriteDouble(writer, ReadSampleValue(reader));
                    }

                    // Samples are read per channel in full blocks of GetSamplePeriod values and
                    // then a remainder, e.g. 1050 samples with a period of 100 give 10 blocks and
                    // 50 left over.
                    int fullBlocks = sampleCount / GetSamplePeriod();
                    WriteInt32(writer, blockCount);
                    WriteInt32(writer, bufferIndex);

                    for (int channel = 0; channel < channelCount; channel++)
                    {
                        int written = 0;
                        for (int block = 0; block < fullBlocks; block++)
                        {
                            for (int sample = 0; sample < GetSamplePeriod(); sample++)
                            {
                                WriteDouble(writer, ReadSampleValue(reader));
                                written++;
                                // Each source sample is followed by ratio minus one copies of a
                                // fixed constant, where ratio is the source interval over the
                                // target interval in integers. For example, a ratio of 5 writes 1
                                // sample and 4 constants, while a ratio of 1 or less writes none.
                                for (int fill = 1; fill < sourceInterval / GetSampleInterval(tickCounter); fill++)
                                {
                                    WriteDouble(writer, 1.122334455667789e+17);
                                    written++;
                                }
                                // The value passed is the percentage of values written over all
                                // channels, counting GetSamplesPerChannel values for each channel.
                                SetWorkerPriority(progressWorker, (int)(100d * (GetSamplesPerChannel() * channel + written) / (GetSamplesPerChannel() * channelCount)));
                            }
                        }

                        int remainder = sampleCount - fullBlocks * GetSamplePeriod();
                        for (int sample = 0; sample < remainder; sample++)
                        {
                            WriteDouble(writer, ReadSampleValue(reader));
                            written++;
                            for (int fill = 1; fill < sourceInterval / GetSampleInterval(tickCounter); fill++)
                            {
                                WriteDouble(writer, 1.122334455667789e+17);
                                written++;
                                SetWorkerPriority(progressWorker, (int)(100d * (GetSamplesPerChannel() * channel + written) / (GetSamplesPerChannel() * channelCount)));
                            }
                        }

                        // Channels shorter than GetSamplesPerChannel are filled with the constant
                        // up to that length; a channel already at or past it gets no padding.
                        while (written < GetSamplesPerChannel())
                        {
                            WriteDouble(writer, 1.122334455667789e+17);
                            written++;
                            SetWorkerPriority(progressWorker, (int)(100d * (GetSamplesPerChannel() * channel + written) / (GetSamplesPerChannel() * channelCount)));
                        }
                    }
                }
                finally
                {
                    if (writer != null)
                    {
                        DisposeObject(writer);
                    }
                }
            }
            finally
            {
                if (reader != null)
                {
                    DisposeObject(reader);
                }
            }
        }
    }
}
