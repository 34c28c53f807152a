using System;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;

namespace Dravevio.NextGenAP.Controls.Models
{
    /// <summary>
    /// Logger class for Composer library
    /// </summary>
    public class ComposerLogger : ICustomLogger
    {
        /// <summary>
        /// Gets a bool whether debug logging is enabled or not.
        /// </summary>
        public bool IsDebugEnabled => false;

        /// <summary>
        /// Gets file path of the logging file.
        /// </summary>
        public string LogFilePath => string.Empty;

        /// <summary>
        /// Gets or sets the usage collector.
        /// </summary>
        public IUsageAnalyticsCollector UsageCollector { get; set; }

        /// <summary>
        /// Debug method
        /// </summary>
        /// <param name="message">message to log</param>
        public void Debug(string message)
        {
        }

        /// <summary>
        /// Debug method
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="message">message to log</param>
        public void Debug(Type type, string message)
        {
        }

        /// <summary>
        /// Debug method
        /// </summary>
        /// <param name="moduleName">module name</param>
        /// <param name="type">type</param>
        /// <param name="message">message to log</param>
        public void Debug(string moduleName, Type type, string message)
        {
        }


        /// <summary>
        /// Error method
        /// </summary>
        /// <param name="message">message to log</param>
        public void Error(string message)
        {
        }

        /// <summary>
        /// Error method
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="message">message to log</param>
        public void Error(Type type, string message)
        {
        }

        /// <summary>
        /// Error method
        /// </summary>
        /// <param name="moduleName">module name</param>
        /// <param name="type">type</param>
        /// <param name="message">message to log</param>
        public void Error(string moduleName, Type type, string message)
        {
        }

        /// <summary>
        /// Info method
        /// </summary>
        /// <param name="message">message to log</param>
        public void Info(string message)
        {
        }

        /// <summary>
        /// Info method
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="message">message to log</param>
        public void Info(Type type, string message)
        {
        }

        /// <summary>
        /// Info method
        /// </summary>
        /// <param name="moduleName">module name</param>
        /// <param name="type">type</param>
        /// <param name="message">message to log</param>
        public void Info(string moduleName, Type type, string message)
        {
        }

        /// <summary>
        /// Warn method
        /// </summary>
        /// <param name="message">message to log</param>
        public void Warn(string message)
        {
        }

        /// <summary>
        /// Warn method
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="message">message to log</param>
        public void Warn(Type type, string message)
        {
        }

        /// <summary>
        /// Warn method
        /// </summary>
        /// <param name="moduleName">module name</param>
        /// <param name="type">type</param>
        /// <param name="message">message to log</param>
        public void Warn(string moduleName, Type type, string message)
        {
        }
    }
}
