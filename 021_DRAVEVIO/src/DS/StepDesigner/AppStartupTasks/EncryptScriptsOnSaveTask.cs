/*
 * Encrypts script files after a project save when the SingFile setting is on. Execute picks the
 * scripts folder name and file mask from resources, and ExecuteEncryption looks for that folder
 * under the project directory, then one level up. ProcessScriptsFiles reports whether the folder
 * existed and, under a lock, hands every matching file to FileEncryptionService.
 * HookUpEncryptFileTask calls Execute on a background thread for each ProjectSavedEvent.
 */
using System.IO;
using System.IO.Abstractions;
using DRAVEVIO.DriveStartup.StepDesigner.Properties;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using Core.Lib.Extensions;

namespace DRAVEVIO.DS.StepDesigner.AppStartupTasks
{
    // 011 holds a root namespace "Resources" (its hidden-string lookup); this file means its own texts.
    using Resources = DRAVEVIO.DriveStartup.StepDesigner.Properties.Resources;

    public class EncryptScriptsOnSaveTask
    {
        private readonly FileEncryptionService _encryptService;
        private readonly IFileSystem _fileSystem;
        private readonly IDSLoggerManager _logger;
        /// <summary>
        /// Serializes encryption passes, because save notifications run on background threads and
        /// two saves could otherwise encrypt the same files concurrently.
        /// </summary>
        private readonly object _lockObject = new object();

        public EncryptScriptsOnSaveTask(FileEncryptionService fileEncryptionService, IFileSystem fileSystem, IDSLoggerManager loggerManager)
        {
            _encryptService = fileEncryptionService;
            _fileSystem = fileSystem;
            _logger = loggerManager;
        }
        public void Execute(ProjectInfo info)
        {
            string scriptsdirName;
            string mask;
            // When SingFile is false the save is ignored and nothing is logged.
            if (Settings.Default.SingFile)
            {
                scriptsdirName = Resources.SCRIPTSDIRNAME;
                mask = Resources.SCRIPTSENCRPYTIONMASK;
                ExecuteEncryption(info, scriptsdirName, mask);
            }
            else
            {
                //nothing to do
                return;
            }
        }

        public void ExecuteEncryption(ProjectInfo info, string scriptsDirName, string mask)
        {
            var scriptsPath = _fileSystem.Path.Combine(info.DirectoryPath, scriptsDirName);
            // The parent folder is tried only when the first path was empty or missing. For
            // example, a project in D:\Work\Proj with folder name S tries D:\Work\Proj\S first,
            // then D:\Work\S.
            if (!ProcessScriptsFiles(scriptsPath, mask))
            {
                // A root directory has no parent, so this is null there and the error branch is
                // taken.
                var parentDir = new DirectoryInfo(info.DirectoryPath)?.Parent;//one level up path
                if (parentDir != null)
                {
                    var parentPath = _fileSystem.Directory.GetParent(info.DirectoryPath);
                    scriptsPath = _fileSystem.Path.Combine(parentPath.FullName, scriptsDirName);
                    // The result of the second attempt is not checked; a missing folder is only
                    // logged inside ProcessScriptsFiles.
                    ProcessScriptsFiles(scriptsPath, mask);
                    return;
                }
                else
                {
                    _logger.DebugLog(string.Format(Resources.ERR_ENCRYPT, info.DirectoryPath));
                    return;
                }
            }
        }

        /// <summary>
        /// Returns false only for an empty path or a missing directory, and true once the files
        /// were passed for encryption.
        /// </summary>
        private bool ProcessScriptsFiles(string scriptsPath, string mask)
        {
            _logger.DebugLog(string.Format(Resources.ENCRYPT_SCRIPTS, scriptsPath, mask));
            if (scriptsPath.IsNullOrEmpty() || !_fileSystem.Directory.Exists(scriptsPath))
            {
                _logger.DebugLog(string.Format(Resources.ERR_SCRIPTSDIR_NOT_FOUND, scriptsPath));
                return false;
            }
            bool lockTaken = false;
            try
            {
                // The ref lockTaken overload lets the finally block release the monitor only if it
                // was actually acquired.
                System.Threading.Monitor.Enter(_lockObject, ref lockTaken);
                // GetFiles with a pattern searches only the top directory, and an empty result is
                // still passed to EncryptFiles.
                string[] scriptFiles = _fileSystem.Directory.GetFiles(scriptsPath, mask);
                _encryptService.EncryptFiles(scriptFiles);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(_lockObject);
                }
            }
            return true;

        }


    }
}
