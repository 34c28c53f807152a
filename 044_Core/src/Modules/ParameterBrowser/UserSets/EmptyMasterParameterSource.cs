/*
 * Implements the master parameters source contract with fixed results, reporting no connection, no
 * name, zero user sets and null drive data. None of its operations read or write any storage.
 */
namespace Core.Modules.ParameterBrowser.UserSets
{
    using System.Collections.Generic;
    using Core.Backup;
    using Core.Lib.BaseClass;
    using Core.Lib.Interface;

    internal class EmptyMasterParameterSource : IMasterParametersSource
    {
        /// <inheritdoc/>
        public DriveProperties DriveProperties => null;

        /// <inheritdoc/>
        public string Identifier => string.Empty;

        /// <inheritdoc/>
        public bool IsConnected => false;

        /// <inheritdoc/>
        public int MaxUserSetsCount => 0;

        /// <inheritdoc/>
        public string Name => string.Empty;

        /// <inheritdoc/>
        public IDriveParameterSource ParameterSource => null;

        /// <inheritdoc/>
        public void Dispose()
        {
        }

        /// <inheritdoc/>
        public List<BackupFileItem> GetAllBackupFiles()
        {
            // A new empty list rather than null, so callers can enumerate the result directly; the
            // base class returns null here instead.
            return new List<BackupFileItem>();
        }

        /// <inheritdoc/>
        public bool IsUserSetEmpty(string userSetFileName)
        {
            // Every file name counts as empty, which matches ReadUserSet always yielding zero
            // bytes.
            return true;
        }

        /// <inheritdoc/>
        public byte[] ReadUserSet(string userSetFileName)
        {
            // A zero-length array, not null.
            return new byte[0];
        }

        /// <inheritdoc/>
        public bool ResetUserSet(int index)
        {
            // False signals that no reset took place, whatever the index.
            return false;
        }

        /// <inheritdoc/>
        public bool WriteUserSet(string userSetFileName, byte[] content)
        {
            // Content is discarded; false reports the write did not happen.
            return false;
        }
    }
}
