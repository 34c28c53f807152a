/*
 * Adds encryption to archive storage. LoadFileFromDisk gets a stream from the injected file stream
 * provider and decrypts it with the protected configuration provider. SaveZipFile writes a zip
 * archive to memory, encrypts it and passes the result to the same file provider. Stream.Null
 * marks "no data" in both directions, so an absent input comes back out as Stream.Null and is
 * never saved.
 */
using System.IO;
using System.Runtime.CompilerServices;
using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Utils.SettingsProviders;
using Ionic.Zip;

namespace Core.Modules.DrivesInstalledBase.Providers
{
    internal class OfflineSecurity : IOfflineSecurity
    {
        #region Fields
        /// <summary>
        /// Set by Dispose(bool), so a second Dispose call returns without doing anything.
        /// </summary>
        private bool _disposed;
        private DCProtectedConfigurationProvider _protect;
        private IFileStreamProvider _streamFile;
        #endregion
		
        #region Ctor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfflineSecurity(DCProtectedConfigurationProvider protect, IFileStreamProvider streamFile)
        {
            _protect = protect;
            _streamFile = streamFile;
        }

        #endregion

        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Stream LoadFileFromDisk(string path)
        {
            // If the loader returns Stream.Null, DecryptionFile passes it straight through and
            // Decrypt is never called.
            Stream stream = (Stream)_streamFile.Load(path);
            return DecryptionFile(stream);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveZipFile(ZipFile file, string path)
        {
            // A null archive or an empty path returns silently, with nothing written and no error.
            if (file == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            MemoryStream memoryStream = new MemoryStream();

            // The buffer is disposed only after the file provider's Save call has returned.
            using (memoryStream)
            {
                file.Save(memoryStream);
                
                // The buffer is rewound after Save, because otherwise the encryptor would start
                // reading at the end and get no bytes.
                memoryStream.Position = 0;
                
                Stream encryptionStream = EncryptionFile(memoryStream);
                
                // When EncryptionFile returns Stream.Null, the file provider is not called.
                if (encryptionStream != Stream.Null)
                {
                    _streamFile.Save(encryptionStream, path);
                }
            }
        }
        #endregion

        #region Implementation
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal Stream DecryptionFile(Stream file)
        {
            // This is a reference comparison against the Stream.Null singleton, so a null
            // reference does not match it and is passed on to Decrypt.
            if (file != Stream.Null)
            {
                return _protect.Decrypt(file);
            }

            return Stream.Null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal Stream EncryptionFile(Stream file)
        {
            if (file != Stream.Null)
            {
                return _protect.Encrypt(file);
            }

            return Stream.Null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Only the file provider reference is cleared here; _protect is kept.
                _streamFile = null;
            }

            _disposed = true;
        }
        #endregion
    }
}
