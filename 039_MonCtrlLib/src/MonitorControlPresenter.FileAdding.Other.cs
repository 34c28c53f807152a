// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks) (another version's file reader: the entry points use FileReading's loadFile)
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    /// --------------------------------------------------------------------------------------------
    /// <summary>
    /// This the main class for real-time signal monitoring
    /// </summary>
    /// --------------------------------------------------------------------------------------------
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// reads the file and initializes the monitor controls
        /// </summary>
        /// <returns>false if file wasn't loaded; true if file was successfully loaded</returns>
        /// -----------------------------------------------------------------------------------------
        private bool LoadFile(string fileName)
        {
            // The model reads the file first. Its outcome is checked afterwards through
            // ReadingException and FileVersion.
            _model.Read(fileName);

            // GetProgressWindow is called for each step. The window is marked busy and shows the
            // loading status before the worker starts running FileAddingThread.
            GetProgressWindow().IsBusy = true;
            GetProgressWindow().StatusText = Application.Current.TryFindResource("LoadingFileStatus") as string;
            GetProgressWindow().StartWorker(new ThreadStart(FileAddingThread));

            // There are three outcomes. With no exception, the load continues, with a warning when
            // FileVersion is 1. A Critical exception clears everything and stops. Any other
            // exception is shown as information and the load continues.
            if (_model.ReadingException == null)
            {
                if (_model.FileVersion == 1)
                {
                    // TryFindResource gives null for a missing key, and ?? turns that into empty
                    // text. FindResource in the dialog below throws instead.
                    _logger.Error(Application.Current.TryFindResource("FileWarningCaption") as string ?? "");

                    _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(
                        (string)Application.Current.FindResource("FileWarningCaption"),
                        (string)Application.Current.FindResource("FileWarningMessage"),
                        new Guid("{9E5CE70B-F9F1-44A2-9DE6-7FD97D0C8177}"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text, null, null, null));
                }
            }
            else if ((string)_model.ReadingException.Data[1] == "Critical")
            {
                // Data[0] holds the detail text and Data[1] the severity. A missing Data[1] reads
                // as null, which does not equal Critical and so leads to the last branch.
                _logger.Error((string)_model.ReadingException.Data[0] + " - " + _model.ReadingException.Message);

                _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(
                    _model.ReadingException.Message,
                    (string)_model.ReadingException.Data[0],
                    new Guid("{69145ADA-5F9F-4738-AE52-342604B32FF7}"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text, null, null, null));

                // Both signal lists are emptied and Emnh2tFCPG and CuLhL0U0j2 are called before
                // returning false, so nothing from the failed file is kept.
                _model.Signals.Clear();
                _model.ArithmeticSignals.Clear();
                Emnh2tFCPG();
                CuLhL0U0j2();
                return false;
            }
            else
            {
                _logger.Error((string)_model.ReadingException.Data[0] + " - " + _model.ReadingException.Message);

                // This branch shows an Information dialog rather than an Error one, and the load
                // goes on.
                _messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(
                    _model.ReadingException.Message,
                    (string)_model.ReadingException.Data[0],
                    new Guid("{3F2B8C41-7D0E-4A6B-9C15-2E8F4D7A6B90}"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text, null, null, null));
            }

            // While the progress window still reports processing, the method returns false without
            // building the legend.
            if (GetProgressWindow().IsProcessing)
                return false;

            // The legend is initialised with false, then opened with true.
            InitLegend(false);
            OpenLegend(true);
            return true;
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// Thread start function for adding files
        /// </summary>
        /// -----------------------------------------------------------------------------------------
        protected void FileAddingThread()
        {
            // Clears any earlier failure on the model before the work starts. On an ordinary
            // exception below, the model receives that exception instead.
            _model.OnInvalidFile(null);

            // On a thread abort the method returns at once, skipping the pause. The runtime raises
            // the abort again once this catch block ends.
            try
            {
                U3BhmvuTiX();
            }
            catch (ThreadAbortException)
            {
                //beenden
                _logger.Error("Exception on FileAddingThread due to Thread Abort Exception. Exiting loop");
                return;
            }
            catch (Exception ex)
            {
                // Other exceptions are logged and passed to the model but not rethrown, so the
                // worker ends normally.
                _logger.Error("Exception from  worker thread.Retyring to add folder. Exception: " + ex.Message);
                _model.OnInvalidFile(ex);
            }

            // After both success and an ordinary failure, the thread waits three seconds before it
            // ends.
            Thread.Sleep(3000); //sleep for three secs to avoid continuous loop
        }

    }
}
