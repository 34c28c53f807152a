/*
 * Adapts Prism's ILoggerFacade and the project's ICustomLogger onto one set of per-level methods.
 * Every public Debug, Info, Warn and Error overload narrows to its three-argument form, filling a
 * missing module name with an empty string and a missing type with null. That form then hands off
 * to the matching private Write method. Prism's Log call is routed the same way by its category,
 * and the constructor forwards text raised by two static LogInfoEvent sources into Info. The
 * usage-analytics collector is held as settable state for callers.
 */
using Core.Lib;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Microsoft.Practices.Prism.Logging;
using System;
using System.Text;

namespace Core.Utils
{
    public class CustomLogger : ILoggerFacade, ICustomLogger
    {
        private IUsageAnalyticsCollector usageCollector;

        /// <summary>
        /// Subscribes to two static events, so every instance created adds its own handlers and
        /// receives each message raised after construction.
        /// </summary>
        public CustomLogger()
        {
            SystemOnFly.Common.Utils.DataParser.LogInfoEvent += (s) =>
            {
                // Forwarded text goes through the one-argument Info path, so it carries no module
                // name or type.
                this.Info(s);
            };
            Parameter.LogInfoEvent += (s) =>
            {
                this.Info(s);
            };
        }

        public void Debug(string message)
        {
            Debug(string.Empty, null, message);
        }

        public void Debug(Type type, string message)
        {
            Debug(string.Empty, type, message);
        }

        public void Debug(string moduleName, Type type, string message)
        {
            WriteDebug(moduleName, type, message);
        }

        public void Error(string message)
        {
            Error(string.Empty, null, message);
        }

        public void Error(Type type, string message)
        {
            Error(string.Empty, type, message);
        }

        public void Error(string moduleName, Type type, string message)
        {
            WriteError(moduleName, type, message);
        }

       

        public void Info(string message)
        {
            Info(string.Empty, null, message);
        }

        public void Info(Type type, string message)
        {
            Info(string.Empty, type, message);
        }

        public void Info(string moduleName, Type type, string message)
        {
            WriteInfo(moduleName, type, message);
        }

        /// <summary>
        /// Priority is not consulted; only the category picks the level, and every routed call
        /// passes no module name or type.
        /// </summary>
        public void Log(string message, Category category, Priority priority)
        {
            switch (category)
            {
                case Category.Debug:
                    Debug(string.Empty, null, message);
                    break;
                case Category.Exception:
                    Error(string.Empty, null, message);
                    break;
                case Category.Info:
                    Info(string.Empty, null, message);
                    break;
                case Category.Warn:
                    Warn(string.Empty,null,message);
                    break;
                // An unknown category value, such as an integer cast to Category, logs a fixed
                // error attributed to CustomLogger instead of the caller's message.
                default:
                    Error(string.Empty, typeof(CustomLogger), "No logger category is matching");
                    break;
            }
        }

        public void Warn(string message)
        {
            Warn(string.Empty, null, message);
        }

        public void Warn(Type type, string message)
        {
            Warn(string.Empty, type, message);
        }

        public void Warn(string moduleName, Type type, string message)
        {
            WriteWarn(moduleName, type, message);
        }

        private string getLogMessage(string moduleName, Type type, string message)
        {
            StringBuilder logMessage = new StringBuilder();

            if (!string.IsNullOrEmpty(moduleName))
            {
                logMessage.Append(string.Format("[Module: {0}", moduleName));
                logMessage.Append("]");
            }

            if (type != null)
            {
                logMessage.Append(string.Format("[Type: {0}", type));
                logMessage.Append("]");
            }

            logMessage.Append(string.Format("[Message: {0}]", message));

            return logMessage.ToString();
        }

        private void WriteDebug(string moduleName, Type type, string message)
        {
        }

        private void WriteError(string moduleName, Type type, string message)
        {
        }

        private void WriteInfo(string moduleName, Type type, string message)
        {
        }

        private void WriteWarn(string moduleName, Type type, string message)
        {
        }

        /// <summary>
        /// Reported as a fixed false regardless of instance state.
        /// </summary>
        public bool IsDebugEnabled => false;

        public string LogFilePath => string.Empty;

        /// <summary>
        /// Plain get and set over usageCollector with no validation, so null may be assigned.
        /// </summary>
        public IUsageAnalyticsCollector UsageCollector
        {
            get
            {
                return usageCollector;
            }
            set
            {
                usageCollector = value;
            }
        }
    }
}
