/*
 * Runs the select-package command: it shows a modal line-up window built from the current mode's
 * packages and, once the user confirms, unloads the open project and installs the chosen items as
 * a new project. When a device is connected, the chosen packages are first checked against the
 * device channels by a validator picked for the current startup mode. An Ok result installs
 * straight away, while a board version or board type mismatch shows the incompatible-versions
 * dialog and installs only on OK, after closing communication. Every install path ends in
 * PackageInformationPerformInstallation, which creates the project under a progress notifier and
 * reports failures as an error message.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Download;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Properties;
using DRAVEVIO.DriveStartup.Services.ProjectManager;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WpfControls.ViewModels;
using DRAVEVIO.DriveStartup.WpfControls.Windows;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using PackagingCtrl = DRAVEVIO.DriveStartup.Controls.Packaging;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Device;

namespace DRAVEVIO.DriveStartup.Commands
{
    public partial class SelectPackageCommand : Command
    {
        private readonly Workspace m_workspace;
        private readonly IDriveConnectivityService m_deviceConnectivityService;
        private readonly IDriveStartupModeProvider m_driveStartupModeProvider;
        private readonly IAbstractConnectionValidatorFactory m_connectionValidatorFactory;
        /// <summary>
        /// Reused for both mismatch warnings; its Channels and Packages are reassigned before each
        /// showing.
        /// </summary>
        private readonly IIncompatibleSwVersionsDialog m_incompatibleSwVersionsDialog;
        /// <summary>
        /// Supplies the package list shown in the line-up window; see CreateSelectLineupWindow.
        /// </summary>
        private readonly IPackageManagementService m_generalReferences;
        private readonly IUIService m_selectPackageFeatures;
        /// <summary>
        /// Built once in the constructor and shared with every packages tree that
        /// CreateSelectLineupWindow creates.
        /// </summary>
        private readonly System.Windows.Input.ICommand m_linkPackageCommand;

        /// <summary>A package's link in the line-up window opens the linked file.</summary>
        public SelectPackageCommand(Workspace workspace, IDriveConnectivityService deviceConnectivityService, IDriveStartupModeProvider driveStartupModeProvider,
            IAbstractConnectionValidatorFactory connectionValidatorFactory, IIncompatibleSwVersionsDialog incompatibleSwVersionsDialog,
            IPackageManagementService packageManagementService, IUIService uiService, OpenFileCommand openFileCommand, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.SelectPackage, loggerManager)
        {
            m_workspace = workspace;
            m_deviceConnectivityService = deviceConnectivityService;
            m_driveStartupModeProvider = driveStartupModeProvider;
            m_connectionValidatorFactory = connectionValidatorFactory;
            m_incompatibleSwVersionsDialog = incompatibleSwVersionsDialog;
            m_generalReferences = packageManagementService;
            m_selectPackageFeatures = uiService;
            m_linkPackageCommand = new DRAVEVIO.DriveStartup.WpfControls.Commands.RelayCommand(openFileCommand.Execute);
        }

        public override void Execute(object parameter)
        {
            LogUsage(parameter);
            var window = CreateSelectLineupWindow();

            // Blocks until the window closes; a null or false result skips all unloading and
            // installation.
            bool? result = window.ShowDialog();

            // Package selection was OK
            if (result.GetValueOrDefault() == true)
            {
                // Materialises the confirmed selection into an array that is passed to either
                // install path below.
                ProjectElementInfo[] linups = window.Model.Result.ToArray();

                // The current project is unloaded before validation, so if the user later cancels
                // a mismatch warning, no project stays loaded and nothing new is installed.
                UnloadProject();

                // Validation needs the device channels, so it only runs while connected; offline,
                // the selection is installed directly.
                if (m_deviceConnectivityService.IsConnectedToDevice)
                {
                    ValiteAndInstallPackages(linups);
                }
                else
                {
                    InstallPackages(linups);
                }
            }

            // Runs whether the dialog was confirmed or cancelled, after the install calls above
            // return.
            window.ShowWpfWindowOwner();
        }

        /// <summary>
        /// Closes the communication with the device, if any, and installs the packages.
        /// </summary>
        /// <param name="packages">Packages to be installed.</param>
        private void CloseCommunicationAndInstallPackages(PackageInformation[] packages)
        {
            // The guard keeps CloseCommunication from running when no connection is open.
            if (m_deviceConnectivityService.IsConnectedToDevice)
            {
                m_deviceConnectivityService.CloseCommunication();
            }

            PackageInformationPerformInstallation(packages);
        }

        /// <summary>
        /// Installs the packages without a connection validation.
        /// </summary>
        /// <param name="packages">Packages to be installed.</param>
        private void InstallPackages(PackageInformation[] packages)
        {
            m_loggerManager.LogInformation($"{nameof(InstallPackages)} invoked with lineups not requiring a connection validation.");
            PackageInformationPerformInstallation(packages);
        }

        /// <summary>
        /// Validates the connectivity against the current program version and installs valided valid packages.
        /// </summary>
        /// <param name="packages">Packages to be installed.</param>
        private void ValiteAndInstallPackages(PackageInformation[] packages)
        {
            m_loggerManager.LogInformation($"{nameof(ValiteAndInstallPackages)} invoked with latest lineup versions.");

            // Only DriveStartupPackage instances take part in validation; other package kinds are
            // filtered out here but are still installed with the full packages array.
            DriveStartupPackage[] driveStartupPackages = packages.Select(info => info.Package).OfType<DriveStartupPackage>().ToArray();
            DriveStartupMode driveStartupMode = m_driveStartupModeProvider.GetCurrentMode();

            // Three-step chain: the factory for the current startup mode gives a validator suited
            // to these packages, which then checks the device channels against them.
            var connectionValidationResult =
                m_connectionValidatorFactory.GetConnectionValidatorFactory(driveStartupMode)
                                .GetConnectionValidator(driveStartupPackages).Validate(m_deviceConnectivityService.Channels, driveStartupPackages);

            // We can install, no problems with connection/sw version
            if (connectionValidationResult == ConnectionValidationResult.Ok)
            {
                PackageInformationPerformInstallation(packages);
            }
            // Wrong version detected, we need to ask the user if it is fine or not to install these packages
            else
            {
                // Any non-Ok result goes here; only the two board mismatch results are handled,
                // and any other result throws from PerformUserValidationAndInstall.
                PerformUserValidationAndInstall(connectionValidationResult, packages);
            }
        }

        private void PerformUserValidationAndInstall(ConnectionValidationResult validationResult, PackageInformation[] packageInfos)
        {
            m_loggerManager.LogInformation("Showing warning about incorrect SW version, validation result: {0}", validationResult);

            // Precondition: callers must pass a failed validation only; an Ok result here raises
            // an exception instead of showing a dialog.
            if (validationResult == ConnectionValidationResult.Ok)
            {
                throw new InvalidOperationException("A successful connection validation does not require a user validation.");
            }

            // Both properties are set before the switch, so whichever warning is chosen shows the
            // dialog with this call's channels and packages.
            m_incompatibleSwVersionsDialog.Channels = m_deviceConnectivityService.Channels;
            m_incompatibleSwVersionsDialog.Packages = packageInfos.Select(p => p.Package).OfType<DriveStartupPackage>().ToArray();

            switch (validationResult)
            {
                // A WrongVersionOfBoards result shows the version warning and WrongTypeOfBoards
                // the project-type warning; both install only on OK.
                case ConnectionValidationResult.WrongVersionOfBoards:
                    ShowIncorrectVersionWarningAndInstall(packageInfos);
                    break;
                case ConnectionValidationResult.WrongTypeOfBoards:
                    ShowIncorrectProjectTypeWarningAndInstall(packageInfos);
                    break;
                default:
                    throw new ArgumentException("Unexpected connection validation result.", nameof(validationResult));
            }
        }

        private void ShowIncorrectVersionWarningAndInstall(PackageInformation[] packages)
        {
            // Title, message and cancel-button texts come from translated resource keys; only the
            // title key differs from the project-type warning.
            m_incompatibleSwVersionsDialog.SetWarningMessageWithOkCancelOptions(Translator.Translate("Str_SwVersionIncorrect_Title"), Translator.Translate("Str_SwVersionIncorrect_Message"), Translator.Translate("Str_SwVersionIncorrect_CancelButton"));

            // Any result other than OK, such as Cancel, leaves the packages uninstalled.
            if (m_incompatibleSwVersionsDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                CloseCommunicationAndInstallPackages(packages);
            }
        }

        private void ShowIncorrectProjectTypeWarningAndInstall(PackageInformation[] packages)
        {
            m_incompatibleSwVersionsDialog.SetWarningMessageWithOkCancelOptions(Translator.Translate("Str_SwVersionIncorrectChangeProjectType_Title"), Translator.Translate("Str_SwVersionIncorrect_Message"), Translator.Translate("Str_SwVersionIncorrect_CancelButton"));

            if (m_incompatibleSwVersionsDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                CloseCommunicationAndInstallPackages(packages);
            }
        }

        /// <summary>
        /// Performes the actual installation with PackageInformation parameter.
        /// </summary>
        /// <param name="packages">Packages to be installed.</param>
        private void PackageInformationPerformInstallation(PackageInformation[] packages)
        {
            // GetTempFileName creates an empty temporary file and returns its path, which becomes
            // the new project's location; it runs outside the try block, so its exceptions reach
            // the caller.
            var solutionTempPath = Path.GetTempFileName();
            var projectInfo = new DriveStartupProjectInfo
            {
                Location = solutionTempPath,
                PackagesInformations = packages.ToList()
            };

            try
            {
                // Example: two packages with versions 2.1 and 3.0 give 2.1, 3.0, which is inserted
                // into the translated progress message.
                var packagesToInstall = string.Join(", ", packages.Select(p => p.Package.Version).ToArray());

                // The project is created inside the progress callback, so the notifier message is
                // posted before CreateNewProject starts.
                m_workspace.UIService.RunWithProgress(notifier =>
                    {
                        notifier.Notify(string.Format(Translator.Translate("Str_NotifyDrivePackage"), packagesToInstall));
                        m_workspace.ProjectManager.CreateNewProject(projectInfo);
                    }
                );
            }
            catch (Exception ex)
            {
                // Any failure while creating the project is logged with its exception and shown to
                // the user as a message, not rethrown.
                m_loggerManager.LogError(ex, "Error on install packages from lineup");
                m_workspace.UIService.ShowError(ex.Message);
            }
        }

        private SelectLineupWindow CreateSelectLineupWindow()
        {
            // Only DriveStartup packages available for the current mode appear in the tree.
            var packagesTreeViewModel = new PackagesTreeViewModel(m_generalReferences.GetPackagesForCurrentMode().OfType<DriveStartupPackage>(), m_linkPackageCommand);
            var lineupTreeViewModel = new LineUpViewModel();
            var selectLineupViewModel = new SelectLineupViewModel(packagesTreeViewModel, lineupTreeViewModel, m_selectPackageFeatures, false);

            var window = new SelectLineupWindow(selectLineupViewModel);

            // The resolved shell becomes the window's owner; Execute calls ShowWpfWindowOwner
            // after the window closes.
            window.AssignOwnerToWpfWindow(m_workspace.Context.Resolve<DriveStartupShellBase>());
            return window;
        }

        private void UnloadProject()
        {
            // Called by Execute once per confirmed selection, before any validation or
            // installation.
            m_workspace.ProjectManager.UnloadProject();
        }
    }
}
