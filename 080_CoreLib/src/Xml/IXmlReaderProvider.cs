namespace Core.Lib.Xml
{
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Provides a XMLReader
    /// </summary>
    public interface IXmlReaderProvider
    {
        /// <summary>
        /// Creates an instance of the XmlReader class by using the specified TextReader.
        /// </summary>
        /// <param name="input">The TextReader object that you want to read from.</param>
        /// <param name="settings">The XmlReaderSettings object used to configure the new XmlReader instance. This value can be null.</param>
        /// <returns>An XmlReader object.</returns>
        XmlReader Create(TextReader input, XmlReaderSettings settings, string baseUri);

        /// <summary>
        /// Creates an instance of the XmlReader class by using the specified TextReader, XmlParserContext, and XmlReaderSettings objects.
        /// </summary>
        /// <param name="input">The TextReader object that you want to read from.</param>
        /// <param name="settings">The XmlReaderSettings object used to configure the new XmlReader instance.</param>
        /// <param name="inputContext">The XmlParserContext that provides namespace, type, and document-level information for the fragment being parsed.</param>
        /// <returns>An XmlReader object.</returns>
        XmlReader Create(TextReader input, XmlReaderSettings settings, XmlParserContext inputContext);

        /// <summary>
        /// Creates an instance of the XmlReader class by using the specified TextReader, XmlParserContext, and XmlReaderSettings objects.
        /// </summary>
        /// <param name="input">The TextReader object that you want to read from.</param>
        /// <param name="settings">The XmlReaderSettings object used to configure the new XmlReader instance.</param>
        /// <returns>An XmlReader object.</returns>
        XmlReader Create(TextReader input, XmlReaderSettings settings);

        /// <summary>
        /// Creates an instance of the XmlReader class by using the specified Stream and base URI.
        /// </summary>
        /// <param name="input">The Stream object that you want to read from.</param>
        /// <param name="settings">The XmlReaderSettings object that specifies the conformance level of the XmlReader and which additional services will be supported.</param>
        /// <param name="baseUri">The base URI used to resolve external entities specified in the Stream.</param>
        /// <returns>An XmlReader object.</returns>
        XmlReader Create(Stream input, XmlReaderSettings settings, string baseUri);

        /// <summary>
        /// Creates an instance of the XmlReader class by using the specified Stream and XmlReaderSettings objects.
        /// </summary>
        /// <param name="input">The Stream object that you want to read from.</param>
        /// <param name="settings">The XmlReaderSettings object that specifies the conformance level of the XmlReader and which additional services will be supported.</param>
        /// <returns>An XmlReader object.</returns>
        XmlReader Create(Stream input, XmlReaderSettings settings);

        /// <summary>
        /// Creates an instance of the XmlReader class by using the Stream.
        /// </summary>
        /// <param name="input">The Stream object that you want to read from.</param>
        /// <returns>An XmlReader object.</returns>
        XmlReader Create(Stream input);

        /// <summary>
        /// Creates an instance of the XmlReader class by using the specified stream and XmlReaderSettings objects.
        /// </summary>
        /// <param name="input">The stream object that you want to read from.</param>
        /// <param name="settings">The XmlReaderSettings object that specifies the conformance level of the XmlReader and which additional services will be supported.</param>
        /// <param name="inputContext">The XmlParserContext object that provides namespace, type, and document-level information for the fragment being parsed.</param>
        /// <returns>An XmlReader object.</returns>
        XmlReader Create(Stream input, XmlReaderSettings settings, XmlParserContext inputContext);

        /// <summary>
        /// Creates an instance of the XmlReader class by using the URI and XmlReaderSettings and XmlParserContext objects.
        /// </summary>
        /// <param name="inputUri">The URI for the file containing the XML data.</param>
        /// <param name="settings">The XmlReaderSettings object that specifies the conformance level of the XmlReader and which additional services will be supported.</param>
        /// <param name="inputContext">The XmlParserContext object that provides namespace, type, and document-level information for the fragment being parsed.</param>
        /// <returns>An XmlReader object.</returns>
        XmlReader Create(string inputUri, XmlReaderSettings settings, XmlParserContext inputContext);

        /// <summary>
        /// Creates an instance of the XmlReader class by using the specified TextReader.
        /// </summary>
        /// <param name="input">The TextReader object you want to read from.</param>
        /// <returns>An XmlReader object.</returns>
        XmlReader Create(TextReader input);

        /// <summary>
        /// Creates an instance of the XmlReader class by using the URI and XmlReaderSettings object.
        /// </summary>
        /// <param name="inputUri">The URI for the file containing the XML data.</param>
        /// <param name="settings">The XmlReaderSettings object that specifies the conformance level of the XmlReader and which additional services will be supported.</param>
        /// <returns>
        /// An XmlReader object.
        /// </returns>
        XmlReader Create(string inputUri, XmlReaderSettings settings);

        /// <summary>
        /// Creates an instance of the XmlReader class by using the URI.
        /// </summary>
        /// <param name="inputUri">The URI for the file containing the XML data.</param>
        /// <returns>An XmlReader object.</returns>
        XmlReader Create(string inputUri);

        /// <summary>
        /// Creates an instance of the XmlReader class using the specified XmlReader and XmlReaderSettings objects.
        /// </summary>
        /// <param name="reader">The XmlReader object you are wrapping. The underlying reader must be in the Initial state if used with validation. Calling this method will change the state of the reader to Interactive. It will also move the underlying reader forward to the first node.</param>
        /// <param name="settings">The XmlReaderSettings object that specifies the characteristics of the new XmlReader instance.</param>
        /// <returns>An XmlReader object.</returns>
        XmlReader Create(XmlReader reader, XmlReaderSettings settings);
    }
}
