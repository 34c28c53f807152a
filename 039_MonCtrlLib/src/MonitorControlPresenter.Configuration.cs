/*
 * Handles configuration loading and saving for the monitor presenter, plus the clipboard copy, the
 * level search and a forced relayout. Reading from a file and processing a serialized string share
 * one pattern: refuse while the monitor is running or paused, show a wait dialog, set the model's
 * SettingsAreLoading flag, hand the text to the configuration provider, validate the result with
 * Monitor, then reset the flag and rebuild the signal data, buffers, chart, combo box, legend and
 * layout. Other handlers check SettingsAreLoading and _disposed, and return early while a load is
 * in progress or after disposal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        #region methods


        /// <summary>
        /// Copy Image to Clipboard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public  void toolboxButtonCopyToClipboard_Click(object sender, EventArgs e)
        {
            if (_view != null)
            {
                // The image is only taken while the presenter is alive, no settings load is
                // running and the chart is visible.
                if (!_disposed)
                {
                    if (_model.SettingsAreLoading)
                    {
                        return;
                    }

                    if (!_view.ChartCtrl.Visible)
                    {
                        return;
                    }
                    
                    // The bitmap takes the chart's current width and height, so each copy matches
                    // the chart size at the moment of the click.
                    Bitmap imageFromRenderTarget = new Bitmap(_view.ChartCtrl.Width, _view.ChartCtrl.Height);
                    using (Graphics gr = Graphics.FromImage(imageFromRenderTarget))
                    {
                        // The capture starts at the view's top-left corner in screen coordinates
                        // and spans the chart's size, so it copies whatever pixels are on screen
                        // in that rectangle.
                        gr.CopyFromScreen(_view.PointToScreen(new Point(0, 0)), new Point(0, 0),
                            new Size(_view.ChartCtrl.Width, _view.ChartCtrl.Height));
                    }

                    Clipboard.SetImage(imageFromRenderTarget);

                    _logger?.Info((GetLangString("legendImageUnavailable") ?? "") + "");
                    _messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(GetLangString("legendImageUnavailable"), GetLangString("monitorIsNotRunning"), new Guid("0CF05D45-8C51-452E-AFE2-97401B0E1F9C")));
                }


            }
        }

        /// <summary>
        /// Both properties only forward to the model, so the model stays the single holder of state
        /// and mode.
        /// </summary>
        public MonitorState MonitorState
        {
            get => _model.MonitorState;
            set => _model.MonitorState = value;
        }

        public MonitorMode MonitorMode
        {
            get => _model.MonitorMode;
            set => _model.MonitorMode = value;
        }
         

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="saveWhenNoSignals"></param>
        /// <returns></returns>
        public bool SaveConfiguration(string fileName, bool saveWhenNoSignals)
        {
            // The provider serializes the presenter's own model, so whatever signals the model
            // holds at call time are what gets saved.
            return _configurationProvider.SaveConfiguration(fileName, _model, saveWhenNoSignals);
        }

        /// <summary>
        /// Loads a serialized monitoring configuration and sets up the monitoring environment
        /// </summary>
        /// <param name="serializedConfiguration"></param>
        public void ProcessConfiguration(string serializedConfiguration)
        {
            if (_view == null)
            {
                return;
            }

            // Loading is rejected while data is being recorded or held paused, because a load
            // replaces the signal lists the running monitor is using.
            if (_model.MonitorState == MonitorState.running
                || _model.MonitorState == MonitorState.paused)
            {
                _logger?.Error(GetLangString("monitorSettingsLoadingFileDetailled") + "PauseMonitoringForSettingsLoad" + GetLangString("monitorSettingsLoadingFile"));
                _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(GetLangString("monitorSettingsLoadingFile"), GetLangString("monitorSettingsLoadingFileDetailled"), new Guid("67F2F90F-75D1-4E1C-9415-583724BC3604")));
                return;
            }

            IDialogWait fWait = CreateWaitDialog(_messageWindowService);
            fWait.AbortPossible = false;
            fWait.InfoMessage = GetLangString("monitorSettingsLoading");
            fWait.Show();

            try
            {
                // Other handlers return early while this flag is set, so they do not touch a model
                // that is half rebuilt.
                _model.SettingsAreLoading = true;
 
                var config = _configurationProvider.ProcessConfiguration(serializedConfiguration, _model);

                // A null config or a nonzero Monitor result leaves through the finally block only,
                // so the rebuild steps after the try are skipped and the display keeps its
                // previous state.
                if (config == null)
                {
                    return;
                }

                // Check for Configuration Errors 
                if (Monitor(config) != 0)
                {
                    return;
                }
            }
            catch (Exception)
            {
                // On an exception both signal lists are emptied and the error is not passed on, so
                // execution continues to the rebuild below and the display shows an empty monitor.
                _model.ArithmeticSignals.Clear();
                _model.Signals.Clear();
            }
            finally
            {
                // This runs on every exit from the try, so the loading flag and the wait dialog
                // never stay set or open after a failed load.
                _model.SerializedConfig = null;
                _model.SettingsAreLoading = false;
                fWait.Close();
            }

            // The order matters: signal data and buffers are reset before the chart is invalidated
            // and redrawn, and the legend and layout are rebuilt last, once the new signal set is
            // in place.
            ReinitializeSignalData();
            ClearBuffers();
            _view.ChartCtrl.Invalidate();
            GraphSignalRenderer();
            RenewComboBoxSignals();
            InitLegend(false);
            OpenLegend(true);
            LayoutControls();
        }

        /// <summary>
        /// Read monitoring configurations from a file and set up the monitoring environment
        /// </summary>
        /// <param name="sFileName"></param>
        /// <param name="reportErrorToUser"></param>
        /// <param name="showDialog"></param>
        /// <returns>
        /// Returns: 0 = project was loaded
        ///          the configuration error code if the configuration has errors
        ///         -1 = project didn't load at all
        /// </returns>
        public int ReadConfiguration(string sFileName, bool reportErrorToUser, bool showDialog = true)
        {
            if (_view == null)
            {
                return -1;
            }

            if (_model.MonitorState == MonitorState.running
                || _model.MonitorState == MonitorState.paused)
            {
                _logger?.Error(GetLangString("monitorSettingsLoadingFileDetailled") + "PauseMonitoringForSettingsLoad" + GetLangString("monitorSettingsLoadingFile"));
                _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(GetLangString("monitorSettingsLoadingFile"), GetLangString("monitorSettingsLoadingFileDetailled"), new Guid("67F2F90F-75D1-4E1C-9415-583724BC3604")));
                return -1;
            }

            IDialogWait fWait = CreateWaitDialog(_messageWindowService);
            fWait.AbortPossible = false;
            fWait.InfoMessage = GetLangString("monitorSettingsLoading");

            if (showDialog)
            {
                fWait.Show();
            }

            try
            {
                _model.SettingsAreLoading = true;

                // reportErrorToUser is passed on to the provider, which decides whether read
                // errors reach the user.
                IMonitorConfiguration config = _configurationProvider.ReadConfiguration(sFileName, reportErrorToUser, _model); 
                if (config == null)
                {
                    return -1;
                }

                // Monitor returns 0 for a valid configuration and otherwise an error code, which
                // is returned unchanged to the caller.
                int iReturn = Monitor(config);
                if (iReturn != 0)
                {
                    return iReturn;
                }
            }
            catch (Exception)
            {
                // Any exception clears both signal lists and reports -1, as if nothing had been
                // loaded.
                _model.ArithmeticSignals.Clear();
                _model.Signals.Clear();
                return -1;
            }
            finally
            {
                _model.SerializedConfig = null;
                _model.SettingsAreLoading = false;

                fWait.Close();

                // The rebuild sits inside finally, so it runs on every exit from the try,
                // including a null config, a configuration error and an exception, and the display
                // always reflects the model's current signal lists.
                ReinitializeSignalData();
                ClearBuffers();
                _view.ChartCtrl.Invalidate();
                GraphSignalRenderer();
                RenewComboBoxSignals();
                InitLegend(false);
                OpenLegend(true);
                LayoutControls();
            }

            return 0;
        }

        /// <summary>
        /// Reads the search level entered by the user and starts the search on the active signal,
        /// backwards when controlIsRunning is set (035's search start)
        /// </summary>
        /// <param name="controlIsRunning"></param>
        private void StartSearch(bool controlIsRunning)
        {
            if (_view == null)
            {
                return;
            }

            // Both search buttons stay disabled until the search has finished, so a second search
            // cannot start while one is running.
            _view.ToolboxButtonSearchBackwards.Enabled = false;
            _view.ToolboxButtonSearchForwards.Enabled = false;

            double dSearchValue = 0d;
            try
            {
                // If the level text cannot be converted and the conversion throws, the error is
                // logged and shown, and no search runs.
                dSearchValue = _view.TextBoxLevel.Text.ConvertToDouble();
            }
            catch (Exception ex)
            {
                _logger?.Error(GetLangString("invalidNumberFormat") + ": " + ex.Message);
                _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(GetLangString("invalidNumberFormat"), GetLangString("invalidNumberFormatDetailledTryAgain"), new Guid("E9F57F45-DAD2-4A39-8556-55954D5A0E83")));
                return;
            }

            // A visible scroll bar at position 0 means the chart is at its live position; moving
            // it to 1 leaves that position so the search has fixed data to work on.
            if (_view.HScrollBar.Visible
                && _view.HScrollBar.Value == 0)
            {
                if (controlIsRunning)
                {
                    // A backward search starts from the first cursor at the chart's right edge.
                    SetFirstCursor(_view.ChartCtrl.Width - 1);
                }

                _view.HScrollBar.Value = 1;

                // A running monitor is paused so the data does not change while it is being
                // searched.
                if (_model.MonitorState == MonitorState.running)
                {
                    _model.MonitorState = MonitorState.paused;
                }

                // DoEvents lets the scroll and pause changes be handled first, but it can also run
                // other events, so disposal and a settings load are checked again before going on.
                Application.DoEvents();

                if (_disposed)
                {
                    return;
                }

                if (_model.SettingsAreLoading)
                {
                    return;
                }
            }

            // The second cursor is placed at the chart width, the right edge of the drawing area,
            // before SearchData uses the active signal, the level and the selected search mode.
            SetSecondCursor(_view.ChartCtrl.Width);
            SearchData(controlIsRunning, _view.ComboActiveSignal.SelectedIndex, dSearchValue, _view.ComboBoxSearch.SelectedIndex);

            _view.ToolboxButtonSearchBackwards.Enabled = true;
            _view.ToolboxButtonSearchForwards.Enabled = true;
        }

        /// <summary>
        /// Shrinks and restores the display panel to force a new layout
        /// </summary>
        private void RefreshDisplayLayout()
        {
            if (_view == null)
            {
                return;
            }

            // Narrowing the chart by one pixel and pumping messages makes the controls handle a
            // resize and lay out again.
            _view.ChartCtrl.Width -= 1;

            Application.DoEvents();

            if (_disposed)
            {
                return;
            }

            if (_model.SettingsAreLoading)
            {
                return;
            }

            // The second change brings the width back to its earlier value, so the layout is
            // redone without changing the final size.
            _view.ChartCtrl.Width += 1;
        }

        #endregion

    }
}
