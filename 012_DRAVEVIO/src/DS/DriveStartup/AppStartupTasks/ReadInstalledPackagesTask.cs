/*
 * At startup order 3, asks the package management service to read the installed packages. Any
 * exception is caught and reported in two places, so the failure does not leave Execute.
 */
using System;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    [ExecutionOrder(Order = 3)]
    public class ReadInstalledPackagesTask : IStartupTask
    {
        private readonly IDSLoggerManager _dsLogger;
        private readonly IWizardMessageLogger _messageLogger;
        private readonly IPackageManagementService _packageManager;

        public ReadInstalledPackagesTask(IWizardMessageLogger messageLogger, IPackageManagementService packageManager, IDSLoggerManager loggerManager)
        {
            _packageManager = packageManager;
            _messageLogger = messageLogger;
            _dsLogger = loggerManager;
        }

        #region IStartupTask Members
        public void Execute()
        {
            // Catching every exception type means a failed package read still lets Execute return
            // normally.
            try
            {
                _packageManager.ReadInstalledPackages();
            }
            catch (Exception ex)
            {
                // ToString keeps the stack trace and inner exceptions for the diagnostic log,
                // while the wizard message list receives only the short Message text.
                _dsLogger.LogError(ex.ToString());
                _messageLogger.AddError(ex.Message);
            }
        }

        #endregion
    }
}
