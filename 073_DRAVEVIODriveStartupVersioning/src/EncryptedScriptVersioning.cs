/*
 * Gets the version of a script file that may be encrypted. The decryption service turns the file
 * name into a stream, and the wrapped ScriptVersioning parses that stream. The accepted extensions
 * come from configuration, not from the wrapped parser.
 */
namespace DRAVEVIO.DriveStartup.Versioning
{
    using System.Collections.Generic;
    using System.Linq;
    using DRAVEVIO.Configuration;
    using DRAVEVIO.DS.DriveStartup.Core.Api;

    public class EncryptedScriptVersioning : IVersioning
    {
        private readonly IFileDecryptionService fileDecryptionService;
        private readonly IApplicationConfigurationProvider applicationConfigurationProvider;
        private readonly ScriptVersioning scriptVersioning;

        public EncryptedScriptVersioning(ScriptVersioning scriptVersioning, IFileDecryptionService fileDecryptionService, IApplicationConfigurationProvider applicationConfigurationProvider)
        {
            this.scriptVersioning = scriptVersioning;
            this.fileDecryptionService = fileDecryptionService;
            this.applicationConfigurationProvider = applicationConfigurationProvider;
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

                // The encrypted output extension is added to the configured input ones; with
                // inputs "enc" and "x" and output "enc", the list is ".enc", ".x", ".enc".
                extensions.Add(string.Format(".{0}", applicationConfigurationProvider.EncryptedOutputExtension));

                // Distinct removes the repeat, giving ".enc", ".x".
                return extensions.Distinct();
            }
        }

        public string GetVersion(string fileName)
        {
            string fileVersion;
            // The stream is disposed as the block ends, so parsing must finish inside it.
            using (System.IO.Stream stream = this.fileDecryptionService.DecryptToStreamIfRequired(fileName))
            {
                // A null stream and Stream.Null both give an empty version; only a real stream
                // reaches the parser.
                if (stream == null)
                {
                    fileVersion = string.Empty;
                }
                else if (stream != System.IO.Stream.Null)
                {
                    fileVersion = this.scriptVersioning.GetVersion(stream);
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
