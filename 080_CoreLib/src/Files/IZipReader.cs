/*
 * Extracts a zip archive into a directory and reports the outcome as a bool.
 */
namespace Core.Lib.Files
{
    public interface IZipReader
    {
        bool Extract(string zipPath, string outputDirectory);
    }
}
