/*
 * Manages a chart user control's list of data items and keeps the chart in step with it. The range
 * add and remove methods change m_dataItems under m_syncRoot, while the OnDataItemAdded and
 * OnDataItemRemoved hooks add or remove each item's Series in m_Chart, its legend entry and its
 * PropertyChanged subscription. Language changes, translation providers and text refreshes are
 * passed on to every data item. Translation entries whose id contains the data point highlighter
 * key are attached to matching items. Output goes to image, text or bitmap files, and
 * serialization runs on background workers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.Resources;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api;

using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    [AlwaysEnabled]
    [ToolboxBitmap(typeof(Button), "Resources.DRAVEVIO.DriveStartup.Forms.Plot.bmp")]
    public partial class Plot : System.Windows.Forms.UserControl, ITooltipControl, IPlotView, IComponentTextInitialization

    {
        public virtual void RefreshTranslatedTexts()
        {
            // Each data item refreshes its own texts; with no items this does nothing.
            foreach (var dataItem in ReadOnlyDataItems)
            {
                dataItem.RefreshTranslatedTexts();
            }
        }

        public virtual void ClearWholePlot()
        {
            // The clear is wrapped in a delegate and handed to InvokeOnGui rather than run
            // directly on the calling thread.
            Action a = delegate ()
            {
                this.Clear();
            };

            this.InvokeOnGui(a);
            // SetThreshold runs outside the GUI delegate, after the clear has been dispatched.
            SetThreshold(this);
        }

        public virtual void Clear()
        {
            Action a = delegate ()
            {
                // Each item clears its own data before the list is emptied, so no item keeps its
                // points after leaving the plot.
                for (int i = 0; i < m_dataItems.Count; i++)
                {
                    m_dataItems[i].Clear();
                }

                m_dataItems.Clear();
            };

            this.InvokeOnGui(a);
        }

        public virtual void ClearDataItems()
        {
            // Unlike Clear, this empties the list on the calling thread without clearing each
            // item's data and without taking m_syncRoot.
            m_dataItems.Clear();
        }

        public virtual void SaveImage(string imageFileName)
        {
            // The format is always BMP, whatever extension imageFileName has.
            m_Chart.SaveImage(imageFileName, ChartImageFormat.Bmp);
        }

        public virtual void SaveToTxtFile(string fileName)
        {
            // Holding m_syncRoot keeps the locked add and remove methods from changing the item
            // list while it is written out.
            lock (m_syncRoot)
            {
                PlotExtensions.SaveToTxtFile(m_Chart, ReadOnlyDataItems, Stamp, fileName);
            }
        }

        public virtual void SaveIntervalsToTxtFile(string fileName)
        {
            lock (m_syncRoot)
            {
                PlotExtensions.SaveIntervalsToTxtFile(ReadOnlyDataItems, fileName);
            }
        }

        public virtual void FillDriveLanguageTranslations(IDriveLanguageTranslationsProvider driveLanguageTranslationsProvider)
        {
            // The provider is stored before it is passed to each item, so the control keeps the
            // latest provider as well.
            DriveLanguageTranslationsProvider = driveLanguageTranslationsProvider;

            foreach (DataItem dataItem in ReadOnlyDataItems)
            {
                dataItem.FillDriveLanguageTranslations(driveLanguageTranslationsProvider);
            }
        }

        public virtual void InitializeComponentText()
        {
            // Skipped in the designer so menu texts are not replaced by runtime translation
            // lookups.
            if (DesignMode)
            {
                return;
            }

            this.zoomInMenuStripButton.Text = PlotRes.ZommInPlotToolStripMenuItem.TranslatedString();
            this.AutoScaleX.Text = PlotRes.AutoScaleX.TranslatedString();
            this.addCursorToolStripMenuItem.Text = PlotRes.CursorIntervalToolStripMenuItem.TranslatedString();
            this.removeCursorStripMenuItem.Text = PlotRes.RemoveCursorToolStripMenuItem.TranslatedString();
            this.AddAnchoringMenuItem.Text = PlotRes.cmdAddAnchoring.TranslatedString();

            // Every link is checked; with no chart area or X axis, only the menu texts are set.
            if (m_Chart != null && m_Chart.ChartAreas != null && m_Chart.ChartAreas.Count > 0 && m_Chart.ChartAreas[0].AxisX != null)
            {
                m_Chart.ChartAreas[0].AxisX.Title = PlotRes.TimeTitle.TranslatedString();
            }
        }

        public virtual void OnConfigpkgLanguageChanged(int configpkgLanguageEnum)
        {
            foreach (var dataItem in ReadOnlyDataItems)
            {
                dataItem.OnConfigpkgLanguageChanged(configpkgLanguageEnum);
            }
        }

        public virtual void OnDriveLanguageChanged(int driveLanguageEnum)
        {
            foreach (var dataItem in ReadOnlyDataItems)
            {
                dataItem.OnDriveLanguageChanged(driveLanguageEnum);
            }
        }

        public virtual void SerializeTo(string dataFilePath)
        {
            // An empty folder map is passed, so the overload runs with no resource folders.
            var resourceFolders = new Dictionary<string, string>();
            SerializeTo(dataFilePath, resourceFolders);
        }

        public virtual void SerializeAsync(SerializeArgument arg)
        {
            // A BackgroundWorker throws InvalidOperationException when RunWorkerAsync is called
            // while it is busy, so a second request before the first finishes fails.
            bgWorker2.RunWorkerAsync(arg);
        }

        public virtual void DeserializeAsync(DeserializeArgument arg)
        {
            bgWorker.RunWorkerAsync(arg);
        }

        public virtual int EstimatePlotSizeInMemoryInMB(int dataPointEstimatedSizeInByte = 60)
        {
            // The default of 60 bytes per point means 1,000,000 points count as 60,000,000 bytes
            // before conversion to megabytes.
            return PlotExtensions.EstimatePlotSizeInMemoryInMB(ReadOnlyDataItems, dataPointEstimatedSizeInByte);
        }

        public virtual void SetTitle(string title)
        {
            // Blank titles leave the current title as it is; only the first chart title is
            // updated, and nothing happens if the chart has none.
            if (string.IsNullOrWhiteSpace(title))
            {
                return;
            }

            if (m_Chart != null)
            {
                if (m_Chart.Titles != null && m_Chart.Titles.Count != 0)
                {
                    m_Chart.SuspendLayout();
                    m_Chart.Titles[0].Text = title;
                    m_Chart.ResumeLayout();
                }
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
                // ToList takes a snapshot first, so a sequence built from the item list itself can
                // be passed without a collection-modified error.
                foreach (var item in items.ToList())
                    m_dataItems.Remove(item);
            }
        }

        public virtual void AddRangeDataItems(IEnumerable<DataItem> items)
        {
            lock (m_syncRoot)
            {
                // The given order is kept and duplicates are not filtered.
                m_dataItems.AddRange(items);
            }
        }

        public virtual void OnDataItemAdded(DataItem item)
        {
            var series = item.Series;
            m_Chart.Series.Add(series);

            DataItemsLegend.Add(item);

            // Unsubscribing before subscribing leaves one handler even if the same item is added
            // again, so its changes are not handled twice.
            item.PropertyChanged -= OnDataSeriesPropertyChanged;
            item.PropertyChanged += OnDataSeriesPropertyChanged;

            SetThreshold(this);
        }

        public virtual void OnDataItemRemoved(DataItem item)
        {
            var series = item.Series;

            m_Chart.Series.Remove(series);
            DataItemsLegend.Remove(item);

            // Detaching the handler stops a removed item from still reaching this plot through
            // PropertyChanged.
            item.PropertyChanged -= OnDataSeriesPropertyChanged;
        }

        public virtual void OnDataItemsCleared()
        {
            // Each current item goes through the single-item hook, so series, legend entries and
            // handlers are detached the same way.
            foreach (var item in ReadOnlyDataItems)
            {
                OnDataItemRemoved(item);
            }
        }

        public virtual void SaveToBitmap(string fileName, bool silent)
        {
            lock (m_syncRoot)
            {
                // Without a printer the call does nothing and reports nothing.
                if (m_printer != null)
                {
                    m_printer.PrintToBitmap(fileName, silent);
                }
            }
        }

        public virtual bool IsTranslationIdAcceptable(string translationId)
        {
            if (string.IsNullOrEmpty(translationId))
            {
                return false;
            }

            // Ids containing the DataPointHighlighter key anywhere in the string are accepted;
            // null or empty ids are rejected.
            return translationId.Contains(HardTranslationEntryKeys.DataPointHighlighter);
        }

        public virtual IEnumerable<DataItem> GetDataItemsByTranslationId(string translationId)
        {
            return ReadOnlyDataItems.Where(dataItem => dataItem.IfTranslationIdMatch(translationId));
        }

        public virtual ITranslationEntry GetDataItemTranslation(DataItem dataItem, string translationId, string languageId)
        {
            // Both ids are compared case-sensitively and ordinally; the first match wins, and the
            // result is null when none matches.
            return dataItem.ConfigpkgTranslations.FirstOrDefault(translationEntry => string.Equals(translationEntry.TranslationId, translationId) && string.Equals(translationEntry.LanguageId, languageId));
        }

        /// <summary>
        /// Adds or updates a translation on every data item whose TranslationId equals the entry's
        /// TranslationId. Returns false, changing nothing, when the entry is null, its content is empty,
        /// its TranslationId is not acceptable, or no data item matches.
        /// </summary>
        public virtual bool AddOrUpdateTranslation(ITranslationEntry translationEntry)
        {
            if (translationEntry == null || string.IsNullOrEmpty(translationEntry.Value))
            {
                return false;
            }

            if (!IsTranslationIdAcceptable(translationEntry.TranslationId))
            {
                return false;
            }

            var dataItems = GetDataItemsByTranslationId(translationEntry.TranslationId);
            if (dataItems == null || !dataItems.Any())
            {
                return false;
            }

            foreach (DataItem dataItem in dataItems)
            {
                // An existing entry is updated in place and gets a fresh local timestamp. When
                // none exists, the passed entry object itself is added, so several matching items
                // can end up sharing one instance.
                var existingEntry = GetDataItemTranslation(dataItem, translationEntry.TranslationId, translationEntry.LanguageId);
                if (existingEntry != null)
                {
                    existingEntry.Value = translationEntry.Value;
                    existingEntry.IfTranslated = translationEntry.IfTranslated;
                    existingEntry.TranslationTimestamp = DateTime.Now;
                }
                else
                {
                    dataItem.ConfigpkgTranslations.Add(translationEntry);
                }
            }

            return true;
        }
    }
}
