/*
 * Extension methods for Windows Forms charts that empty series, fetch a chart's first area, legend
 * or title, and clamp values to fixed plot limits. Clearing cascades: a series collection clears
 * each of its series, and each series wraps a point-by-point removal from the end in suspended
 * updates, then calls Clear.
 */
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Static class provising different extension methods which helps in charting
    /// </summary>

    public static class ChartExtensions
    {
        /// <summary>
        /// Both limits are public mutable statics, so any code that changes them also shifts the
        /// range TrimValueToPlotLimits clamps to.
        /// </summary>
        public static double MaxPlotValue = 7.922816251426434E+27;
        public static double MinPlotValue = -7.922816251426434E+27;

        /// <summary>
        /// This method clear all series.
        /// </summary>
        /// <param name="series"></param>
        public static void ClearFast(this SeriesCollection series)
        {
            if (series != null)
            {
                foreach (var chart in series)
                {
                    chart.ClearFast();
                }
            }
        }

        /// <summary>
        /// Clearing the Plotting chart
        /// </summary>
        /// <param name="series"></param>
        public static void ClearFast(this Series series)
        {
            if (series != null)
            {
                // Suspending updates keeps the chart from redrawing after each single removal;
                // ResumeUpdates must be reached to balance it.
                series.Points.SuspendUpdates();
                series.Points.ClearFast();
                series.Points.Clear();
                series.Points.ResumeUpdates();
            }
        }

        public static void ClearFast(this DataPointCollection points)
        {
            if (points != null)
            {
                // Removing the last point each time avoids shifting the remaining points; an empty
                // collection skips the loop.
                while (points.Count > 0)
                    points.RemoveAt(points.Count - 1);
            }
        }

        /// <summary>
        /// First throws on an empty collection, so the collection needs at least one element.
        /// </summary>
        public static TSource Default<TSource>(this ChartElementCollection<TSource> source) where TSource : ChartElement
        {
            return source.First();
        }

        public static ChartArea DefaultArea(this Chart source)
        {
            // A null or disposed chart gives null instead of throwing, the same guard as in
            // DefaultLegend and DefaultTitle.
            if (source == null || source.IsDisposed)
            {
                return null;
            }

            return source.ChartAreas.Default();
        }

        public static Legend DefaultLegend(this Chart source)
        {
            if (source == null || source.IsDisposed)
            {
                return null;
            }

            return source.Legends.Default();
        }

        public static Title DefaultTitle(this Chart source)
        {
            if (source == null || source.IsDisposed)
            {
                return null;
            }

            return source.Titles.Default();
        }

        /// <summary>
        /// For example, 1E+30 becomes MaxPlotValue, -1E+30 becomes MinPlotValue and 5 passes
        /// unchanged; NaN fails both comparisons and is returned as is.
        /// </summary>
        public static double TrimValueToPlotLimits(this double value)
        {
            if (value > MaxPlotValue) return MaxPlotValue;
            if (value < MinPlotValue) return MinPlotValue;
            return value;
        }
    }
}
