namespace Core.Lib.Xml
{
    using System.IO;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Provides a XmlWriter
    /// </summary>
    public interface IXmlWriterProvider
    {
        /// <summary>
        /// Creates an instance of the XmlWriter class using the specified file and XmlWriterSettings object.
        /// </summary>
        /// <returns>An XmlWriter object.</returns>
        XmlWriter Create(StringBuilder output, XmlWriterSettings settings);

        /// <summary>
        /// Creates an instance of the <see cref="XmlWriter"/> class using the specified file.
        /// </summary>
        /// <returns>An XmlWriter object.</returns>
        XmlWriter Create(StringBuilder output);

        /// <summary>
        /// Creates an instance of the XmlWriter class using the specified file and XmlWriterSettings object.
        /// </summary>
        /// <param name="output">The TextWriter object you want to write to.</param>
        /// <param name="settings">The XmlWriterSettings object used to configure the new XmlWriter instance. If this is a null reference, the XmlWriter will be configured for XML conformance and have default settings for the XmlWriterSettings.CheckCharacters, XmlWriterSettings.NewLineChars properties, and XmlWriterSettings.NewLineHandling properties.</param>
        /// <returns>An XmlWriter object.</returns>
        XmlWriter Create(TextWriter output, XmlWriterSettings settings);

        /// <summary>
        /// Creates an instance of the XmlWriter class using the specified file.
        /// </summary>
        /// <param name="output">The TextWriter object you want to write to.</param>
        /// <returns>An XmlWriter object.</returns>
        XmlWriter Create(TextWriter output);

        /// <summary>
        /// Creates an instance of the XmlWriter class using the specified file and XmlWriterSettings object. The type of output generated (such as XML 1.0 or XML fragment), the checking of XML rules, and the line-breaking behavior is based on the specified XmlWriterSettings object.
        /// </summary>
        /// <param name="output">The stream to which you want to write. The XmlWriter writes XML 1.0 text syntax and appends it to the specified stream.</param>
        /// <param name="settings">The XmlWriterSettings object used to configure the new XmlWriter instance. If this is a null reference, the XmlWriter will be configured for XML conformance and have default settings for the XmlWriterSettings.CheckCharacters, XmlWriterSettings.NewLineChars properties, and XmlWriterSettings.NewLineHandling properties.</param>
        /// <returns>An XmlWriter object.</returns>
        XmlWriter Create(Stream output, XmlWriterSettings settings);

        /// <summary>
        /// Creates an instance of the XmlWriter class using the specified stream.
        /// </summary>
        /// <param name="output">The stream to which you want to write. The XmlWriter writes XML 1.0 text syntax and appends it to the specified stream.</param>
        /// <returns>An XmlWriter object.</returns>
        XmlWriter Create(Stream output);

        /// <summary>
        /// Creates an instance of the XmlWriter class using the specified file name and XmlWriterSettings object. The type of output generated (such as XML 1.0 or XML fragment), the checking of XML rules, and the line-breaking behavior is based on the specified XmlWriterSettings object.
        /// </summary>
        /// <param name="outputFileName">The file to which you want to write. The XmlWriter creates a file at the specified path and writes XML 1.0 text syntax to it.</param>
        /// <param name="settings">The XmlWriterSettings object used to configure the new XmlWriter instance. If this is a null reference, the XmlWriter is configured for XML conformance and has default settings for the XmlWriterSettings.CheckCharacters, XmlWriterSettings.NewLineChars, and XmlWriterSettings.NewLineHandling properties.</param>
        /// <returns>An XmlWriter object.</returns>
        XmlWriter Create(string outputFileName, XmlWriterSettings settings);

        /// <summary>
        /// Creates an instance of the XmlWriter class using the specified file name.
        /// </summary>
        /// <param name="outputFileName">The file to which you want to write. The XmlWriter creates a file at the specified path and writes XML 1.0 text syntax to it. This value cannot be null.</param>
        /// <returns>An XmlWriter object.</returns>
        XmlWriter Create(string outputFileName);

        /// <summary>
        /// Creates an instance of the XmlWriter class using the specified XmlWriter object.
        /// </summary>
        /// <param name="output">The XmlWriter that you are wrapping.</param>
        /// <returns>Returns an XmlWriter object.</returns>
        XmlWriter Create(XmlWriter output);

        /// <summary>
        /// Creates an instance of the XmlWriter class using the specified XmlWriter and XmlWriterSettings objects.
        /// </summary>
        /// <param name="output">The XmlWriter object that you are wrapping.</param>
        /// <param name="settings">The XmlWriterSettings object that specifies the new XmlWriter instance's conformance level and which additional features are supported.</param>
        /// <returns>An XmlWriter object.</returns>
        XmlWriter Create(XmlWriter output, XmlWriterSettings settings);
    }
}
