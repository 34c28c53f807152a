/*
 * Hosts an oscilloscope-style chart of logged data items, with zooming, legend toggling, image
 * export, clipboard copy and loading of saved plot logs. Plot data arrives as UTF-8 XML bytes
 * handed to a background worker, which rebuilds the item collection, applies drive-language
 * translations and reports progress to a progress bar. A collection-change handler keeps the chart
 * series in step with that collection. A periodic timer refits the X axis to the data's time range
 * on the GUI thread. The shared _plotStatus value tells the completion handler whether a finished
 * run was a download, which triggers backup, rendering and a save prompt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api;
using System.Globalization;

namespace DRAVEVIO.DriveStartup.Controls.Ploting // do not change namespace --> keeps the data file compatible to old ones
{
	public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
	{
		/// <summary>
		/// Scales stored X and Y values by 1000 when computing default axis ranges; Copy applies
		/// the same factor as a literal.
		/// </summary>
		const double MILLI_FACTOR = 1000;



		public Plot()
		{

			// Hooked before components are built so the first Load always reaches the handler,
			// which unhooks itself and so runs once.
			Load += PlotControl_Load;


			InitializeComponents();
		}

        /// <summary>
        /// Receives a backup of the logger data after each completed download.
        /// </summary>
        IBackup _backup;
		void InitializeComponents()
		{
			InitializeComponent();

            _tsbtnAutoZoom.Checked = Settings.Default.IsAutozoom;
            _backup = new Backup();

			Chart.SuppressExceptions = true;

            _pS = Settings.Default;
			Palette = _pS.PlotPalette;

            if (!DesignMode)
            {
				// Only at run time: when the bus publishes an object that is the very same
				// instance as one held in _dataLogger, and the chart has no series with that
				// item's ID yet, every series is recreated.
				PubSubService subServ = new PubSubService(Bus.Instance);
                subServ.Subscribe("AdaptedDataLogger", (id, data) =>
                {

                    var genItem = (from item in _dataLogger where ReferenceEquals(item, data) select item).FirstOrDefault();
                    if (null != genItem && null == Chart.Series.FindByName(genItem.ID))
                    {
                        SyncData();
                    }

                });
			}

			CollectionChangeHandler = new PlotDataSeriesHandler(_chart, _dataLogger, this);
			// Removing before adding keeps at most one subscription of this handler on the
			// collection.
			_dataLogger.CollectionChanged -= CollectionChangeHandler;
			_dataLogger.CollectionChanged += CollectionChangeHandler;

            // Double-buffered user painting with redraw on resize reduces flicker while the timer
            // and worker update the chart.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		void PlotControl_Load(object sender, EventArgs e)
		{
			Load -= PlotControl_Load;

			// Timer setup reads dlTimerInterval here, so DLTimerInterval must be set before the
			// control loads to take effect.
			SyncDataWithTimer();

			InitializeComponentText();
		}

		int dlTimerInterval = 0;
		public int DLTimerInterval { set { dlTimerInterval = value; } get { return dlTimerInterval; } }

		void SyncDataWithTimer()
		{
			// to update data
			var updatePlot = new System.Timers.Timer();

			// System.Timers.Timer raises Elapsed on a pool thread, so the axis change is
			// marshalled to the GUI thread; with no data the tick does nothing, which also keeps
			// the NaN limits from CalculateXMin/Max off the axis.
			updatePlot.Elapsed += (_, __) =>
				{
					if (!HasAnyData)
						return;

					if (Visible)
					{
                        try {
                            _chart.InvokeOnGui(new Action(() =>
                            {
                                AdjustXAxisToFixedSize(CalculateXMin(), CalculateXMax());            
                            }));
                        } catch (Exception err) { Logger.Instance().Error(err.Message); }
                        
					}
                
				};

            // setting timer for graph y axis
            if (dlTimerInterval > 0)
            {
                updatePlot.Interval = dlTimerInterval;
            }
            else
            { 
                // A zero or negative interval falls back to ten seconds.
                updatePlot.Interval = 10000;
            }
            updatePlot.AutoReset = true;
            updatePlot.Enabled = true;  
		}

		void SyncData()
		{
			CollectionChangeHandler.recreateAll();
		}

		public void RescaleToDefault()
		{
			var xPoints = from dl in _dataLogger
						  from pt in dl.Pts
						  select pt.XDouble * MILLI_FACTOR;

			var yPoints = from dl in _dataLogger
						  from pt in dl.Pts
						  select pt.Yvalue * MILLI_FACTOR;


			// With no points every bound is -1; adaptAreas then yields an X range of -1 to -1 and
			// a Y range of -1 to 0 through its equal-bounds guard.
			adaptAreas(
				0 < xPoints.Count() ? xPoints.Min() : -1,
				0 < xPoints.Count() ? xPoints.Max() : -1,
				0 < yPoints.Count() ? yPoints.Min() : -1,
				0 < yPoints.Count() ? yPoints.Max() : -1);
		}

		void adaptAreas(double dataXMin, double dataXMax, double dataYMin, double dataYMax)
		{
            var area = _chart.DefaultArea();
            // X gets 5% padding on each side: data from 0 to 100 gives an axis of -5 to 105.
            area.AxisX.Minimum = (dataXMin - 0.05 * (dataXMax - dataXMin));
            area.AxisX.Maximum = (dataXMax + 0.05 * (dataXMax - dataXMin));
            // If a padded bound prints in exponent notation, the unpadded data bound is used
            // instead.
            if (area.AxisX.Minimum.ToString(CultureInfo.CurrentCulture).Contains("E"))
                area.AxisX.Minimum = dataXMin;
            if (area.AxisX.Maximum.ToString(CultureInfo.CurrentCulture).Contains("E"))
                area.AxisX.Maximum = dataXMax;

            // Y gets 10% padding: data from 0 to 50 gives -5 to 55.
            area.AxisY.Minimum = (dataYMin - 0.1 * (dataYMax - dataYMin));
            area.AxisY.Maximum = (dataYMax + 0.1 * (dataYMax - dataYMin));
            if (area.AxisY.Minimum.ToString(CultureInfo.CurrentCulture).Contains("E"))
                area.AxisY.Minimum = dataYMin;
            if (area.AxisY.Maximum.ToString(CultureInfo.CurrentCulture).Contains("E"))
                area.AxisY.Maximum = dataYMax;

            /* Prevent division By Zero */
            if (area.AxisY.Maximum == area.AxisY.Minimum)
                area.AxisY.Maximum = area.AxisY.Minimum +1 ;

            
        }

		public ToolTip GetToolTip()
		{
			return PaletteSelector.GetToolTip();
		}

		public void SetToolTip(Label picpat, string toolTip)
		{
			PaletteSelector.SetToolTip(picpat, toolTip);
		}

		#region IComponentTextInitialization Members

		public void InitializeComponentText()
		{
			PaletteSelector.InitializeComponentText();
			SaveAssist.InitializeComponentText();
			_bWorker.ReportProgress((int)_dataLogger.getProgress());      
		}

		#endregion


		void _tsbtnHardcopy_Click(object sender, EventArgs e)
		{
			// Without a save dialog component the export is skipped.
			if (null == _saveDlgBmp) return;

            _saveDlgBmp.Title = DriveStartup.ResourcesLib.Languages.Translator.Translate(ResourcesLib.TranslationIDs.gsResSaveAs);
			if (string.IsNullOrWhiteSpace(_saveDlgBmp.FileName))
				_saveDlgBmp.FileName = "Plot_" + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day;
            _saveDlgBmp.InitialDirectory = DriveStartup.CommonUtils.PathHelper.GetMyDocumentsFolder();
            _saveDlgBmp.Filter = Translator.Translate(ResourcesLib.TranslationIDs.gsResOtherPictureFiles) +
                                " |*.bmp;*.jpg;*.gif;*.png;*.tif" +
                                "|Bitmap (*.bmp)|*.bmp" +
                                "|JPEG (*.jpg)|*.jpg" +
                                "|GIF (*.gif)|*.gif" +
                                "|PNG (*.png)|*.png" +
                                "|TIFF (*.tif)|*.tif"; 
			_saveDlgBmp.FilterIndex = 1;

			if (DialogResult.OK != _saveDlgBmp.ShowDialog())
			{
				return;
			}

			string okPath = _saveDlgBmp.FileName;
			{
				FileInfo fi = new FileInfo(okPath);
				// The format is chosen from the lower-cased extension the user typed, not from
				// FilterIndex; any extension not listed here writes no file.
				string ext = fi.Extension.ToLowerInvariant();
				if (".jpg".Equals(ext) ||
					".jpeg".Equals(ext))
				{
					_chart.SaveImage(okPath, ImageFormat.Jpeg);
				}
				else
					if (".gif".Equals(ext))
					{
						_chart.SaveImage(okPath, ImageFormat.Gif);
					}
					else
						if (".png".Equals(ext))
						{
							_chart.SaveImage(okPath, ImageFormat.Png);
						}
						else
							if (".tif".Equals(ext) || ".tiff".Equals(ext))
							{
								_chart.SaveImage(okPath, ImageFormat.Tiff);
							}
							else
								if (".bmp".Equals(ext))
								{
									_chart.SaveImage(okPath, ImageFormat.Bmp);
								}
			}

		}

        void _tsbtnPrint_Click(object sender, EventArgs e)
		{
            // The print status is held only for the duration of PrintToBitmap and then reset to
            // normal.
            _plotStatus = ControlStatus.printStatus;
			PlotPrinter pp = new PlotPrinter();
            pp.PrintToBitmap(null, false);
            _plotStatus = ControlStatus.normalStatus;
		}
		
		private Stream WritePlotLog()
		{
			var plotLogger = new PlotLogger();
			return plotLogger.GeneratePlotLogStream(this);
		}

		private void ReadPlotLog(Stream logData)
		{
			var plotLogger = new PlotLogger(logData);
			Palette = plotLogger.Colors;
			// The number of curves added drives how the axis titles are set from the curve names.
			int amount = plotLogger.Curves.AddDataItems(_dataLogger);
			_renderType = plotLogger.RenderType;

            SetAxisTitlesBasedOnNames(amount);

		}

		public void Copy()
		{
			StringBuilder sb = new StringBuilder();
			// Header comment lines record the time, whether user selection is enabled and the
			// current selection range.
			sb.AppendLine("# Oscilloscope" + " [" + DateTime.Now + "]" + Environment.NewLine
				+ "# Zoomed? " + _chart.DefaultArea().CursorX.IsUserSelectionEnabled + "" + Environment.NewLine
				+ "# zoomed area: " + _chart.DefaultArea().CursorX.SelectionStart + "-" + _chart.DefaultArea().CursorX.SelectionEnd + Environment.NewLine);
			sb.AppendLine("#" + _chart.DefaultArea().AxisX.Title + "\t" + _chart.DefaultArea().AxisY.Title);

			foreach (DataItem di in _dataLogger)
				sb.Append("\t" + "\"" + di.YAxisTitle + "\" ");
			sb.AppendLine();

			List<string> data = new List<string>();
			if (0 < _dataLogger.Count)
			{
				// Row count and X values come from the first item only; X is multiplied by 1000
				// and formatted with nine integer digits, so 0.0125 becomes 000000012.50.
				DataItem pd = _dataLogger[0];
				foreach (var pt in pd.Pts)
					data.Add((pt.XDouble * 1000).ToString("000000000.00"));
			}

			foreach (DataItem di in _dataLogger)
				for (int i = 0; i < data.Count; i++)
					data[i] += "\t" + ((i < di.Pts.Count) ? (di.Pts[i].Yvalue * 1000).ToString() : "NaN");

			foreach (string s in data)
				sb.AppendLine(s);

			sb.AppendLine();

            string tempStr = sb.ToString();
            // Clipboard.SetText rejects empty strings, hence the check.
            if (!string.IsNullOrEmpty(tempStr))
			Clipboard.SetText(tempStr);
		}

		private void _chart_DoubleClick(object sender, EventArgs e)
		{
			// A double-click inside the selection rectangle resets the zoom; anywhere else it
			// shows or hides the legends.
			if (_chart.SelectionRectangleContainsMouseCursor())
				ZoomOutAll();
			else
			{
				ToggleLegend();
			}
		}

		void ToggleLegend()
		{
			bool visFlagNew = false;

			// The first legend decides the new state and all legends follow it; with no legends
			// nothing changes.
			if (0 < _chart.Legends.Count)
				visFlagNew = !_chart.Legends[0].Visible;

			foreach (var legend in _chart.Legends)
				legend.Visible = visFlagNew;
		}

		public void LoadPlotFromFile( Stream fileHandle)
		{
			if (fileHandle == null)
				return;

			// Clearing first makes the loaded curves replace, rather than add to, the current
			// ones.
			clearPlot();

			ReadPlotLog(fileHandle);


		}

		private void clearPlot()
		{
			_dataLogger.Clear();
			ZoomOutAll();
			SyncData();
		}

		private void bw_DoWork(object sender, DoWorkEventArgs e)
		{   
			// Paired with ThreadEnterExit.exit on both the error return and the normal end.
			ThreadEnterExit.enter();
			BackgroundWorker worker = sender as BackgroundWorker;

			worker.ReportProgress((int)_dataLogger.getProgress());

            string xml = "";
            try
            {
                // The worker argument must be a byte array holding UTF-8 XML; a failed cast is
                // reported, logged and ends the run without touching the data.
                xml = Encoding.UTF8.GetString((byte[])e.Argument);
            }
            catch (Exception er) 
            {
                firePlotError(er.StackTrace, er.Message, Translator.Translate(ResourcesLib.TranslationIDs.errPlotChartUpdate), FormHyperlinkAction.NONE);
                Logger.Instance().Error(er.StackTrace);
                ThreadEnterExit.exit();
                return; 
            }

			// The info popup is cleared once, on the first run after the warning flag was set.
			if (_popupWarning)
			{
				firePlotInfo("", "", FormHyperlinkAction.NONE, false);
				_popupWarning = false;
			}
			_dataLogger.createFromXml(xml);

			foreach (var di in _dataLogger)
			{ 
				// Translations are filled for every item before the current language is applied,
				// and the language is applied only when a nonzero language ID is set.
				di.FillDriveLanguageTranslations(this.DriveLanguageTranslationsProvider);
				
			}

				if (_dataLogger.Count > 0 && _langID != 0)
				foreach (var log in _dataLogger)
					log.OnDriveLanguageChanged(_langID);

			worker.ReportProgress((int)_dataLogger.getProgress());
			ThreadEnterExit.exit();
		}

		public IDriveLanguageTranslationsProvider DriveLanguageTranslationsProvider
		{
			get { return _driveLanguageTranslationsProvider; }
			set { _driveLanguageTranslationsProvider = value; }
		}

		private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{

			_progressPercent = e.ProgressPercentage;
			// Values below 1 hide the progress bar; anything else shows it with that value.
			this.InvokeOnGui(new Action(delegate ()
								{
							   _pbDownloadProgress.Value = _progressPercent;
							   if (_progressPercent < 1)
								   _pbDownloadProgress.Hide();
							   else
								   _pbDownloadProgress.Show();
						   }));

		}

		private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
           
            // Only a download run takes the primary curve from the trigger signal, saves a backup,
            // renders, restarts repainting and later prompts to save the file; every run ends with
            // the status reset to normal.
            if (_plotStatus == ControlStatus.downloadStatus)
            {
                _dataLogger.PrimaryCurve = _dlConfig.getTriggerSignal();
                _cxMenuScopeTriggerChannel.Text = _dataLogger.PrimaryCurve;
                var plotData = _dataLogger.createBackup();
                _backup.Save(plotData);
                Render();
                _repaintTimer.Start();
            }
			DownloadScrollBar.Value = (int)_dataLogger.getProgress();
			
			_pbDownloadProgress.Visible = false;

            if (_plotStatus == ControlStatus.downloadStatus)
            {
                saveAsPlotWithMessage(DriveStartup.ResourcesLib.Languages.Translator.Translate(ResourcesLib.TranslationIDs.gsResDataLogDownload_FinishedPlease_saveThisPLT_file), default_file_name, "");
            }
            _plotStatus = ControlStatus.normalStatus;
        }

		private void _SaveDataPointsAsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			saveAsCSVFile(_dataLogger);
		}
		
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
		{
				savePlot();
		}

		private void sharePlotToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Copy();
		}

		public object GetDataItemTranslation(DataItem dataItem, string key, string languageId)
		{
			ITranslationEntry entry = dataItem.GetTranslationEntry(key);

			if (entry != null)
			{

                // Entries with a blank language ID, or whose translation ID is acceptable, fall
                // through to a fresh lookup by key.
                if (!string.IsNullOrWhiteSpace(languageId))
                {
                    var lang = languageId;
                    if (!IsTranslationIdAcceptable(entry.TranslationId))
                    {
                        if (!entry.IfTranslated)
                        {
                            // The first successful resource lookup is cached on the entry with a
                            // flag and timestamp, so later calls return the entry without looking
                            // it up again.
                            string value = DriveStartup.ResourceLib.Translator.ResourceManagerTranslate(lang, entry.Key);
							if (!string.IsNullOrWhiteSpace(value))
							{
								entry.Value = value;                                
								entry.IfTranslated = true;
                                entry.TranslationTimestamp = DateTime.Now;
							}
                        }
                        else
                            return entry;
                    }

                }
			}

			return dataItem.GetTranslationEntry(key);
		}

        private void miDeleteAllDataLogs_Click(object sender, EventArgs e)
        {
            logDialog();
        }

        private void miSaveAsCSV_Click(object sender, EventArgs e)
        {

            saveAsCSVFile(_dataLogger);
        }

        private void _chart_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the chart clears the flag, so mouse moves outside an active operation are
            // not forwarded.
            isControlOperated = false;
        }

        private void _chart_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (isControlOperated == true)
            {
                cc._mouseDown = true;
                cc.MouseMove(sender, e);
            }
        }

        public void SaveChannels(byte[] encodedPltData)
        {
            // A null payload or a busy worker means the request is dropped, not queued.
            if (encodedPltData == null || _bWorker.IsBusy)
            {
                return;
            }

            using (StatoScope.Instance.OpenState("PLT Save Channels"))
            {
                // Set before starting the worker so the completion handler does not treat this run
                // as a download.
                _plotStatus = ControlStatus.saveChannelsXmlStatus;
                _bWorker.RunWorkerAsync(encodedPltData);
            }
        }

        public void RestoreConfiguration()
        {
            _plotStatus = ControlStatus.generateGraphStatus;
            // The plot is cleared even when no configuration exists or the worker is busy, leaving
            // it empty in those cases.
            clearPlot();
            if (_dlConfig != null && !_bWorker.IsBusy)
            {
                _bWorker.RunWorkerAsync(_dlConfig.GetPlotData());
            }
        }



        /// <summary>
        /// A routine for the "fixed size X axis" case when the plot is
        /// first created or when samples are placed onto an empty plot.
        /// </summary>
        void AdjustXAxisToFixedSize(double dataMin, double dataMax)
        {
            // With data the axis takes the given bounds directly; without data the user is flagged
            // and prompted to choose data logs to graph.
            if (HasAnyData)
            {
                var area = _chart.DefaultArea();
                area.AxisX.Minimum = dataMin;
                area.AxisX.Maximum = dataMax;
            }
            else
            {
                _needSelectDataLog = true;
                setPopupInformations(Translator.Translate(ResourcesLib.TranslationIDs.gsResSelectPointsToGraph),
                                        _txtAxisX_Title,
                                        _txtAxisY_Title);
            }
        }

        public double CalculateXMin()
        {
            if (HasAnyData)
            {
                // NaN is returned when there is no data; callers must check HasAnyData before
                // using the result as an axis bound.
                return _dataLogger.getMinTime();
            }
            return double.NaN;

        }

        public double CalculateXMax()
        {
            if (HasAnyData)
            {
                return _dataLogger.getMaxTime();
            }
            return double.NaN;
        }
	}
}
