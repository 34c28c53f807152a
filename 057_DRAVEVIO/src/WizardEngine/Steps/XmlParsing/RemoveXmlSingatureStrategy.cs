/*
 * Wraps another loading strategy and returns its document with the XML signature removed by
 * XmlSignature.RemoveXmlSignature. Each overload passes its input unchanged to the wrapped
 * strategy and post-processes the result.
 */
using DRAVEVIO.DriveStartup.Utils.Encryption;
using System.IO;
using System.Xml;

namespace DRAVEVIO.WizardEngine.Steps.XmlParsing
{
    public class RemoveXmlSingatureStrategy : IXmlLoadingStrategy
    {
        private readonly IXmlLoadingStrategy _childStrategy;

        public RemoveXmlSingatureStrategy(IXmlLoadingStrategy baseStrategy)
        {
            _childStrategy = baseStrategy;
        }

        public XmlDocument LoadXml(string fileName)
        {
            return XmlSignature.RemoveXmlSignature(_childStrategy.LoadXml(fileName));
        }

        public XmlDocument LoadXml(Stream xml)
        {
            // A null stream or Stream.Null returns null before the wrapped strategy is called.
            if (xml == null || xml == Stream.Null)
            {
                return null;
            }

            xml.Seek(0, SeekOrigin.Begin);

            return XmlSignature.RemoveXmlSignature(_childStrategy.LoadXml(xml));
        }

        public XmlDocument LoadXmlFromContent(string content)
        {
            return XmlSignature.RemoveXmlSignature(_childStrategy.LoadXmlFromContent(content));
        }
    }
}
