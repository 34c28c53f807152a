/*
 * Reads the version attribute from the first content element of an XML file or stream, stepping
 * past a signature wrapper when the document is signed; writing is refused. Both GetVersion
 * overloads follow the same path, return an empty string for empty input or a missing attribute,
 * and dispose the reader once it is created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DRAVEVIO.DriveStartup.Utils.Encryption;

namespace DRAVEVIO.DriveStartup.Versioning
{
	public class XmlVersioning : IVersioning
	{
		public bool Readonly => true;

		public IEnumerable<string> SupportedExtensions => new List<string>() { Constants.XML_EXTENSION };

		public string VersioningType => Constants.XML_TAG;
		public string GetVersion(string fileName)
		{
			XmlReader reader;

			if (string.IsNullOrEmpty(fileName))
			{
				return string.Empty;
			}
			reader = XmlReader.Create(fileName);
			try
			{
				if (SignedXMLLoader.IsSignedDocument(fileName))
				{
					SignedXMLLoader.MoveToDocumentContent(reader);
				}
				reader.Read();
				// MoveToContent skips the declaration, comments and whitespace so the
				// start-element test sees an element.
				reader.MoveToContent();
				if (reader.IsStartElement() && reader.MoveToAttribute(Constants.VERSION_ATTRIBUTE_TAG))
				{
					reader.ReadAttributeValue();
					return reader.Value;
				}
				return string.Empty;
			}
			finally
			{
				if (reader != null)
				{
					reader.Dispose();
				}
			}
		}

		public string GetVersion(System.IO.Stream xml)
		{
			XmlReader reader;

			if (xml == null || xml == Stream.Null)
			{
				return string.Empty;
			}
			// Rewinds so the reader starts at the beginning even if the caller already read from
			// the stream.
			xml.Seek(0, SeekOrigin.Begin);
			reader = XmlReader.Create(xml);
			try
			{
				if (SignedXMLLoader.IsSignedDocument(xml))
				{
					SignedXMLLoader.MoveToDocumentContent(reader);
				}
				reader.Read();
				reader.MoveToContent();
				if (reader.IsStartElement() && reader.MoveToAttribute(Constants.VERSION_ATTRIBUTE_TAG))
				{
					reader.ReadAttributeValue();
					return reader.Value;
				}
				return string.Empty;
			}
			finally
			{
				if (reader != null)
				{
					reader.Dispose();
				}
			}
		}
		
		public void SetVersion(string fileName, string version)
		{
			throw new NotSupportedException();
		}
	}
}
