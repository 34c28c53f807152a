using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Core.Common;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Bluetooth;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.Properties;
using Core.Lib.Xml;
using Core.Modules.FaultLogger.View;
using Core.Modules.OpcServer;
using Core.Utils;

namespace Core.Modules.FaultLogger
{
    /// <summary>
    /// Offline variant of the fault logger view model that reads fault messages from an XML file on
    /// disk and, on request from the view, opens the referenced data logger file from WorkingFolder
    /// for display. Initialize should run before the view can trigger ShowOfflineFaultLogData,
    /// because that method reads both WorkingFolder and ParameterFilePath.
    /// </summary>
    internal class FaultLoggerOfflineViewModel : FaultLoggerViewModel
    {

        /// <summary>
        /// Instace for file system access
        /// </summary>
        private IFileSystem fileSystem;
        /// <summary>
        /// Instances to parse from or to file
        /// </summary>
        private IRepository parameterListLoader;
        private IXmlDataProvider xmlProvider;

        /// <summary>
        /// Optional path to drive parameter file
        /// </summary>
        protected internal string ParameterFilePath { get; private set; }

        /// <summary>
        /// Path to working folder where fault logger files are stored
        /// </summary>
        protected internal string WorkingFolder { get; private set; }

        public FaultLoggerOfflineViewModel(FaultLoggerView faultLoggerView, ICustomLogger logger, IDriveService driveService
            , IServer opcServer, ILocalizationProvider localizationProvider, IMessageWindowProvider messageWindowProvider
            , IEventAggregator eventAggregator, IDispatcherProxy dispatcherProxy, IBluetoothConnection bluetoothConnection
            , IFileSystem fileSystem, IRepository parameterListLoader, IXmlDataProvider xmlProvider)
            : base(faultLoggerView, logger, driveService, opcServer, localizationProvider, messageWindowProvider
                  , eventAggregator, dispatcherProxy, bluetoothConnection)
        {
            this.fileSystem = fileSystem;
            this.parameterListLoader = parameterListLoader;
            this.xmlProvider = xmlProvider;
        }


        /// <summary>
        /// Set data elements
        /// </summary>
        /// <param name="workingFolder">path to working folder</param>
        /// <param name="parametersFilePath">path to parameter file</param>
        public void Initialize(string workingFolder, string parametersFilePath)
        {
            // Null inputs become empty strings, so ShowOfflineFaultLogData's IsNullOrEmpty check
            // treats a missing parameter file as "no data logger view" and returns quietly.
            WorkingFolder = workingFolder ?? string.Empty;
            ParameterFilePath = parametersFilePath ?? string.Empty;
        }

        /// <summary>
        /// Get fault log messages for a specific device
        /// </summary>
        /// <param name="faultLogFilePath">fault log file path</param>
        /// <param name="driveProperties">drive properties</param>
        /// <returns>flag, if read OK</returns>
        public bool LoadMessages(string faultLogFilePath, DriveProperties driveProperties)
        {
            // Null here means no path, no file or an unreadable XML file; a file with zero entries
            // gives an empty list, which still counts as success.
            var rawMessages = this.ReadMessages(faultLogFilePath);
            if (rawMessages != null)
            {
                if (driveProperties != null)
                {
                    // Aux code descriptions are added only when drive properties are given;
                    // otherwise AuxCodeInfo is left as converted.
                    var auxer = (IFSOAuxCodesParser)ACSx80_FSO_AuxCodes.Instance;

                    // ToList copies only the sequence, not the messages, so setting AuxCodeInfo
                    // changes the same objects later placed in FaultMessages; a null description
                    // leaves AuxCodeInfo null.
                    rawMessages.ToList().ForEach(s => s.AuxCodeInfo = auxer.GetDescription(driveProperties, s.Fault, s.AuxCode)?.ToString());
                }
                FaultMessages = new ObservableCollection<FaultLogMessage>(rawMessages);
            }
            else
            {
                // An empty collection, rather than null, keeps the view binding valid when reading
                // fails.
                FaultMessages = new ObservableCollection<FaultLogMessage>();
            }

            // Add datalogger trigger based on loger file reference
            if (this.faultLoggerView != null)
            {
                // The view is rebound on every load so it shows the newly created collection
                // instead of the previous one.
                this.faultLoggerView.DataContext = this;
                this.faultLoggerView.Data = this.FaultMessages;
                // The view calls this delegate with a message's file reference to open the
                // matching data logger recording.
                this.faultLoggerView.ActionFlogDataShow = new FaultLoggerView.FlogDataShow(this.ShowOfflineFaultLogData);
            }

            // True for any file that loaded, even one with no entries.
            return rawMessages != null;
        }

