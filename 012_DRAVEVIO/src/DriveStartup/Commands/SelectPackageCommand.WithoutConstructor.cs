/*
 * Runs the flow for choosing packages in a modal selector and building a new project from them.
 * Execute shows the selector. If the user accepts, it unloads the current project, then validates
 * the chosen packages against the connected device, or builds straight away when no device is
 * connected. A Valid result builds the project. VersionDowngrade or CriticalError instead shows
 * the shared incompatible-software dialog, and confirming it closes device communication before
 * building. Every build goes through ConfigureProjects, which creates the project under a progress
 * notification and reports failures as an error message.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Download;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.ProjectManager;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WpfControls.ViewModels;
using DRAVEVIO.DriveStartup.WpfControls.Windows;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Control = System.Windows.Forms.Control;

namespace DRAVEVIO.DriveStartup.Commands
{
    public partial class SelectPackageCommand : Command
    {
        public override void Execute(object parameter)
        {
            LogUsage(parameter);
            SelectLineupWindow selectWindow = CreatePackageSelector();
            var result = selectWindow.ShowDialog();
            // ShowDialog returns a nullable bool, so only an explicit true proceeds; cancel or
            // close skips straight to restoring the window owner.
            if (result == true)
            {
                PackageInformation[] packagesInfo = ((SelectLineupViewModel)selectWindow.Model).Result.ToArray();
                // Unloading happens before validation, so if the user later cancels the warning
                // dialog, no project remains loaded.
                CloseProject();
                if (m_connectivityService.IsConnectedToDevice)
                {
                    HandleSelectedPackages(packagesInfo);
                }
                else
                {
                    ConfigureOfflineProject(packagesInfo);
                }
            }

            ((Window)selectWindow).ShowWpfWindowOwner();
        }

        /// <summary>
        /// Reached only after the user confirms a warning, so communication is closed before the
        /// project is built against the chosen packages.
        /// </summary>
        private void RemoveIncompatibleRunningPackages(PackageInformation[] packages)
        {
            if (m_connectivityService.IsConnectedToDevice)
            {
                m_connectivityService.CloseCommunication();
            }
            ConfigureProjects(packages);
        }

        private SelectLineupWindow CreatePackageSelector()
        {
            // Only DriveStartupPackage items from the current mode reach the tree; other package
            // types are dropped by OfType.
            var packagesViewModel = new PackagesTreeViewModel(m_packageManager.GetPackagesForCurrentMode().OfType<DriveStartupPackage>(), m_packageDetailsCommand);

            var lineup = new LineUpViewModel();

            var lineupViewModel = new SelectLineupViewModel(packagesViewModel, lineup, m_lineupService, false);

            SelectLineupWindow window = new SelectLineupWindow(lineupViewModel);
            ((Window)window).AssignOwnerToWpfWindow((Control)m_wizWorkspace.Context.Resolve<DriveStartupShellBase>());
            return window;
        }

        private void ConfigureProjects(PackageInformation[] packages)
        {
            // Path.GetTempFileName creates an empty temporary file on disk and returns its path,
            // which becomes the project location.
            var projectInfo = new DriveStartupProjectInfo { Location = Path.GetTempFileName() };
            projectInfo.PackagesInformations = packages.ToList();
            try
            {
                // Each package contributes one line with its version, so three packages give a
                // three-line list in the progress text.
                string packagesInformation = string.Join(Environment.NewLine, packages.Select(p => p.Package.Version).ToArray());

                    // Exceptions escaping the progress run are caught below, logged and shown to
                    // the user instead of propagating to Execute.
                    m_wizWorkspace.UIService.RunWithProgress((n =>
                    {
                        n.Notify(string.Format(Translator.Translate("Creating project with following packages: {0}"),packagesInformation));
                        m_wizWorkspace.ProjectManager.CreateNewProject(projectInfo);
                    }));

            }
            catch (Exception e)
            {
                m_loggerManager.LogError(e, "Error while new project creation");
                m_wizWorkspace.UIService.ShowError(e.Message);
            }
        }

        private void ConfigureOfflineProject(PackageInformation[] packages)
        {
            m_loggerManager.LogInformation("Configuring project");
            ConfigureProjects(packages);
        }

        private void HandleSelectedPackages(PackageInformation[] packages)
        {
            m_loggerManager.LogInformation("Validation started");
            // Validation sees only DriveStartupPackage items, while ConfigureProjects later
            // receives the full, unfiltered package array.
            DriveStartupPackage[] currentPackages = packages.Select(info => info.Package).OfType<DriveStartupPackage>().ToArray();
            DriveStartupMode currentMode = m_driveStartupMode.GetCurrentMode();
            // The factory is chosen by the current mode, and the validator by the selected
            // packages.
            var connectionValidator = m_connectionValidatorProvider.GetConnectionValidatorFactory(currentMode).GetConnectionValidator(currentPackages);
            ConnectionValidationResult result = connectionValidator.Validate(m_connectivityService.Channels, currentPackages);

            if (result == ConnectionValidationResult.Valid)
            {
                ConfigureProjects(packages);
                return;
            }
            HandleValidationResult(result, packages);
        }

        private void HandleValidationResult(ConnectionValidationResult result, PackageInformation[] packages)
        {
            m_loggerManager.LogInformation("Validation result: {0}", result);
            // Valid results are handled by the caller, so reaching here with Valid is treated as a
            // programming error.
            if (result == ConnectionValidationResult.Valid)
            {
                throw new InvalidOperationException("Unexpected validation result.");
            }
            // The dialog instance is shared, so its channels and packages are overwritten on each
            // validation before either message is set.
            m_incompatibleSwDialog.Channels = m_connectivityService.Channels;
            m_incompatibleSwDialog.Packages = packages.Select(info => info.Package).OfType<DriveStartupPackage>().ToArray();

            if (result == ConnectionValidationResult.VersionDowngrade)
            {
                CheckPackages(packages);
                return;
            }
            else if (result == ConnectionValidationResult.CriticalError)
            {
                HandleIncompatibleSwPackages(packages);
                return;
            }
            else
            {
                // Any result other than the three handled values ends in this exception.
                throw new System.ArgumentException("Unexpected validation result: ", nameof(result));
            }

        }

        private void CheckPackages(PackageInformation[] packages)
        {
            m_incompatibleSwDialog.SetWarningMessageWithOkCancelOptions(Translator.Translate(ResourcesLib.Resources.VersionDowngradeInformationMessage), Translator.Translate(ResourcesLib.Resources.ConfirmationMessage), Translator.Translate("Continue"));
            // OK closes communication and builds the project; cancel leaves no project loaded,
            // because Execute already unloaded it.
            if (m_incompatibleSwDialog.ShowDialog() == DialogResult.OK)
            {
                RemoveIncompatibleRunningPackages(packages);
            }
        }

        private void HandleIncompatibleSwPackages(PackageInformation[] packages)
        {
            m_incompatibleSwDialog.SetWarningMessageWithOkCancelOptions(Translator.Translate(ResourcesLib.Resources.CloseApplictionIndicatingValidationFail), Translator.Translate(ResourcesLib.Resources.ConfirmationMessage), Translator.Translate("Continue"));
            // This follows the same confirm-then-rebuild path as CheckPackages and differs only in
            // the warning message shown.
            if (m_incompatibleSwDialog.ShowDialog() == DialogResult.OK)
            {
                RemoveIncompatibleRunningPackages(packages);
            }
        }

        private void CloseProject()
        {
            m_wizWorkspace.ProjectManager.UnloadProject();
        }
    }
}
