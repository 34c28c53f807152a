/*
 * Reads and rewrites user sets stored inside a compressed backup file on disk. Each call opens the
 * archive again through the items reader, so no archive content is cached between calls. Drive
 * properties and the parameter source come from the injected parameter source, not from the file.
 * A write finds the named item in the decoded list, replaces its content, and re-encodes the whole
 * list. It then rebuilds the archive's entry list, putting that encoded buffer in place of the
 * backup entry, and hands the result to the compressor's Update.
 */
using Core.Backup;
using Core.Lib.BaseClass;
using Core.Lib.Files.Zip;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Core.Modules.ParameterBrowser.UserSets
{
    internal class OfflineMasterParameterSource : MasterParametersSource
    {
        private readonly IBackupDataConverter _backupDataConverter;

        private readonly IBackupFileItemsReader _backupFileItemsReader;

        private readonly ICompressor _compressor;

        private readonly IDriveParameterSource _driveParameterSource;

        private readonly string _filePath;

        /// <summary>The parameter names are the ones the master source factory overrides.</summary>
        public OfflineMasterParameterSource(ICustomLogger logger, IUserSetsConfigurationReader configurationReader, string identifier,
            IDriveParameterSource parameterSource, string filePath, IBackupDataConverter backupDataConverter,
            IBackupFileItemsReader backupFileItemsReader, ICompressor compressor)
            : base(logger, configurationReader, identifier)
        {
            _driveParameterSource = parameterSource;
            _filePath = filePath;
            _backupDataConverter = backupDataConverter;
            _backupFileItemsReader = backupFileItemsReader;
            _compressor = compressor;
        }

        public override DriveProperties DriveProperties => _driveParameterSource.DriveProperties;

        public override string Name => _filePath;

        public override IDriveParameterSource ParameterSource => _driveParameterSource;

        /// <summary>
        /// Decompresses and decodes the archive on every call; the list is not kept.
        /// </summary>
        public override List<BackupFileItem> GetAllBackupFiles()
        {
            return _backupFileItemsReader.ReadFromCompressedFile(_filePath);
        }

        public override byte[] ReadUserSet(string userSetFileName)
        {
            Logger.Info($"{"Reading user set:"}{userSetFileName}");
            try
            {
                // The name match is an exact, case-sensitive comparison, and if several items
                // share the name the first one wins.
                BackupFileItem backupFileItem =
                    _backupFileItemsReader.ReadFromCompressedFile(_filePath).FirstOrDefault(
                        x => x.FileName == userSetFileName);
                if (backupFileItem == null)
                {
                    Logger.Info("Target file not found");
                    // A missing item and a failed read (caught below) both give null, so a caller
                    // cannot tell them apart.
                    return null;
                }
                return backupFileItem.Content;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                return null;
            }
        }

        public override string ToString()
        {
            return $"{"Offline master parameter source: "}{Identifier}{", file path:"}{_filePath}{"."}";
        }

        public override bool WriteUserSet(string userSetFileName, byte[] content)
        {
            List<BackupFileItem> list = null;
            MemoryStream memoryStream = null;
            List<ZipStream> list2 = null;
            if (string.IsNullOrEmpty(userSetFileName))
            {
                return false;
            }
            // Names with the internal prefix, matched case-insensitively, report success without
            // the archive being read or changed.
            if (userSetFileName.StartsWith(ConfigurationReader.InternalUserSetFilePrefix, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            // This read is outside the try block, so an exception from the items reader reaches
            // the caller instead of becoming false.
            list = _backupFileItemsReader.ReadFromCompressedFile(_filePath);
            if (list == null)
            {
                return false;
            }
            try
            {
                // Only existing items can be updated; a name not already in the archive makes the
                // call return false and nothing is added.
                if (!list.Any(x => x.FileName == userSetFileName))
                {
                    return false;
                }
                list.FirstOrDefault(x => x.FileName == userSetFileName).Content = content;
                // The complete item list, not just the changed item, is encoded into a single
                // buffer that replaces the backup entry.
                memoryStream = new MemoryStream(_backupDataConverter.Encode(1u, list));
                list2 = new List<ZipStream>();
                foreach (ZipStream item in _compressor.Decompress(_filePath))
                {
                    // Entries ending in ".bkup" (case-insensitive) take the re-encoded buffer, and
                    // every other entry keeps its decompressed stream unchanged.
                    Stream stream = (item.FileName.EndsWith(".bkup", StringComparison.OrdinalIgnoreCase) ? memoryStream : item.Stream);
                    list2.Add(new ZipStream
                    {
                        FileName = item.FileName,
                        Stream = stream
                    });
                }
                // The method's result is whatever Update reports; an exception during encoding or
                // rebuilding is logged and turns into false.
                return _compressor.Update(_filePath, list2);
            }
            catch (Exception ex)
            {
                Logger.Error($"{"Cannot write user set to zip file Message: "}{ex.Message}");
                return false;
            }
            finally
            {
                // The buffer is closed only after Update has finished with it, whether the call
                // succeeded or failed.
                if (memoryStream != null)
                {
                    memoryStream.Close();
                }
                if (list2 != null)
                {
                    list2.Clear();
                }
            }
        }
    }
}
