using System;
using System.IO.Abstractions;
using log4net;

namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>
    /// The start-up wizard's log: writes through the log4net logger of the given name; the log
    /// file is the given file or pattern in the given folder.
    /// </summary>
    public class DSLoggerManager : IDSLoggerManager
    {
        private readonly ILog log;
        private readonly string logLocation;
        private readonly string loggerName;
        private readonly IFileSystem fileSystem;

        public DSLoggerManager(string logLocation, string loggerName, IFileSystem fileSystem)
        {
            this.logLocation = logLocation;
            this.loggerName = loggerName;
            this.fileSystem = fileSystem;
            log = LogManager.GetLogger(loggerName ?? nameof(DSLoggerManager));
        }

        public void DebugLog(string message) => log.Debug(message);

        public void DebugLog(string message, params object[] args) => log.DebugFormat(message, args);

        public void DebugLog(Exception exception) => log.Debug(exception.Message, exception);

        public void DebugLog(Exception exception, string message) => log.Debug(message, exception);

        /// <summary>
        /// A location that names a file is the log file; a folder holds the file of the logger's name.
        /// </summary>
        public string GetLogFileFullName()
        {
            if (string.IsNullOrEmpty(logLocation) || fileSystem.Path.HasExtension(logLocation))
            {
                return logLocation;
            }

            return fileSystem.Path.Combine(logLocation, loggerName + ".log");
        }

        public void LogCritical(string message) => log.Fatal(message);

        public void LogCritical(string message, params object[] args) => log.FatalFormat(message, args);

        public void LogCritical(Exception ex) => log.Fatal(ex.Message, ex);

        public void LogError(string message) => log.Error(message);

        public void LogError(string message, params object[] args) => log.ErrorFormat(message, args);

        public void LogError(Exception ex, string message) => log.Error(message, ex);

        public void LogError(Exception ex) => log.Error(ex.Message, ex);

        public void LogErrorFormat(string message, params object[] args) => log.ErrorFormat(message, args);

        public void LogImportantInfo(string message) => log.Info(message);

        public void LogImportantInfo(string message, params object[] args) => log.InfoFormat(message, args);

        public void LogInfo(string message, params object[] args) => log.InfoFormat(message, args);

        public void LogInformation(string message) => log.Info(message);

        public void LogInformation(string message, params object[] args) => log.InfoFormat(message, args);

        /// <summary>
        /// Writes what the program runs on: the program version, the machine's system and the runtime.
        /// </summary>
        public void LogRuntimeInfo()
        {
            log.InfoFormat("Program version {0}, {1}, CLR {2}", DirectoryUtils.GetProgramVersion(), Environment.OSVersion, Environment.Version);
        }

        public void LogWarning(string message) => log.Warn(message);

        public void LogWarning(string message, params object[] args) => log.WarnFormat(message, args);
    }
}
