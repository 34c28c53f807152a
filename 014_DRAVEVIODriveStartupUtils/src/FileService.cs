/*
 * Writes text to a new temporary file, launching it when an extension is given, and deletes files
 * with timed retries; all file access goes through the injected file-system abstraction.
 */
using System.IO;
using System.IO.Abstractions;
using System.Threading;

namespace DRAVEVIO.DriveStartup.Utils
{
    public class FileService : IFileService
    {
        private readonly IFileSystem fileSystem;
        private readonly IProcessStarter starter;

        public FileService(IFileSystem fileSystem, IProcessStarter starter)
        {
            this.starter = starter;
            this.fileSystem=fileSystem;
        }

        public void SaveTemporaryFileAndOpen(string content, string defaultExtension = null)
        {
            // Appending the extension gives a new path beside the created temporary file, so the
            // written file has that extension.
            var path = this.fileSystem.Path.GetTempFileName() + defaultExtension;

            this.fileSystem.File.WriteAllText(path, content ?? string.Empty); // Write to the file with extension not .tmp

            if (!string.IsNullOrEmpty(defaultExtension))
            {
                this.starter.StartInfo.FileName = path;
                this.starter.EnableRaisingEvents = true;

                this.starter.Start();
            }
        }

        public void DeleteFile(string path, int trials = 5)
        {
            if (this.fileSystem == null || trials <= 0)
                return;

            if (!this.fileSystem.File.Exists(path))
                return;

            try
            {
                this.fileSystem.File.Delete(path);
            }
            catch
            {
                // Waits half a second and retries; a start of five trials allows five attempts,
                // then failures are silently dropped.
                Thread.Sleep(500);
                DeleteFile(path, trials - 1);
            }
        }
    }
}
