/*
 * A plot legend that keeps its data items from being removed while any plot owning one of them is
 * monitoring. Connect hooks the monitoring start and stop events, Disconnect unhooks them, and
 * each real start or stop recomputes AllowRemove through CanDelete.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Utils;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public class SignalsPlotLegend : PlotLegend
    {
        public SignalsPlotLegend() : base()
        { }

        public override void Connect(IPlotView plot, IDSLoggerManager loggerManager)
        {
            base.Connect(plot, loggerManager);
            IPlotWithMonitoringView monPlot = plot as IPlotWithMonitoringView;
            if (monPlot != null)
            {
                // Removing before adding keeps repeated Connect calls on the same plot from
                // attaching each handler twice.
                monPlot.MonitoringStarted -= MonPlot_MonitoringStarted;
                monPlot.MonitoringStarted += MonPlot_MonitoringStarted;
                monPlot.MonitoringStoped -= MonPlot_MonitoringStoped;
                monPlot.MonitoringStoped += MonPlot_MonitoringStoped;
            }
        }

        protected override bool CanDelete()
        {
            // Items whose owner is not a monitoring plot never block deletion, and an empty list
            // allows it.
            return !m_dataItems.Any(x => {
                var plot = x.Owner as IPlotWithMonitoringView;
                if (plot == null)
                    return false;
                return plot.IsMonitoringStarted;
            });
        }

        protected override void Disconnect(IPlotView plot)
        {
            base.Disconnect(plot);
            IPlotWithMonitoringView monPlot = plot as IPlotWithMonitoringView;
            if (monPlot != null)
            {
                monPlot.MonitoringStarted -= MonPlot_MonitoringStarted;
                monPlot.MonitoringStoped -= MonPlot_MonitoringStoped;
            }
        }
        
        private void MonPlot_MonitoringStoped(object sender, MonitoringEventArgs e)
        {
            // Fake pauses leave AllowRemove unchanged.
            if (e.FakeMonitoringPause)
                return;
            // All items are checked, not just the sender's, because another plot may still be
            // monitoring.
            m_dataItems.AllowRemove = CanDelete();
        }

        private void MonPlot_MonitoringStarted(object sender, MonitoringEventArgs e)
        {
            if (e.FakeMonitoringPause)
                return;
            m_dataItems.AllowRemove = CanDelete();
        }
    }
}
