/*
 * Reads text from a file path and writes text to one, reporting write success as a bool.
 */
namespace Core.Lib.Interface
{
    public interface IWorkspaceFileReaderWriter
    {
        string ReadFromFile(string filePath);
        bool WriteToFile(string data, string filePath);
    }
}
