namespace MonCtrlLib
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows;

    using Core.Lib.BaseClass;
    using Core.Lib.UserControls.MessageWindowServices;

    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Align()
        {
            if (_view == null)
            {
                return;
            }

            DialogAlignSignals.Hide();

            // The two alignment positions are in seconds and SampleInterval in microseconds, so
            // the 1e6 factor makes the result a count of samples; for example a 0.5 s difference
            // at a 1000 us interval gives 500. The cast truncates toward zero.
            int sampleOffset = (int)(1e6 * (_model.AlignmentPosition2 - _model.AlignmentPosition1)
                / _model.MonitorSettings.SampleInterval);

            // Find the range of signals in the file that holds the selected signal.
            int firstSampleSet = 0;
            // Starting at -1 makes the first file with signals begin at index 0. If no file
            // holds the selected signal, the range of the last counted file is used, and it
            // stays 0..-1 when no file has any.
            int lastSampleSet = -1;
            for (int fileIndex = 0; fileIndex < _model.FilesOnMonitor.Count; fileIndex++)
            {
                int sampleSetCount = ReadFileHeader(_model.FilesOnMonitor[fileIndex]);
                // A file whose header cannot be read returns 0, so it adds nothing to the running
                // index and the range of the previous file is checked again.
                if (sampleSetCount > 0)
                {
                    firstSampleSet = lastSampleSet + 1;
                    lastSampleSet = firstSampleSet + sampleSetCount - 1;
                }

                if (_model.SelectedSignal >= firstSampleSet
                    && _model.SelectedSignal <= lastSampleSet)
                {
                    break;
                }
            }

            int currentSampleSet = _model.SelectedSignal;
            // The list and the selected signal are saved first because loading the temporary
            // file replaces them in the model. They are restored afterwards so the view keeps
            // pointing at the original files.
            List<string> copyOfFilesOnMonitor = new List<string>(_model.FilesOnMonitor);
            string tempFile = _fileSystem.Path.GetTempFileName();

            SaveFileWithProgress(tempFile, firstSampleSet, lastSampleSet, sampleOffset);
            // IsAligning stays set while the rewritten data is loaded and the display buffer is
            // cleared. It is reset before the buffer is refilled.
            _model.AlignmentRunning = true;
            loadFile(tempFile);
            // The temporary file is deleted right after loading. If writing or loading throws, it
            // is left behind and IsAligning stays true.
            _fileSystem.File.Delete(tempFile);

            _model.FilesOnMonitor = copyOfFilesOnMonitor;
            _model.SelectedSignal = currentSampleSet;
            ClearDisplay();
            _model.AlignmentRunning = false;
            FetchDataIntoDisplayBuffer(-1);
            _view.ListViewLegend.Invalidate();
            InitChList();
            GraphSignalRenderer();
            InitLegend(false);
            OpenLegend(true);
            RefreshView();

            // Scroll until the time at the cursor matches the second position, in ever finer steps.
            var scrollBar = _view.HScrollBar;
            if (scrollBar.Visible)
            {
                // Each pass divides the step by ten, giving 100, 10 and then 1. Every pass first
                // scrolls right while the time at the cursor is too late, then left while it is
                // too early, each time clamped to 0..Maximum.
                int step = 1000;
                double time;
                while (step > 1)
                {
                    step /= 10;

                    time = GetTimeAtPosition(GetFirstCursor());
                    while (time > _model.AlignmentPosition2 && scrollBar.Value < scrollBar.Maximum)
                    {
                        if (scrollBar.Value + step <= scrollBar.Maximum)
                        {
                            scrollBar.Value = scrollBar.Value + step;
                        }
                        else
                        {
                            scrollBar.Value = scrollBar.Maximum;
                        }

                        time = GetTimeAtPosition(GetFirstCursor());
                    }

                    time = GetTimeAtPosition(GetFirstCursor());
                    while (time < _model.AlignmentPosition2 && scrollBar.Value > 0)
                    {
                        if (scrollBar.Value - step >= 0)
                        {
                            scrollBar.Value = scrollBar.Value - step;
                        }
                        else
                        {
                            scrollBar.Value = 0;
                        }

                        time = GetTimeAtPosition(GetFirstCursor());
                    }
                }
            }

            // Move the cursor onto the second position.
            int x = GetFirstCursor();
            // Walking left and then right leaves the cursor on the first pixel at or after the
            // second position. It stops at 0 or at the panel width when that time is out of view.
            while (GetTimeAtPosition(x) > _model.AlignmentPosition2 && x > 0)
            {
                x--;
            }

            while (GetTimeAtPosition(x) < _model.AlignmentPosition2 && x < _view.ChartCtrl.Width)
            {
                x++;
            }

            SetFirstCursor(x);
            _view.ChartCtrl.Invalidate();
            // Clearing LockDown means another Align call needs a new lock-down first.
            _model.LockDown = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ReadFileHeader(string filename)
        {
            // The return value is the count of signals in the file, read from the header. It
            // is 0 when the signature is unknown or reading fails, and callers treat that as an
            // empty file.
            int headerSize = 0;

            try
            {
                using (var binReader = new BinaryReader(File.Open(filename, FileMode.Open, FileAccess.Read)))
                {
                    string signature = binReader.ReadString();

                    switch (signature)
                    {
                        case "Brivotra@MPR_v.1.0":
                        case "Brivotra@MPR_v.1.1":
                        case "Brivotra@PRE_v.1.2":
                        case "Brivotra_v.1.5":
                        case "Brivotra_v.1.6":
                        case "MPR_Composer6_V1":
                        case "MPR_Composer6_V2":
                            // These header fields are read only to move past them to the count
                            // field.
                            binReader.ReadInt32();
                            DateTime.FromBinary(binReader.ReadInt64());
                            headerSize = binReader.ReadInt32();
                            break;

                        default:
                            this._logger.Error(GetLangString("UnknownFileFormat") ?? string.Empty);

                            this._messageWindowService.ShowDialog(
                                DialogType.Error,
                                new DialogConfiguration(
                                    GetLangString("UnknownFileFormat"),
                                    GetLangString("ErrorTitle"),
                                    new Guid("00000000-0000-0000-0000-000000000000"),
                                    MessageBoxButton.OK));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                this._logger.Error("Error reading the header of file " + filename + ": " + ex.Message);
                headerSize = 0;
            }

            return headerSize;
        }

        /// <summary>
        /// Shows the recorded results view from a selected measurement
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ShowDataloggerData(
            uint sampleInterval_us,
            ref DataloggerConfiguration conf,
            ref DataloggerSampleSets samplesets,
            DateTime startTime)
        {
            // Data is taken only once. A second call returns false and leaves the stored data and
            // start time unchanged.
            if (this._model.DataLoggerData != null)
            {
                return false;
            }

            this._model.StartTime = startTime;

            var localConf = new DataLoggerData(sampleInterval_us, conf, samplesets);

            this._model.DataLoggerData = localConf;

            return true;
        }
    }
}
