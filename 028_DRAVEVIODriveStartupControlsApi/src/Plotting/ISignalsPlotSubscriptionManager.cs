using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Provides means to register signal plot, to subscripte it and to release  subscribtion
    /// </summary>
    public interface ISignalsPlotSubscriptionManager
    {
        /// <summary>
        /// Determines whether this instance is plotting.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is plotting; otherwise, <c>false</c>.
        /// </returns>
        bool IsPlotting { get; }
        /// <summary>
        /// Gets the not valid data items.
        /// </summary>
        /// <param name="dataItems">The data items.</param>
        /// <returns></returns>
        IList<DataItem> GetNotValidDataItems(IEnumerable<DataItem> dataItems);
        /// <summary>
        /// Plots the monitoring started.
        /// </summary>
        /// <param name="readOnlyDataItems">The read only data items.</param>
        /// <param name="samplingInterval">The sampling interval.</param>
        /// <param name="resetStartTime">if set to <c>true</c> [reset start time].</param>
        void PlotMonitoringStarted(IEnumerable<DataItem> readOnlyDataItems, int samplingInterval, bool resetStartTime = true);
        /// <summary>
        /// Restarts the plot monitoring.
        /// </summary>
        /// <param name="readOnlyDataItems">The read only data items.</param>
        /// <param name="samplingInterval">The sampling interval.</param>
        void RestartPlotMonitoring(IEnumerable<DataItem> readOnlyDataItems, int samplingInterval);
        /// <summary>
        /// Releases the subscribtion.
        /// </summary>
        void ReleaseSubscribtion();
        /// <summary>
        /// Updates the subscription.
        /// </summary>
        /// <param name="samplingInterval">The sampling interval.</param>
        void UpdateSubscription(int samplingInterval);
    }
}
