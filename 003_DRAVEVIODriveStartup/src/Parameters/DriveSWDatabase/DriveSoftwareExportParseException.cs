using System;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Parameters.DriveSWDatabase
{
    /// <remarks>This Class is derived from Exception and can be thrown when the csv drive software export file cannot be parsed.
    /// </remarks>
    public class DriveSoftwareExportParseException : ApplicationException
    {
        private string parsedText;
        public DriveSoftwareExportParseException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Keeps the text that failed to parse so that callers can report it along with the
        /// message.
        /// </summary>
        public DriveSoftwareExportParseException(string message, string parsedText)
            : base(message)
        {
            this.ParsedText = parsedText;
        }

        public string ParsedText
        {
            get { return parsedText; }
            // Set only by the constructor, so it is null when the message-only overload is used.
            private set { parsedText = value; }
        }
    }
}
