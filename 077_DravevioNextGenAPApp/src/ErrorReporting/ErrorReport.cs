/*
 * Builds a plain-text error report from an exception plus facts about the running process. The
 * constructor first runs environment preparation and base initialization. It then stores the title
 * and, when an exception is given, its flattened message chain, stack trace, application name and
 * details in fields. ToString reads those fields along with OS version, private memory and
 * bitness, which are sampled at formatting time. It lays them out with format strings looked up by
 * numeric id in a message catalog. The static helpers wrap casts and library calls behind
 * object-typed signatures.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace ErrorReporting
{
    partial class ErrorReport
    {
        public ErrorReport(string title, Exception exception, string applicationName, string details)
        {
            // Preparation and base initialization run before any property is assigned, so they
            // happen even when exception is null.
            PrepareEnvironment();
            InitializeBase(this);
            Title = title;
            // With a null exception only Title is set; ApplicationName, details, messages and
            // stack trace stay null and format as empty text in ToString.
            if (exception != null)
            {
                SetExceptionMessages(CollectExceptionMessages(exception));
                SetStackTrace((string)GetStackTraceText(exception));
                ApplicationName = applicationName;
                SetDetails(details);
            }
        }
        public string GetOsVersion()
        {
            return Environment.OSVersion.ToString();
        }
        public long GetPrivateMemorySize()
        {
            var process = Process.GetCurrentProcess();
            // The value is in bytes and is read each time ToString runs, so it reflects memory at
            // formatting time, not at construction.
            return process.PrivateMemorySize64;
        }
        public bool IsOperatingSystem64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }
        public bool IsProcess64Bit()
        {
            return Environment.Is64BitProcess;
        }
        public String Title { get; set; }
        public String ApplicationName { get; set; }

        String exceptionMessages;
        String stackTrace;
        String details;

        public string GetExceptionMessages()
        {
            return exceptionMessages;
        }
        public void SetExceptionMessages(String value)
        {
            exceptionMessages = value;
        }
        public string GetStackTrace()
        {
            return stackTrace;
        }
        public void SetStackTrace(String value)
        {
            stackTrace = value;
        }
        /// <summary>
        /// Flattens the inner-exception chain by recursion: each level's message is combined with
        /// the collected text of its inner exception through a two-placeholder catalog format. For
        /// outer "A" wrapping "B" with no further inner, the result is that format applied to "A"
        /// and "B"; a single exception yields just its own message.
        /// </summary>
        string CollectExceptionMessages(Exception exception)
        {
            if (exception == null) return null;
            string text = (string)GetMessageText(exception);
            if (GetInnerException(exception) != null)
                text = (string)FormatString(GetResourceString(266), text, CollectExceptionMessages((Exception)GetInnerException(exception)));
            return text;
        }
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // Layout: a header built from application name and details, a blank line, four
            // environment lines, a blank line, the messages, a blank line, then the stack trace
            // with no trailing newline.
            AppendFormatPair(builder, GetResourceString(296), ApplicationName, GetDetails());
            AppendNewLine(builder);
            AppendNewLine(builder);
            AppendFormatValue(builder, GetResourceString(330), GetOsVersion());
            AppendNewLine(builder);
            AppendFormatValue(builder, GetResourceString(364), GetPrivateMemorySize());
            AppendNewLine(builder);
            AppendFormatValue(builder, GetResourceString(412), IsOperatingSystem64Bit());
            AppendNewLine(builder);
            AppendFormatValue(builder, GetResourceString(450), IsProcess64Bit());
            AppendNewLine(builder);
            AppendNewLine(builder);
            AppendFormatValue(builder, GetResourceString(498), GetExceptionMessages());
            AppendNewLine(builder);
            AppendNewLine(builder);
            AppendFormatValue(builder, GetResourceString(526), GetStackTrace());
            return builder.ToString();
        }
        public String GetDetails()
        {
            return details;
        }
        public void SetDetails(String value)
        {
            details = value;
        }
        static object ReadOsVersion()
        {
            return Environment.OSVersion;
        }
        static object GetCurrentProcess()
        {
            return Process.GetCurrentProcess();
        }
        static long ReadPrivateMemorySize(object process)
        {
            return ((Process)process).PrivateMemorySize64;
        }
        static bool ReadOperatingSystem64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }
        static bool ReadProcess64Bit()
        {
            return Environment.Is64BitProcess;
        }
        static void PrepareEnvironment()
        {
            Bootstrap.Bootstrapper.dwn4slPzLYqe6();
        }
        /// <summary>
        /// Exception.StackTrace is null for an exception that was never thrown, so the report's
        /// stack trace section is then empty.
        /// </summary>
        static object GetStackTraceText(object exception)
        {
            return ((Exception)exception).StackTrace;
        }
        static object GetMessageText(object exception)
        {
            return ((Exception)exception).Message;
        }
        static object GetInnerException(object exception)
        {
            return ((Exception)exception).InnerException;
        }
        /// <summary>
        /// Every label and format in the report comes from here by numeric id, so changing wording
        /// means changing the catalog entry, not this class.
        /// </summary>
        static object GetResourceString(int id)
        {
            return MessageCatalog.MessageTable.EN57B888n1(id);
        }

        static object FormatString(object format, object first, object second)
        {
            return string.Format((string)format, first, second);
        }
        static object AppendFormatPair(object builder, object format, object first, object second)
        {
            return ((StringBuilder)builder).AppendFormat((string)format, first, second);
        }
        static object AppendNewLine(object builder)
        {
            return ((StringBuilder)builder).AppendLine();
        }
        static object AppendFormatValue(object builder, object format, object value)
        {
            return ((StringBuilder)builder).AppendFormat((string)format, value);
        }
    }
}
