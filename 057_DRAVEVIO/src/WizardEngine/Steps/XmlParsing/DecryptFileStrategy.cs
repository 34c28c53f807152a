/*
 * Decrypts an XML file or string when the decryption service finds it needed, then passes the
 * result to a wrapped strategy that does the parsing. Each overload calls Cleanup on the service
 * before loading and again in a finally block, so it also runs when decryption or parsing throws.
 */
using System.IO;
using System.Xml;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.WizardEngine.Steps.XmlParsing
{
	public class DecryptFileStrategy : IXmlLoadingStrategy
	{
		private readonly IXmlLoadingStrategy _baseStrategy;
		private readonly IFileDecryptionService _fileDecryptionService;

		/// <summary>
		/// Constructor
		/// </summary>
		public DecryptFileStrategy(IXmlLoadingStrategy baseStrategy, IFileDecryptionService fileDecryptionService)
		{
			_baseStrategy = baseStrategy;
			_fileDecryptionService = fileDecryptionService;
		}

		public XmlDocument LoadXml(string fileName)
		{
			try
			{
				_fileDecryptionService.Cleanup();
				Stream stream = _fileDecryptionService.DecryptToStreamIfRequired(fileName);
				// The decrypted stream goes to the wrapped strategy's stream overload, not its
				// file-name overload.
				return _baseStrategy.LoadXml(stream);
			}
			finally
			{
				_fileDecryptionService.Cleanup();
			}
		}

		public XmlDocument LoadXml(Stream xml)
		{
			if (xml != null && xml != Stream.Null)
			{
				// The stream is rewound to its start, so it must support seeking; null or
				// Stream.Null returns null instead.
				xml.Seek(0, SeekOrigin.Begin);

				try
				{
					_fileDecryptionService.Cleanup();
					return _baseStrategy.LoadXml(xml);
				}
				finally
				{
					_fileDecryptionService.Cleanup();
				}
			}

			return null;
		}

		public XmlDocument LoadXmlFromContent(string content)
		{
			try
			{
				_fileDecryptionService.Cleanup();
				string decryptedContent = _fileDecryptionService.DecryptContentIfRequired(content);
				return _baseStrategy.LoadXmlFromContent(decryptedContent);
			}
			finally
			{
				_fileDecryptionService.Cleanup();
			}
		}
	}
}
