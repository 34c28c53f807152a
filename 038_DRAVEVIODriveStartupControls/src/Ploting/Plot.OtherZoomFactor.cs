/*
 * Part of the Plot user control that sets the X-axis zoom, scales the Y range to the plotted data,
 * adds configured series to the chart, and switches the translation language of the plotted items.
 * Removal is deferred: RemoveSeries puts a matching DataItem in the locked _plotDataForRemoval
 * collection and sets its ToBeRemoved flag, without taking its series out of the chart.
 * m_dataItems is the shared list that every method here reads. NaturalSort is a standalone helper
 * that orders any sequence by a string key.
 */
using DRAVEVIO.DriveStartup.Controls.Api;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Ploting;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
    {
        #region Event handling
        /// <summary>
        /// ZoomFactor takes the right edge (ViewMaximum) of the first chart area's X scale view,
        /// not the width of the view.
        /// </summary>
        private void SynchronizeZoomFactor(Chart chart)
        {
            ChartArea chartArea = chart.ChartAreas[0];
            ZoomFactor = chartArea.AxisX.ScaleView.ViewMaximum;
        }

        /// <summary>
        /// An empty m_dataItems throws here, before the length is computed; a null item adds the
        /// value of MathEx.MilisecondsToSeconds(10000) to the Max instead of an EndingPoint.
        /// </summary>
        public bool SetXAxisBasedOnTime()
        {
            if (!m_dataItems.Any())
                throw new ArgumentNullException($"{nameof(m_dataItems)} is empty");

            var lengthInSeconds = m_dataItems.Max(x => x?.EndingPoint ?? MathEx.MilisecondsToSeconds(10000));

            this.SetZoomFactor(lengthInSeconds);

            // Each call subscribes one more handler that keeps the length computed in that call,
            // so after two calls a single click runs both SetZoomFactor calls in the order they
            // were subscribed.
            ButtonZoomReset.Click += (sender, e) => this.SetZoomFactor(lengthInSeconds);
            return true;
        }


        #endregion Event handling

        #region private functions
        /// <summary>
        /// Calculates maximum value of an element in plot.
        /// </summary>
        /// <returns></returns>
        private double GetMaxValueOfAnElementInView()
        {
            // Starts at zero so an empty view falls back to MaxYValue; only series that have points
            // take part.
            double maxYValue = 0;
            // It starts at zero, so only negative MinDisplayedY values lower it.
            double minYValue = 0;

            foreach (DataItem item in m_dataItems.Where(x => x.Series.Points.Any()))
            {
                maxYValue = Math.Max(maxYValue, item.MaxDisplayedY);
                minYValue = Math.Min(minYValue, item.MinDisplayedY);
            }

            // The Y range is sized by the largest magnitude on either side of zero, e.g. max 5 and
            // min -8 give 8, so the method returns 8.8.
            maxYValue = Math.Max(maxYValue, Math.Abs(minYValue));

            // return 110% value of maximum value (to show entire graph)
            return maxYValue == 0 ? MaxYValue : maxYValue * 1.1;
        }
        /// <summary>
        /// Settings of each signal to plot.
        /// </summary>
        /// <param name="item"></param>
        private void PlotSignal(DataItem item)
        {
            // It binds the series to the first chart area, the primary X axis and the shared
            // acLegend before adding it to the chart.
            Series series = item.Series;
            series.ChartType = item.ChartType;
            series.ChartArea = chart.ChartAreas[0].Name;
            series.YAxisType = item.Axis;
            series.XAxisType = AxisType.Primary;
            series.BorderWidth = BorderThick;
            series.IsVisibleInLegend = true;
            series.Legend = acLegend;
            series.LabelForeColor = Color.Black;

            chart.Series.Add(series);
        }
        /// <summary>
        /// Marks the matching series for removal.
        /// </summary>
        /// <param name="toRemove">Item which indicates which series should be removed.</param>
        public bool RemoveSeries(Api.Plotting.DataItem toRemove)
        {

            // The lock guards the removal queue; _coloringData is cleared even when toRemove is
            // null.
            lock (_plotDataForRemoval)
            {
                _coloringData = false;

                if (toRemove == null)
                    return false;

                DataItem found;

                // With no identifier form, the item is matched by translation id, but only among
                // items that have an address with an identifier form; otherwise it is matched with
                // == on ParameterAddress.
                if (string.IsNullOrWhiteSpace(toRemove.ParameterAddress.IdentifierForm))
                {
                    var translationId = toRemove.TranslationId;
                    found = m_dataItems.FirstOrDefault(x => x.ParameterAddress != null && !string.IsNullOrWhiteSpace(x.ParameterAddress.IdentifierForm) && x.IfTranslationIdMatch(translationId));
                }
                else
                {
                    found = m_dataItems.FirstOrDefault(x => x.ParameterAddress == toRemove.ParameterAddress);
                }

                // Only the first match is queued and flagged.
                if (!(found is null))
                {
                    _plotDataForRemoval.Add(found);
                    found.ToBeRemoved = true;
                    return true;
                }
                return false;

            }
        }

        public void SetTranslationServiceLanguage(string translationId, string languageId)
        {
            // Without a loaded translation list, the language change is ignored; if the list
            // exists but has no entry for this translation and language pair, First throws
            // InvalidOperationException.
            if (_listOfTranslationastions == null)
                return;

            var list = _listOfTranslationastions.First(t => t.TranslationId == translationId && t.LanguageId == languageId);

            _translationService.StartNewSession(list);

            // Only items with a translation id get their identifiers rebuilt from the new session,
            // and InitializedText then re-applies the control's texts.
            foreach(var dataItem in m_dataItems)
            {
                if (!string.IsNullOrWhiteSpace(dataItem.TranslationId))
                {
                    dataItem.UpdateIdentifierBasedOnNewTranslationService(_translationService);
                }
            }

            InitializedText();
        }

        /// <summary>
        /// Sorts items in natural order.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items">IEnumerable of item to sort</param>
        /// <param name="keySelector">IKeySelector&gt;T&lt;</param>
        public static IEnumerable<T> NaturalSort<T>(IEnumerable<T> items, Func<T, string> keySelector) =>
            items.OrderBy(keySelector, StringComparer.CurrentCulture.WithNaturalSort());

        #endregion private functions
    }
}
