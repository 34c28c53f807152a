/*
 * Extends the log4net rolling file appender so that, under an exclusive locking model, it switches
 * to a log file that no other handle holds open before the base appender opens it.
 * CheckLockedFiles tries numbered file names through the injected file system until IsFileLocked
 * reports one as free.
 */
using System;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;
using log4net.Appender;

namespace Core.Utils
{
    public class DcRollingFileAppender : RollingFileAppender
    {
        private readonly IFileSystem fileSystem;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DcRollingFileAppender(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ActivateOptions()
        {
            // This runs before base.ActivateOptions so that any change to File is already in place
            // when the base class opens the file.
            CheckLockedFiles();
            base.ActivateOptions();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsFileLocked(string filePath)
        {
            System.IO.Stream stream = null;

            try
            {
                var fileInfo = fileSystem.FileInfo.FromFileName(filePath);
                if (!fileInfo.Exists)
                {
                    return false;
                }
                // Opening with FileShare.None fails while any other handle is open on the file. A
                // missing file counts as free, and any exception, not only a sharing violation,
                // counts as locked.
                stream = fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
            }
            catch (System.Exception)
            {
                return true;
            }
            finally
            {
                stream?.Close();
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckLockedFiles()
        {
            if (!(LockingModel is FileAppender.ExclusiveLock))
            {
                return;
            }

            var filePath = File;
            var folderPath = fileSystem.Path.GetDirectoryName(filePath);
            var fileName = fileSystem.Path.GetFileNameWithoutExtension(filePath);
            var extension = fileSystem.Path.GetExtension(filePath);

            // The loop tests the configured name first, then name_1 through name_19. For example,
            // if log.txt is locked and log_1.txt is free, File becomes folder\log_1.txt. If all
            // twenty names are locked, File is left unchanged.
            for (int i = 1; i <= 20; i++)
            {
                if (!IsFileLocked(filePath))
                {
                    if (string.Compare(File, filePath, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        File = filePath;
                    }
                    return;
                }

                filePath = fileSystem.Path.Combine(folderPath, $"{fileName}_{i}{extension}");
            }
        }
    }
}
