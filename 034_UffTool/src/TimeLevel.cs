/*
 * Stores a time level as three unsigned values, an id, an interval and an opening id, all set at
 * construction. The internal setters let only code in this assembly change them later.
 */
using System.Runtime.CompilerServices;

namespace UffTool
{
    public class TimeLevel
    {
        public const int MySize = 2;
        /// <summary>
        /// NoInlining keeps the constructor and each accessor as separate JIT-compiled calls
        /// instead of being folded into their callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TimeLevel(uint id, uint length, uint opening)
        {
            Id = id;
            // The length argument is stored as Interval.
            Interval = length;
            OpeningId = opening;
        }

        private uint id;
        public uint Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return id; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { id = value; }
        }
        
        private uint length;
        public uint Interval
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return length; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { length = value; }
        }

        private uint opening;
        public uint OpeningId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return opening; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { opening = value; }
        }
    }
}
