/*
 * Converts a tilde-format binary input file into a PAT output file on a worker thread, copying its
 * header, monitor records and data set records and re-laying its samples. FileConvertingThread is
 * the entry point: it clears the model's stored exception, runs TildeConvertingThreadEx and keeps
 * any failure in the model instead of throwing. The converter reads and writes strictly in
 * sequence with BinaryReader and BinaryWriter, so every read must match the input layout exactly.
 * Both file names, the sample divider and the PAT version and flags come from _model.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

namespace MonCtrlLib
{
    //------------------------------------------------
    /// <summary>
    /// The monitor control presenter.
    /// </summary>
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Accepted input header strings. V6 and V7 add a string list to each monitor record, and
        /// the matched string is copied unchanged to the output.
        /// </summary>
        private const string TildeHeaderV1 = "TILDE_HEADER_V1";
        private const string TildeHeaderV2 = "TILDE_HEADER_V2";
        private const string TildeHeaderV3 = "TILDE_HEADER_V3";
        private const string TildeHeaderV4 = "TILDE_HEADER_V4";
        private const string TildeHeaderV5 = "TILDE_HEADER_V5";
        private const string TildeHeaderV6 = "TILDE_HEADER_V6";
        private const string TildeHeaderV7 = "TILDE_HEADER_V7";

        #region Thread functions

        /// <summary>
        /// Validates the header, copies the control block and both record tables, then writes each
        /// monitor's samples with filler values and reports progress. The output is opened with
        /// FileMode.Create, so an existing PAT file is truncated even when the header check then
        /// fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TildeConvertingThreadEx()
        {
            // Filler written into every output slot that gets no sample from the input.
            const double PaddingValue = 1.122334455667789e+17;
            int DataCount = 0;
            long TildesFileSize = 0;
            int MonitorCount = 0;
            int DataSetCount = 0;
            int SampleCount = 0;
            int BlockCount = 0;
            int RestCount = 0;
            int MonitorID = 0;
            int MonitorIndex = 0;
            int StringCount = 0;
            int StringIndex = 0;
            int DataSetIndex = 0;
            int DataIndex = 0;
            int BlockIndex = 0;
            int SampleIndex = 0;
            int FillIndex = 0;
            int RestIndex = 0;
            string ext = "";
            // Both streams are disposed on every exit, including the early return for an unknown
            // header.
            using (BinaryReader rd = new BinaryReader(File.Open(_model.TildeFileName, FileMode.Open, FileAccess.Read)))
                using (BinaryWriter wr = new BinaryWriter(File.Open(_model.PATFileName, FileMode.Create)))
                {
                    ext = rd.ReadString();
                    switch (ext)
                    {
                        case TildeHeaderV1:
                        case TildeHeaderV2:
                        case TildeHeaderV3:
                        case TildeHeaderV4:
                        case TildeHeaderV5:
                        case TildeHeaderV6:
                        case TildeHeaderV7:
                        {
                            break;
                        }

                        // An unknown header ends conversion with nothing written, which leaves an
                        // empty output file and no exception for FileConvertingThread to record.
                        default:
                        {
                            return;
                        }
                    }

                    /* read control data */
                    wr.Write(ext);
                    DataCount = rd.ReadInt32();
                    TildesFileSize = rd.ReadInt64();
                    MonitorCount = rd.ReadInt32();
                    DataSetCount = rd.ReadInt32();
                    SampleCount = rd.ReadInt32();
                    // Scales the data count by SampleCount / SampleDivider in integer arithmetic;
                    // DataCount 1000, SampleCount 4 and divider 2 give 2000, and any remainder is
                    // dropped.
                    wr.Write((DataCount * SampleCount) / _model.Settings.SampleDivider);
                    wr.Write(TildesFileSize);
                    wr.Write(MonitorCount);
                    wr.Write(DataSetCount);
                    wr.Write(_model.Settings.SampleDivider);

                    // Each monitor record is copied field by field in input order, so adding or
                    // reordering a field means changing both the read and the write.
                    for (MonitorID = 0; (MonitorID < MonitorCount); MonitorID = (MonitorID + 1))
                    {
                        wr.Write(rd.ReadString());
                        wr.Write(rd.ReadInt32());
                        wr.Write(rd.ReadInt32());
                        wr.Write(rd.ReadString());
                        wr.Write(rd.ReadInt32());
                        wr.Write(rd.ReadString());
                        wr.Write(rd.ReadInt32());
                        wr.Write(rd.ReadDouble());
                        wr.Write(rd.ReadDouble());
                        wr.Write(rd.ReadDouble());
                        wr.Write(rd.ReadDouble());
                        wr.Write(rd.ReadDouble());
                        wr.Write(rd.ReadString());
                        // Only V6 and V7 records carry a count-prefixed list of strings after the
                        // fixed fields.
                        if ((ext == TildeHeaderV6) || (ext == TildeHeaderV7))
                        {
                            StringCount = rd.ReadInt32();
                            wr.Write(StringCount);
                            for (StringIndex = 0; (StringIndex < StringCount); StringIndex = (StringIndex + 1))
                            {
                                wr.Write(rd.ReadString());
                            }
                        }
                    }

                    for (DataSetIndex = 0; (DataSetIndex < DataSetCount); DataSetIndex = (DataSetIndex + 1))
                    {
                        wr.Write(rd.ReadString());
                        wr.Write(rd.ReadInt32());
                        wr.Write(rd.ReadInt32());
                        wr.Write(rd.ReadString());
                        wr.Write(rd.ReadString());
                        wr.Write(rd.ReadInt32());
                        wr.Write(rd.ReadDouble());
                        wr.Write(rd.ReadDouble());
                        wr.Write(rd.ReadDouble());
                        wr.Write(rd.ReadDouble());
                        wr.Write(rd.ReadDouble());
                    }

                    BlockCount = (DataCount / DataBufferLength);
                    // Version and flags come from the model, not from the input, and sit between
                    // the record tables and the sample data.
                    wr.Write(_model.PATFileVersion);
                    wr.Write(_model.PATFileFlags);

                    /* data, one channel after the other */
                    for (MonitorIndex = 0; (MonitorIndex < MonitorCount); MonitorIndex = (MonitorIndex + 1))
                    {
                        // DataIndex restarts for each monitor because it counts the values written
                        // for that monitor alone; the input holds one monitor's full sample run
                        // after another.
                        DataIndex = 0;
                        for (BlockIndex = 0; (BlockIndex < BlockCount); BlockIndex = (BlockIndex + 1))
                        {
                            for (SampleIndex = 0; (SampleIndex < DataBufferLength); SampleIndex = (SampleIndex + 1))
                            {
                                wr.Write(rd.ReadDouble());
                                DataIndex = (DataIndex + 1);
                                // Writes SampleCount / SampleDivider - 1 fillers after each real
                                // sample; SampleCount 4 with divider 2 gives one filler, and a
                                // ratio of 1 or less gives none.
                                for (FillIndex = 1; (FillIndex < (SampleCount / _model.Settings.SampleDivider)); FillIndex = (FillIndex + 1))
                                {
                                    wr.Write(PaddingValue);
                                    DataIndex = (DataIndex + 1);
                                }

                                // Overall percent across all monitors: with GetDataElementSize()
                                // 1000, two monitors, MonitorIndex 1 and DataIndex 500, 100 * 1500
                                // / 2000 gives 75.
                                GetProgressReceiver().NotifyPATConversionProgress((int)((100d * ((GetDataElementSize() * MonitorIndex) + DataIndex)) / (GetDataElementSize() * MonitorCount)));
                            }
                        }

                        // Samples left after the full blocks, which is DataCount modulo
                        // DataBufferLength. They get the same filler pattern.
                        RestCount = (DataCount - (BlockCount * DataBufferLength));
                        for (RestIndex = 0; (RestIndex < RestCount); RestIndex = (RestIndex + 1))
                        {
                            wr.Write(rd.ReadDouble());
                            DataIndex = (DataIndex + 1);
                            for (FillIndex = 1; (FillIndex < (SampleCount / _model.Settings.SampleDivider)); FillIndex = (FillIndex + 1))
                            {
                                wr.Write(PaddingValue);
                                DataIndex = (DataIndex + 1);
                                GetProgressReceiver().NotifyPATConversionProgress((int)((100d * ((GetDataElementSize() * MonitorIndex) + DataIndex)) / (GetDataElementSize() * MonitorCount)));
                            }
                        }

                        // Fills out the monitor's section until it holds GetDataElementSize()
                        // values. If that many or more are already written, nothing is added.
                        while ((DataIndex < GetDataElementSize()))
                        {
                            wr.Write(PaddingValue);
                            DataIndex = (DataIndex + 1);
                            GetProgressReceiver().NotifyPATConversionProgress((int)((100d * ((GetDataElementSize() * MonitorIndex) + DataIndex)) / (GetDataElementSize() * MonitorCount)));
                        }
                    }
                }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FileConvertingThread()
        {
            // Cleared first so that an error from an earlier run is not reported for this one.
            _model.FileConvertingException = null;
            try
            {
                TildeConvertingThreadEx();
            }
            catch (ThreadAbortException)
            {
                // An aborted thread returns at once, skips the pause below and leaves
                // FileConvertingException null.
                _logger.Debug("FileConvertingThread: Conversion thread aborted");
                return;
            }
            catch (Exception ex)
            {
                _logger.Debug(("FileConvertingThread: Conversion error occurred for file '" + _model.TildeFileName + "'. Message: " + ex.Message));
                // The failure is stored in the model instead of being rethrown, so the thread ends
                // normally and the error stays readable from _model.
                _model.FileConvertingException = ex;
            }

            // Both a successful run and an ordinary failure hold the thread for three seconds
            // before it ends.
            Thread.Sleep(3000);
        }

        #endregion
    }
}
