/*
 * Integer range that includes both ends; the default instance is empty, with Start 0 and End -1.
 */
using System;

namespace Core.Lib.Extensions
{
    public class Range
    {
        public int End { get; set; }
        public bool IsEmpty => End < Start;
        /// <summary>
        /// Counts both ends: Start 2, End 5 gives 4, and the default gives 0.
        /// </summary>
        public int Lenght => End - Start + 1;
        public int Start { get; set; }

        public Range()
        {
            Start = 0;
            End = -1;
        }

        public Range(int start, int end)
        {
            Start = start;
            End = end;
        }
    }
}
