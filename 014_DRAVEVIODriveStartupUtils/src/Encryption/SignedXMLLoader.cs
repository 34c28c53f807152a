/*
 * Wraps XML in a root signed element whose signature attribute holds a Base64 signature over the
 * SHA-1 hash of that element's inner content, and loads and checks such documents. The Load
 * methods only look at the root element's name before parsing the whole document with whitespace
 * kept. ValidateContentAgainstSignature then verifies the hash against a public key from resources
 * and replaces the document with the inner content. SaveXmlFile builds the same layout from an
 * input document and a private key file, so signing and verifying must hash identical text.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils.Properties;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace DRAVEVIO.DriveStartup.Utils.Encryption
{
    public class SignedXMLLoader
    {
        /// <summary>
        /// One static instance does both signing and verification for every call in the process.
        /// </summary>
        private static IEncryptionService encryption = new EncryptionService();
        /// <summary>
        /// All members are static, so the constructor is private and the class is never
        /// instantiated.
        /// </summary>
        private SignedXMLLoader()
        {

        }

        public static bool IsSignedDocument(string filename)
        {
            using (var reader = XmlReader.Create(filename))
            {
                // Read moves to the first node and MoveToContent skips any declaration, comments
                // or whitespace, so only the root element's name decides the result and the rest
                // of the file is never parsed.
                reader.Read();
                reader.MoveToContent();
                return reader.IsStartElement() && reader.Name == "signed";
            }
        }

        public static bool IsSignedDocument(Stream document)
        {
            if (document == null || document == Stream.Null)
                return false;

            // Rewinds so a stream that was already read is inspected from its start, which
            // requires a seekable stream.
            document.Seek(0, SeekOrigin.Begin);
            // With default reader settings the stream stays open after the reader is disposed, and
            // LoadXmlFile relies on that when GetDocument reads it again.
            using (var reader = XmlReader.Create(document))
            {
                reader.Read();
                reader.MoveToContent();
                return reader.IsStartElement() && reader.Name == "signed";
            }
        }

        public static bool IsSignedDocumentContent(string content)
        {
            using (var stringReader = new StringReader(content))
            using (var reader = XmlReader.Create(stringReader))
            {
                reader.Read();
                reader.MoveToContent();
                return reader.IsStartElement() && reader.Name == "signed";
            }
        }
        private static XmlDocument GetDocument(string file)
        {
            if (string.IsNullOrEmpty(file))
                return null;
            XmlDocument doc = new XmlDocument();
            // Whitespace is kept so InnerXml matches the signed text exactly; any normalising
            // would change the hash and fail verification.
            doc.PreserveWhitespace = true;
            doc.Load(file);
            return doc;
        }

        private static XmlDocument GetDocument(Stream s)
        {
            if (s == null || s == Stream.Null)
                return null;
            s.Seek(0, SeekOrigin.Begin);
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.Load(s);
            return doc;
        }

        private static XmlDocument GetDocumentFromString(object file)
        {
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.LoadXml((string)file);
            return doc;
        }

        public static XmlDocument LoadXmlFile(string filename)
        {
            // Only the root name is checked here; the signature itself is checked later by
            // ValidateContentAgainstSignature.
            if (!IsSignedDocument(filename))
                throw new SecurityException(string.Format(Translator.Translate("{0} is not a signed document"), filename));
            return GetDocument(filename);
        }

        public static XmlDocument LoadXmlFile(Stream file)
        {
            if (!IsSignedDocument(file))
                throw new SecurityException(string.Format(Translator.Translate("{0} is not a signed document"), file));
            return GetDocument(file);
        }

        public static XmlDocument LoadXmlFileContent(string content)
        {
            if (!IsSignedDocumentContent(content))
                throw new SecurityException(Translator.Translate("The content is not a signed document"));
            return GetDocumentFromString(content);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MoveToDocumentContent(XmlReader xReader)
        {
            // Unlike the IsSignedDocument checks, this throws ArgumentException instead of
            // returning false, and it leaves the caller's reader positioned on the signed root.
            xReader.Read();
            xReader.MoveToContent();

            if (!xReader.IsStartElement())
                throw new ArgumentException("The supplied file is not a valid signed xml file.  The file provided has no start element");
            if (xReader.Name != "signed")
                throw new ArgumentException(Translator.Translate("The supplied file is not a valid signed xml file. No signed element"));
        }

        public static void SaveXmlFile(string privateKeyFile, string input, string output)
        {
            var inputDocument = GetDocument(input);
            var signedDocument = CreateSignedXmlDocument();
            string privateKeyXml = ReadFile(privateKeyFile);
            // An input that is already wrapped in signed has its document child (or its trimmed
            // inner XML) signed again; otherwise the whole root is signed, so for <config/> the
            // signed text is <config/>.
            string contentToSign = GetSignedContent(inputDocument);

            var signature = encryption.DSASignHash(ComputeHash(contentToSign), privateKeyXml);

            string stringSignature = Convert.ToBase64String(signature);

            AddSignatureAttribute(signedDocument, stringSignature);
            // The newlines are only layout: validation trims InnerXml and gets back exactly
            // contentToSign. Setting InnerXml parses the text into child nodes.
            signedDocument.DocumentElement.InnerXml = Environment.NewLine + contentToSign + Environment.NewLine;
            signedDocument.Save(output);
        }

        /// <summary>
        /// Validates the content of the <see cref="XmlDocument"/> against the signature specified in
        /// the signature attribute of the signed node.
        /// </summary>
        /// <param name="doc">The Document to verify</param>
        /// <returns>The document loaded with the signed content, or null if no document is given</returns>
        public static XmlDocument ValidateContentAgainstSignature(XmlDocument doc)
        {
            if (doc == null)
                return null;

            string pubKey = Resources.DriveFileValidationPublicKey;

            // The XPath is evaluated from the document node, so it matches only a root element
            // named signed.
            var nameNode = doc.SelectSingleNode("signed");

            var byteSignature = Convert.FromBase64String(nameNode.Attributes["signature"].InnerText);
            // Trim removes the newlines that SaveXmlFile adds, leaving the exact string that was
            // hashed.
            string stringSignedContent = nameNode.InnerXml.Trim();

            if (!encryption.DSAVerifyHash(ComputeHash(stringSignedContent), byteSignature, pubKey))
            {
                throw new SecurityException(Translator.Translate("The validity of the file could not be confirmed"));
            }

            // Replaces the whole contents of the caller's document with the verified content, so
            // the signed wrapper is gone. This content needs a single root element to load.
            doc.LoadXml(stringSignedContent);

            return doc;
        }

        private static void AddSignatureAttribute(XmlDocument doc, string signature)
        {
            XmlAttribute attribute = doc.CreateAttribute("signature");
            attribute.InnerXml = signature;
            doc.DocumentElement.Attributes.Append(attribute);
        }

        private static byte[] ComputeHash(string content)
        {
            // Produces UTF-16 little-endian bytes with no byte order mark; signing and verifying
            // must use the same encoding, or the hashes differ.
            var encoding = new UnicodeEncoding();
            return new SHA1CryptoServiceProvider().ComputeHash(encoding.GetBytes(content));
        }

        private static XmlDocument CreateSignedXmlDocument()
        {
            var doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.LoadXml("<signed></signed>");
            return doc;
        }

        private static string GetSignedContent(XmlDocument doc)
        {
            return IsSignedRoot(doc) 
                ? GetInnerContent(doc)
                : doc.DocumentElement.OuterXml;
        }

        private static bool IsSignedRoot(XmlDocument doc) => doc.DocumentElement.Name == "signed";

        private static string GetInnerContent(XmlDocument inXmlDoc)
        {
            foreach(XmlNode childrenNode in inXmlDoc.DocumentElement.ChildNodes)
            {
                // The first child named document is used. With no such child, the wrapper's entire
                // trimmed inner XML is signed.
                if(childrenNode.Name.Equals("document"))
                    return childrenNode.OuterXml.Trim();
            }
            return inXmlDoc.DocumentElement.InnerXml.Trim();
        }

        private static string ReadFile(string path)
        {
            string content = null;
            try
            {
                using (var reader = new StreamReader(path))
                {
                    content = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                // Any read failure is rethrown with the path in the message and the original
                // exception kept as the inner exception.
                throw new Exception(string.Format("Could not read the file {0}", path), ex);
            }
            return content;
        }
    }
}
