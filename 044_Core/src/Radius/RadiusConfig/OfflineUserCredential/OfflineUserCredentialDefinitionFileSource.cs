/*
 * Holds credential definition bytes read from a file and serves them as streams. Load reads the
 * entire file through the injected IFileSystem and reports whether any bytes arrived, and
 * GetStream and IsDefined both depend on that buffer, so Load must run first.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using Core.Lib.Interface;

namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
    public class OfflineUserCredentialDefinitionFileSource : IOfflineUserCredentialDefinitionDataSource
    {
        private readonly IFileSystem _fileSystem;
        private readonly ICustomLogger _logger;

        private byte[] _dataBytes;

        public OfflineUserCredentialDefinitionFileSource(ICustomLogger logger, IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
            _logger = logger;
        }

        public Stream GetStream()
        {
            if (!IsDefined())
            {
                return null;
            }

            // Each call wraps the same buffer in a new stream, so a caller disposing its stream
            // does not affect later calls.
            return new MemoryStream(_dataBytes);
        }
        public bool IsDefined()
        {
            return _dataBytes != null && _dataBytes.Length > 0;
        }

        public bool Load(string filePath)
        {
            try
            {
                _dataBytes = _fileSystem.File.ReadAllBytes(filePath);
            }
            catch(Exception ex)
            {
                _logger.Error("Unable to read credentials file - " + filePath + " - Error - " + ex.Message);
                // A failed read discards any previously loaded data, so IsDefined then reports
                // false.
                _dataBytes = null;
            }

            return IsDefined();
        }
    }
}
