// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    /// <summary>
    /// Presenter for MonitorControl model
    /// </summary>
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Converts the file to a new file with another number of energy bins.
        /// </summary>
        /// <remarks>
        /// Before the conversion the free space on the target disk is checked.
        /// If only little space would remain, the user is asked whether to continue.
        /// </remarks>
        /// <returns><c>true</c>, if the file was converted. <c>false</c> if the conversion
        /// was not possible, cancelled or has failed.</returns>
        /// <param name="filePath">Path to file.</param>
        /// <param name="newFilePath">Path of the file to be created.</param>
        /// <param name="numberEnergyBins">Number of energy bins of the new file.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ConvertFile(string filePath, string newFilePath, int numberEnergyBins)
        {
            // The new file must have at least as many energy bins as the current settings, so
            // fewer bins returns false with no message.
            if (numberEnergyBins < _model.MonitorSettings.NumberEnergyBins)
                return false;

            if (!new FileInfo(filePath).Exists)
            {
                _logger.Info("The selected file was not found" + ": " + filePath);
                _messageWindowService.ShowDialog(DialogType.Information,
                    new DialogConfiguration("The selected file was not found" + ": " + filePath,
                        "Error", new Guid("3f6b2a41-8c1d-4e57-9a20-6d4e5b7c8a91")));
                return false;
            }

            // Scales the source size by the ratio of new to current bins, e.g. a 40 MB file going
            // from 1024 to 4096 bins needs 40 * 4096 / 1024 = 160 MB.
            double requiredSpaceMB = GetFileSizeMB(filePath) * numberEnergyBins / _model.MonitorSettings.NumberEnergyBins;
            // Free space is taken on the root of the full target path, so a relative new path is
            // measured on the drive it resolves to. The cast to int truncates toward zero.
            int remainingSpaceMB = (int)(Utils.GetFreeSpaceMB(_fileSystem.Path.GetPathRoot(_fileSystem.Path.GetFullPath(newFilePath))) - requiredSpaceMB);

            // Below 10 MB left after the conversion, the conversion is refused outright without
            // asking the user.
            if (remainingSpaceMB < 10)
            {
                _logger.Info("Not enough free space" + ": " + "There is not enough free space on the target disk to create the new file.");
                _messageWindowService.ShowDialog(DialogType.Information,
                    new DialogConfiguration("There is not enough free space on the target disk to create the new file.",
                        "Not enough free space", new Guid("b1e7d3c9-2a64-4f08-8e15-7c92a0d4f6e3")));
                return false;
            }

            // From 10 up to 99 MB left, the user decides; the message shows the truncated figure
            // computed above.
            if (remainingSpaceMB < 100)
            {
                _messageWindowService.ShowDialog(DialogType.YesNo,
                    new DialogConfiguration(
                        "Only" + " " + remainingSpaceMB.ToString() + " " + "MB of free space will remain on the target disk." +
                        "\r\n" + "Do you want to continue?",
                        "Warning", new Guid("df84a9d8-4565-4f85-a5d4-8f992b26e392")));

                // Only an explicit No stops here; any other dialog result goes on to the
                // conversion.
                if (_messageWindowService.Result == System.Windows.MessageBoxResult.No)
                    return false;
            }

            // The converting thread reads both paths from the model, so they must be set before
            // the thread is started.
            _model.FilePath = filePath;
            _model.NewFilePath = newFilePath;

            GetProgressWindow().AbortPossible = true;
            GetProgressWindow().InfoMessage = "Creating new file...";
            // Run returns only after FileConvertingThread has ended or the user cancelled, so the
            // results below are read after the work is over.
            GetProgressWindow().ShowModeless(new ThreadStart(FileConvertingThread));

            // A cancelled conversion returns false without any message; a failure or invalid
            // packets are only checked when not cancelled.
            if (GetProgressWindow().Aborted)
                return false;

            // An exception on the worker thread is stored in the model and reported here on the
            // calling side.
            if (_model.FileConvertingException != null)
            {
                _logger.Info("The conversion has failed." + ": " + _model.FileConvertingException?.Message);
                _messageWindowService.ShowDialog(DialogType.Information,
                    new DialogConfiguration(
                        "The conversion has failed." + "\r\n" + "Details" + ": " + _model.FileConvertingException.Message,
                        "Error", new Guid("5a0c9e27-d3b4-4f61-b8a2-19e6c7f3d054")));
                return false;
            }

            // A partly converted file counts as failure even though no exception was raised.
            if (_model.ConversionResult == ConversionResult.SomePacketsInvalid)
            {
                _logger.Info("Some packets of the file could not be converted.");
                _messageWindowService.ShowDialog(DialogType.Information,
                    new DialogConfiguration("Some packets of the file could not be converted.",
                        "Error", new Guid("ea037e61-467d-4630-a822-11bf4796f658")));
                return false;
            }

            // The monitor is set back to idle only on success; every failure path leaves the state
            // unchanged.
            _model.MonitorState = MonitorState.idle;
            return true;
        }

		/// <summary>
		/// Generates command which configures the device and sends it if it has changed.
		/// </summary>
		private void PrepareConfiguratingCommand()
		{
			if (_view == null)
				return;

            string cmd;

			if (_model.MonitorMode == MonitorMode.OnLineData)
				cmd = "MODE 1\r\n"; // MONITOR
			else if (_model.MonitorMode == MonitorMode.LoggerData)
				cmd = "MODE 0\r\n";//LOGGER
			else
			{
				// Neither Monitor nor LoggerData mode: lists the files on the monitor by name
				// only, separated by single spaces, e.g. "FILES a.dat b.dat\r\n".
				cmd = "FILES" + " ";

				for (int i = 0; i < _model.FilesOnMonitor.Count; i++)
				{
					if (i > 0)//			For more than 1 memory, add space.
						cmd += " ";

					cmd += _fileSystem.Path.GetFileName(_model.FilesOnMonitor[i]);
				}

				cmd += "\r\n";
			}

			// Sends only when the text differs from the last command, so repeated calls with an
			// unchanged setup send nothing.
			if (cmd != _view.Device.Command)
			{
				_view.Device.Command = cmd;
				_view.Device.SendCommand();
			}
		}        

        /// <summary>
        /// Gets and sets current progress position; the model keeps it in %
        /// </summary>
        private int Progress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A negative model value maps to -1, as does a missing port object below.
                if (_model.Progress < 0d)
                    return -1;
                if (_model.Progress > 100d)
                {
                    if (_view == null)
                        return -1;
                    // Above 100 % the result is one more than BytesToRead, so it stays above the
                    // in-range maximum.
                    return _view.Port.BytesToRead + 1;
                }
                if (_view == null)
                    return -1;
                // Converts percent to a byte position, e.g. 25 % of 400 bytes gives 100.
                return (int)(_model.Progress * (_view.Port.BytesToRead / 100d));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_view == null)
                    return;
                // Stores the position as percent of BytesToRead; with BytesToRead at 0 the double
                // division gives infinity or NaN instead of throwing.
                _model.Progress = 100d * value / _view.Port.BytesToRead;
            }
        }

        /// <summary>
        /// Gets and sets current progress position; the model keeps it in %
        /// </summary>
        private int ProgressP
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_model.ProgressP < 0d)
                    return -1;
                if (_model.ProgressP > 100d)
                {
                    if (_view == null)
                        return -1;
                    // Same mapping as Progress, applied to the model's ProgressP.
                    return _view.Port.BytesToRead + 1;
                }
                if (_view == null)
                    return -1;
                return (int)(_model.ProgressP * (_view.Port.BytesToRead / 100d));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_view == null)
                    return;
                _model.ProgressP = 100d * value / _view.Port.BytesToRead;
            }
        }

        /// <summary>
        /// Gets the sign cursor, created from the resources on first use
        /// </summary>
        private Cursor SignCursor
        {
            get
            {
                // The cursor is created once and cached on the model; later calls return the same
                // instance. The stream is disposed right after the cursor is built from it.
                if (_model.SignCursor == null)
                {
                    using (MemoryStream memoryStream = new MemoryStream(Properties.Resources.SignCursor))
                    {
                        _model.SignCursor = new Cursor(memoryStream);
                    }
                }

                return _model.SignCursor;
            }
        }

    }
}