        /// <summary>
        /// Convert data structure
        /// </summary>
        /// <param name="entry">input</param>
        /// <returns>output</returns>
        protected internal static FaultLogMessageACSX80 Convert(FaultLogEntry entry)
        {
            // A null entry gives null, which ReadMessages uses to drop that entry.
            if (entry == null) return null;

            var retVal = new FaultLogMessageACSX80
            {
                Drive = entry.Drive,
                Time = entry.Time,
                Fault = entry.FaultCode,
                AuxCode = entry.AuxCode,
                Type = entry.Type,
                Description = entry.Description,
                FileRef = entry.FileRef,
                Extra = entry.Extra
            };

            return retVal;
        }

        /// <summary>
        /// Read filled fault log messages from given file
        /// </summary>
        /// <param name="faultLogFilePath">file name to read</param>
        /// <returns></returns>
        protected internal IEnumerable<FaultLogMessageACSX80> ReadMessages(string faultLogFilePath)
        {
            if (string.IsNullOrEmpty(faultLogFilePath)) return null;
            if (!this.fileSystem.File.Exists(faultLogFilePath)) return null;


            // The whole file is deserialized into a list of FaultLogEntry; a null result is
            // treated like a missing file.
            var raw = this.xmlProvider.LoadFromFile<List<FaultLogEntry>>(faultLogFilePath);
            if (raw == null) return null;

            var retVal = new List<FaultLogMessageACSX80>();

            foreach (var entry in raw)
            {
                var message = FaultLoggerOfflineViewModel.Convert(entry);
                // Null entries in the XML list are skipped, so the result can be shorter than the
                // file's list.
                if (message != null) retVal.Add(message);
            }
            return retVal;
        }

        /// <summary>
        /// Read referenced fault log file
        /// </summary>
        /// <param name="loggerFileRef">reference number of the fault log file</param>
        /// <returns>binary data if found or null</returns>
        protected internal byte[] ReadReferencedFile(uint loggerFileRef)
        {
            byte[] retVal;
            try
            {
                // The file name comes from a resource format string filled with the reference
                // number and is placed inside WorkingFolder.
                var filePath = this.fileSystem.Path.Combine(this.WorkingFolder, string.Format(Resources.Filename_MonitorDataLogger, loggerFileRef));

                if (this.fileSystem.File.Exists(filePath))
                {
                    retVal = this.fileSystem.File.ReadAllBytes(filePath);
                }
                else
                {
                    retVal = null;
                }
            }
            catch (Exception e)
            {
                // Any exception from building the path or reading the file is logged and reduced
                // to null, so the caller simply shows nothing.
                Logger.Error(Resources.Exception_CannotReadCorrespondingLoggerFile + e.Message);
                retVal = null;
            }

            return retVal;
        }

        /// <summary>
        /// Show fault log data to user
        /// </summary>
        protected internal void ShowOfflineFaultLogData(uint loggerFileRef)
        {
            // Without a parameter file the drive parameters needed to parse the recording cannot
            // be loaded, so nothing is shown and no message is raised.
            if (string.IsNullOrEmpty(this.ParameterFilePath)) return;

            var buffer = this.ReadReferencedFile(loggerFileRef);
            // A missing or unreadable recording ends the call silently; the error, if any, is only
            // in the log.
            if (buffer == null) return;

            // The timestamp for this reference is taken before parsing and handed unchanged to the
            // display.
            var timeStamp = this.GetLogTime(loggerFileRef);

            DataloggerConfiguration channels;
            DataloggerSampleSets samples;
            OPCx80DataLogger logParser = new OPCx80DataLogger(null);

            // The parameter file is loaded again on every call and passed to the parser as the
            // parameter source for decoding the recording.
            var device = (IDriveParameterSource)this.parameterListLoader.Load(new FileInfo(this.ParameterFilePath));
            // A parse failure shows a localized message instead of an empty chart.
            if (logParser.ReadAndParseFaultDataLogger(buffer, out channels, out samples, device))
            {
                try
                {
                    // The sample interval is derived from the parsed channel configuration; any
                    // exception from this or from the display falls into the catch below.
                    uint sampleRate = CalculateInterval(channels);
                    ((IMonitorModuleInstance)InstanceContainer.MonitorModuleInstance).ShowDataloggerData(sampleRate, ref channels, ref samples, timeStamp);
                }
                catch
                {
                    // Every error from interval calculation or display maps to one localized
                    // message, with no exception detail shown or logged.
                    var message = this.LocalizationProvider.GetTranslation(Resources.Exception_CannotOpenMoniFiles);
                    this.MessageWindowProvider.Show(message);
                }
            }
            else
            {
                var message = this.LocalizationProvider.GetTranslation(Resources.Message_CannotOpenMoniFilesPath);
                this.MessageWindowProvider.Show(message);
            }
        }

        /// <summary>
        /// Release the data provider and the file access instances
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The XML provider is disposed here; setting it to null makes a second Dispose call
            // skip it.
            if (this.xmlProvider != null)
            {
                this.xmlProvider.Dispose();
                this.xmlProvider = null;
            }
            // The file system and parameter loader are only released, not disposed, before the
            // base class cleans up its own resources.
            this.fileSystem = null;
            this.parameterListLoader = null;
            base.Dispose(disposing);
        }
    }
}
