/*
 * Runs the control's sampling loop, which turns signal data from OPCServer into one sample set per
 * sample interval and hands each set to FillSamplesAndApplyOperations. ComposerVersion picks the
 * mode. The Entry mode paces itself against elapsed time and polls values grouped by source. Any
 * other non-default version consumes time-stamped sample containers and fills skipped intervals,
 * while the default version runs no loop. Both loops end once GetLockedValue() returns true, after
 * which the method ends the timer period it began and clears that flag.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;

// ReSharper disable LocalizableElement
// ReSharper disable FormatStringProblem

namespace MonCtrlLib
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using static NativeInterop.NativeTimer;

    public partial class MonitorControl : UserControl
    {
        #region --------------------------------------- P R I V A T E ---------------------------------------

        //-------------------------------------------------------------------------------------------
        private unsafe void ProcessMonitorSamples()
        {
            SleepThread(1000);
            var caps = default(DeviceCaps);
            var size = (uint)sizeof(DeviceCaps);
            // Starts a timer period from the queried caps value; every return path reaches the
            // matching timeEndPeriod call with the same value.
            timeGetDevCaps(ref caps, size);
            timeBeginPeriod(caps.H8LadhSllY);
            var hEvent = bypSFohaY5(new IntPtr(0), true, false, null);
            var pm = new PerformanceMeasure();
            // Remembers the interval that pacing started with, so the Entry loop can detect a
            // change and restart its count.
            int sampleInterval = GetSampleInterval(tickCounter);
            // Counts periods since the last reset: the Entry mode's pacing clock, and in the other
            // mode the marker for the first container after a reset.
            long tickCount = 0;
            // These buffers are reused for every period; only entries below the current signal
            // count are written.
            ushort[] positions = new ushort[MaxNumberOfSignals];
            uint[] values = new uint[MaxNumberOfSignals];
            double[] samples = new double[MaxNumberOfSignals];

            // A default version skips sampling entirely and falls through to releasing the timer
            // period.
            if (ComposerVersion == default(ComposerVersion))
            {
                SleepThread(100);
            }
            else if (ComposerVersion == ComposerVersion.Entry)
            {
                while (!GetLockedValue())
                {
                    // wait until sampling rate is finished
                    while (GetMeasureElapsedTime(pm) < (tickCount + 1) * GetSampleInterval(tickCounter) / 1000 && !GetLockedValue())
                    {
                        // A changed interval restarts both the measure and the count, so later
                        // thresholds use the new interval from zero rather than mixing intervals.
                        if (sampleInterval != GetSampleInterval(tickCounter))
                        {
                            sampleInterval = GetSampleInterval(tickCounter);
                            ResetMeasure(pm);
                            tickCount = 0;
                        }
                        // The 1 ms timeout keeps this wait loop from spinning between elapsed-time
                        // checks.
                        WaitForSingleObject(hEvent, 1u);
                    }
                    tickCount++;

                    // Catches up on missed periods. With an interval of 1000, tickCount 4 and
                    // elapsed 6.5, two filler sets are pushed (tickCount becomes 5, then 6) before
                    // 6.5 > 7 fails.
                    while (GetMeasureElapsedTime(pm) > (tickCount + 1) * GetSampleInterval(tickCounter) / 1000 && !GetLockedValue())
                    {
                        tickCount++;
                        // This value is what the code writes for a signal without data.
                        for (int sig = 0; sig < GetSignalCount(GetSignals()); ++sig)
                            samples[sig] = 9.87654321E+9;

                        if (monitorState == MonitorState.running || monitorState == MonitorState.paused)
                        {
                            FillSamplesAndApplyOperations(samples);
                        }
                    }

                    if (GetLockedValue())
                        break;

                    // With no signals configured, nothing is read or pushed for this period.
                    if (GetSignalCount(GetSignals()) <= 0)
                        continue;

                    if (monitorState == MonitorState.running || monitorState == MonitorState.paused)
                    {
                        for (int sig = 0; sig < GetSignalCount(GetSignals()); ++sig)
                            samples[sig] = 9.87654321E+9;

                        // One flag per signal, all false, so the read loop below runs at least
                        // once.
                        var signalRead = new List<bool>();
                        bool allSignalsRead = true;
                        for (int sig = 0; sig < GetSignalCount(GetSignals()); ++sig)
                        {
                            signalRead.Add(false);
                            allSignalsRead = false;
                        }

                        // Each pass takes the first unread signal and reads every unread signal
                        // sharing its source name in one server call, until all are read.
                        while (!allSignalsRead)
                        {
                            for (int i = 0; i < MaxNumberOfSignals; ++i)
                                positions[i] = 0;

                            int itemCount = 0;
                            int firstSignal = -1;
                            for (int sig = 0; sig < GetBoolListCount(signalRead); ++sig)
                            {
                                if (signalRead[sig])
                                    continue;
                                if (firstSignal == -1)
                                    firstSignal = sig;
                                if (!IsEqualText(GetParameterSourceName(ReadSourceObject(GetSignals()[firstSignal])), GetParameterSourceName(ReadSourceObject(GetSignals()[sig]))))
                                    continue;

                                signalRead[sig] = true;
                                // Packs group and index into one ushort, e.g. group 2, index 5
                                // gives 2*256+5 = 517.
                                positions[itemCount] = (ushort)(GetChannelGroup(GetSignals()[sig]) * 256 + GetChannelIndex(GetSignals()[sig]));
                                itemCount++;
                            }

                            // Values are mapped back only when the call returns 0; otherwise this
                            // group keeps the marker value.
                            if (GetServerDataItems(OPCServer, GetParameterChannel(ReadSourceObject(GetSignals()[firstSignal])), GetParameterNode(ReadSourceObject(GetSignals()[firstSignal])), itemCount, positions, values) == 0)
                            {
                                int item = 0;
                                // Values come back in the order positions were filled, so walking
                                // the signals with the same source name in list order assigns
                                // values[item] to the right signal.
                                for (int sig = 0; sig < GetSignalCount(GetSignals()) && item < itemCount; ++sig)
                                {
                                    if (IsEqualText(GetParameterSourceName(ReadSourceObject(GetSignals()[sig])), GetParameterSourceName(ReadSourceObject(GetSignals()[firstSignal]))))
                                    {
                                        samples[sig] = GetMeasuredValue(GetSignals()[sig], values[item]);
                                        item++;
                                    }
                                }
                            }

                            allSignalsRead = true;
                            for (int sig = 0; sig < GetBoolListCount(signalRead); ++sig)
                            {
                                if (!signalRead[sig])
                                    allSignalsRead = false;
                            }
                        }
                    }

                    SwitchToThread();
                    // A non-default monitor mode drops the values just read; catch-up filler sets
                    // above were still pushed.
                    if (GetMonitorMode() != default)
                        continue;

                    if (monitorState == MonitorState.running || monitorState == MonitorState.paused)
                    {
                        FillSamplesAndApplyOperations(samples);
                    }
                }
            }
            else
            {
                long lastTick = 0;
                while (!GetLockedValue())
                {
                    // While reading is paused, nothing is consumed and the count is left as it is.
                    if (PauseDataReading)
                    {
                        SleepThread(100);
                        continue;
                    }

                    // Retries TryBindLogger every 100 ms until it succeeds before any samples are
                    // handled.
                    if (!gIAyrdrIFu)
                    {
                        SleepThread(100);
                        gIAyrdrIFu = TryBindLogger();
                        continue;
                    }

                    if (GetLockedValue())
                        break;

                    if (GetSignalCount(GetSignals()) > 0 && (monitorState == MonitorState.running || monitorState == MonitorState.paused))
                    {
                        OPCServer.GetMonitoringSamples(ref sampleList);
                        foreach (var container in sampleList.Items)
                        {
                            if (!IsDataAvailable(container))
                                continue;

                            // The newest time stamp among entries that still hold data decides
                            // which tick this container belongs to.
                            long latestTimeStamp = 0;
                            for (int sig = 0; sig < container.SampleSet.Length && sig < GetSignalCount(GetSignals()); ++sig)
                            {
                                if (container.SampleSet[sig].noData || container.SampleSet[sig].timeStamps <= latestTimeStamp)
                                    continue;
                                latestTimeStamp = container.SampleSet[sig].timeStamps;
                            }

                            if (latestTimeStamp <= 0)
                                continue;

                            // The first container after a reset anchors lastTick to the tick before its own,
                            // so no gap is filled for the time before sampling began.
                            if (tickCount == 0)
                                lastTick = latestTimeStamp / (10 * GetSampleInterval(tickCounter)) - 1;
                            // E.g. interval 100 and time stamp 123456 give tick 123456 / 1000 =
                            // 123.
                            long currentTick = latestTimeStamp / (10 * GetSampleInterval(tickCounter));

                            for (int sig = 0; sig < container.SampleSet.Length && sig < GetSignalCount(GetSignals()); ++sig)
                                samples[sig] = 9.87654321E+9;

                            // Pushes one filler set for each tick skipped between the last handled
                            // tick and this one, so every interval gets exactly one set.
                            while (lastTick < currentTick - 1)
                            {
                                lastTick++;
                                if (monitorState == MonitorState.running || monitorState == MonitorState.paused)
                                {
                                    FillSamplesAndApplyOperations(samples);
                                    tickCount++;
                                }
                            }
                            // Leaves lastTick on the current tick when it was behind.
                            lastTick++;

                            bool hasData = false;
                            for (int sig = 0; sig < container.SampleSet.Length && sig < GetSignalCount(GetSignals()); ++sig)
                            {
                                if (container.SampleSet[sig].noData)
                                {
                                    samples[sig] = 9.87654321E+9;
                                }
                                else
                                {
                                    samples[sig] = container.SampleSet[sig].sample;
                                    // Marks each consumed entry empty, so it counts as no data if
                                    // this entry is read again.
                                    container.SampleSet[sig].noData = true;
                                    hasData = true;
                                }
                            }

                            // Once sets have been pushed, containers are pushed even without fresh
                            // data so the interval sequence stays unbroken.
                            if ((monitorState == MonitorState.running || monitorState == MonitorState.paused) && (hasData || tickCount > 0))
                            {
                                FillSamplesAndApplyOperations(samples);
                                tickCount++;
                            }
                        }
                    }
                    else
                    {
                        // Still drains the server's samples so stale data is not replayed later.
                        // Resetting tickCount makes the next container re-anchor lastTick.
                        OPCServer.GetMonitoringSamples(ref sampleList);
                        SleepThread(10);
                        tickCount = 0;
                    }

                    SwitchToThread();
                }
            }

            timeEndPeriod(caps.H8LadhSllY);
            // Clears the flag that ended the loop, so it reads false after the method returns.
            SetLockedValue(false);
        }

        //-------------------------------------------------------------------------------------------
        private void FillSamplesAndApplyOperations(double[] samples)
        {
            // Both calls take the current signal count, so only the signals that exist now are
            // filled and processed.
            FillSamples(samples, GetSignalCount(GetSignals()), false);
            ApplyOperations(samples, GetSignalCount(GetSignals()));
        }

        // ReSharper restore LocalizableElement
        // ReSharper restore FormatStringProblem
        #endregion
    }
}
