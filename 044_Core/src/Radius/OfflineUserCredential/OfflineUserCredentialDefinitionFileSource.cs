/*
 * Holds a credential definition file in memory as raw bytes and hands it out as streams. Load must
 * succeed with a non-empty file first; until then IsDefined is false and GetStream returns null.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;
using Core.Lib.Interface;

namespace Core.Radius.OfflineUserCredential
{
    public class OfflineUserCredentialDefinitionFileSource : IOfflineUserCredentialDefinitionDataSource
    {
        private readonly IFileSystem _fileSystem;
        private readonly ICustomLogger _logger;
        private byte[] _data;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfflineUserCredentialDefinitionFileSource(
            ICustomLogger logger,
            IFileSystem fileSystem)
        {
            _logger = logger;
            _fileSystem = fileSystem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Stream GetStream()
        {
            if (!IsDefined())
            {
                return null;
            }

            // Each call wraps the same buffer in a new MemoryStream positioned at the start, so
            // one caller disposing or reading it does not affect the next.
            return new MemoryStream(_data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDefined()
        {
            return _data != null && _data.Length > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Load(string filePath)
        {
            try
            {
                _data = _fileSystem.File.ReadAllBytes(filePath);
            }
            catch (Exception exc)
            {
                _logger.Error(@"Unable to load file " + filePath + @" - " + exc.Message);
                // A failed read clears any earlier data, so a bad path leaves the source undefined
                // instead of keeping stale bytes.
                _data = null;
            }

            // A file that is readable but empty also returns false.
            return IsDefined();
        }
    }
}
