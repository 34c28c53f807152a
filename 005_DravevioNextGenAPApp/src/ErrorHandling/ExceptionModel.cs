/*
 * Gathers the details of an exception and of the running environment, for display in
 * ExceptionMessageWindow and as a plain-text report from ToString. The constructor stores the
 * title and, only when an error is given, the flattened message chain, the stack trace, and the
 * application name and version. With a null error all four stay null. The environment properties
 * are read again on every access rather than captured, so their values reflect the moment of
 * reading. ToString lays everything out in a fixed order with labels.
 */
#pragma warning disable 1591
namespace Dravevio.NextGenAP.App.ErrorHandling
{
    using System;
    using System.Diagnostics;
    using System.Text;
    using System.Windows;

    /// <summary>
    /// Model object for CustomMessageWindow
    /// </summary>
    internal class ExceptionModel
    {
        #region Properties

        public string Title { get; set; }
        public string ExceptionMessage { get; set; }
        public string StackTrace { get; set; }
        public string ApplicationName { get; set; }
        public string ApplicationVersion { get; set; }

        public string SystemVersion
        {
            get { return Environment.OSVersion.ToString(); }
        }

        public long MemoryUsage
        {
            // Fetches the current process on each call and reports its private memory in bytes.
            get { return Process.GetCurrentProcess().PrivateMemorySize64; }
        }

        public bool Is64BitOperatingSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        public bool Is64BitProcess
        {
            get { return Environment.Is64BitProcess; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates new Messageobject with the given parameters
        /// </summary>
        /// <param name="title">Title of window</param>
        /// <param name="error">The error to show</param>
        /// <param name="programmeName">Name of programme</param>
        /// <param name="programmeVersion">Version of programme</param>
        public ExceptionModel(string title, Exception error, string programmeName, string programmeVersion)
        {
            Title = title;
            // The application name and version are also skipped when error is null, so they stay
            // null too.
            if (error != null)
            {
                ExceptionMessage = GetExceptionTree(error);
                StackTrace = error.StackTrace;
                ApplicationName = programmeName;
                ApplicationVersion = programmeVersion;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Walks only the InnerException chain and joins the messages outer to inner. For example,
        /// A wrapping B gives "\r\n A\r\nB". With A, B, C the inner call returns "\r\n B\r\nC", so
        /// the result becomes "\r\n A\r\n\r\n B\r\nC".
        /// </summary>
        private string GetExceptionTree(Exception fail)
        {
            if (fail == null)
            {
                // Returns null for a null error, which leaves ExceptionMessage null.
                return null;
            }
            var error = fail.Message;
            if (fail.InnerException != null)
            {
                error = string.Format(
                    "\r\n {0}\r\n{1}",
                    error,
                    GetExceptionTree(fail.InnerException));
            }
            return error;
        }

        /// <summary>
        /// Creates string representation of object
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder returnStringBuilder = new StringBuilder();

            // Null name or version values format as empty text.
            returnStringBuilder.AppendFormat("Application : {0}, {1}", ApplicationName, ApplicationVersion);
            returnStringBuilder.AppendLine();
            returnStringBuilder.AppendLine();
            returnStringBuilder.AppendFormat("System : {0}", SystemVersion);
            returnStringBuilder.AppendLine();
            // Printed as a raw byte count with no unit conversion.
            returnStringBuilder.AppendFormat("Memory : {0}", MemoryUsage);
            returnStringBuilder.AppendLine();
            returnStringBuilder.AppendFormat("64 Bit OS : {0}", Is64BitOperatingSystem);
            returnStringBuilder.AppendLine();
            returnStringBuilder.AppendFormat("64 Bit Process : {0}", Is64BitProcess);
            returnStringBuilder.AppendLine();
            returnStringBuilder.AppendLine();
            // Each label sits on its own line, and the value follows on the next line after a
            // single leading space.
            returnStringBuilder.AppendFormat("Message\r\n {0}", ExceptionMessage);
            returnStringBuilder.AppendLine();
            returnStringBuilder.AppendLine();
            returnStringBuilder.AppendFormat("Stack Trace\r\n {0}", StackTrace);

            return returnStringBuilder.ToString();
        }

        #endregion
    }
}
