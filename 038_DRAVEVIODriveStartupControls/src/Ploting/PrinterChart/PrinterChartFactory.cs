/*
 * Builds and refreshes a printable copy of the live plot. Create saves the live chart's full state
 * to memory and loads it into a new Chart, returning PrinterChart.Empty if anything throws. Update
 * rebuilds the copy's series, legend entries, title, axes and size from the live plot on each
 * call. Clear and Update skip Empty or null charts, so Create must come first.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Controls.Ploting.PrinterChart
{
    public class PrinterChartFactory : IPrinterChartFactory
    {
        private readonly IDSLoggerManager m_log;
        private readonly IMemoryUtils m_memoryUtils;
        private readonly IPlotView m_plot;
        private readonly IUIService m_uiService;

        public PrinterChartFactory(IPlotView plot, IMemoryUtils memoryUtils, IUIService uiService, IDSLoggerManager loggerManager)
        {
            m_uiService = uiService;
            m_memoryUtils = memoryUtils;
            m_plot = plot;
            m_log = loggerManager;
        }

        public virtual void Clear(PrinterChart chart)
        {
            // Empty is what Create returns on failure, so there is nothing to clear.
            if (chart == PrinterChart.Empty)
            {
                return;
            }

            if (chart?.Chart == null)
            {
                return;
            }
          
            chart.Chart.Series.Clear();
            chart.LegendItems.Clear();
        }

        public virtual PrinterChart Create()
        {
            try
            {
                using (var stream = new MemoryStream())
                {
                    // All makes the saved stream carry appearance, areas and data, not just part
                    // of the chart.
                    m_plot.Chart.Serializer.Content = SerializationContents.All;
                    m_plot.Chart.Serializer.Save(stream);

                    var chart = new Chart();
                    // Save leaves the position at the end, so without rewinding Load would read
                    // nothing.
                    stream.Seek(0, SeekOrigin.Begin);
                    chart.Serializer.Load(stream);
                    //remove scrollbar, disable it - otherwise we can not span it properly
                    chart.ChartAreas.First().AxisX.ScrollBar.Enabled = false;
                    chart.ChartAreas.First().AxisY.ScrollBar.Enabled = false;

                    return new PrinterChart(chart, m_plot.Comments);
                }
            }
            catch
            {
                // Any failure while saving or loading yields Empty instead of an exception, so
                // callers should check for Empty.
                return PrinterChart.Empty;
            }
        }

        public virtual void Update(PrinterChart chart, int width, int height, bool silent)
        {
            if (chart == PrinterChart.Empty)
            {
                return;
            }

            if (chart?.Chart == null)
            {
                return;
            }

            // Clearing first keeps repeated Update calls from piling up duplicate series and
            // legend entries.
            chart.LegendItems.Clear();
            chart.Chart.Series.Clear();
            chart.Chart.DefaultTitle().Text = m_plot.Title;

            // Series are copied only when the plot's estimated memory size fits; otherwise the
            // copy keeps its title, axes and size but gets no data series.
            if (m_memoryUtils.IsMemoryAvailable(m_plot.EstimatePlotSizeInMemoryInMB(60)))
            {
                foreach (var dataItem in m_plot.ReadOnlyDataItems)
                {
                    if (!dataItem.Enabled)
                    {
                        continue;
                    }
                   
                    // The built-in legend is hidden because the legend text is kept separately in
                    // LegendItems.
                    var copySeries = new Series(dataItem.Series.Name)
                    {
                        Color = dataItem.Series.Color,
                        ChartType = dataItem.Series.ChartType,
                        IsVisibleInLegend = false
                    };

                    // Points are cloned so the copy gets its own DataPoint objects and the live
                    // series keeps its points.
                    dataItem.Series.Points.ForEach(p => copySeries.Points.Add(p.Clone()));

                    chart.Chart.Series.Add(copySeries);
                    // Each entry shows the display name, two spaces, then the scale followed
                    // directly by the offset.
                    chart.LegendItems.Add(new Tuple<string, Color>(
                        string.Format(Translator.Translate("{0}  {1}{2}"), dataItem.TranslatedDisplayName, dataItem.Scale, dataItem.Offset),
                        dataItem.Color
                        ));
                }
            }
            else
            {
                m_log.LogInformation(nameof(ToolTipMessages.PlotMemoryLimitExceeded));
                // In silent mode the memory shortfall is only logged and no error is shown to the
                // user.
                if (!silent)
                {
                    m_uiService.ShowError(Translator.Translate(nameof(ToolTipMessages.PlotSizeMemoryError)));
                }
            }

            // This runs even when no data was copied.
            PlotExtensions.CreateEmptySeriesForChart(chart.Chart);

            var area = chart.Chart.DefaultArea();
            if (area != null && area.AxisX != null)
            {
                area.AxisX.Title = Translator.Translate(nameof(EventLogStrings.Time) + "\n(ms)");
            }

            // The live chart's axis range and zoom are applied to the copy so the printout shows
            // the window currently visible on screen.
            CopyAxes(m_plot.Chart.DefaultArea(), chart.Chart.DefaultArea());
            chart.Comments = m_plot.Comments;
            chart.Chart.Size = new Size(width, height);
        }

        private void CopyAxes(ChartArea source, ChartArea target)
        {
            target.AxisX.Minimum = source.AxisX.Minimum;
            target.AxisY.Minimum = source.AxisY.Minimum;
            target.AxisX.Maximum = source.AxisX.Maximum;
            target.AxisY.Maximum = source.AxisY.Maximum;
            //Rescale to match the original chart area exactly
            target.AxisX.ScaleView.Zoom(source.AxisX.ScaleView.ViewMinimum, source.AxisX.ScaleView.ViewMaximum);
            target.AxisY.ScaleView.Zoom(source.AxisY.ScaleView.ViewMinimum, source.AxisY.ScaleView.ViewMaximum);
        }
    }
}
