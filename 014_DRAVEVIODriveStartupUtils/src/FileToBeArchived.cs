/*
 * Holds a file path and its target folder inside an archive, replacing null inputs with empty
 * strings so both properties never return null.
 */
namespace DRAVEVIO.DriveStartup.Utils
{
    public class FileToBeArchived
    {
        private readonly string _directoryInArchive;
        private readonly string _filePath;

        public FileToBeArchived(string filePath, string directoryInArchive = "")
        {
            this._filePath = filePath ?? string.Empty;
            this._directoryInArchive = directoryInArchive ?? string.Empty;
        }

        public string DirectoryInArchive => _directoryInArchive;

        public string FilePath => _filePath;
    }
}
