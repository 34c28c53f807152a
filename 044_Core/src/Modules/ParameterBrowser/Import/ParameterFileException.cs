using System;
using System.Runtime.Serialization;

namespace Core.Modules.ParameterBrowser.Import
{
    /// <summary>
    /// This is the main exception that each DriveImporter must use. 
    /// Specifies some error codes for the common parser to look for and handle.
    /// </summary>
    [Serializable]
    public class ParameterFileException : ApplicationException
    {
        #region Enums
        /// <summary>
        /// Error categories callers can switch on to decide how to report a failed import.
        /// </summary>
        public enum ErrorCode
        {
            /// <summary>
            /// Occurs when the parser has to stop due to file corruption or other non-important issue.
            /// </summary>
            InvalidParameterValue,

            /// <summary>
            /// Indicate that a group cannot be added.
            /// </summary>
            GroupValueNotFound,

            /// <summary>
            /// An I/O failure while reading the file.
            /// </summary>
            FileReadError,

            /// <summary>
            /// No recognised header line was found, so the file is not in either export format.
            /// </summary>
            NotParameterFile
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Empty Constructor
        /// </summary>
        public ParameterFileException()
            : base()
        {
            // LineNumber stays 0 here, unlike the other constructors that set -1, so the reader's
            // fill-in of the line number does not apply to exceptions built this way.
            FileName = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ParameterFileException(string message)
            : base(message)
        {
            LineNumber = -1;
            FileName = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ParameterFileException(string message, ErrorCode errorCode)
            : base(message)
        {
            LineNumber = -1;
            Error = errorCode;
            FileName = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ParameterFileException(string message, ErrorCode errorCode, string fileName)
            : base(message)
        {
            LineNumber = -1;
            Error = errorCode;
            FileName = fileName;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ParameterFileException(string message, ErrorCode errorCode, string fileName, int lineNumber)
            : base(message)
        {
            // Use this overload when the parser knows the failing line, so the reader keeps that
            // value instead of its own count.
            LineNumber = lineNumber;
            Error = errorCode;
            FileName = fileName;
        }

        /// <summary>
        /// As with the parameterless constructor, LineNumber is left at 0 rather than -1.
        /// </summary>
        public ParameterFileException(string message, Exception inner)
            : base(message, inner)
        {
            FileName = null;
        }

        /// <summary>
        /// FileName, Error and LineNumber are not restored from serialization data.
        /// </summary>
        protected ParameterFileException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            FileName = null;
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the errorcode.
        /// </summary>
        public ErrorCode Error { get; set; }

        /// <summary>
        /// Null until set; the reader fills it in when it is null or whitespace.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the linenumber.
        /// </summary>
        public int LineNumber { get; set; }

        #endregion
    }
}
