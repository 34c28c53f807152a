/*
 * Keeps a rolling window of the most recent 1000 latency samples in one static queue that every
 * caller shares. Push adds a sample and drops the oldest once the window is over 1000.
 * AverageLatency reduces the window to whole milliseconds, and HasGoodLatency compares that
 * average with a limit given as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Core.Modules.OpcServer
{
    public static class LatencyAnalyzer
    {
        static readonly Queue<TimeSpan> TrafficSpeedQueue;

        static LatencyAnalyzer()
        {
            TrafficSpeedQueue = new Queue<TimeSpan>(1000);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int AverageLatency()
        {
            // DefaultIfEmpty lets an empty queue average to zero instead of throwing. For example,
            // samples of 10 ms and 20 ms average 150000 ticks, which gives 15.
            TimeSpan timeSpan = new TimeSpan(Convert.ToInt64(LatencyAnalyzer.TrafficSpeedQueue.DefaultIfEmpty(new TimeSpan(0L)).Average((TimeSpan t) => t.Ticks)));
            return (int)timeSpan.TotalMilliseconds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearTrafficSpeedQueue()
        {
            LatencyAnalyzer.TrafficSpeedQueue.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasGoodLatency(string minimumExpectedLatency)
        {
            int minLatency;
            // A limit that is empty or not numeric becomes 0, so only a negative average would
            // pass.
            minLatency = Int32.TryParse(minimumExpectedLatency, out minLatency) ? minLatency : 0;
            return AverageLatency() < minLatency;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Push(TimeSpan timeSpan)
        {
            LatencyAnalyzer.TrafficSpeedQueue.Enqueue(timeSpan);
            // Enqueue runs before the check, so the count reaches 1001 for a moment and one
            // dequeue brings it back to 1000.
            if (LatencyAnalyzer.TrafficSpeedQueue.Count <= 1000)
                return;
            LatencyAnalyzer.TrafficSpeedQueue.Dequeue();
        }
    }
}
