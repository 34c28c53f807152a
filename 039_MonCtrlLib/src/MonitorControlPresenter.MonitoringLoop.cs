/*
 * Runs the background read cycle that fills the monitor's signal rows, and picks one of three
 * paths by ComposerVersion. With the default version it sleeps briefly and ends. With Entry it
 * polls the devices on a timer derived from SampleInterval. Otherwise it reads sample lists from
 * OPCServer and lines them up with frames by timestamp. Both reading paths group signals by source
 * name, so each group is read with one GetDataItems call, and they hand each finished row to
 * StoreSignalValues and AddArithmeticSignalsData, writing periods without data as rows filled with
 * a fixed no-data value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Core.Lib.BaseClass;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter 
        : IMonitorControlPresenter, IDisposable
    {
        #region Private Methods

        /// <summary>
        /// Zyklisches Einlesen und Ausgeben der Messwerte aller Signale
        /// im Takt der Abtastperiode (bis ein Stopp angefordert wird)
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe void RunMonitoringLoop()
        {
            // Written into every slot of a row that has no reading for that period, and left in
            // place for signals whose group read failed.
            const double noDataValue = 9.87654321e+09;

            Thread.Sleep(1000);

            // The period taken from timeGetDevCaps is passed to timeBeginPeriod here and the same
            // field to timeEndPeriod after the loops, so timeCaps must stay unchanged in between
            // for the two calls to match.
            NativeMethods.TimeCaps timeCaps = default(NativeMethods.TimeCaps);
            uint timeCapsSize = 0u;
            timeCapsSize = (uint)sizeof(NativeMethods.TimeCaps);
            NativeMethods.timeGetDevCaps(ref timeCaps, timeCapsSize);
            NativeMethods.timeBeginPeriod(timeCaps.wPeriodMin);

            // The event is created unsignaled and is never set in this method, so waiting on it
            // returns only by its 1 ms timeout and serves as a short sleep inside the deadline
            // loop.
            IntPtr waitEvent = NativeMethods.CreateEvent(new IntPtr(0), true, false, null);
            PerformanceMeasure stopwatch = new PerformanceMeasure();
            // Remembers the interval that the current tick count refers to; a change restarts the
            // timing below.
            int lastPeriod = Convert.ToInt32(_model.MonitorSettings.SampleInterval);
            // In the timed path this counts periods since the stopwatch was last reset; in the
            // sample path it counts stored rows, and zero there means no row has been stored since
            // the last start.
            long tick = 0L;
            // These buffers are sized by MaxNumberOfSignals and indexed by signal position, so
            // Signals.Count must not exceed it.
            ushort[] addresses = new ushort[_model.MaxNumberOfSignals];
            uint[] rawValues = new uint[_model.MaxNumberOfSignals];
            double[] values = new double[_model.MaxNumberOfSignals];

            // With the default version nothing is read: the method sleeps 100 ms and goes straight
            // to releasing the timer period.
            if (ComposerVersion == default(ComposerVersion))
            {
                Thread.Sleep(100);
            }
            else if (ComposerVersion == ComposerVersion.Entry)
            {
                // Zeitgesteuertes Abfragen der Geräte
                while (!IsStopRequested())
                {
                    // Wait until the deadline of the next tick. The product is divided by 1000
                    // before comparing with milliseconds, so SampleInterval 5000 gives deadlines at
                    // 5, 10, 15 ms and so on after the stopwatch start.
                    while (stopwatch.GetElapsedTime() < (tick + 1L) * Convert.ToInt32(_model.MonitorSettings.SampleInterval) / 1000L)
                    {
                        // This break leaves only the wait; the tick is still counted, and the stop
                        // request is checked again after the gap loop.
                        if (IsStopRequested())
                        {
                            break;
                        }
                        // When SampleInterval changes, the stopwatch and tick restart, so the new
                        // deadlines are counted from now instead of from multiples of the old
                        // period.
                        if (lastPeriod != Convert.ToInt32(_model.MonitorSettings.SampleInterval))
                        {
                            lastPeriod = Convert.ToInt32(_model.MonitorSettings.SampleInterval);
                            stopwatch.Reset();
                            tick = 0L;
                        }
                        NativeMethods.WaitForSingleObject(waitEvent, 1u);
                    }
                    // Once awake, each whole period already passed beyond the next deadline is
                    // written as a no-data row. With SampleInterval 5000, a wake at 17 ms and tick
                    // now 1, the checks 17 > 10 and 17 > 15 give two gap rows and tick 3, and then
                    // the current read follows.
                    tick++;

                    // verpasste Takte ohne Daten ausgeben
                    while (stopwatch.GetElapsedTime() > (tick + 1L) * Convert.ToInt32(_model.MonitorSettings.SampleInterval) / 1000L)
                    {
                        if (IsStopRequested())
                        {
                            break;
                        }
                        tick++;
                        for (int k = 0; k < _model.Signals.Count; k++)
                        {
                            values[k] = noDataValue;
                        }
                        // Gap rows, like read rows, are kept only while the monitor is running or
                        // paused.
                        if (_model.MonitorState == MonitorState.running || _model.MonitorState == MonitorState.paused)
                        {
                            StoreSignalValues(values, _model.Signals.Count, false);
                            AddArithmeticSignalsData(values, _model.Signals.Count);
                        }
                    }
                    // The inner loops only break themselves, so the stop request is checked again
                    // here before any device is read.
                    if (IsStopRequested())
                    {
                        break;
                    }
                    // With no signals nothing is read, but the loop keeps waiting for deadlines,
                    // so the ticks stay counted.
                    if (_model.Signals.Count <= 0)
                    {
                        continue;
                    }

                    if (_model.MonitorState == MonitorState.running || _model.MonitorState == MonitorState.paused)
                    {
                        for (int k = 0; k < _model.Signals.Count; k++)
                        {
                            values[k] = noDataValue;
                        }

                        // handled tracks which signals have been read in this period. Each pass of
                        // the while loop takes the first unhandled signal as leader, together with
                        // every unhandled signal that shares its SourceName, so the loop ends
                        // after at most Signals.Count passes.
                        List<bool> handled = new List<bool>();
                        bool allHandled = true;
                        for (int k = 0; k < _model.Signals.Count; k++)
                        {
                            handled.Add(false);
                            allHandled = false;
                        }

                        while (!allHandled)
                        {
                            for (int k = 0; k < _model.MaxNumberOfSignals; k++)
                            {
                                addresses[k] = 0;
                            }

                            int groupCount = 0;
                            int leader = -1;
                            for (int k = 0; k < handled.Count; k++)
                            {
                                if (handled[k])
                                {
                                    continue;
                                }
                                if (leader == -1)
                                {
                                    leader = k;
                                }
                                if (Equals(_model.Signals[leader].ParameterDto.SourceName, _model.Signals[k].ParameterDto.SourceName))
                                {
                                    handled[k] = true;
                                    // The address puts Group into the high byte and Index into the
                                    // low one; for example, Group 3 and Index 10 give 778.
                                    addresses[groupCount] = (ushort)(_model.Signals[k].Group * 256 + _model.Signals[k].Index);
                                    groupCount++;
                                }
                            }

                            int result = -1;
                            var leaderChannel = _model.Signals[leader].ParameterDto;
                            // The server is chosen by the first signal, not by the leader. A
                            // Bluetooth drive there selects the Bluetooth server. Otherwise
                            // OPCServer is used unless the Bluetooth connection has an active
                            // drive, and a null connection also selects OPCServer.
                            if (_model.Signals.FirstOrDefault().ParameterDto.IsBluetoothDrive)
                            {
                                result = _bluetoothConnection.ServerInstance.GetDataItems(leaderChannel.Channel, leaderChannel.Node, groupCount, addresses, rawValues);
                            }
                            else if (_bluetoothConnection?.ActiveDrive == null)
                            {
                                result = OPCServer.GetDataItems(leaderChannel.Channel, leaderChannel.Node, groupCount, addresses, rawValues);
                            }
                            else
                            {
                                result = _bluetoothConnection.ServerInstance.GetDataItems(leaderChannel.Channel, leaderChannel.Node, groupCount, addresses, rawValues);
                            }

                            // A nonzero result leaves the whole group at the no-data value.
                            if (result == 0)
                            {
                                int read = 0;
                                // Every signal with the leader's SourceName was taken in the same
                                // pass, so scanning the list in order meets them in the order
                                // their addresses were written, and rawValues[read] lines up with
                                // signal k.
                                for (int k = 0; k < _model.Signals.Count && read < groupCount; k++)
                                {
                                    if (Equals(_model.Signals[k].ParameterDto.SourceName, _model.Signals[leader].ParameterDto.SourceName))
                                    {
                                        values[k] = _model.Signals[k].ConvertRawValueToReal(rawValues[read]);
                                        read++;
                                    }
                                }
                            }

                            allHandled = true;
                            for (int k = 0; k < handled.Count; k++)
                            {
                                if (!handled[k])
                                {
                                    allHandled = false;
                                }
                            }
                        }
                    }

                    NativeMethods.SwitchToThread();

                    // In any MonitorMode other than the default, the devices are still read each
                    // period, but the row is not stored.
                    if (_model.MonitorMode != default)
                    {
                        continue;
                    }
                    if (_model.MonitorState == MonitorState.running || _model.MonitorState == MonitorState.paused)
                    {
                        StoreSignalValues(values, _model.Signals.Count, false);
                        AddArithmeticSignalsData(values, _model.Signals.Count);
                    }
                }
            }
            else
            {
                // Einlesen der vom Server gelieferten Monitoring-Samples
                long frameIndex = 0L;
                while (!IsStopRequested())
                {
                    // While PauseDataReading is set outside demo or offline mode, nothing is
                    // fetched and the loop polls every 100 ms.
                    if (PauseDataReading == true && !IsDemoOrOffline)
                    {
                        Thread.Sleep(100);
                        continue;
                    }
                    // Without the data logger's buffers the set-up is retried every 100 ms until
                    // it succeeds or a stop is requested.
                    if (!_model.DataLoggerAvailable && !IsDemoOrOffline)
                    {
                        Thread.Sleep(100);
                        _model.DataLoggerAvailable = CheckDataLoggerLicense();
                        continue;
                    }
                    if (IsStopRequested())
                    {
                        break;
                    }

                    if (_model.Signals.Count > 0
                        && (_model.MonitorState == MonitorState.running || _model.MonitorState == MonitorState.paused))
                    {
                        // Each pass fetches a fresh list from OPCServer and also keeps it in
                        // _model.Samples.
                        MonitorSampleList sampleList = new MonitorSampleList();
                        OPCServer.GetMonitoringSamples(ref sampleList);
                        _model.Samples = sampleList;
                        List<MonitoringSamplesContainer> containers = sampleList.Items;

                        // Only when the server delivered no samples and every signal is a Bluetooth
                        // drive's (read directly from the Bluetooth server) are the devices read in
                        // groups, the same way as in the timed mode.
                        if (containers.Count == 0 && _model.Signals.All(s => s.ParameterDto.IsBluetoothDrive))
                        {
                            for (int k = 0; k < _model.Signals.Count; k++)
                            {
                                values[k] = noDataValue;
                            }

                            List<bool> handled = new List<bool>();
                            bool allHandled = true;
                            for (int k = 0; k < _model.Signals.Count; k++)
                            {
                                handled.Add(false);
                                allHandled = false;
                            }

                            while (!allHandled)
                            {
                                for (int k = 0; k < _model.MaxNumberOfSignals; k++)
                                {
                                    addresses[k] = 0;
                                }

                                int groupCount = 0;
                                int leader = -1;
                                for (int k = 0; k < handled.Count; k++)
                                {
                                    if (handled[k])
                                    {
                                        continue;
                                    }
                                    if (leader == -1)
                                    {
                                        leader = k;
                                    }
                                    if (Equals(_model.Signals[leader].ParameterDto.SourceName, _model.Signals[k].ParameterDto.SourceName))
                                    {
                                        handled[k] = true;
                                        addresses[groupCount] = (ushort)(_model.Signals[k].Group * 256 + _model.Signals[k].Index);
                                        groupCount++;
                                    }
                                }

                                var leaderChannel = _model.Signals[leader].ParameterDto;
                                // Only the Bluetooth server is asked here, since this path is
                                // reached only when all signals are Bluetooth drives.
                                if (_bluetoothConnection.ServerInstance.GetDataItems(leaderChannel.Channel, leaderChannel.Node, groupCount, addresses, rawValues) == 0)
                                {
                                    int read = 0;
                                    for (int k = 0; k < _model.Signals.Count && read < groupCount; k++)
                                    {
                                        if (Equals(_model.Signals[k].ParameterDto.SourceName, _model.Signals[leader].ParameterDto.SourceName))
                                        {
                                            values[k] = _model.Signals[k].ConvertRawValueToReal(rawValues[read]);
                                            read++;
                                        }
                                    }
                                }

                                allHandled = true;
                                for (int k = 0; k < handled.Count; k++)
                                {
                                    if (!handled[k])
                                    {
                                        allHandled = false;
                                    }
                                }
                            }

                            NativeMethods.SwitchToThread();

                            // The row is stored only in the default MonitorMode and while running
                            // or paused; tick is not changed on this path.
                            if (_model.MonitorMode == default
                                && (_model.MonitorState == MonitorState.running || _model.MonitorState == MonitorState.paused))
                            {
                                StoreSignalValues(values, _model.Signals.Count, false);
                                AddArithmeticSignalsData(values, _model.Signals.Count);
                            }
                        }
                        else
                        {
                            foreach (MonitoringSamplesContainer container in containers)
                            {
                                // Containers without data are skipped; each other container yields
                                // at most one data row, plus any gap rows before it.
                                if (!container.DataAvailable)
                                {
                                    continue;
                                }

                                // The newest timestamp among the samples that carry data decides
                                // which frame this container belongs to.
                                long lastTimeStamp = 0L;
                                for (int k = 0; k < container.SampleSet.Length && k < _model.Signals.Count; k++)
                                {
                                    if (!container.SampleSet[k].NoData && container.SampleSet[k].TimeStamps > lastTimeStamp)
                                    {
                                        lastTimeStamp = container.SampleSet[k].TimeStamps;
                                    }
                                }
                                // A container whose samples all lack data or carry no positive
                                // timestamp is skipped.
                                if (lastTimeStamp <= 0L)
                                {
                                    continue;
                                }

                                if (tick == 0L)
                                {
                                    // A timestamp is turned into a frame number by dividing by 10
                                    // times the sample period. For example, period 1000 and
                                    // timestamp 250000 give frame 25, so the counter starts at 24.
                                    frameIndex = lastTimeStamp / (10 * Convert.ToInt32(_model.MonitorSettings.SampleInterval)) - 1;
                                }
                                // SampleInterval must be nonzero here, since it is a divisor.
                                long targetFrame = lastTimeStamp / (10 * Convert.ToInt32(_model.MonitorSettings.SampleInterval));

                                // Only the first min(SampleSet.Length, Signals.Count) slots are
                                // reset; any later slots keep what an earlier container or pass
                                // left in them.
                                for (int k = 0; k < container.SampleSet.Length && k < _model.Signals.Count; k++)
                                {
                                    values[k] = noDataValue;
                                }

                                // Lücken bis zum aktuellen Takt ohne Daten ausgeben
                                while (frameIndex < targetFrame - 1L)
                                {
                                    // With frameIndex 24 and target 28, frames 25, 26 and 27 are
                                    // filled as no-data rows here, and frameIndex then moves to 28
                                    // below; tick counts only the rows actually stored.
                                    frameIndex++;
                                    if (_model.MonitorState == MonitorState.running || _model.MonitorState == MonitorState.paused)
                                    {
                                        StoreSignalValues(values, _model.Signals.Count, false);
                                        AddArithmeticSignalsData(values, _model.Signals.Count);
                                        tick++;
                                    }
                                }
                                // The container's own data is stored under this frame.
                                frameIndex++;

                                bool hasNewData = false;
                                for (int k = 0; k < container.SampleSet.Length && k < _model.Signals.Count; k++)
                                {
                                    if (container.SampleSet[k].NoData)
                                    {
                                        values[k] = noDataValue;
                                    }
                                    else
                                    {
                                        values[k] = container.SampleSet[k].Sample;
                                        // The sample is marked as used after its value is copied,
                                        // so the same entry is not taken as new data a second
                                        // time.
                                        container.SampleSet[k].NoData = true;
                                        hasNewData = true;
                                    }
                                }

                                if (_model.MonitorState != MonitorState.running && _model.MonitorState != MonitorState.paused)
                                {
                                    continue;
                                }
                                // Until the first row is stored, a container with no new data adds
                                // nothing, so the stored data does not start with empty rows.
                                if (!hasNewData && tick <= 0L)
                                {
                                    continue;
                                }
                                StoreSignalValues(values, _model.Signals.Count, false);
                                AddArithmeticSignalsData(values, _model.Signals.Count);
                                tick++;
                            }
                        }
                    }
                    else
                    {
                        // Outside running and paused, or with no signals, samples are still
                        // fetched and placed in _model.Samples. tick returns to zero, so the frame
                        // counter is set afresh from the next timestamp.
                        MonitorSampleList discardedSamples = new MonitorSampleList();
                        OPCServer.GetMonitoringSamples(ref discardedSamples);
                        _model.Samples = discardedSamples;
                        Thread.Sleep(10);
                        tick = 0L;
                    }

                    NativeMethods.SwitchToThread();
                }
            }

            // Reached after both reading paths and after the default case, so the period raised at
            // the start is always released here.
            NativeMethods.timeEndPeriod(timeCaps.wPeriodMin);
            _model.StopDataReadingThread = false;
        }

        #endregion
    }
}
