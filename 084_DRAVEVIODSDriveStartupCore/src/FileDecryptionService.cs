using DRAVEVIO.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DriveStartup.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Security.Cryptography;
using System.Text;

namespace DRAVEVIO.DS.DriveStartup.Core
{
    /// <summary>
    /// Service for managing encrypted and decrypted files.
    /// </summary>
    /// <seealso cref="IFileDecryptionService" />
    public class FileDecryptionService : IFileDecryptionService, IDisposable
    {
        #region Fields
        private readonly IApplicationConfigurationProvider applicationConfiguration;
        private readonly IFileSystem fileSystem;
        private readonly IDSLoggerManager dsLoggerManager;
        private readonly IList<string> tempFilesCreated;
        private readonly byte[] IV;
        private SymmetricAlgorithm aes = null;
        #endregion

        /// <summary>
        /// The key and initial vector of the encrypted files are not set here, so decrypting one fails; a file whose
        /// extension is not configured as encrypted is read as it is.
        /// </summary>
        public FileDecryptionService(IApplicationConfigurationProvider applicationConfiguration, IFileSystem fileSystem, IDSLoggerManager dsLoggerManager)
        {
            this.applicationConfiguration = applicationConfiguration;
            this.fileSystem = fileSystem;
            this.dsLoggerManager = dsLoggerManager;
            tempFilesCreated = new List<string>();
        }

        #region Cleanup

