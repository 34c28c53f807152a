using System.Xml;
using log4net;

namespace DRAVEVIO.DriveStartup.Utils.Encryption
{
    /// <summary>
    /// Unwraps a signed XML file by replacing the whole document with the content inside its signed
    /// root, as <see cref="SignedXMLLoader"/> writes it.
    /// </summary>
    public class XmlSignature
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Remove(string filePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);
            // Overwrites the source file. Without a signed root, the loaded document is
            // saved back unchanged.
            RemoveXmlSignature(doc).Save(filePath);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static XmlDocument RemoveXmlSignature(XmlDocument doc)
        {
            XmlNode signatureNode;

            // The signed root that SignedXMLLoader.SaveXmlFile wraps the content in.
            signatureNode = doc.SelectSingleNode("signed");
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
