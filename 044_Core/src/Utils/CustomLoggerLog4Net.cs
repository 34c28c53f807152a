namespace Core.Utils
{
    using Core.Lib.Interface;
    using Core.Lib.UsageAnalytics;
    using Microsoft.ApplicationInsights;
    using Microsoft.Practices.Prism.Logging;
    using System;
    using System.Linq;
    using System.Text;
    using log4net;
    using log4net.Appender;
    using log4net.Repository.Hierarchy;

    public class CustomLoggerLog4Net : ILoggerFacade, ICustomLogger
    {
        #region Properties And Contructor region

        private static readonly ILog _log = LogManager.GetLogger("DlzLogger");

        /// <summary>
        /// This lets callers skip building costly debug text when the level is off.
        /// </summary>
        public bool IsDebugEnabled => _log.IsDebugEnabled;

        // Have for generating log file in custom folder
        static CustomLoggerLog4Net()
        {
            // The static constructor runs before any member of this class is used, so the XML
            // configuration is loaded before the first entry is written.
            log4net.Config.XmlConfigurator.Configure();
        }

        // Finds out Log file path from log4net configuration
        public string LogFilePath
        {
            get
            {
                // Get the current logger repository
                if (!(LogManager.GetRepository() is Hierarchy hierarchy))
                {
                    // Callers get an empty string rather than null whenever no file path can be
                    // found.
                    return string.Empty;
                }
                // Get the Root Logger
                var rootLogger = hierarchy.Root;
                if (!(rootLogger?.Appenders is { } appendersList))
                {
                    return string.Empty;
                }
                // OfType also matches subclasses such as RollingFileAppender. Only appenders on
                // the root logger are examined, and the first one wins.
                var fileAppenderReferences = appendersList.OfType<FileAppender>();
                var fileAppender = fileAppenderReferences.FirstOrDefault();
                return fileAppender != null ? fileAppender.File : string.Empty;
            }
        }

        public IUsageAnalyticsCollector UsageCollector { get; set; }

        #endregion Properties And Contructor region

        #region Methods

        /// <summary>
        /// Logs the given message.
        /// </summary>
        /// <param name="message">Message to log.</param>
        /// <param name="category">The message category.</param>
        /// <param name="priority">Not used.</param>
        public void Log(string message, Category category, Priority priority)
        {
            // Exceptions are routed to InternalError before the switch, so the default branch only
            // sees values outside the four known categories.
            if (category == Category.Exception)
            {
                InternalError(string.Empty, null, message);
                return;
            }

            switch (category)
            {
                case Category.Debug:
                    InternalDebug(string.Empty, null, message);
                    break;

                case Category.Info:
                    InternalInfo(string.Empty, null, message);
                    break;

                case Category.Warn:
                    InternalWarn(string.Empty, null, message);
                    break;

                default:
                    InternalError(string.Empty, typeof(CustomLoggerLog4Net), "Received and unknown message category: ");
                    break;
            }
        }

        /// <summary>
        /// Logs with DEBUG priority.
        /// </summary>
        /// <param name="message">message to log.</param>
        public void Debug(string message)
        {
            InternalDebug(string.Empty, null, message);
        }

        /// <summary>
        /// Logs with DEBUG priority.
        /// </summary>
        /// <param name="type">The Type in which the log has been generated.</param>
        /// <param name="message">message to log.</param>
        public void Debug(Type type, string message)
        {
            InternalDebug(string.Empty, type, message);
        }

        /// <summary>
        /// Logs with DEBUG priority.
        /// </summary>
        /// <param name="type">The Type in which the log has been generated.</param>
        /// <param name="message">message to log.</param>
        /// <param name="moduleName">The name of the module in which the log has been generated.</param>
        public void Debug(string moduleName, Type type, string message)
        {
            InternalDebug(moduleName, type, message);
        }

        /// <summary>
        /// Logs as Error level.
        /// </summary>
        /// <param name="message">message to log.</param>
        public void Error(string message)
        {
            InternalError(string.Empty, null, message);
        }

        /// <summary>
        /// Logs as Error level.
        /// </summary>
        /// <param name="type">The Type in which the log has been generated.</param>
        /// <param name="message">message to log.</param>
        public void Error(Type type, string message)
        {
            InternalError(string.Empty, type, message);
        }

        /// <summary>
        /// Logs as Error level.
        /// </summary>
        /// <param name="type">The Type in which the log has been generated.</param>
        /// <param name="message">message to log.</param>
        /// <param name="moduleName">The name of the module in which the log has been generated.</param>
        public void Error(string moduleName, Type type, string message)
        {
            InternalError(moduleName, type, message);
        }

        public void Info(string message)
        {
            InternalInfo(string.Empty, null, message);
        }

        public void Info(Type type, string message)
        {
            InternalInfo(string.Empty, type, message);
        }

        public void Info(string moduleName, Type type, string message)
        {
            InternalInfo(moduleName, type, message);
        }

        public void Warn(string message)
        {
            InternalWarn(string.Empty, null, message);
        }

        public void Warn(Type type, string message)
        {
            InternalWarn(string.Empty, type, message);
        }

        public void Warn(string moduleName, Type type, string message)
        {
            InternalWarn(moduleName, type, message);
        }

        /// <summary>
        /// The stack walk for the caller name runs only when the level is enabled and no module
        /// name was given, but the message is still built and handed to log4net, which drops it if
        /// the level is off.
        /// </summary>
        private void InternalDebug(string moduleName, Type type, string message)
        {
            // Resolve the caller only if Debug logging is enabled.
            if (_log.IsDebugEnabled && string.IsNullOrEmpty(moduleName))
            {
                moduleName = GetCallerModuleName();
            }

            string debugMessage = GetLogMessage(moduleName, type, message);

            _log.Debug(debugMessage);
        }

        private void InternalError(string moduleName, Type type, string message)
        {
            // The Error level check only decides whether the caller is resolved. Analytics below
            // are published even when Error output is disabled.
            if (_log.IsErrorEnabled && string.IsNullOrEmpty(moduleName))
            {
                moduleName = GetCallerModuleName();
            }

            string debugMessage = GetLogMessage(moduleName, type, message);
            _log.Error(debugMessage);
            // This is skipped while UsageCollector is unassigned. The published text is the same
            // prefixed message that was written to the log.
            UsageCollector?.PublishEventData(EventNames.ExceptionOccourred, UsageCollector.PropertiesFactory.GetErrorLogProperty(debugMessage));
        }

        /// <summary>
        /// Log a message string with the Info level.
        /// </summary>
        /// <param name="moduleName">The name of the module in which the log has been generated.</param>
        /// <param name="type">The Type in which the log has been generated.</param>
        /// <param name="message">The message.</param>
        private void InternalInfo(string moduleName, Type type, string message)
        {
            // Resolve the caller only if Info log level is set.
            if (_log.IsInfoEnabled && string.IsNullOrEmpty(moduleName))
            {
                moduleName = GetCallerModuleName();
            }

            string infoMessage = GetLogMessage(moduleName, type, message);

            // Log to log4Net
            _log.Info(infoMessage);
        }

        private void InternalWarn(string moduleName, Type type, string message)
        {
            // Resolve the caller only if Warning log level is set.
            if (_log.IsWarnEnabled && string.IsNullOrEmpty(moduleName))
            {
                moduleName = GetCallerModuleName();
            }

            string warnWessage = GetLogMessage(moduleName, type, message);

            // Log to log4Net
            _log.Warn(warnWessage);
        }

        #endregion Methods

        #region Common functionalities

        // Added to find out the name of the module which calling CustomLogger.
        // This portion of code will resolve multiple _log.Info/Debug statement architue in each module.
        // Now we will find out the module name and function name using StackTrace so that it will reduce configuring _log.Info/_log.Debug across each module
        private static string GetCallerModuleName(int skipStackFrameCount)
        {
            try
            {
                var stackFrame = new System.Diagnostics.StackTrace().GetFrame(skipStackFrameCount);
                System.Reflection.MethodBase methodBase = null;
                if (stackFrame != null)
                {
                    methodBase = stackFrame.GetMethod();
                }

                if (methodBase == null)
                {
                    return string.Empty;
                }

                // DeclaringType can be null for some methods. The resulting exception lands in the
                // catch below, and the caller name comes back empty.
                var callingClassName = $"{methodBase.DeclaringType.Name}.{methodBase.Name}";
                return callingClassName;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Frame 0 is the overload taking a count, frame 1 is this method and frame 2 is an
        /// InternalXxx method, so scanning starts at frame 3. Frames 3 to 7 are tried, and the
        /// first one that is not a logger frame is returned. Example: Debug(string) called from
        /// MainViewModel.Load gives frame 3 as CustomLoggerLog4Net.Debug, which is skipped, and
        /// frame 4 as "MainViewModel.Load".
        /// </summary>
        private static string GetCallerModuleName()
        {
            const int FirstStackFrameCount = 3;
            const int MaxStackFrameCount = 5;
            for (int skipStackFrameCount = FirstStackFrameCount; skipStackFrameCount < FirstStackFrameCount + MaxStackFrameCount; skipStackFrameCount++)
            {
                string callerModuleName = GetCallerModuleName(skipStackFrameCount);

                // Skip the frames which belong to the logger itself
                if (callerModuleName.Contains(nameof(CustomLoggerLog4Net)) || callerModuleName.Contains("CustomLogger"))
                {
                    continue;
                }

                return callerModuleName;
            }

            // All five frames belonged to the logger, so the entry gets no caller prefix.
            return string.Empty;
        }

        /// <summary>
        /// Appends the given module name and class name to the Message
        /// </summary>
        /// <param name="moduleName"></param>
        /// <param name="type"></param>
        /// <param name="message"></param>
        private string GetLogMessage(string moduleName, Type type, string message)
        {
            // Parts that are empty or null are left out. Example: ("MainViewModel.Load",
            // typeof(Foo), "done") gives "MainViewModel.Load : NsName.Foo : done", because
            // Append(Type) writes the full type name.
            StringBuilder sb = new();
            if (!string.IsNullOrEmpty(moduleName))
            {
                sb.Append(moduleName);
                sb.Append(" : ");
            }

            if (type != null)
            {
                sb.Append(type);
                sb.Append(" : ");
            }

            sb.Append(message);
            return sb.ToString();
        }

        #endregion

    }
}
