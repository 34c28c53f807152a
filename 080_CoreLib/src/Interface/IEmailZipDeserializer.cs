/*
 * Restores an email definition from a zip file, with an optional extraction directory.
 */
using Core.Lib.Emailing;

namespace Core.Lib.Interface {
    public interface IEmailZipDeserializer {
        EmailDefinition Deserialize(string zipFilePath, string extractionDirectory = null);
    }
}
