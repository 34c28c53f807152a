using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Core.Utils
{
    public static class MouseWaitCursorExtension
    {
            /// <summary>
            /// Guards against stacking timers; true from the first wait request until the idle tick
            /// restores the cursor.
            /// </summary>
            private static bool _isWaiting;

        /// <summary>
        /// Sets the cursor to wait. The cursor is automatically reset when control returns to the main message loop of the application. The use of System.Threading.Thread.Sleep() will delay this
        /// </summary>
        public static void SetCursorToWait()
        {
            SetWaitCursor(true);
        }

        private static void IdleTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer t = sender as DispatcherTimer;
            if (t == null)
                return;

            SetWaitCursor(false);
            t.Stop();
        }

        private static void SetWaitCursor(bool wait)
        {
            // No application means no dispatcher to schedule the reset, so nothing is changed.
            if (Application.Current == null)
                return;

            //Only update if we're changing things
            if (wait == _isWaiting)
                return;
            _isWaiting = wait;

            // A null override returns each element to its own cursor.
            Cursor newCursor = wait ? Cursors.Wait : null;

            Mouse.OverrideCursor = newCursor;

            if (_isWaiting)
            {
                // The DispatcherTimer constructor that takes a callback starts the timer at once;
                // the tick runs only when the dispatcher reaches ApplicationIdle, i.e. after
                // queued work finishes.
                new DispatcherTimer(TimeSpan.FromSeconds(0), DispatcherPriority.ApplicationIdle, IdleTimer_Tick, ((DispatcherObject)Application.Current).Dispatcher);
            }
        }
    }
}
