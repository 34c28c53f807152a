/*
 * Records an exception and can report it by email. HandleException builds a header line from the
 * version and the entry assembly's version, adds the full exception text, and writes both to the
 * logger and to a per-version log file under the common documents folder. It then asks the dialog
 * provider whether to report. If the answer is true, the exception text is written to a second
 * file and emailed as an attachment, with the header as the body. The constructor's version picks
 * both file names, and failures are logged rather than rethrown.
 */
namespace Core.Common
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.IO.Abstractions;
    using System.Reflection;
    using System.Text;
    using Core.Lib.BaseClass;
    using Core.Lib.Emailing;
    using Core.Lib.Interface;
    using Core.Lib.Utils;

    public class ExceptionHandler
    {
        private readonly IEmailSender _emailSender;
        private readonly IErrorDialogProvider _errorDialogProvider;
        private readonly IFileSystem _fileSystem;
        private readonly DriveUserVersion _version;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionHandler"/> class.
        /// </summary>
        /// <param name="version">The driver version.</param>
        /// <param name="fileSystem">A file system object.</param>
        /// <param name="errorDialogProvider">A window that allows the user to create an issue report.</param>
        /// <param name="emailSender">Sends emails.</param>
        public ExceptionHandler(DriveUserVersion version, IFileSystem fileSystem, IErrorDialogProvider errorDialogProvider, IEmailSender emailSender)
        {
            this._emailSender = emailSender;
            this._version = version;
            this._fileSystem = fileSystem;
            this._errorDialogProvider = errorDialogProvider;
        }

        /// <summary>
        /// Commissioning gets its own file name, while every other version shares the second one.
        /// </summary>
        private string ExceptionLogPath => this._version == DriveUserVersion.Commissioning ? "SMU_Exceptions.log" : "VerticalGlaze_Exceptions.log";

        private string ReportedExceptionLogPath => this._version == DriveUserVersion.Commissioning ? "SMU_Exceptions_Reported.log" : "VerticalGlaze_Exceptions_Reported.log";

        /// <summary>
        /// Handle an exception that was thrown.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="willCloseApplication">If the application will close.</param>
        public void HandleException(Exception exception, bool willCloseApplication)
        {
            string getStackTrace;

            // A null exception is ignored without logging or showing the dialog.
            if (exception == null)
            {
                return;
            }

            try
            {
                string getExceptionLog = this.GetExceptionLog();

                Logger.Instance?.Error(getExceptionLog);

                getStackTrace = this.GetStackTrace(exception);

                Logger.Instance?.Error(getStackTrace);

                // The file is written before the dialog, so the local record exists whatever the
                // user picks; if writing fails, the catch below logs it and no dialog appears.
                this.WriteToFile(getExceptionLog, getStackTrace);

                if (this._errorDialogProvider.ShowDialog(willCloseApplication))
                {
                    this.ResendExceptionWithAttachment(getExceptionLog, getStackTrace);
                }
            }
            catch (Exception e)
            {
                // Errors from any step are only logged, so handling one exception never throws a
                // new one to the caller.
                Logger.Instance?.Error(e.ToString());
            }
        }

        private string CreateExceptionFile(string content, string fileName)
        {
            string path = this._fileSystem.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "DRAVALIX", fileName);
            this._fileSystem.Directory.CreateDirectory(this._fileSystem.Path.GetDirectoryName(path));

            // File.Create replaces any existing file, so the attachment holds only the current
            // report.
            using (Stream stream = this._fileSystem.File.Create(path))
            {
                // convert string to stream
                byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(content);

                stream.Write(byteArray, 0, byteArray.Length);
            }

            return path;
        }

        private string GetExceptionLog()
        {
            // Uses the calling assembly when there is no entry assembly, which can happen when the
            // process was not started from a managed executable.
            string location = Assembly.GetEntryAssembly()?.Location ?? Assembly.GetCallingAssembly().Location;

            AssemblyName assemblyName = AssemblyName.GetAssemblyName(location);

            // Despite the variable name, this is the date the exception is handled, formatted with
            // the invariant culture so the text is the same on any locale.
            var buildDate = DateTime.Now.ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);

            string exceptionLog = $"TrackIQ {this._version} Application {assemblyName.Version}, {buildDate} ";
            return exceptionLog;
        }

        private void WriteToFile(string key, string content)
        {
            StreamWriter streamWriter;

            var path = this._fileSystem.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "DRAVALIX", this.ExceptionLogPath);
            this._fileSystem.Directory.CreateDirectory(this._fileSystem.Path.GetDirectoryName(path));

            // CreateText truncates the log, so the file only ever holds the most recent exception
            // rather than a history.
            streamWriter = this._fileSystem.File.CreateText(path);

            try
            {
                streamWriter.WriteLine(key);
                streamWriter.WriteLine(content);
                streamWriter.Close();
            }
            finally
            {
                // dispose
                if (streamWriter != null)
                {
                    // The finally block disposes the writer even if a WriteLine throws; after the
                    // Close above, this second release has no further effect.
                    streamWriter.Dispose();
                }
            }
        }

        private string GetStackTrace(Exception exception)
        {
            StringBuilder message = new StringBuilder();
            message.AppendLine($"Exception Log, TrackIQ {this._version} Drive Application");
            message.AppendLine("Data:");
            // Exception.ToString includes the type, message, inner exceptions and stack trace, so
            // the whole chain ends up in both the log and the report.
            message.Append(exception.ToString());

            return message.ToString();
        }

        private void ResendExceptionWithAttachment(string key, string content)
        {
            try
            {
                // send email
                var email = new EmailDefinition(
                    "support@company.example",
                    "DRAVALIX CUSTOMER REPORT: TrackIQ Drive Exception",
                    key,
                    null, // Attachments
                    null, // Cc
                    null); // Bcc

                // The report reaches the recipient only as this attachment, so a failure here
                // skips the send.
                string getExceptionFile = this.CreateExceptionFile(content, this.ReportedExceptionLogPath);

                email.Attachments.Add(getExceptionFile);

                this._emailSender.Send(email);
            }
            catch (Exception ex)
            {
                // A failed send is only logged here, so HandleException's own catch never sees it.
                Logger.Instance?.Error(ex.ToString());
            }
        }
    }
}
