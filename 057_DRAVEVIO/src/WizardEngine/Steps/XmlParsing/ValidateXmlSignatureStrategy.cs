/*
 * Wraps another loading strategy and passes each document it returns through
 * SignedXMLLoader.ValidateContentAgainstSignature. It returns whatever that call returns, so the
 * wrapped strategy's result is checked before it reaches the caller.
 */
using DRAVEVIO.DriveStartup.Utils.Encryption;
using System.IO;
using System.Xml;

namespace DRAVEVIO.WizardEngine.Steps.XmlParsing
{
    public class ValidateXmlSignatureStrategy : IXmlLoadingStrategy
    {
        private readonly IXmlLoadingStrategy _parentStrategy;

        public ValidateXmlSignatureStrategy(IXmlLoadingStrategy parentStrategy)
        {
            _parentStrategy = parentStrategy;
        }

        public XmlDocument LoadXml(string fileName)
        {
            return SignedXMLLoader.ValidateContentAgainstSignature(_parentStrategy.LoadXml(fileName));
        }

        public XmlDocument LoadXml(Stream xml)
        {
            // A null stream or Stream.Null returns null without calling the wrapped strategy or
            // the signature check.
            if (xml == null || xml == Stream.Null)
            {
                return null;
            }

            // Rewound so the wrapped strategy reads from the start of the stream.
            xml.Seek(0, SeekOrigin.Begin);

            return SignedXMLLoader.ValidateContentAgainstSignature(_parentStrategy.LoadXml(xml));
        }

        public XmlDocument LoadXmlFromContent(string content)
        {
            return SignedXMLLoader.ValidateContentAgainstSignature(_parentStrategy.LoadXmlFromContent(content));
        }
    }
}
