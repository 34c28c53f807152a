/*
 * Event data for monitoring notifications, carrying a reason text and a paused flag.
 */
using System;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    public class MonitoringEventArgs : EventArgs
    {
        /// <summary>
        /// Shared instance with an empty reason and paused false.
        /// </summary>
        public static readonly MonitoringEventArgs Empty = new MonitoringEventArgs(string.Empty, paused: false);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MonitoringEventArgs(string reason, bool paused)
        {
            Reason = reason;
            FakeMonitoringPause = paused;
        }

        /// <summary>
        /// Setters are internal, so code outside this assembly can only read both values.
        /// </summary>
        public string Reason { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }

        public bool FakeMonitoringPause { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
    }
}
