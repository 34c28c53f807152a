/*
 * Exports monitored signal data to a semicolon-separated text file when the toolbox export button
 * is clicked. The click handler asks an export dialog which range to export: all samples, the span
 * visible on the chart, or the span between the two cursors. It pauses a running monitor while it
 * works and sets it back to running afterwards. All samples go through ExportFile, which reads a
 * binary recording: either the first file on the monitor or a temp file written by
 * SaveFileWithProgress. The other two ranges go to ShowData as a start and end time. ExportFile
 * splits the recording's per-signal sample blocks into temp files, then writes one line per sample
 * index holding the time and each signal's value.
 */
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using MonCtrlLib.Properties;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// EventHandler for ToolboxButtonExport.Click.
        /// Save to disk shown graphs.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void toolboxButtonExport_Click(object sender, EventArgs e)
        {
            // allTime is true only when the monitor is neither paused nor running, and it is
            // passed to the dialog factory.
            bool allTime; ;
            IDialogExportGraph dialogExportGraph;
            // After disposal, without a view or without signals, the handler returns without
            // showing any dialog.
            if (!_disposed)
            {
                if ((_view != null) && !(_model.Signals.Count == 0))
                {
                    allTime = (_model.MonitorState != MonitorState.paused) && (_model.MonitorState != MonitorState.running);
                    // CreateDialogExportGraph is a factory delegate. The dialog it returns is
                    // disposed in the outer finally, which also runs for every early return inside
                    // the try below.
                    dialogExportGraph = CreateDialogExportGraph.Invoke(allTime);
                    try
                    {
                        if (DialogResult.OK == dialogExportGraph.ShowDialog())
                        {
                            bool restart = false;
                            // A running monitor is paused for the export, and restart records that
                            // each exit below must set it back to running and reset the cursor.
                            if(_model.MonitorState == MonitorState.running)
                            {
                                _model.MonitorState = MonitorState.paused;
                                restart = true;
                                _view.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                                // DoEvents runs pending window messages so the wait cursor is
                                // drawn. Those messages can dispose the presenter or clear the
                                // signals, so both are checked again before going on.
                                System.Windows.Forms.Application.DoEvents();
                                if (_disposed || (_model.Signals.Count == 0))
                                {
                                    return;
                                }
                            }
                            // The first file on the monitor, if there is one, is the recording
                            // that ExportFile reads for an all-samples export.
                            string sourceFile = String.Empty;
                            if (_model.FilesOnMonitor.Count > 0)
                            {
                                sourceFile = _model.FilesOnMonitor[0];
                            }
                            // deleteSourceFile is set only when a temp recording is created here,
                            // so a recording file on the monitor is never deleted by this handler.
                            bool deleteSourceFile = false;
                            // All samples go to CSV from a recording file; without one the current data is
                            // first saved to a temp file, which is deleted afterwards.
                            if (dialogExportGraph.RadioButtonAllSamples.Checked && String.IsNullOrEmpty(sourceFile))
                            {
                                
                                // Because sourceFile is already known to be empty, this holds in
                                // any monitor state, so every all-samples export without a
                                // recording file first writes the current data to a temp file.
                                if(_model.MonitorState == MonitorState.stopped || (_model.MonitorState != MonitorState.stopped && String.IsNullOrEmpty(sourceFile)))
                                {
                                    // Export all informations
                                    sourceFile = _fileSystem.Path.GetTempFileName();
                                    deleteSourceFile = true;
                                    // If saving the current data reports failure, the temp file is
                                    // removed, a paused monitor resumes, and the export ends
                                    // before any save dialog is shown.
                                    if (!SaveFileWithProgress(sourceFile, 0, 0, 0))
                                    {
                                        try
                                        {
                                            _fileSystem.File.Delete(sourceFile);
                                        }
                                        catch (Exception e1)
                                        {
                                            // A failed delete is only logged, so the handler still
                                            // resumes the monitor and returns.
                                            _logger.Error(GetLangString("ON_CLOSING_EXCEPTION") + sourceFile + " " +
                                                e1.Message);
                                        }
                                        if (restart)
                                        {
                                            _model.MonitorState = MonitorState.running;
                                            _view.Cursor = System.Windows.Forms.Cursors.Default;
                                        }
                                        return;
                                    }

                                }
                            }
                            // The save dialog is disposed in the finally below, whether or not the
                            // user confirms it.
                            SaveFileDialog saveFileDialog = new SaveFileDialog()
                            {

                                Filter = GetLangString("FILTER_FILESCSV")
                            };

                            try
                            {
                                // A stored recent export path pre-fills the file name.
                                if (!String.IsNullOrEmpty(_model.RecentExportSaveAs))
                                {
                                    saveFileDialog.FileName = _model.RecentExportSaveAs;
                                }
                                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                                {
                                    // An empty name after OK resumes a paused monitor and returns
                                    // without exporting.
                                    if (String.IsNullOrEmpty(saveFileDialog.FileName))
                                    {
                                        if (restart)
                                        {
                                            _model.MonitorState = MonitorState.running;
                                            _view.Cursor = System.Windows.Forms.Cursors.Default;
                                        }
                                        return;
                                    }
                                    else
                                    {
                                        // to avoid sharing violation
                                        if (_fileSystem.File.Exists(saveFileDialog.FileName))
                                        {
                                            // If the existing target cannot be deleted, the error
                                            // is logged and shown. A paused monitor then resumes
                                            // and the export is abandoned.
                                            try
                                            {
                                                _fileSystem.File.Delete(saveFileDialog.FileName);
                                            }
                                            catch (Exception e2)
                                            {
                                                _logger.Error(e2.Message + " " + saveFileDialog.FileName);
                                                _messageWindowService.ShowDialog(DialogType.Error,
                                                    new DialogConfiguration(GetLangString("ERROR_DELETE_FILE"),
                                                    GetLangString("ERROR_MESG"), Guid.Parse("6f1c2a4e-3b5d-4e7f-9a8b-0c1d2e3f4a5b"),
                                                    MessageBoxButton.OK));
                                                if (restart)
                                                {
                                                    _model.MonitorState = MonitorState.running;
                                                    _view.Cursor = System.Windows.Forms.Cursors.Default;
                                                }
                                                return;
                                            }
                                        }
                                    }
                                    // All samples are copied from the binary recording. The other
                                    // two choices export a time span through ShowData instead.
                                    if (dialogExportGraph.RadioButtonAllSamples.Checked)
                                    {
                                        ExportFile(sourceFile, saveFileDialog.FileName,
                                            dialogExportGraph.TextBoxComment.Text);
                                    }
                                    else
                                    {
                                        double startTime;
                                        double time;
                                        if (dialogExportGraph.RadioButtonVisibleSamples.Checked)
                                        {
                                            // Visible range: the times at the chart's left edge
                                            // (pixel 0) and right edge (its width).
                                            startTime = GetTimeAtPosition(0);
                                            time = GetTimeAtPosition(_view.ChartCtrl.Width);
                                        }
                                        else
                                        {
                                            // Cursor range: the times at the first and second
                                            // cursor positions.
                                            startTime = GetTimeAtPosition(GetFirstCursor());
                                            time = GetTimeAtPosition(GetSecondCursor());
                                        }
                                        // Negative times are clamped to 0. For example, a left
                                        // edge that maps to -0.5 starts the export at 0.
                                        if (startTime < 0)
                                        {
                                            startTime = 0;
                                        }
                                        if(time < 0)
                                        {
                                            time = 0;
                                        }
                                        ShowData(saveFileDialog.FileName, startTime,
                                                            time, dialogExportGraph.TextBoxComment.Text);
                                    }
                                    // The success log entry and information dialog follow either
                                    // kind of export, naming the chosen file.
                                    _logger.Info((String.Concat(GetLangString("EXPORT_TO_FILE"), " ",
                                        saveFileDialog.FileName)));
                                    _messageWindowService.ShowDialog(DialogType.Information,
                                        new DialogConfiguration(saveFileDialog.FileName,
                                        GetLangString("EXPORT_TO_FILE"), Guid.Parse("40CFBCBB-E437-427B-A870-FE1EA4D0F9AD"),
                                        MessageBoxButton.OK));
                                }
                            }
                            finally
                            {
                                if (saveFileDialog != null)
                                    saveFileDialog.Dispose();
                            }
                            // These steps run after the save dialog closes, whether or not the
                            // user confirmed it. A cancelled save therefore still removes the temp
                            // file and resumes the monitor.
                            if (deleteSourceFile)
                            {
                                _fileSystem.File.Delete(sourceFile);//delete temporay file
                            }
                            if (restart)
                            {
                                _model.MonitorState = MonitorState.running;
                                _view.Cursor = System.Windows.Forms.Cursors.Default;
                            }
                        }
                    }
                    finally
                    {
                        // This finally covers every return taken after the export dialog was
                        // created.
                        if (dialogExportGraph != null)
                            dialogExportGraph.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// General methode to export to file.
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="destFile"></param>
        /// <param name="comment"></param>
        public void ExportFile(string sourceFile, string destFile, string comment)
        {
            // Any exception during the export is caught below and shown as an export error,
            // including a read past the end of a stream.
            try
            {
                // File.CreateText creates destFile or overwrites it, and the comment text becomes
                // its first line.
                using (StreamWriter sw = File.CreateText(destFile))
                {
                    sw.WriteLine(comment);
                    string[] names = null;

                    // The shared progress window is reset to 0 before reading starts.
                    GetProgressWindow().Progress = 0;
                    using (BinaryReader r = new BinaryReader(File.Open(sourceFile, FileMode.Open, FileAccess.Read)))
                    {
                        // The leading string identifies the recording format. Each known code sets
                        // maxSignalCount, and only the values 12 and 16 change the layout skipped
                        // below.
                        string fileCode = r.ReadString();
                        byte maxSignalCount = 16;
                        if (fileCode != null)
                        {
                            // Mapping: 0.5 gives 4, 0.6 gives 8, 0.7 gives 12, and 0.8 and 0.10
                            // give 16.
                            if (fileCode.Equals("MonitorControl0.5", StringComparison.Ordinal))
                            {
                                maxSignalCount = 4;
                            }
                            else if (fileCode.Equals("MonitorControl0.6", StringComparison.Ordinal))
                            {
                                maxSignalCount = 8;
                            }
                            else if (fileCode.Equals("MonitorControl0.7", StringComparison.Ordinal))
                            {
                                maxSignalCount = 12;
                            }
                            else if (fileCode.Equals("MonitorControl0.8", StringComparison.Ordinal))
                            {
                                maxSignalCount = 16;
                            }
                            else if (fileCode.Equals("MonitorControl0.10", StringComparison.Ordinal))
                            {
                                maxSignalCount = 16;
                            }
                            else
                            {
                                // An unknown code ends the export after the error dialog, leaving
                                // destFile holding only the comment line.
                                _logger.Error(GetLangString("INVALID_FILE_TYPE"));
                                _messageWindowService.ShowDialog(DialogType.Error, 
                                    new DialogConfiguration(GetLangString("INVALID_FILE_TYPE"),
                                    GetLangString("ERROR_MESG"), Guid.Parse("430b1d0f-993c-4c4a-859e-94a011a49b1e"),
                                    MessageBoxButton.OK));
                                return;
                            }
                        }
                        // Header fields: rows per signal, a one-byte flag, the event count, the
                        // signal count and an index. Only rows, count and signalcount are used
                        // afterwards.
                        Int32 rows = r.ReadInt32();// data
                        r.ReadByte();// Open
                        Int32 count = r.ReadInt32();// events
                        int signalcount = r.ReadInt32();
                        r.ReadInt32();//Index
                        // Each event record is read and discarded only to move the reader past it.
                        // The field order must match the file exactly, or the sample data below is
                        // read from the wrong offset.
                        for (int i = 0; i < count; i++)
                        {
                            r.ReadString();
                            r.ReadInt32();
                            r.ReadInt32();
                            r.ReadString();
                            r.ReadInt32();
                            r.ReadString();
                            r.ReadInt32();
                            r.ReadDouble();
                            r.ReadDouble();
                            r.ReadDouble();
                            r.ReadDouble();
                            r.ReadDouble();
                            r.ReadString();
                            // Formats mapped to 12 or 16 (0.7, 0.8 and 0.10) add a counted list of
                            // strings to every event record.
                            if (maxSignalCount == 12 || maxSignalCount == 16)
                            {
                                int countC = r.ReadInt32();
                                if (countC > 0)
                                {
                                    for (int j = 0; j < countC; j++)
                                    {
                                        r.ReadString();
                                    }
                                }
                            }
                        }
                        // Signal description records have a fixed layout and are skipped the same
                        // way.
                        for (int i = 0; i < signalcount; i++)
                        {
                            r.ReadString();
                            r.ReadInt32();
                            r.ReadInt32();
                            r.ReadString();
                            r.ReadString();
                            r.ReadInt32();
                            r.ReadDouble();
                            r.ReadDouble();
                            r.ReadDouble();
                            r.ReadDouble();
                            r.ReadDouble();
                        }
                        // prepare writing files for signals
                        names = new string[_model.Signals.Count];
                        // Samples follow as one block of rows doubles per signal, one block after
                        // another. Each block is copied to its own temp file so rows can then be
                        // read across all signals at once. For example, 3 signals with 1000 rows
                        // give three temp files of 8000 bytes each. The number of blocks copied is
                        // _model.Signals.Count, not signalcount from the file.
                        for (int i = 0; i < _model.Signals.Count; i++)
                        {
                            names[i] = _fileSystem.Path.GetTempFileName();
                            using (BinaryWriter w = new BinaryWriter(new FileStream(names[i], FileMode.Create)))
                            {
                                for (int j = 0; j < rows; j++)
                                {
                                    w.Write(r.ReadDouble());
                                }
                                w.Flush();
                            }
                        }
                    }
                    // prepare reading files for signals
                    BinaryReader[] br = new BinaryReader[names.Length];
                    for (int i = 0; i < _model.Signals.Count; i++)
                    {
                        // There is one reader per signal temp file, and they advance together, one
                        // double each per output line.
                        br[i] = new BinaryReader(File.Open(names[i], FileMode.Open, FileAccess.Read));
                    }
                    // Row count comes from the samples measured (GetMeasurementIndex), not from rows
                    // in the file; if it exceeds rows, ReadDouble hits end of stream and the catch
                    // below reports the export as failed.
                    for (Int64 i = 0; i < GetMeasurementIndex(); i++)
                    {
                        string s;
                        // Time column: the sample index times SampleInterval, divided by 1e6.
                        Double t = _model.MonitorSettings.SampleInterval * i / (1e6);

                        // The number of decimals follows the trailing zeros of SampleInterval: an
                        // interval divisible by 10^k gets 6-k decimals, from F0 to F6. For
                        // example, an interval of 2500 at i = 3 gives t = 0.0075. 2500 is
                        // divisible by 100 but not by 1000, so F4 prints 0.0075, using the UI
                        // culture's decimal separator.
                        if (_model.MonitorSettings.SampleInterval % (1000000) == 0)
                        {
                            s = t.ToString("F0", System.Globalization.CultureInfo.CurrentUICulture);
                        }
                        else if (_model.MonitorSettings.SampleInterval % (100000) == 0)
                        {
                            s = t.ToString("F1", System.Globalization.CultureInfo.CurrentUICulture);
                        }
                        else if (_model.MonitorSettings.SampleInterval % (10000) == 0)
                        {
                            s = t.ToString("F2", System.Globalization.CultureInfo.CurrentUICulture);
                        }
                        else if (_model.MonitorSettings.SampleInterval % (1000) == 0)
                        {
                            s = t.ToString("F3", System.Globalization.CultureInfo.CurrentUICulture);
                        }
                        else if (_model.MonitorSettings.SampleInterval % (100) == 0)
                        {
                            s = t.ToString("F4", System.Globalization.CultureInfo.CurrentUICulture);
                        }
                        else if (_model.MonitorSettings.SampleInterval % (10) == 0)
                        {
                            s = t.ToString("F5", System.Globalization.CultureInfo.CurrentUICulture);
                        }
                        else
                        {
                            s = t.ToString("F6", System.Globalization.CultureInfo.CurrentUICulture);
                        }

                        sw.Write(s);
                        for (int j = 0; j < _model.Signals.Count; j++)
                        {
                            // Each signal adds its next sample as a semicolon-prefixed field, so
                            // every line holds the time and then one field per signal in model
                            // order.
                            double y = br[j].ReadDouble();
                            // A sample equal to either of these two constants is written as an
                            // empty field, which keeps the column count of the line.
                            if ((y != 9.87654321E9)&&(y != 1.122334455667789E17))
                            {
                                // The pattern gets NumberOfDecimals zeros after the point. For
                                // example, 3 gives "0.000", so 1.23456 prints as 1.235. With 0
                                // decimals the value is rounded to a whole number.
                                string format = "0";
                                if (_model.Signals[j].NumberOfDecimals > 0)
                                {
                                    format += ".";
                                    for (int k = 0; k < _model.Signals[j].NumberOfDecimals; k++)
                                    {
                                        format += "0";
                                    }
                                }
                                
                                // CurrentUICulture decides the decimal separator, so the number
                                // format in the output follows the user's interface culture.
                                s = y.ToString(format,
                                    System.Globalization.CultureInfo.CurrentUICulture);
                            }
                            else
                            {
                                s = "";
                            }
                            sw.Write(";" + s);
                        }
                        sw.Write(sw.NewLine);
                    }

                    // Each reader is disposed before its temp file is deleted, because the file
                    // stays open while the reader holds it.
                    for (int i = 0; i < names.Length; i++)
                    {
                        br[i].Dispose();
                        _fileSystem.File.Delete(names[i]);
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged and shown in a dialog, and the method then returns normally
                // to its caller.
                _logger.Error((GetLangString("ERROR_EXPORT_TO_FILE") + " " + e.Message));
                _messageWindowService.ShowDialog(DialogType.Error, 
                    new DialogConfiguration(GetLangString("ERROR_EXPORT_TO_FILE") + "\n" + 
                    GetLangString("EXCEPTION_OF_TYPE") + " " + e.Message,
                    GetLangString("ERROR_MESG"), Guid.Parse("586dbeaf-d646-4226-a5d5-c9af3e130a39"),
                    MessageBoxButton.OK));
            }
        }
    }
}
