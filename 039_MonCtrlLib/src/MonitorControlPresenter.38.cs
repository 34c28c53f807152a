using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        #region methods

        /// <summary>
        /// Reads the search value entered by the user and starts the search on the selected channel
        /// </summary>
        /// <param name="controlIsRunning"></param>
        private void StartSearch(bool controlIsRunning)
        {
            if (YGYGTE29gB == null)
            {
                return;
            }

            // Both search buttons stay disabled until the search has run. The validation and
            // closing checks above return without re-enabling them.
            YGYGTE29gB.SearchButton.Enabled = false;
            YGYGTE29gB.SearchClearButton.Enabled = false;

            double dSearchValue = 0d;
            try
            {
                // A parse failure returns after the error dialog, so the 0 default is never
                // searched for.
                dSearchValue = YGYGTE29gB.SearchInput.Text.StringToDouble();
            }
            catch (Exception ex)
            {
                R2uG2PPdTj?.Error(SettingsManager.invalidNumberFormat + ": " + ex.Message);
                QaZGBoW1Ix.ShowDialog(DialogType.Error, new DialogConfiguration(SettingsManager.invalidNumberFormat, SettingsManager.invalidNumberFormatDetailledTryAgain, new Guid("E9F57F45-DAD2-4A39-8556-55954D5A0E83")));
                return;
            }

            if (YGYGTE29gB.ChannelSelection.Enabled
                && YGYGTE29gB.ChannelSelection.SelectedIndex == 0)
            {
                if (controlIsRunning)
                {
                    // Passes one less than the combo box index, so combo index 3 gives 2; the call
                    // to OZhW0Ptcnl below uses the unshifted index.
                    jVjWJfOIMO(YGYGTE29gB.ChannelComboBox.SelectedIndex - 1);
                }

                YGYGTE29gB.ChannelSelection.SelectedIndex = 1;

                // Only a running monitor is moved to paused; a stopped or already paused monitor
                // keeps its state.
                if (kBQGRInkuY.MonitorState == MonitorState.running)
                {
                    kBQGRInkuY.MonitorState = MonitorState.paused;
                }

                // DoEvents lets pending messages run, including the pause and selection change
                // above, so the closing and loading flags can change here and are checked again
                // before searching.
                Application.DoEvents();

                if (TVNGQ70rM6)
                {
                    return;
                }

                if (kBQGRInkuY.SettingsAreLoading)
                {
                    return;
                }
            }

            OZhW0Ptcnl(YGYGTE29gB.ChannelComboBox.SelectedIndex);
            SearchData(controlIsRunning, YGYGTE29gB.SearchRun.Checked, dSearchValue, YGYGTE29gB.SearchFromStart.Checked);

            YGYGTE29gB.SearchButton.Enabled = true;
            YGYGTE29gB.SearchClearButton.Enabled = true;
        }

        /// <summary>
        /// Copy Image to Clipboard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public  void toolboxButtonCopyToClipboard_Click(object sender, EventArgs e)
        {
            if (YGYGTE29gB != null)
            {
                if (!TVNGQ70rM6)
                {
                    if (kBQGRInkuY.SettingsAreLoading)
                    {
                        return;
                    }

                    // A hidden chart panel would yield a screen capture of whatever lies behind
                    // it, so no copy is made.
                    if (!YGYGTE29gB.ChartPanel.Visible)
                    {
                        return;
                    }
                    
                    // The capture takes screen pixels at the view's top-left corner, sized
                    // ImageWidth by ImageHeight. Anything drawn over that area ends up in the
                    // image.
                    Bitmap imageFromRenderTarget = new Bitmap(YGYGTE29gB.ImageWidth, YGYGTE29gB.ImageHeight);
                    using (Graphics gr = Graphics.FromImage(imageFromRenderTarget))
                    {
                        gr.CopyFromScreen(YGYGTE29gB.PointToScreen(new Point(0, 0)), new Point(0, 0),
                            new Size(YGYGTE29gB.ImageWidth, YGYGTE29gB.ImageHeight));
                    }

                    Clipboard.SetImage(imageFromRenderTarget);

                    R2uG2PPdTj?.Info((SettingsManager.legendImageUnavailable ?? "") + "");
                    QaZGBoW1Ix.ShowDialog(DialogType.Information, new DialogConfiguration(SettingsManager.legendImageUnavailable, SettingsManager.monitorIsNotRunning, new Guid("0CF05D45-8C51-452E-AFE2-97401B0E1F9C")));
                }


            }
        }

        public MonitorState MonitorState
        {
            get => kBQGRInkuY.MonitorState;
            set => kBQGRInkuY.MonitorState = value;
        }

        public MonitorMode MonitorMode
        {
            get => kBQGRInkuY.MonitorMode;
            set => kBQGRInkuY.MonitorMode = value;
        }
         

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="saveWhenNoSignals"></param>
        /// <returns></returns>
        public bool SaveConfiguration(string fileName, bool saveWhenNoSignals)
        {
            // Saving uses the current monitor settings, kBQGRInkuY. saveWhenNoSignals is passed
            // through unchanged.
            return LTxGv33C1K.SaveConfiguration(fileName, kBQGRInkuY, saveWhenNoSignals);
        }

        /// <summary>
        /// Loads a serialized monitoring configuration and sets up the monitoring environment
        /// </summary>
        /// <param name="serializedConfiguration"></param>
        public void ProcessConfiguration(string serializedConfiguration)
        {
            if (YGYGTE29gB == null)
            {
                return;
            }

            // Settings load only when the monitor is neither running nor paused, so signal lists
            // are never replaced under an active run.
            if (kBQGRInkuY.MonitorState == MonitorState.running
                || kBQGRInkuY.MonitorState == MonitorState.paused)
            {
                R2uG2PPdTj?.Error(SettingsManager.monitorSettingsLoadingFileDetailled + "PauseMonitoringForSettingsLoad" + SettingsManager.monitorSettingsLoadingFile);
                QaZGBoW1Ix.ShowDialog(DialogType.Error, new DialogConfiguration(SettingsManager.monitorSettingsLoadingFile, SettingsManager.monitorSettingsLoadingFileDetailled, new Guid("67F2F90F-75D1-4E1C-9415-583724BC3604")));
                return;
            }

            IDialogWait fWait = CreateWaitDialog(QaZGBoW1Ix);
            fWait.CanCancel = false;
            fWait.Message = SettingsManager.monitorSettingsLoading;
            fWait.Show();

            try
            {
                // While this flag is set, search, clipboard copy and the layout refresh all return
                // early. It is reset in finally on every path.
                kBQGRInkuY.SettingsAreLoading = true;
 
                var config = LTxGv33C1K.ReadConfigurationSerialized(serializedConfiguration, kBQGRInkuY);

                if (config == null)
                {
                    return;
                }

                // Check for Configuration Errors 
                if (fZsWmMgHyd(config) != 0)
                {
                    return;
                }
            }
            catch (Exception)
            {
                // Exceptions are swallowed here after the signal lists are cleared. Execution then
                // continues past finally into the rebuild steps.
                kBQGRInkuY.ArithmeticSignals.Clear();
                kBQGRInkuY.Signals.Clear();
            }
            finally
            {
                // The serialized configuration is dropped after each attempt, whether it succeeded
                // or failed.
                kBQGRInkuY.SerializedConfig = null;
                kBQGRInkuY.SettingsAreLoading = false;
                fWait.Close();
            }

            // The rebuild runs only when the try block finishes or the catch block runs. The early
            // returns for a null configuration or a nonzero error code skip it.
            Emnh2tFCPG();
            CuLhL0U0j2();
            YGYGTE29gB.MonitorChart.Invalidate();
            go0hesYXkl();
            UAdWQohKCo();
            InitLegend(false);
            OpenLegend(true);
            webWdaBgBk();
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
            if (YGYGTE29gB == null)
            {
                return -1;
            }

            if (kBQGRInkuY.MonitorState == MonitorState.running
                || kBQGRInkuY.MonitorState == MonitorState.paused)
            {
                R2uG2PPdTj?.Error(SettingsManager.monitorSettingsLoadingFileDetailled + "PauseMonitoringForSettingsLoad" + SettingsManager.monitorSettingsLoadingFile);
                QaZGBoW1Ix.ShowDialog(DialogType.Error, new DialogConfiguration(SettingsManager.monitorSettingsLoadingFile, SettingsManager.monitorSettingsLoadingFileDetailled, new Guid("67F2F90F-75D1-4E1C-9415-583724BC3604")));
                return -1;
            }

            // The wait dialog is always created and always closed in finally, even when showDialog
            // is false and it was never shown.
            IDialogWait fWait = CreateWaitDialog(QaZGBoW1Ix);
            fWait.CanCancel = false;
            fWait.Message = SettingsManager.monitorSettingsLoading;

            if (showDialog)
            {
                fWait.Show();
            }

            try
            {
                kBQGRInkuY.SettingsAreLoading = true;

                IMonitorConfiguration config = LTxGv33C1K.LoadConfiguration(sFileName, reportErrorToUser, kBQGRInkuY); 
                if (config == null)
                {
                    return -1;
                }

                int iReturn = fZsWmMgHyd(config);
                if (iReturn != 0)
                {
                    return iReturn;
                }
            }
            catch (Exception)
            {
                // A failed load clears both signal lists rather than keeping a partly applied
                // configuration, and the exception ends in a -1 result.
                kBQGRInkuY.ArithmeticSignals.Clear();
                kBQGRInkuY.Signals.Clear();
                return -1;
            }
            finally
            {
                // The finally block runs on every exit, including the -1 and error-code returns,
                // so the view and legend are rebuilt even when loading fails. A value returned
                // from the try block is still the method's result.
                kBQGRInkuY.SerializedConfig = null;
                kBQGRInkuY.SettingsAreLoading = false;

                fWait.Close();

                Emnh2tFCPG();
                CuLhL0U0j2();
                YGYGTE29gB.MonitorChart.Invalidate();
                go0hesYXkl();
                UAdWQohKCo();
                InitLegend(false);
                OpenLegend(true);
                webWdaBgBk();
            }

            return 0;
        }

        /// <summary>
        /// Shrinks and restores the display panel to force a new layout
        /// </summary>
        private void RefreshDisplayLayout()
        {
            if (YGYGTE29gB == null)
            {
                return;
            }

            // The one-pixel shrink and restore forces the panel to lay itself out again. DoEvents
            // lets that layout pass run between the two width changes.
            YGYGTE29gB.DisplayPanel.Width -= 1;

            Application.DoEvents();

            // If the view is closing or settings are loading, the width stays one pixel short.
            if (TVNGQ70rM6)
            {
                return;
            }

            if (kBQGRInkuY.SettingsAreLoading)
            {
                return;
            }

            YGYGTE29gB.DisplayPanel.Width += 1;
        }

        #endregion

    }
}
