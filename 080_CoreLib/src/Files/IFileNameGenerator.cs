/*
 * Builds an available file name from a folder, a name, an extension without a dot and a starting
 * index, and strips invalid characters from names.
 */
namespace Core.Lib.Files
{
    public interface IFileNameGenerator
    {
        string GetNextAvailableFileName(string folderPath, string filename, string extensionWithoutDot, uint fileNameStartingIndex);
        string RemoveInvalidCharacters(string fileName);
    }
}
