/*
 * Loads a signal file into the monitor and first grows the stored data so the file's points fit.
 * TryLoadSignal reads the file's interval and point count and may call TryAlignSignals to switch
 * to a finer interval on progressWorker. It then calls StartEnlarging, which sets the deadline
 * field and runs MonitorDataEnlargingThread on the same worker to pad samples up to that count.
 * Finally a coarser file is converted into a temporary file before it is opened. The worker
 * threads report failures only through the lastError and scRyovsWAM fields, which the starters
 * check after the worker returns.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryAlignSignals(int interval)
        {
            if(interval > GetSampleInterval(tickCounter))
                return false;

            if(interval == GetSampleInterval(tickCounter))
                return true;

            if(GetSampleInterval(tickCounter) % interval != 0)
                return false;

            // Scales the size estimate by the interval ratio, e.g. current 10 and new 5 need twice
            // the estimate, and the remaining acquisition ticks must still cover the acquisition
            // count.
            double requiredTicks = EstimateTotalSize() * GetSampleInterval(tickCounter) / interval;
            if(GetAcquisitionTicks(tickCounter) - requiredTicks < GetAcquisitionCount(tickCounter))
            {
                ShowMessageWithOptions(ConvertValue(FormatItem(12600)), ConvertValue(FormatItem(12664)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // channelCount carries the new interval into the converting thread, so it must be set
            // before StartWorker.
            channelCount = interval;
            SetRunning(progressWorker, true);
            SetWorkerName(progressWorker, JoinTwo(ConvertValue(FormatItem(12694)), FormatItem(6)));
            StartWorker(progressWorker, new ThreadStart(MonitorDataTimeLevelConvertingThread));

            // A worker still reported running after StartWorker returns counts as failure, so no
            // error is shown and cleanup is skipped.
            if(IsWorkerRunning(progressWorker))
                return false;

            if(lastError != null)
            {
                ShowMessageWithOptions(JoinStrings(new string[] { (string)ConvertValue(FormatItem(12748)), (string)FormatItem(8880), (string)ConvertValue(FormatItem(12524)), (string)FormatItem(9048), (string)GetErrorMessage(lastError) }), ConvertValue(FormatItem(770)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            StartTemporaryFileCleanup(true, false);
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EnlargeSignalBuffers()
        {
            // Every slot gets the same fixed value, and each FillSamples call appends one such row
            // for all current signals.
            double[] emptyValues = new double[MaxNumberOfSignals];
            for(int index = 0; index < MaxNumberOfSignals; index++)
                emptyValues[index] = 9.87654321e+009;

            SetWorkerPriority(progressWorker, 0);
            // When the store already holds deadline points or more, the loop never runs, so the
            // division by total is never reached with zero.
            int total = deadline - GetStoredPointCount();
            int done = 0;
            while(GetStoredPointCount() < deadline)
            {
                FillSamples(emptyValues, GetSignalCount(GetSignals()), true);
                done++;
                SetWorkerPriority(progressWorker, (int)(100.0 * done / total));
            }

            SetWorkerPriority(progressWorker, 100);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void MonitorDataEnlargingThread()
        {
            // Cleared first so an exception from an earlier run is not reported again; an abort is
            // swallowed and does not count as an error.
            scRyovsWAM = null;
            try
            {
                EnlargeSignalBuffers();
            }
            catch(ThreadAbortException)
            {
            }
            catch(Exception exc)
            {
                scRyovsWAM = exc;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool StartEnlarging(int targetPoints)
        {
            // deadline is read by EnlargeSignalBuffers on the worker thread, so it is set before
            // the worker starts.
            deadline = targetPoints;
            SetRunning(progressWorker, true);
            SetWorkerName(progressWorker, ConvertValue(FormatItem(12804)));
            StartWorker(progressWorker, new ThreadStart(MonitorDataEnlargingThread));

            if(IsWorkerRunning(progressWorker))
                return false;

            if(scRyovsWAM != null)
            {
                ShowMessageWithOptions(JoinStrings(new string[] { (string)ConvertValue(FormatItem(12748)), (string)FormatItem(8880), (string)ConvertValue(FormatItem(12524)), (string)FormatItem(9048), (string)GetErrorMessage(scRyovsWAM) }), ConvertValue(FormatItem(770)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryLoadSignal(string fileName)
        {
            int pointCount;
            int fileInterval = ReadFileData(fileName, out pointCount);
            if(fileInterval == 0)
                return false;

            // A result equal to the current interval needs no realignment; any other value must
            // pass TryAlignSignals.
            int interval = ComputeOffset(fileInterval, GetSampleInterval(tickCounter));
            if(interval != GetSampleInterval(tickCounter) && !TryAlignSignals(interval))
                return false;

            // Scales the count to the finer interval, e.g. 100 points at file interval 20 become
            // 400 at interval 5.
            if(fileInterval > interval)
                pointCount = pointCount * fileInterval / interval;

            if(!StartEnlarging(pointCount))
                return false;

            string sourceFile = fileName;
            string tempFile = "";
            bool result = true;
            // A coarser file is converted into a temporary file, and that file is opened in place
            // of the original.
            if(fileInterval > GetSampleInterval(tickCounter))
            {
                try
                {
                    tempFile = (string)CreateTempFile();
                }
                catch
                {
                    ShowMessageWithOptions(ConvertValue(FormatItem(12600)), JoinTwo(ConvertValue(FormatItem(12664)), FormatItem(12862)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                result = ConvertFile(fileName, tempFile, fileInterval);
                sourceFile = tempFile;
            }

            if(result)
            {
                result = OpenSignalFile(sourceFile);
                // The original file name is recorded, not the temporary path.
                fileNames.Add(fileName);
            }

            // Delete exceptions are ignored, including when no conversion ran and tempFile is
            // still empty.
            try
            {
                DeleteFile(tempFile);
            }
            catch
            {
            }

            return result;
        }
    }
}
