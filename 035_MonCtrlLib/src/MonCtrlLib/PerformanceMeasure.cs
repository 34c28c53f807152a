/*
 * Measures elapsed time in milliseconds with the performance counter through NativeTimer; Reset,
 * also run by the constructor, stores the counter frequency and a starting count.
 */
using NativeInterop;

namespace MonCtrlLib
{
    public class PerformanceMeasure
    {
        #region フィールド定義
        private long FREQ;
        private long start;
        #endregion

        #region コンストラクタ
        public PerformanceMeasure()
        {
            Reset();
        }
        #endregion

        #region メソッド定義
        public double GetElapsedTime()
        {
            long end;
            NativeTimer.QueryPerformanceCounter(out end);
            // Ticks times 1000 over ticks per second gives milliseconds, e.g. 5,000 ticks at
            // 10,000,000 per second is 0.5.
            return ((end - this.start) * 1000.0) / this.FREQ;
        }

        public void Reset()
        {
            NativeTimer.QueryPerformanceFrequency(out this.FREQ);
            NativeTimer.QueryPerformanceCounter(out this.start);
        }
        #endregion
    }
}