        /// <summary>
        /// Method to perform deletion of all the intermediate decrypted temp files once decryption is done
        /// </summary>
        public void Cleanup()
        {
            // Dispose managed resources.
            foreach (string tempFile in tempFilesCreated)
            {
                // A failed delete is logged and skipped, so the remaining temp files are still
                // removed.
                try
                {
                    fileSystem.File.Delete(tempFile);
                }
                catch (Exception exception)
                {
                    dsLoggerManager.LogError(exception, "Deletion of intermediate decrytpted temp file failed");
                }
            }
            // The list is cleared even for files whose deletion failed, so they are never retried.
            tempFilesCreated.Clear();
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Methhod to decrypt the target configuration file
        /// </summary>
        /// <param name="filename">configuration file to be decrypted</param>
        /// <returns>the temp decrypted file Path</returns>
        public string Decrypt(string filename)
        {
            dsLoggerManager.DebugLog("Decrypting file - {0}", filename);
            // The output sits beside the source, e.g. "a.cfg" becomes "a.cfg.new". FileMode.Create
            // overwrites any earlier copy.
            string tempPath = filename + ".new";
            using (FileStream targetFile = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
            {
                // The callback runs while targetFile is still open. The using block closes it
                // before the path is returned.
                void Del(byte[] content)
                {
                    if (content == null || content.Length == 0)
                    {
                        return;
                    }
                    targetFile.Write(content, 0, content.Length);
                }
                DecryptFileContent(filename, Del);
            }
            dsLoggerManager.DebugLog("File decrypted - {0}", filename);
            // The path is tracked only after decryption finishes without throwing, so Cleanup
            // deletes only completed temp files.
            tempFilesCreated.Add(tempPath);
            return tempPath;
        }

        /// <summary>
        /// Decypts a specific file.
        /// </summary>
        public byte[] DecryptContentFromEncryptedFile(string filename)
        {
            // Chunks are appended in arrival order, so the array holds the full decrypted content.
            var output = new List<byte>();
            void AggregateResult(byte[] content)
            {
                if (content == null || content.Length == 0)
                {
                    return;
                }
                output.AddRange(content);
            }
            DecryptFileContent(filename, AggregateResult);
            return output.ToArray();
        }

        /// <summary>
        /// Returns the decrypted content of an encrypted file.
        /// </summary>
        public string DecryptContentFromEncryptedFile(string filename, Encoding encoding = null)
        {
            // UTF-8 is used when no encoding is given.
            encoding = encoding ?? Encoding.UTF8;
            return encoding.GetString(DecryptContentFromEncryptedFile(filename));
        }

        /// <summary>
        /// Decrypts file content for configured patterns.
        /// </summary>
        /// <param name="content">Content, which may be encrypted.</param>
        /// <returns>Decrypted content.</returns>
        public string DecryptContentIfRequired(string content)
        {
            return DecryptStringIfRequired(content);
        }

        /// <summary>
        /// Decrypts configured encrypted files into streams.
        /// </summary>
        /// <param name="files">The files to decrypt (if they are encrypted)</param>
        /// <returns>The decrypted stream of the input files</returns>
        public IEnumerable<Stream> DecryptToStreamIfRequired(params string[] files)
        {
            // Evaluation is lazy: each file is opened only when the enumerator reaches it, and
            // every returned stream must be disposed by the caller.
            foreach (string file in files)
            {
                yield return DecryptToStreamIfRequired(file);
            }
        }

        /// <summary>
        /// Decrypts the specified file into a stream.
        /// </summary>
        /// <param name="fileName">Name of the file to decrypt.</param>
        public Stream DecryptToStream(string fileName)
        {
            // Null, empty or missing paths give Stream.Null instead of an exception.
            if (string.IsNullOrEmpty(fileName))
            {
                return Stream.Null;
            }
            if (!fileSystem.File.Exists(fileName))
            {
                return Stream.Null;
            }
            dsLoggerManager.DebugLog("Decrypting file - {0}", fileName);
            var file = new MemoryStream();
            void Aggregate(byte[] content)
            {
                if (content == null || content.Length == 0)
                {
                    return;
                }
                file.Write(content, 0, content.Length);
            }
            DecryptFileContent(fileName, Aggregate);
            dsLoggerManager.DebugLog("File decrypted - {0}", fileName);
            // Rewind so the caller reads the decrypted content from the first byte. The caller
            // owns the returned stream.
            file.Seek(0, SeekOrigin.Begin);
            return file;
        }

        /// <summary>
        /// Decrypts the specified file, if it is encrypted.
        /// </summary>
        /// <param name="fileName">Name of the file to decrypt, if it is encrypted (otherwise stream will be read as is).</param>
        public Stream DecryptToStreamIfRequired(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return Stream.Null;
            }
            if (!fileSystem.File.Exists(fileName))
            {
                return Stream.Null;
            }

            // Files whose extension is not configured as encrypted are returned unchanged as a raw
            // file stream.
            return IsFileEncrypted(fileName) ? DecryptToStream(fileName) : GetFileAsStream(fileName);
        }

        /// <summary>
        /// Asdispose object
        /// </summary>
        public void Dispose()
        {
            // Dispose managed resources.
            Cleanup();
            if (aes != null)
            {
                // Temp files are deleted before the algorithm is released.
                aes.Dispose();
            }
            // Setting aes to null makes a second Dispose skip the algorithm dispose.
            aes = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the file as a stream if it exists, otherwise a Stream.Null is returned
        /// </summary>
        /// <remarks>If the path is null or empty, Stream.Null is returned.</remarks>
        public Stream GetFileAsStream(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !fileSystem.File.Exists(fileName))
            {
                return Stream.Null;
            }
            try
            {
                var file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                if (file != null)
                {
                    // The whole file is read once and the position is reset to 0, so the caller
                    // gets an open FileStream at its start and must dispose it.
                    file.Read(new byte[file.Length], 0, (int)file.Length);
                    file.Seek(0, SeekOrigin.Begin);
                }
                return file;
            }
            catch (Exception ex)
            {
                // Any open failure turns into Stream.Null, so callers cannot tell a failure from
                // an empty file.
                dsLoggerManager.DebugLog("Exception occurred while opening the file" + ex);
                return Stream.Null;
            }
        }

        /// <summary>
        /// Determines whether the provided configuration is encrypted
        /// 
        /// </summary>
        /// <param name="filePath">The filename - full path - of the settings</param>
        /// <returns>
        ///   <c>true</c> if the config file is encrypted, otherwise <c>false</c>.
        /// </returns>
        public bool IsFileEncrypted(string filePath)
        {
            bool isEncrypted = false;
            // With no configured extensions, every file counts as not encrypted.
            foreach (string extension in applicationConfiguration.EncryptedSupportedExtensions)
            {
                // Configured extensions have no leading dot, and matching ignores case, so "xml"
                // matches "a.XML". The dot stops "bakxml" from matching.
                if (filePath.EndsWith(string.Format(".{0}", extension), true, System.Globalization.CultureInfo.InvariantCulture))
                {
                    isEncrypted = true;
                    break;
                }
            }
            return isEncrypted;
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Decrypt the given filename
        /// </summary>
        /// <param name="filename">file to be decrypted</param>
        /// <param name="dataReceived">Callback to be called when data is received (non-empty). Callback may be called more than once.</param>
        private void DecryptFileContent(string filename, Action<byte[]> dataReceived)
        {
            // Without a callback, the file is never opened and nothing is read.
            if (dataReceived == null)
            {
                return;
            }
            // The decryptor comes from the shared aes instance, so every decrypt call depends on
            // it being set and not yet disposed.
            using (FileStream sourceFile = new FileStream(filename, FileMode.Open, FileAccess.Read))
            using (CryptoStream cryptoStream = new CryptoStream(sourceFile,
                       this.aes.CreateDecryptor(), CryptoStreamMode.Read))
            using (BinaryReader reader = new BinaryReader(cryptoStream))
            {
                // Prevent from overflowing
                int bytesRead = sourceFile.Length <= int.MaxValue ? (int)sourceFile.Length : int.MaxValue;
                while (true)
                {
                    byte[] content = reader.ReadBytes(bytesRead);
                    if (content == null)
                    {
                        break; // While true.
                    }
                    // ReadBytes returns a short or empty array at end of stream rather than
                    // throwing, so an empty read is the only normal exit.
                    if (content.Length == 0)
                    {
                        break; // While true.
                    }
                    dataReceived(content);
                }
            }
        }

        /// <summary>
        /// Decrypts the string content.
        /// </summary>
        /// <param name="content">Content of the string, which may be encrypted.</param>
        /// <returns>Decrypted content of the string.</returns>
        private string DecryptStringIfRequired(string content)
        {
            dsLoggerManager.DebugLog("Decrypting config string");
            string result;
            using (MemoryStream memoryStream = new MemoryStream())
            using (StreamWriter writer = new StreamWriter(memoryStream))
            {
                // The text is written through a StreamWriter and read back as raw bytes for the
                // decryptor, so the characters of content are treated as the ciphertext itself.
                writer.Write(content);
                writer.Flush();
                // Rewind so the CryptoStream reads the bytes just written from the start.
                memoryStream.Position = 0;
                using (CryptoStream stream = new CryptoStream(memoryStream, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                    dsLoggerManager.DebugLog("Config string decrypted");
                }
            }
            return result;
        }
        #endregion
    }
}
