using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Core.Lib.Interface;

namespace Core.Utils.SettingsProviders
{
    /// <summary>
    /// Protects data with the user's data protection key (DPAPI): streams for the offline files and
    /// stored credentials, and configuration sections, to which ProtectedConfigurationSettingsProvider
    /// binds it by type.
    /// </summary>
    public class DCProtectedConfigurationProvider : System.Configuration.ProtectedConfigurationProvider, IDCProtectedConfigurationProvider
    {
        public Stream Encrypt(Stream data)
        {
            return new MemoryStream(ProtectedData.Protect(ReadAll(data), null, DataProtectionScope.CurrentUser));
        }

        public Stream Decrypt(Stream data)
        {
            return new MemoryStream(ProtectedData.Unprotect(ReadAll(data), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// The section's XML, protected, as the base64 cipher value of an EncryptedData element.
        /// </summary>
        public override XmlNode Encrypt(XmlNode node)
        {
            var cipher = ProtectedData.Protect(Encoding.UTF8.GetBytes(node.OuterXml), null, DataProtectionScope.CurrentUser);
            var document = new XmlDocument { PreserveWhitespace = true };
            document.LoadXml("<EncryptedData><CipherData><CipherValue>" + Convert.ToBase64String(cipher) + "</CipherValue></CipherData></EncryptedData>");
            return document.DocumentElement;
        }

        public override XmlNode Decrypt(XmlNode encryptedNode)
        {
            var plain = ProtectedData.Unprotect(Convert.FromBase64String(encryptedNode.InnerText.Trim()), null, DataProtectionScope.CurrentUser);
            var document = new XmlDocument { PreserveWhitespace = true };
            document.LoadXml(Encoding.UTF8.GetString(plain));
            return document.DocumentElement;
        }

        private static byte[] ReadAll(Stream data)
        {
            using (var buffer = new MemoryStream())
            {
                data.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
