using System;
using System.Runtime.CompilerServices;
using Core.Lib.UsageAnalytics;

namespace Core.Lib.Interface
{
    /// <summary>
    /// Logging facade; each level has overloads with and without the source type and module name.
    /// </summary>
    public interface ICustomLogger
    {
        IUsageAnalyticsCollector UsageCollector { get; set; }

        /// <summary>
        /// Gets a value indicating whether this object would log.
        /// </summary>
        bool IsDebugEnabled { get; }

        /// <summary>
        /// Path of the log file being written.
        /// </summary>
        string LogFilePath { get; }

        /// <summary>
        /// The method called when debug message is created.
        /// </summary>
        /// <param name="message">Messape to be desplayed.</param>
        void Debug(string message);

        /// <summary>
        /// The method called when debug message is created.
        /// </summary>
        /// <param name="type">Type of the object, which created this error message.</param>
        /// <param name="message">Messape to be desplayed.</param>
        void Debug(Type type, string message);

        /// <summary>
        /// The method called when debug message is created.
        /// </summary>
        /// <param name="type">Type of the object, which created this error message.</param>
        /// <param name="message">Messape to be desplayed.</param>
        void Debug(string moduleName, Type type, string message);


        /// <summary>
        /// The method called when an error is created.
        /// </summary>
        /// <param name="message">Error message to be desplayed.</param>
        void Error(string message);

        /// <summary>
        /// The method called when an error is created.
        /// </summary>
        /// <param name="type">Type of the object, which created this error message.</param>
        /// <param name="message">Error message to be desplayed.</param>
        void Error(Type type, string message);

        /// <summary>
        /// The method called when an error is created.
        /// </summary>
        /// <param name="type">Type of the object, which created this error message.</param>
        /// <param name="message">Error message to be desplayed.</param>
        void Error(string moduleName, Type type, string message);

        /// <summary>
        /// The method called when info message is created.
        /// </summary>
        /// <param name="message">Warning message to be desplayed.</param>
        void Info(string message);

        /// <summary>
        /// The method called when info message is created.
        /// </summary>
        /// <param name="type">Type of the object, which created this message.</param>
        /// <param name="message">Info message to be desplayed.</param>
        void Info(Type type, string message);

        /// <summary>
        /// The method called when info message is created.
        /// </summary>
        /// <param name="type">Type of the object, which created this message.</param>
        /// <param name="message">Info message to be desplayed.</param>
        void Info(string moduleName, Type type, string message);

        /// <summary>
        /// The method called when an warning is created.
        /// </summary>
        /// <param name="message">Warning message to be desplayed.</param>
        void Warn(string message);

        /// <summary>
        /// The method called when an warning is created.
        /// </summary>
        /// <param name="type">Type of the object, which created this warning message.</param>
        /// <param name="message">Warning message to be desplayed.</param>
        void Warn(Type type, string message);

        /// <summary>
        /// The method called when an warning is created.
        /// </summary>
        /// <param name="type">Type of the object, which created this warning message.</param>
        /// <param name="message">Warning message to be desplayed.</param>
        void Warn(string moduleName, Type type, string message);
    }
}
