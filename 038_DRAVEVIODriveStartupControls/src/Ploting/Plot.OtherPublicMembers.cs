/*
 * Public operations of a chart-based plot control: keeping its list of data items, drawing those
 * items as chart series, passing translations and language changes down to each item, and
 * exporting, zooming and clearing the plot. Writes to the item list take the lock on m_syncRoot.
 * The translation, language and export methods read ReadOnlyDataItems. When an item is added,
 * OnDataItemAdded creates its series and connects its change events, and OnDataItemRemoved undoes
 * both. Clearing and zooming out run on the chart thread through controlOnChartThread, while
 * ZoomIn changes the axes on the calling thread.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api;
using Core.Lib.Extensions;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Core.Lib;
using DRAVEVIO.DriveStartup.Controls.Api;
using DRAVEVIO.DriveStartup.Controls.Api.Extensions;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
    {
        /// <summary>
        /// Returns false for a null entry, empty text, an id without TranslationIdPrefix, or an id
        /// that no item holds yet. Otherwise, for each item that holds the id, it changes that
        /// item's entry for the same language in place (text, comment, timestamp) or, if there is
        /// none, appends the given entry. For example, an item with only an "en" entry for the id,
        /// given a "de" entry, gets the "de" entry appended and the call returns true. The same
        /// entry instance is appended to every item that lacks it.
        /// </summary>
        public virtual bool AddOrUpdateTranslation(ITranslationEntry translationEntry)
        {
            if (translationEntry == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(translationEntry.Text))
            {
                return false;
            }
            if (!IsTranslationIdAcceptable(translationEntry.TranslationId))
            {
                return false;
            }
            // Only items that already have some entry with this id are candidates, so an id that
            // is new to every item is never added anywhere.
            IEnumerable<DataItem> dataItems = GetDataItemsByTranslationId(translationEntry.TranslationId);
            if (dataItems == null || !dataItems.Any())
            {
                return false;
            }
            foreach (DataItem dataItem in dataItems)
            {
                ITranslationEntry translation = GetDataItemTranslation(dataItem, translationEntry.TranslationId, translationEntry.LanguageId);
                if (translation == null)
                {
                    dataItem.ConfigpkgTranslations.Add(translationEntry);
                    continue;
                }
                translation.Text = translationEntry.Text;
                translation.Comment = translationEntry.Comment;
                translation.LastModified = DateTime.Now;
            }
            return true;
        }
        public virtual void AddRangeDataItems(IEnumerable<DataItem> items)
        {
            lock (m_syncRoot)
            {
                m_dataItems.AddRange(items);
            }
        }
        public virtual void Clear()
        {
            controlOnChartThread(clearPlot);
        }
        public virtual void ClearDataItems()
        {
            m_dataItems.Clear();
        }
        /// <summary>
        /// The chart is cleared first and then refreshed, so the redraw shows the emptied chart.
        /// </summary>
        public virtual void ClearWholePlot()
        {
            controlOnChartThread(clearChart);
            refreshChart();
        }
        public virtual void DeserializeAsync(DeserializeArgument arg)
        {
            // The work and its argument go to the background worker, and the call returns at once.
            m_deserializeWorker.RunWorkerAsync(arg);
        }
        public virtual int EstimatePlotSizeInMemoryInMB(int dataPointEstimatedSizeInByte = 60)
        {
            return PlotExtensions.EstimatePlotSizeInMemoryInMB(ReadOnlyDataItems, dataPointEstimatedSizeInByte);
        }
        public virtual void FillDriveLanguageTranslations(IDriveLanguageTranslationsProvider driveLanguageTranslationsProvider)
        {
            // The plot's own drive-language state is updated before each item fills its
            // translations from the same provider.
            updateDriveLanguage(driveLanguageTranslationsProvider);
            foreach (DataItem current in ReadOnlyDataItems)
            {
                current.FillDriveLanguageTranslations(driveLanguageTranslationsProvider);
            }
        }
        public virtual IEnumerable<DataItem> GetDataItemsByTranslationId(string translationId)
        {
            return ReadOnlyDataItems.Where(item => item.ConfigpkgTranslations.Any(entry => entry.TranslationId == translationId));
        }
        public virtual ITranslationEntry GetDataItemTranslation(DataItem dataItem, string translationId, string languageId)
        {
            return dataItem.ConfigpkgTranslations.FirstOrDefault(entry => entry.TranslationId == translationId && entry.LanguageId == languageId);
        }
        /// <summary>
        /// A disposed control is left alone. The menu texts are set before the chart checks, so
        /// they are updated even when there is no chart area or X axis. Only the first chart area's
        /// X-axis title is translated.
        /// </summary>
        public virtual void InitializeComponentText()
        {
            if (IsDisposed)
            {
                return;
            }
            TranslationHelper.UpdateLanguage(TranslationHelper.CurrentLanguage);
            zoomOutToolStripMenuItem.Text = TranslationHelper.GetComponentText(34462);
            zoomOutAllToolStripMenuItem.Text = TranslationHelper.GetComponentText(34494);
            addCursorToolStripMenuItem.Text = TranslationHelper.GetComponentText(34528);
            removeCursorStripMenuItem.Text = TranslationHelper.GetComponentText(34566);
            saveImageToolStripMenuItem.Text = TranslationHelper.GetComponentText(34610);
            if (m_chart == null || m_chart.ChartAreas == null || m_chart.ChartAreas.Count <= 0)
            {
                return;
            }
            if (m_chart.ChartAreas[0].AxisX == null)
            {
                return;
            }
            m_chart.ChartAreas[0].AxisX.Title = TranslationHelper.GetComponentText(34642);
        }
        public virtual bool IsTranslationIdAcceptable(string translationId)
        {
            if (string.IsNullOrEmpty(translationId))
            {
                return false;
            }
            // StartsWith with a single string argument compares using the current culture's rules.
            return translationId.StartsWith(TranslationIdPrefix);
        }
        public virtual void OnConfigpkgLanguageChanged(int configpkgLanguageEnum)
        {
            foreach (DataItem current in ReadOnlyDataItems)
            {
                current.OnConfigpkgLanguageChanged(configpkgLanguageEnum);
            }
        }
        /// <summary>
        /// Each handler is removed before it is added, so calling this twice for the same item
        /// still leaves one subscription per event. The chart is refreshed last so the new series
        /// is drawn.
        /// </summary>
        public virtual void OnDataItemAdded(DataItem item)
        {
            Chart.Series.Add(getSeries(item));
            DataItemsPanel.Add(item);
            item.VisibleChanged -= dataItem_VisibleChanged;
            item.VisibleChanged += dataItem_VisibleChanged;
            item.ColorChanged -= dataItem_ColorChanged;
            item.ColorChanged += dataItem_ColorChanged;
            item.DataPointsChanged -= dataItem_DataPointsChanged;
            item.DataPointsChanged += dataItem_DataPointsChanged;
            refreshChart();
        }
        public virtual void OnDataItemRemoved(DataItem item)
        {
            // The series to remove comes from getSeries(item), the same lookup used when the item
            // was added.
            Chart.Series.Remove(getSeries(item));
            item.VisibleChanged -= dataItem_VisibleChanged;
            item.ColorChanged -= dataItem_ColorChanged;
            item.DataPointsChanged -= dataItem_DataPointsChanged;
        }
        /// <summary>
        /// Walks ReadOnlyDataItems, so only items still in that collection when this runs lose
        /// their series and handlers.
        /// </summary>
        public virtual void OnDataItemsCleared()
        {
            foreach (DataItem current in ReadOnlyDataItems)
            {
                OnDataItemRemoved(current);
            }
        }
        public virtual void OnDriveLanguageChanged(int driveLanguageEnum)
        {
            foreach (DataItem current in ReadOnlyDataItems)
            {
                current.OnDriveLanguageChanged(driveLanguageEnum);
            }
        }
        public virtual void RefreshTranslatedTexts()
        {
            foreach (DataItem current in ReadOnlyDataItems)
            {
                current.RefreshTranslatedTexts();
            }
        }
        public virtual void RemoveDataItem(DataItem item)
        {
            lock (m_syncRoot)
            {
                m_dataItems.Remove(item);
            }
        }
        public virtual void RemoveRangeDataItems(IEnumerable<DataItem> items)
        {
            lock (m_syncRoot)
            {
                m_dataItems.RemoveRange(items);
            }
        }
        public virtual void SaveImage(string imageFileName)
        {
            // The image is always written as PNG, whatever extension the file name has.
            Chart.SaveImage(imageFileName, ImageFormat.Png);
        }
        public virtual void SaveIntervalsToTxtFile(string fileName)
        {
            // The lock is held during the export, so the locked add and remove methods cannot
            // change the item list mid-write.
            lock (m_syncRoot)
            {
                PlotExtensions.SaveIntervalsToTxtFile(ReadOnlyDataItems, fileName);
            }
        }
        public virtual void SaveToBitmap(string fileName, bool silent)
        {
            lock (m_syncRoot)
            {
                // Nothing is saved when no printer is set, and no error is raised.
                if (m_printer != null)
                {
                    m_printer.SaveToBitmap(fileName, silent);
                }
            }
        }
        public virtual void SaveToTxtFile(string fileName)
        {
            lock (m_syncRoot)
            {
                // The chart, the items and ExportOptions are all passed in, so the text output
                // depends on the export settings as well as the data.
                PlotExtensions.SaveToTxtFile(Chart, ReadOnlyDataItems, ExportOptions, fileName);
            }
        }
        public virtual void SerializeAsync(SerializeArgument arg)
        {
            m_serializeWorker.RunWorkerAsync(arg);
        }
        public virtual void SerializeTo(string dataFilePath)
        {
            // An empty dictionary is passed as the extra values of the two-argument overload.
            Dictionary<string, string> other = new Dictionary<string, string>();
            SerializeTo(dataFilePath, other);
        }
        public virtual void SetTitle(string title)
        {
            // An empty or null title leaves the current title unchanged, and a chart without
            // titles is not changed. Only the first title is replaced, with layout suspended
            // around the change.
            if (string.IsNullOrEmpty(title))
            {
                return;
            }
            if (Chart != null)
            {
                if (Chart.Titles == null || Chart.Titles.Count == 0)
                {
                    return;
                }
                Chart.SuspendLayout();
                Chart.Titles[0].Text = title;
                Chart.ResumeLayout();
            }
        }
        public virtual void ZoomIn()
        {
            // The X axis of the main chart area is zoomed before the Y axis, directly on the
            // calling thread, unlike ZoomOut and ZoomOutAll.
            zoomInAxis(getMainChartArea(Chart).AxisX, ZoomAxis.X);
            zoomInAxis(getMainChartArea(Chart).AxisY, ZoomAxis.Y);
        }
        public virtual void ZoomOut()
        {
            controlOnChartThread(zoomOutChart);
        }
        public virtual void ZoomOutAll()
        {
            controlOnChartThread(zoomOutAllChart);
        }
    }
}
