/*
 * Resends an email stored as a zip file, given its path, and returns a bool.
 */
namespace Core.Lib.Interface {
    public interface IEmailResender {
        bool Resend(string emailZipFilePath);
    }
}
