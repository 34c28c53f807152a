/*
 * Clears and rebuilds the plot under a lock shared by all plots, repaints it after flushing item
 * data, and toggles the grid through its line width.
 */
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
    {
        /// <summary>
        /// Static, so one lock serializes RefreshUI across every Plot instance, not just within
        /// one.
        /// </summary>
        protected static readonly object m_syncRoot = new object();

        string IPlotView.Name
        {
            get
            {
                return Name.ToString();
            }
        }

        private void RefreshUI()
        {
            lock (m_syncRoot)
            {                
                // Layout is resumed in the finally block, so an exception while clearing or
                // rebuilding does not leave the chart suspended.
                chart.SuspendLayout();
                try
                {
                    Tooltip = string.Empty;
                    m_dataItems.Clear();
                    InitializeChart();
                    chart.Invalidate();
                    AdjustAxises();
                    Refresh();
                }
                finally
                {
                    chart.ResumeLayout();
                }
            }
        }

        private void RedrawPlot()
        {
            // Item data is flushed before invalidating, so the repaint shows the newest values.
            m_dataItems.FlushItemsData();
            Invalidate();
            chart.Invalidate();
            // Update paints the invalidated areas now instead of waiting for the message loop.
            Update();
        }

        private void ShowGrid()
        {
            // A width of 1 shows the major grid lines and HideGrid's 0 hides them; only the first
            // chart area is touched.
            chart.ChartAreas[0].AxisX.MajorGrid.LineWidth = 1;
            chart.ChartAreas[0].AxisY.MajorGrid.LineWidth = 1;
        }

        private void HideGrid()
        {
            chart.ChartAreas[0].AxisX.MajorGrid.LineWidth = 0;
            chart.ChartAreas[0].AxisY.MajorGrid.LineWidth = 0;
        }
    }
}
