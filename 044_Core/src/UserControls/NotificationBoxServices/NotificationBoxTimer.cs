/*
 * Builds a two-stage timeout from two System.Timers timers. Starting the main timer raises
 * MainTimerTimeout once after its interval, then starts the extra timer, which raises
 * ExtraTimerTimeout once after its own interval. Both events are raised on the timers' thread-pool
 * threads. Dispose releases both timers.
 */
using System;
using System.Timers;
using Core.Lib.UserControls.NotificationBoxServices;

namespace Core.UserControls.NotificationBoxServices
{
    public class NotificationBoxTimer : INotificationBoxTimer, IDisposable
    {
        private readonly Timer secondaryTimer;

        private readonly Timer primaryTimer;

        public event EventHandler<EventArgs> ExtraTimerTimeout;

        public event EventHandler<EventArgs> MainTimerTimeout;

        /// <summary>
        /// In milliseconds, read and written directly on the extra timer.
        /// </summary>
        public double ExtraTimerInterval
        {
            get => secondaryTimer.Interval;

            set => secondaryTimer.Interval = value;
        }

        public double MainTimerInterval
        {
            get => primaryTimer.Interval;

            set => primaryTimer.Interval = value;
        }

        public NotificationBoxTimer()
        {
            primaryTimer = new Timer { AutoReset = true };
            primaryTimer.Elapsed += PrimaryTimerOnElapsed;

            secondaryTimer = new Timer { AutoReset = true };
            secondaryTimer.Elapsed += SecondaryTimerOnElapsed;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        public void StartExtraTimer()
        {
            secondaryTimer.Start();
        }

        public void StartMainTimer()
        {
            primaryTimer.Start();
        }

        public void StopExtraTimer()
        {
            secondaryTimer.Stop();
        }

        public void StopMainTimer()
        {
            primaryTimer.Stop();
        }


        /// <summary>
        /// Stopping before raising the event makes the auto-resetting timer yield one timeout per
        /// start.
        /// </summary>
        private void SecondaryTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            secondaryTimer.Stop();

            ExtraTimerTimeout(this, EventArgs.Empty);
        }

        /// <summary>
        /// Chains the stages: with a main interval of 5000 and an extra interval of 2000,
        /// ExtraTimerTimeout comes about 7000 ms after StartMainTimer, unless StopExtraTimer runs
        /// first.
        /// </summary>
        private void PrimaryTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            primaryTimer.Stop();

            MainTimerTimeout(this, EventArgs.Empty);

            secondaryTimer.Start();
        }

        /// <summary>
        /// With disposing false it returns without touching the timers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            secondaryTimer.Dispose();

            primaryTimer.Dispose();
        }
    }
}
