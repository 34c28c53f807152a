/*
 * Loads a user set into its virtual drive by restoring backup files taken from the master
 * parameter source. LoadParameters and TransferFilesFromMasterToVirtual both enter through the
 * index-only TransferFilesInternal. That method finds the virtual drive and refuses a non-local
 * drive whose properties hold a "COMDTW" item, then hands over to the drive overload. The overload
 * resolves an IBackupRestore from the Unity container, bound to the drive's channel and node, and
 * picks the target items. It then runs the restore while polling of that drive is stopped. With no
 * source index the restore runs with no selection; with one, only this set's file is restored,
 * carrying the source set's content when the indices differ.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Core.Backup;
using Core.Common;
using BackupFileItem = Core.Backup.BackupFileItem;
using Core.Interfaces;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Lib.VirtualDrive;
using Core.Properties;
using Unity;
using Unity.Resolution;

namespace Core.Modules.ParameterBrowser.UserSets
{
    internal class OfflineUserSetParametersSource : BaseUserSetParametersSource
    {
        private readonly ICoreSettings _appSettings;
        private readonly IDriveAdapterContainer _driveAdapterContainer;
        private readonly IUnityContainer _container;

        public OfflineUserSetParametersSource(ICustomLogger logger, IDriveFileSystem virtualDriveFileSystem,
            IVirtualUserSetsManager virtualUserSetsManager, IUserSetsConfigurationReader configurationReader,
            IMasterParametersSource masterParametersSource, int userSetIndex, ICoreSettings appSettings,
            IDriveAdapterContainer driveAdapterContainer, IUnityContainer container)
            : base(masterParametersSource, virtualDriveFileSystem, virtualUserSetsManager, configurationReader, logger,
                userSetIndex)
        {
            _appSettings = appSettings;
            _driveAdapterContainer = driveAdapterContainer;
            _container = container;
        }

        /// <summary>The kind of user set source this is, for the log.</summary>
        private static string UserSetType => "Offline";

        /// <summary>
        /// File name for user set index 0. GetTargetItems falls back to it when this set's own
        /// external file name is not among the supported items.
        /// </summary>
        private string InternalUserSetFileName => ConfigurationReader.GetExternalUserSetFileName(0);

        public override bool LoadParameters()
        {
            Logger.Info($"Source: {UserSetType}, index {UserSetIndex} is part of {MasterParametersSource}");

            try
            {
                // The reload message stays suppressed for the whole transfer. The finally block
                // switches it back on even when the transfer throws or returns false.
                SupressReloadMessage(true);

                return TransferFilesInternal();
            }
            finally
            {
                SupressReloadMessage(false);
            }
        }

        protected override bool TransferFilesFromMasterToVirtual(int sourceUserSetIndex)
        {
            return TransferFilesInternal(sourceUserSetIndex);
        }

        /// <summary>
        /// Returns false in any of these cases: the master source has no backup files, no supported
        /// items can be built for the drive, or a source index was given but no target item was
        /// found. Otherwise it returns whatever InvokeActionCausingParameterChanged reports for the
        /// restore.
        /// </summary>
        private bool TransferFilesInternal(IDeviceDrive virtualDrive, int? sourceUserSetIndex = null)
        {
            Logger.Info($"{virtualDrive?.Name} entered {nameof(TransferFilesInternal)}, source UserSetIndex {sourceUserSetIndex}");

            Logger.Info($"Source: {UserSetType}, index {UserSetIndex} is part of {MasterParametersSource}");

            var allFiles = MasterParametersSource.GetAllBackupFiles();
            if (allFiles == null)
            {
                Logger.Info($"All files from source {MasterParametersSource} returned null");
                return false;
            }

            // The override names must match the constructor parameter names of the registered
            // IBackupRestore implementation. Channel and node are narrowed to byte.
            var backupRestore = _container.Resolve<IBackupRestore>(
                new ParameterOverride("server", VirtualUserSetsManager.UserSetServer),
                new ParameterOverride("maxParameterReadTimeFromDrive", _appSettings.BackupTimeout),
                new ParameterOverride("channel", (byte)virtualDrive.Channel),
                new ParameterOverride("node", (byte)virtualDrive.DriveNode));

            var sourceItems = backupRestore.GetSupportedItems(allFiles, null);
            if (sourceItems == null)
            {
                Logger.Info($"Cannot create items from virtual drive {virtualDrive.Name}");
                return false;
            }

            if (!TryGetTargetItems(allFiles, sourceItems, sourceUserSetIndex, out var targetItems))
            {
                Logger.Info($"Null target items");
                return false;
            }

            // This becomes true only when a source index was given, because TryGetTargetItems
            // returns null items exactly when there is no index.
            var restoreSelectedItems = false;
            if (targetItems != null)
            {
                restoreSelectedItems = true;
            }

            return InvokeActionCausingParameterChanged(() =>
            {
                VirtualUserSetsManager.UserSetServer.StopPollingItems(virtualDrive.Channel, virtualDrive.DriveNode);
                Logger.Debug($"Stopping polling of {virtualDrive.Name}");

                try
                {
                    // The restore starts one second after polling of this drive has been stopped.
                    System.Threading.Thread.Sleep(1000);
                    backupRestore.RunRestore(allFiles, null, targetItems, restoreSelectedItems);
                }
                finally
                {
                    // Polling is resumed for this drive even when RunRestore throws.
                    VirtualUserSetsManager.UserSetServer.ResumePollingItems(virtualDrive.Channel, virtualDrive.DriveNode);

                    Logger.Debug($"Resuming polling of {virtualDrive.Name}");
                }
            });
        }

        /// <summary>
        /// With no source index it succeeds with null items, so the restore runs without a
        /// selection. With an index it fails when GetTargetItems yields an empty list.
        /// </summary>
        private bool TryGetTargetItems(List<BackupFileItem> allFiles, List<BackupFileItem> sourceItems, int? sourceUserSetIndex, out List<BackupFileItem> targetItems)
        {
            if (!sourceUserSetIndex.HasValue)
            {
                targetItems = null;
                return true;
            }

            targetItems = GetTargetItems(allFiles, sourceItems, sourceUserSetIndex.Value);
            if (targetItems.Count < 1)
            {
                Logger.Info($"TargetItems not found");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up the source set's file by name in allFiles, and this set's target file in the
        /// supported items. For example, copying set 2 into set 3 uses the external file name for
        /// index 2 as the source, and set 3's ExternalUserSetFileName (or else index 0's name) as
        /// the target. It returns an empty list whenever the source or target is absent, or the
        /// target cannot be restored.
        /// </summary>
        private List<BackupFileItem> GetTargetItems(List<BackupFileItem> allFiles, List<BackupFileItem> sourceItems, int sourceUserSetIndex)
        {
            Logger.Info($"Entered {nameof(TransferFilesInternal)}, source UserSetIndex {sourceUserSetIndex}");

            var sourceFileName = ConfigurationReader.GetExternalUserSetFileName(sourceUserSetIndex);

            var sourceItem = allFiles.FirstOrDefault(x => x.FileName == sourceFileName);
            if (sourceItem == null)
            {
                Logger.Info($"{nameof(GetTargetItems)}: {sourceFileName} source backup not available.");
                return new List<BackupFileItem>();
            }

            var properTargetFileName = ExternalUserSetFileName;
            var targetFileName = properTargetFileName;

            var targetItem = sourceItems.FirstOrDefault(x => x.FileName == targetFileName);
            if (targetItem == null)
            {
                Logger.Info($"{nameof(GetTargetItems)}: {targetFileName} backup not available.");
                targetFileName = InternalUserSetFileName;
                Logger.Info($"Try with internal backup {targetFileName}");

                targetItem = sourceItems.FirstOrDefault(x => x.FileName == targetFileName);
            }

            if (targetItem == null)
            {
                Logger.Info($"{nameof(GetTargetItems)}: {targetFileName} backup not available.");
                return new List<BackupFileItem>();
            }

            // Items whose restore is not supported are not used as targets, so the caller sees an
            // empty list and fails.
            if (!targetItem.RestoreSupported)
            {
                Logger.Info($"{nameof(GetTargetItems)}: {targetFileName} restoring is not supported, this file is probably from Offline UserSets Repository and will be ignored.");
                return new List<BackupFileItem>();
            }

            // share content if copy is from one virtual device to another
            if (UserSetIndex != sourceUserSetIndex)
            {
                // The source content is written under this set's proper file name in allFiles, and
                // also into the chosen target item. This holds even when the target came from the
                // index-0 fallback name, so the restore writes the source set's data.
                var targetItemSource = allFiles.FirstOrDefault(x => x.FileName == properTargetFileName);
                if (targetItemSource != null)
                {
                    targetItemSource.Content = sourceItem.Content;
                }

                targetItem.Content = sourceItem.Content;
            }

            return new List<BackupFileItem>() { targetItem };
        }

        private bool TransferFilesInternal(int? sourceUserSetIndex = null)
        {
            Logger.Info($"Entered {nameof(TransferFilesInternal)}, source UserSetIndex {sourceUserSetIndex}");

            // Comes from the base class; null is handled just below.
            var virtualDrive = GetVirtualDrive();

            // virtual drive can be null if not started
            if (virtualDrive == null)
            {
                Logger.Info($"Source: {UserSetType}, index {UserSetIndex} has no virtual drive in master parameter source {MasterParametersSource}");
                return false;
            }

            // Stops when the drive's properties contain a "COMDTW" item and the drive is not
            // local.
            if (_driveAdapterContainer.ItemExist(virtualDrive.GetParameterSource()?.DriveProperties, null, "COMDTW") && !virtualDrive.IsLocal)
            {
                Logger.Info($"Virtual drive {virtualDrive.Name} as node was found for offline userset. Hierarchy is not supported, OfflineUserSet will not be used.");
                return false;
            }

            return TransferFilesInternal(virtualDrive, sourceUserSetIndex);
        }
    }
}
