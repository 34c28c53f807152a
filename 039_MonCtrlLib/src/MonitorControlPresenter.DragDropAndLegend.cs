/*
 * Decides whether files dragged onto the monitor control may be dropped, loads the dropped files
 * as recorded data, and rebuilds the legend list that names each signal. The drop handler asks the
 * user to cancel, append or replace when files are already shown. It locks the model while
 * loading, loads the files one by one through loadFile, and falls back to online mode if a file
 * fails. It then resets scroll, zoom and buffers and refreshes the legend, channel list, graph and
 * toolbox before unlocking. InitLegend builds one row per plain signal followed by one row per
 * arithmetic signal.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.IO.Abstractions;
using System.Collections.Generic;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        #region Drag and drop functions

        /// <summary>
        /// Drag and drop file(s) into monitor control
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">EventArags</param>
        public void MonitorControl_DragEnter(object sender, DragEventArgs e)
        {
            // A disposed or locked presenter, or missing event args, ends the call without
            // touching Effect, so the drag keeps whatever effect it already had.
            if (_disposed || _model.IsLocked || e == null)
            {
                return;
            }

            // Files cannot be dropped while acquisition is paused or running, so the cursor shows
            // a no-drop effect.
            if (_model.MonitorState == MonitorState.paused || _model.MonitorState == MonitorState.running)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Only file-drop payloads are accepted, and they are offered as a copy.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy; //can drop per copy
                return;
            }

            e.Effect = DragDropEffects.None; //not able to drop dragged drop data
        }

        /// <summary>
        /// Opens the file(s) dropped into the monitor control
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">EventArgs</param>
        public void MonitorControl_DragDrop(object sender, DragEventArgs e)
        {
            // Unlike DragEnter, this handler also needs the view, because it resets the scroll bar
            // and legend at the end.
            if (_view == null || _disposed || _model.IsLocked || e == null)
            {
                return;
            }

            string[] fileNames = null;
            bool dataFiles = false;

            try
            {
                // Passing false for autoConvert accepts only data already in the native FileDrop
                // format.
                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    fileNames = (string[])e.Data.GetData(DataFormats.FileDrop);

                    // A Cancel here leaves before IsLocked is set, so the legend refresh and
                    // unlock at the end are skipped and nothing needs undoing.
                    if (ProcessExternalPause(true) == System.Windows.MessageBoxResult.Cancel)
                    {
                        return;
                    }

                    // The user is asked only when recorded files are already displayed; in any
                    // other mode the drop goes straight to loading.
                    if (_model.MonitorMode == MonitorMode.FileData)
                    {
                        _messageWindowService.ShowDialog(
                            DialogType.Question,
                            new DialogConfiguration(GetLangString("TMonCtrlPresenter_DropDialog_Caption"),
                            GetLangString("TMonCtrlPresenter_DropDialog_Text"),
                            new Guid("CDBB3C75-367D-47FF-8F93-2A02A18FE7D5"), System.Windows.MessageBoxButton.YesNoCancel),
                            (string)null);
                        var messageResult = _messageWindowService.Result;

                        // Cancelling the dialog also returns before the lock is taken.
                        if (messageResult == System.Windows.MessageBoxResult.Cancel)
                        {
                            return;
                        }

                        // Yes adds the dropped files to the ones already open; No starts a new data
                        // folder and replaces the open files.
                        if (messageResult == System.Windows.MessageBoxResult.Yes)
                        {
                            dataFiles = true;
                        }
                        else if (messageResult == System.Windows.MessageBoxResult.No)
                        {
                            InitializeLogFile();
                        }
                    }

                    // The lock makes DragEnter and further drops ignore input while files load; it
                    // is released only at the end of this method.
                    _model.IsLocked = true;

                    for (int i = 0; i < fileNames.Length; i++)
                    {
                        string fileName = fileNames[i];
                        bool fileOpened;

                        if (dataFiles == true)
                        {
                            // The one reader built (loadFile) replaces the loaded signals; no appending reader stands.
                            fileOpened = loadFile(fileName);
                        }
                        else
                        {
                            // While dataFiles is false, the list of shown files is cleared before
                            // a load. After the first successful load dataFiles becomes true. For
                            // example, dropping three files in online mode clears the list once,
                            // before the first file only.
                            _model.FilesOnMonitor.Clear();
                            fileOpened = loadFile(fileName);
                        }

                        // A failed load resets signals, buffers and log file, switches back to
                        // online mode and skips the remaining dropped files.
                        if (!fileOpened)
                        {
                            ReinitializeSignalData();
                            ClearBuffers();
                            InitializeLogFile();
                            _model.MonitorMode = MonitorMode.OnLineData;
                            break;
                        }

                        dataFiles = true;
                    }

                    // Not being in file mode after the loop, for example after a failure, stops
                    // monitoring; otherwise the file information is refreshed for the loaded
                    // files.
                    if (_model.MonitorMode != MonitorMode.FileData)
                    {
                        StopMonitoring();
                    }
                    else
                    {
                        UpdateFileInfo();
                    }
                }

                // This runs even when the payload held no files: it resets the scroll position,
                // sets both zoom factors to 1 and refills the display buffer from the start.
                _view.HScrollBar.Value = 0;
                DialogZoom.ZoomFactorX = 1d;
                DialogZoom.ZoomFactorY = 1d;
                ClearBuffers();
                FetchDataIntoDisplayBuffer(-1); //read the first channel item of recon file
            }
            catch (Exception)
            {
            }

            // This is reached when the try block finishes or when any exception inside it is
            // caught. The display is rebuilt from the model, the legend is opened and the lock is
            // released.
            InitLegend(false);
            InitChList();
            GraphSignalRenderer();
            UpdateToolboxButtons();
            OpenLegend(true);
            _model.IsLocked = false;
        }

        /// <summary>
        /// Initializes the Item list of the canal design table control of ASDU 
        /// </summary>
        /// <param name="hasLanguageChanged">Flag of language change</param>
        public void InitLegend(bool hasLanguageChanged = false)
        {
            ListViewItem[] lstItems;
            int i;

            if (_view == null)
            {
                return;
            }

            // Rows are rebuilt from scratch on every call, so removed signals do not linger.
            _view.ListViewLegend.Items.Clear();

            // Headers are created only once, or again after a language change, so their captions
            // match the current language.
            if ((_view.ListViewLegend.Columns.Count == 0) || hasLanguageChanged)
            {
                _view.ListViewLegend.Columns.Clear(); //clear header

                _view.ListViewLegend.Columns.Add(GetLangString("TMonCtrl_Signal"), 300, HorizontalAlignment.Center);
                _view.ListViewLegend.Columns.Add(GetLangString("TMonCtrl_ChName"), 50, HorizontalAlignment.Center);
                _view.ListViewLegend.Columns.Add(GetLangString("TMonCtrl_Phase"), 50, HorizontalAlignment.Center);
                _view.ListViewLegend.Columns.Add(GetLangString("TMonCtrl_SampledValue"), 100, HorizontalAlignment.Center);
                _view.ListViewLegend.Columns.Add(GetLangString("TMonCtrl_Column5"), 50, HorizontalAlignment.Center);
                _view.ListViewLegend.Columns.Add(GetLangString("TMonCtrl_Quality"), 100, HorizontalAlignment.Center);
                _view.ListViewLegend.Columns.Add(GetLangString("TMonCtrl_Meas"), 100, HorizontalAlignment.Center);
                _view.ListViewLegend.Columns.Add("Column8", 100, HorizontalAlignment.Center);
                _view.ListViewLegend.Columns.Add("Column9", 100, HorizontalAlignment.Center);
                _view.ListViewLegend.Columns.Add("Column10", 100, HorizontalAlignment.Center);
                _view.ListViewLegend.Columns.Add("Column11", 100, HorizontalAlignment.Center);
                _view.ListViewLegend.Columns.Add(GetLangString("TMonCtrl_Column12"), 100, HorizontalAlignment.Center);
                _view.ListViewLegend.Columns.Add(GetLangString("TMonCtrl_Column13"), 100, HorizontalAlignment.Center);
            }

            // Plain signals take the first indices and arithmetic signals follow. With 4 signals
            // and 2 arithmetic signals there are 6 rows, and rows 4 and 5 map to arithmetic
            // signals 0 and 1.
            lstItems = new ListViewItem[_model.Signals.Count + _model.ArithmeticSignals.Count]; //channel count of each ASDU, Size of Column

            for (i = 0; i < _model.Signals.Count + _model.ArithmeticSignals.Count; i++)
            {
                if (i < _model.Signals.Count) //semi-/discrete value messages only
                {
                    ISignal itmTmpl = _model.Signals[i];

                    lstItems[i] = new ListViewItem(itmTmpl.FaceName);
                }
                else //Arithmetic signals
                {
                    IArithmeticSignal asTmp = _model.ArithmeticSignals[i - _model.Signals.Count];

                    lstItems[i] = new ListViewItem(asTmp.Name);
                }

                // Twelve empty sub-items plus the item text give each row 13 cells, one for each
                // of the 13 columns added above.
                for (int subItem = 0; subItem < 12; subItem++)
                {
                    lstItems[i].SubItems.Add(string.Empty);
                }
            }

            // All rows are added in a single AddRange call instead of one at a time.
            _view.ListViewLegend.Items.AddRange(lstItems);
        }
        #endregion
    }
}
