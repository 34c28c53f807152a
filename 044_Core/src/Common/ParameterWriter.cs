/*
 * Gives static entry points for backing up drive parameters to zip, CSV and XML, and for
 * cancelling a backup. It also maps parameter values onto backup file items. Each call is passed
 * unchanged to one IBackupCreator. That creator is resolved from the Unity container on first use
 * and then reused for every later call.
 */
using Core.Backup;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Core.Lib.Interface;
using log4net;
using Core.Lib.BaseClass;
using Unity;
using Core.Utils;

namespace Core.Common
{
    public class ParameterWriter
    {
        /// <summary>
        /// Shared by all callers for the lifetime of the process once set by Instance.
        /// </summary>
        static IBackupCreator backupCreator;
        public static void BackupOfflineParametersToZip(IServer server, IDriveParameterSource parameterSource, string filename, BackgroundWorker worker)
        {
            Instance.BackupOfflineParametersToZip(server, parameterSource, filename, worker);
        }

        public static void BackupParametersToCsv(IDriveParameterSource parameterSource, string filename, BackgroundWorker worker)
        {
            Instance.BackupParametersToCsv(parameterSource, filename, worker);
        }

        public static void BackupParametersToXml(IDriveParameterSource parameterSource, string filename, BackgroundWorker worker)
        {
            Instance.BackupParametersToXml(parameterSource, filename, worker);
        }

        /// <summary>
        /// Adds a literal true argument between onStatusUpdate and isPartialBackup that callers of
        /// this wrapper cannot change.
        /// </summary>
        public static ProgressState BackupParametersToZip(IServer server, IDriveParameterSource parameterSource, string filename, BackgroundWorker worker, Action<string> onStatusUpdate = null, bool isPartialBackup = false)
        {
            return Instance.BackupParametersToZip(server, parameterSource, filename, worker, onStatusUpdate, true, isPartialBackup);
        }

        /// <summary>
        /// Goes to the same cached creator the backup methods use.
        /// </summary>
        public static void CancelBackup()
        {
            Instance.CancelBackup();
        }

        public static List<BackupFileItem> UpdateUffValuesFromParamValues(List<DriveParameter> paramList, List<BackupFileItem> backupItems, bool offlineDrive = false)
        {
            return Instance.UpdateUffValuesFromParamValues(paramList, backupItems, offlineDrive);
        }

        /// <summary>
        /// Resolves the creator only when it is first needed, so the container must be registered
        /// before any method here is called.
        /// </summary>
        private static IBackupCreator Instance
        {
            get
            {
                if (backupCreator == null)
                {
                    backupCreator = InstanceContainer.UnityContainer.Resolve<IBackupCreator>();
                }
                return backupCreator;
            }
        }
    }
}
