/*
 * Writes an email definition as a zip into a directory, with an optional file name.
 */
using Core.Lib.Emailing;

namespace Core.Lib.Interface {
    public interface IEmailZipSerializer {
        bool Serialize(EmailDefinition email, string outputDirectory, string zipFileName = null);
    }
}
