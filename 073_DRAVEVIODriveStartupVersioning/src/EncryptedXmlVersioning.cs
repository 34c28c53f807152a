/*
 * Reads the version of a possibly encrypted XML file. The decryption service opens the file as a
 * stream, and that stream is passed to the wrapped XmlVersioning. The extension list and the
 * empty-result rules match those of EncryptedScriptVersioning.
 */
using System.Linq;
using DRAVEVIO.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Api;

namespace DRAVEVIO.DriveStartup.Versioning
{
    using System.Collections.Generic;

    public class EncryptedXmlVersioning : IVersioning
    {
        private readonly IApplicationConfigurationProvider applicationConfigurationProvider;
        private readonly IFileDecryptionService fileDecryptionService;
        private readonly XmlVersioning versioning;

        public EncryptedXmlVersioning(XmlVersioning versioning, IFileDecryptionService fileDecryptionService, IApplicationConfigurationProvider applicationConfigurationProvider)
        {
            this.applicationConfigurationProvider = applicationConfigurationProvider;
            this.fileDecryptionService = fileDecryptionService;
            this.versioning = versioning;
        }

        public IEnumerable<string> SupportedExtensions
        {
            get
            {
                List<string> extensions = new List<string>();

                foreach (string extension in applicationConfigurationProvider.EncryptedSupportedExtensions)
                {
                    extensions.Add(string.Format(".{0}", extension));
                }

                // Appends the output extension after the configured ones, each prefixed with a
                // dot, so "xml" becomes ".xml".
                extensions.Add(string.Format(".{0}", applicationConfigurationProvider.EncryptedOutputExtension));

                // Duplicates, such as an output extension that is also listed as an input, appear
                // only once.
                return extensions.Distinct();
            }
        }

        public string GetVersion(string fileName)
        {
            string fileVersion;
            // Disposal at the end of the block closes the decrypted stream once XmlVersioning has
            // read it.
            using (System.IO.Stream stream = this.fileDecryptionService.DecryptToStreamIfRequired(fileName))
            {
                // A missing stream and Stream.Null both produce string.Empty instead of a parsed
                // version.
                if (stream == null)
                {
                    fileVersion = string.Empty;
                }
                else if (stream != System.IO.Stream.Null)
                {
                    fileVersion = this.versioning.GetVersion(stream);
                }
                else
                {
                    fileVersion = string.Empty;
                }
            }

            return fileVersion;
        }
    }
}
