/*
 * Creates XmlReader instances behind the IXmlReaderProvider interface. Each overload passes its
 * arguments unchanged to the matching static XmlReader.Create overload, with no defaults or
 * settings of its own.
 */
using System.IO;
using System.Xml;

namespace Core.Lib.Xml;

public class XmlReaderProvider : IXmlReaderProvider
{
     /// <summary>
     /// The caller owns the returned reader and must dispose it. The same holds for every overload
     /// here.
     /// </summary>
     public XmlReader Create(TextReader input, XmlReaderSettings settings, string baseUri)
		{
			return XmlReader.Create(input, settings, baseUri);
		}

		public XmlReader Create(TextReader input, XmlReaderSettings settings)
		{
			return XmlReader.Create(input, settings);
		}

		public XmlReader Create(Stream input, XmlReaderSettings settings, XmlParserContext inputContext)
		{
			return XmlReader.Create(input, settings, inputContext);
		}

		public XmlReader Create(TextReader input, XmlReaderSettings settings, XmlParserContext inputContext)
		{
			return XmlReader.Create(input, settings, inputContext);
		}

		public XmlReader Create(XmlReader reader, XmlReaderSettings settings)
		{
			return XmlReader.Create(reader, settings);
		}

		public XmlReader Create(Stream input, XmlReaderSettings settings, string baseUri)
		{
			return XmlReader.Create(input, settings, baseUri);
		}

		public XmlReader Create(Stream input, XmlReaderSettings settings)
		{
			return XmlReader.Create(input, settings);
		}

		public XmlReader Create(Stream input)
		{
			return XmlReader.Create(input);
		}

		/// <summary>
		/// The string overloads treat inputUri as a location for XmlReader.Create to open, not as
		/// XML text.
		/// </summary>
		public XmlReader Create(string inputUri, XmlReaderSettings settings, XmlParserContext inputContext)
		{
			return XmlReader.Create(inputUri, settings, inputContext);
		}

		public XmlReader Create(TextReader input)
		{
			return XmlReader.Create(input);
		}

		public XmlReader Create(string inputUri, XmlReaderSettings settings)
		{
			return XmlReader.Create(inputUri, settings);
		}

		public XmlReader Create(string inputUri)
		{
			return XmlReader.Create(inputUri);
		}
	}
