using System.Xml;
using log4net;

namespace DRAVEVIO.DriveStartup.Utils.Encryption
{
    /// <summary>
    /// Unwraps a signed XML file by replacing the whole document with the content inside its first
    /// Signature element.
    /// </summary>
    public class XmlSignature
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Remove(string filePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);
            // Overwrites the source file. Without a Signature element, the loaded document is
            // saved back unchanged.
            RemoveXmlSignature(doc).Save(filePath);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static XmlDocument RemoveXmlSignature(XmlDocument doc)
        {
            XmlNode signatureNode;

            // Matches a Signature element in any namespace or prefix, anywhere in the document.
            // Only the first in document order is used.
            signatureNode = doc.SelectSingleNode("//*[local-name()='Signature']");
            if (signatureNode != null)
            {
                doc = new XmlDocument();
                // The inner content must form a single root element, or LoadXml throws. The
                // caller's document is left untouched.
                doc.LoadXml(signatureNode.InnerXml);
            }

            return doc;
        }                
    }
}
