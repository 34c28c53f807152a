using System;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// PlotView with monitoring features
    /// </summary>
    public interface IPlotWithMonitoringView : IPlotView
    {
        /// <summary>
        /// Occurs when monitoring started.
        /// </summary>
        event EventHandler<MonitoringEventArgs> MonitoringStarted;
        /// <summary>
        /// Occurs when monitoring stoped.
        /// </summary>
        event EventHandler<MonitoringEventArgs> MonitoringStoped;
        /// <summary>
        /// Determines whether monitoring is started
        /// </summary>
        bool IsMonitoringStarted { get; }
    }
}
