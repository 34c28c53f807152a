using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ParameterConverter.Common;

namespace ParameterConverter.Common.Logger
{
    /// <summary>
    /// Used to log messages.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// Logs an error message.
        /// </summary>
        /// <param name="message">
        /// The message to write.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="message"/> is a null reference.
        /// </exception>
        void LogError(string message);

        /// <summary>
        /// Logs a debug message.
        /// </summary>
        /// <param name="message">
        /// The message to write.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="message"/> is a null reference.
        /// </exception>
        void LogDebug(string message);
    }

    /// <summary>
    /// Provides a default logger.
    /// </summary>
    public static class DefaultLogger
    {
        /// <summary>
        /// Gets the default logger.
        /// </summary>
        /// <value>
        /// The default logger, never a null reference.
        /// </value>
        public static ILog Log { get; private set; }

        /// <summary>
        /// Initializes static members of the <see cref="DefaultLogger"/> class.
        /// </summary>
        static DefaultLogger()
        {
            // Until SetLog is called, messages go to Trace output.
            Log = new DiagnosticsLogger();
        }

        /// <summary>
        /// Sets the new logger.
        /// </summary>
        /// <param name="newLogger">
        /// The new logger, cannot be set to null.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// newLogger is null.
        /// </exception>
        public static void SetLog(ILog newLogger)
        {
            // Rejecting null keeps Log non-null for every caller.
            if (newLogger == null)
            {
                throw new ArgumentNullException("newLogger");
            }
            Log = newLogger;
        }
    }

    /// <summary>
    /// Uses <see cref="System.Diagnostics"/> to log messages.
    /// </summary>
    public class DiagnosticsLogger : ILog
    {
        /// <seealso cref="ILog.LogError"/>
        public void LogError(string message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            Trace.WriteLine("ParameterConverter: " + message);
        }

        /// <seealso cref="ILog.LogDebug"/>
        public void LogDebug(string message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            Trace.WriteLine("ParameterConverter: (DEBUG) " + message);

        }
    }

    /// <summary>
    /// Writes to log\ParameterConverter.log beside the assembly containing ParameterReader,
    /// creating the folder when needed.
    /// </summary>
    public class FileLogger : ILog
    {
        static readonly object LogLock;

        static FileLogger()
        {
            //Create a log folder beside the assembly and all logs will be dumped to it.
            try
            {
                string fullPath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(Core.Common.ParameterReader)).Location);
                if (!Directory.Exists(fullPath + @"\log"))
                {
                    Directory.CreateDirectory(fullPath + @"\log");
                }
                LogFile = new FileInfo(fullPath + @"\log\ParameterConverter.log");
            }
            catch
            {
                // If the folder cannot be used, the relative name resolves against the current
                // working directory.
                LogFile = new FileInfo("ParameterConverter.log");
            }
            // By default errors are logged and debug messages are not; EntryPoint later turns
            // Verbose on.
            FileLogger.Enabled = true;
            FileLogger.Verbose = false;

            LogLock = new object();
        }

        public static bool Enabled { get; set; }

        public static bool Verbose { get; set; }

        public static FileInfo LogFile { get; set; }

        private static void LogToFile(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // The lock serialises writers within this process only. The file is opened and closed
            // for every message.
            lock (LogLock)
            {
                // Any I/O failure is swallowed, so logging never throws into the caller, but that
                // message is lost.
                try
                {
                    using (StreamWriter writer = LogFile.AppendText())
                    {
                        writer.WriteLine(DateTime.Now + " " + text);
                        writer.Flush();
                    }
                }
                catch
                {
                    
                }
            }
        }

        /// <summary>
        /// When enabled, a null message makes LogToFile throw ArgumentNullException. When disabled,
        /// null is ignored.
        /// </summary>
        public void LogError(string message)
        {
            if (Enabled)
            {
                LogToFile(message);
            }
        }

        public void LogDebug(string message)
        {
            if (Enabled && Verbose)
            {
                // Concatenation turns a null message into "DEBUG: ", so LogDebug never throws for
                // null.
                LogToFile("DEBUG: " + message);
            }
        }
    }
}
