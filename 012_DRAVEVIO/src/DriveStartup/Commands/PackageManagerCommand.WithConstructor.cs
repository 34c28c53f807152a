/*
 * Handles the package manager command, either by adding one package or by opening the package
 * manager window. A non-empty string parameter is handed straight to the package management
 * service, while a null, empty or non-string parameter builds a new modal dialog from the injected
 * services and shows it. Failures in either path are logged through the base logger and then
 * rethrown. Dispose clears the held references after the base disposal has run.
 */
using System;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Command creating the package manager.
    /// </summary>
    /// <seealso cref="DRAVEVIO.DriveStartup.Commands.Command" />
    public class PackageManagerCommand : Command
    {
        private IPackageManagementService m_packageManagementService;
        private IProjectManagementService m_projectManagementService;
        private IUIService m_uiService;
        private ApplicationLanguageChangedEvent m_applicationLanguageChangedEvent;

        public PackageManagerCommand(IPackageManagementService packageManagementService, IProjectManagementService projectManagementService,
            IUIService uiService, ApplicationLanguageChangedEvent applicationLanguageChangedEvent, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.PackageManager, loggerManager)
        {
            m_packageManagementService = packageManagementService;
            m_projectManagementService = projectManagementService;
            m_uiService = uiService;
            m_applicationLanguageChangedEvent = applicationLanguageChangedEvent;
        }

        /// <summary>
        /// Executes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            try
            {
                // The as cast yields null for any non-string parameter, such as a boxed int, so
                // that input reaches the dialog branch instead of failing the cast.
                var packagePath = parameter as string;
                if (!string.IsNullOrEmpty(packagePath))
                {
                    m_packageManagementService.AddPackage(packagePath);
                }
                else
                {
                    // ShowDialog blocks until the user closes the window, and a new dialog
                    // instance is created on each call.
                    InitializePackageManager().ShowDialog();
                }
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
                // A bare throw keeps the original stack trace, so the caller still sees the
                // failure after it has been logged.
                throw;
            }
        }

        private PackageManagerDialog InitializePackageManager()
        {
            var packageManagementController = new PackageManagerDialog(m_packageManagementService, m_uiService, m_applicationLanguageChangedEvent, m_projectManagementService, m_loggerManager);
            // The extension is set after construction, so it is in place before Execute shows the
            // dialog.
            packageManagementController.PackageFileExtension = DSConstants.PackageFileExtension;
            return packageManagementController;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first, and only the managed path clears these references.
            base.Dispose(disposing);
            if (disposing)
            {
                m_uiService = null;
                if (m_packageManagementService != null)
                {
                    // The package service is released without Dispose, as is the project service
                    // below.
                    m_packageManagementService = null;
                }
                m_applicationLanguageChangedEvent = null;
                if (m_projectManagementService != null)
                {
                    m_projectManagementService = null;
                }
            }
        }
    }
}
