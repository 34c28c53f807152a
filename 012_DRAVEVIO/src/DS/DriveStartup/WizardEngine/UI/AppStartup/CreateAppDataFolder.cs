/*
 * Creates the application data directory as a startup task, logging and rethrowing any failure.
 * The constructor stores the logger and writes a startup log entry. Execute hands the creation to
 * DirectoryUtils.CreateAppDataDirectory.
 */
using System.Runtime.CompilerServices;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DS.DriveStartup.WizardEngine.UI.AppStartup
{
    /// <summary>
    /// Creates the application data directory
    /// </summary>
    public class CreateAppDataFolder : IStartupTask
    {
        #region Constructor and public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CreateAppDataFolder(IDSLoggerManager loggerManager)
        {
            this.loggerManager = loggerManager;
            StartupLogger.Log("Create AppData Folder " + this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute()
        {
            try
            {
                DirectoryUtils.CreateAppDataDirectory();
            }
            catch (System.Exception e)
            {
                loggerManager.LogError(e.ToString());
                // The bare throw keeps the original stack trace, so the caller of Execute still
                // receives the failure after the full exception text is logged.
                throw;
            }
        }

        #endregion Constructor and public methods

        #region Non-public data

        private readonly IDSLoggerManager loggerManager;

        #endregion
    }
}
