/*
 * Handles zoom for the plot: two helpers undo zoom on the default chart area, one step or fully,
 * and a reset routine restores fixed axis ranges and label settings on the plot area before
 * clearing its zoom.
 */
namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;

    using DRAVEVIO.DriveStartup.Controls.Api.Common;
    using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
    using DRAVEVIO.DriveStartup.WizardEngine;

    using Button = DRAVEVIO.DriveStartup.Forms.Button;

    /// <summary>
    /// Displays dependencies in curve form.
    /// </summary>
    public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
    {

        /// <summary>
        /// ZoomReset(1) undoes a single zoom step on each axis, so repeated calls step back one
        /// zoom at a time.
        /// </summary>
        private void ZoomOut()
        {
            Chart.DefaultArea().AxisX.ScaleView.ZoomReset(1);
            Chart.DefaultArea().AxisY.ScaleView.ZoomReset(1);
        }

        /// <summary>
        /// ZoomReset(0) discards all zoom steps, returning both axes to their unzoomed view.
        /// </summary>
        private void ZoomOutAll()
        {
            Chart.DefaultArea().AxisX.ScaleView.ZoomReset(0);
            Chart.DefaultArea().AxisY.ScaleView.ZoomReset(0);
        }

        private void ResetSettings()
        {
            PlotArea.AxisX.Minimum = 0d;
            // A MaxTmScale of 0 falls back to 10000, giving an X range of 0 to 10000; MaxTmScale
            // 500 gives 0 to 500.
            PlotArea.AxisX.Maximum = Convert.ToDouble(MaxTmScale != 0 ? MaxTmScale : 10000);
            PlotArea.AxisX.ScrollBar.Enabled = false;
            PlotArea.AxisX.IsMarginVisible = false;
            PlotArea.AxisX.RoundAxisValues();
            // The view size equals the axis range, so the whole range shows at once.
            PlotArea.AxisX.ScaleView.Size = Convert.ToDouble(MaxTmScale != 0 ? MaxTmScale : 10000);
            PlotArea.AxisX.IntervalAutoMode = IntervalAutoMode.VariableCount;
            PlotArea.AxisX.LabelAutoFitStyle = LabelAutoFitStyles.WordWrap;
            PlotArea.AxisX.LabelAutoFitMinFontSize = 10;
            PlotArea.AxisX.LabelAutoFitMaxFontSize = 10;
            UpdateAxisIntervals();
            PlotArea.AxisX.ScaleView.ZoomReset();

            PlotArea.AxisY.Minimum = 0d;
            PlotArea.AxisY.Maximum = 10d;
            PlotArea.AxisY.ScrollBar.Enabled = false;
            PlotArea.AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;
            PlotArea.AxisY.IsMarginVisible = false;
            PlotArea.AxisY.ScaleView.ZoomReset();
        }
    }
}
