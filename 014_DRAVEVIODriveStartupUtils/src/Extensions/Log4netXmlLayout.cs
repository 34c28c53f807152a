using System.Xml;
using log4net.Core;
using log4net.Layout;

namespace DRAVEVIO.DriveStartup.Utils.Extensions
{
    /// <summary>
    /// Writes each event as a fixed set of log4net-prefixed elements; the prefix must be declared
    /// by the base layout or the writer rejects it.
    /// </summary>
    public class Log4netXmlLayout : XmlLayoutBase
    {
        /// <summary>Does the actual writing of the XML.</summary>
        /// <param name="writer">The writer to use.</param>
        /// <param name="loggingEvent">The event to write.</param>
        /// <remarks>This version has been overridden from the <see cref="XmlLayoutBase"/> because it was the
        ///     standard log4net.Appender.FileAppender which is intended for use by a single process. As we have
        ///     multiple drive startup tool instances all writing to the same file a new layout file formatter has
        ///     been implemented, consider adding towards log4net.
        ///</remarks>
        protected override void FormatXml(XmlWriter writer, LoggingEvent loggingEvent)
        {
            writer.WriteStartElement("log4net:event");

            writer.WriteStartElement("log4net:level");
            writer.WriteString(loggingEvent.Level.DisplayName);
            writer.WriteEndElement();

            writer.WriteStartElement("log4net:message");
            writer.WriteString(loggingEvent.RenderedMessage);
            writer.WriteEndElement();

            writer.WriteStartElement("log4net:type");
            // The type and exception elements are always written, empty when there is no
            // exception, so readers can expect every element to be present.
            if (loggingEvent.ExceptionObject != null)
            {
                writer.WriteString(loggingEvent.ExceptionObject.ToString());
            }

            writer.WriteEndElement();

            writer.WriteStartElement("log4net:exception");
            if (loggingEvent.ExceptionObject != null)
            {
                // The type element already holds ToString(), which includes the stack trace, so
                // this repeats it on its own.
                writer.WriteString(!string.IsNullOrEmpty(loggingEvent.ExceptionObject.StackTrace) ? loggingEvent.ExceptionObject.StackTrace : string.Empty);
            }

            writer.WriteEndElement();

            writer.WriteStartElement("log4net:logger");
            writer.WriteString(loggingEvent.LoggerName ?? "");
            writer.WriteEndElement();

            writer.WriteStartElement("log4net:timestamp");
            // Uses the current culture and five fraction digits, for example 20240101 134502
            // 12345; a sub-millisecond digit pair is always included.
            writer.WriteString(loggingEvent.TimeStamp.ToString("yyyyMMdd HHmmssfffff"));
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
