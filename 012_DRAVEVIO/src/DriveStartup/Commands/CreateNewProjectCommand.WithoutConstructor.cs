/*
 * Creates a new project from a ProjectInfo that is either passed as the command parameter or
 * collected through the new-project dialog. Execute first confirms the current project is saved
 * and closes any open project, then CreateProject takes the offline or connected path depending on
 * whether the connectivity service reports a device. On the connected path, the packages named in
 * the ProjectInfo are checked against the device channels. A result other than Valid opens the
 * shared m_incompatibleSwVersionsDialog, and the project is created only if the user accepts.
 * File-system and other errors thrown while creating are caught in CreateProject, which either
 * redirects to a new project location or closes the project.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.CommonUtils;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Properties;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WpfControls;
using DRAVEVIO.DriveStartup.WpfControls.ViewModels;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// A command that creates a new project
    /// </summary>
    public partial class CreateNewProjectCommand : ProjectCommand
    {
        public override void Execute(object parameter)
        {
            LogUsage(parameter);
            // A false result from EnsureSavedProject ends the command before any dialog opens or
            // any project is closed.
            if (!EnsureSavedProject())
            {
                return;
            }

            // A caller can pass a ProjectInfo to skip the dialog; a null parameter or one of any
            // other type falls through to the dialog.
            var projectInfo = parameter as ProjectInfo;
            if (projectInfo == null)
            {
                if (!ShowNewProjectDialog(out projectInfo))
                {
                    return;
                }
            }

            // The open project is closed only once a ProjectInfo is in hand, so cancelling the
            // dialog leaves it untouched.
            if (IsProjectOpened)
            {
                Workspace.Commands.GetCommand(Resources.CloseProjectCommandName).Execute();
            }

            CreateProject(projectInfo);
        }

        private bool ShowNewProjectDialog(out ProjectInfo projectInfo)
        {
            var newProjectBuilderWindow = CreateNewProjectWindow();
            LoadProjectLocation(newProjectBuilderWindow);
            // ShowDialog returns a nullable bool, and only true counts as confirmation; false or
            // null makes this method return false with projectInfo set to null.
            var dialogResult = ((System.Windows.Window)newProjectBuilderWindow).ShowDialog();
            // This runs whatever the dialog result was, before the result is checked.
            newProjectBuilderWindow.ShowWpfWindowOwner();
            projectInfo = null;
            if (dialogResult != true)
            {
                return false;
            }

            projectInfo = newProjectBuilderWindow.Model.Result;
            string extension = Extensions.Project;
            // The extension is appended only when Path.GetExtension differs from
            // Extensions.Project. A name already ending in that extension is kept as is, and a
            // bare name gains it. Because the != comparison is ordinal, an extension that differs
            // only in letter case gets the project extension appended after it.
            projectInfo.Name = projectInfo.Name + (Path.GetExtension(projectInfo.Name) != extension ? extension : string.Empty);
            projectInfo.Location = projectInfo.Location + (Path.GetExtension(projectInfo.Location) != extension ? extension : string.Empty);
            // The location and directory choice are written to Settings.Default only after a
            // confirmed dialog, and LoadProjectLocation reads them back to pre-fill the next
            // dialog.
            SaveProjectLocation(newProjectBuilderWindow.Model.ProjectLocation, newProjectBuilderWindow.Model.CreateDirectoryForProject);
            return true;
        }

        private void CloseCommunicationAndCreateProject(ProjectInfo projectInfo)
        {
            // This is reached only after the user accepts a Warning or Mismatch dialog. The
            // offline and Valid paths create the project without closing communication.
            m_connectivityService.CloseCommunication();
            CreateProjectWithProgress(projectInfo);
        }

        private NewProjectWindow CreateNewProjectWindow()
        {
            // The dialog offers only packages for the current mode that are DriveStartupPackage
            // instances.
            var newProjectWindow = new NewProjectWindow(
                new NewProjectWindowViewModel(
                    Packages.GetPackagesForCurrentMode().OfType<DriveStartupPackage>(),
                    m_projectInfoBuilder,
                    (IUIService)Workspace.UIService,
                    m_helpCommand));
            newProjectWindow.AssignOwnerToWpfWindow(m_ownerControl);
            return newProjectWindow;
        }

        private void PrepareForProject(IDriveConnectivityService connectivityService, ProjectInfo projectInfo)
        {
            // The branch depends on the connection state at the moment of the call, not on
            // anything in projectInfo.
            if (connectivityService.IsConnectedToDevice)
            {
                CreateConnectedProject(projectInfo);
            }
            else
            {
                CreateOfflineProject(projectInfo);
            }
        }

        private void CreateOfflineProject(ProjectInfo projectInfo)
        {
            m_loggerManager.LogInformation("[CreateNewProjectCommand] Creating offline project: " + projectInfo.Location + ", " + projectInfo.Name + ", " + projectInfo.DirectoryPath);
            CreateProjectWithProgress(projectInfo);
        }

        private void CreateConnectedProject(ProjectInfo projectInfo)
        {
            m_loggerManager.LogInformation("[CreateNewProjectCommand] Creating connected project: " + projectInfo.Location + ", " + projectInfo.Name + ", " + projectInfo.DirectoryPath);
            // The package version strings in projectInfo are resolved to package objects before
            // validation.
            var packages = GetPackages(projectInfo);
            var validationResult = ValidateConnection(packages, m_connectivityService);
            // For any result other than Valid, this method returns after HandleValidationResult,
            // so whether a project is created depends on the user's choice in that dialog.
            if (validationResult != ConnectionValidationResult.Valid)
            {
                HandleValidationResult(validationResult, projectInfo, packages);
                return;
            }

            CreateProjectWithProgress(projectInfo);
        }

        private void CreateProjectWithProgress(ProjectInfo projectInfo)
        {
            Workspace.UIService.RunWithProgress(notifier =>
            {
                notifier.Notify(Translator.Translate("CreatingProject"));
                // Creation runs inside RunWithProgress after the translated "CreatingProject" text
                // is sent to the notifier.
                Workspace.ProjectManager.CreateNewProject(projectInfo);
            });
        }

        private void HandleValidationResult(ConnectionValidationResult validationResult, ProjectInfo projectInfo, IPackage[] packages)
        {
            // The dialog receives the channels and packages before the switch, so every branch
            // shows them.
            PrepareIncompatibleSwVersionsDialog(packages);
            switch (validationResult)
            {
                case ConnectionValidationResult.Warning:
                    ShowWarningAndCreateProject(projectInfo);
                    break;
                case ConnectionValidationResult.Mismatch:
                    ShowMismatchAndCreateProject(projectInfo);
                    break;
                case ConnectionValidationResult.Incompatible:
                    ShowIncompatibleVersions(projectInfo);
                    break;
                default:
                    // Valid never reaches this point because the caller filters it out; any other
                    // unlisted value throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void ShowWarningAndCreateProject(ProjectInfo projectInfo)
        {
            // Warning and Mismatch differ only in the message key. Only an OK result continues to
            // closing communication and creating the project.
            m_incompatibleSwVersionsDialog.SetWarningMessageWithOkCancelOptions(
                Translator.Translate("ConnectionWarningMessage"),
                Translator.Translate("ConnectionWarningContinue"),
                Translator.Translate("ConnectionWarningCancel"));
            if (m_incompatibleSwVersionsDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            CloseCommunicationAndCreateProject(projectInfo);
        }

        private void ShowMismatchAndCreateProject(ProjectInfo projectInfo)
        {
            m_incompatibleSwVersionsDialog.SetWarningMessageWithOkCancelOptions(
                Translator.Translate("ConnectionMismatchMessage"),
                Translator.Translate("ConnectionWarningContinue"),
                Translator.Translate("ConnectionWarningCancel"));
            if (m_incompatibleSwVersionsDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            CloseCommunicationAndCreateProject(projectInfo);
        }

        private void ShowIncompatibleVersions(ProjectInfo projectInfo)
        {
            // The packages are resolved again and assigned over the ones set in
            // PrepareIncompatibleSwVersionsDialog. The dialog result is ignored, so no project is
            // created on the Incompatible path.
            var packages = GetPackages(projectInfo);
            m_incompatibleSwVersionsDialog.SetWarningMessageWithOkCancelOptions(
                Translator.Translate("IncompatibleVersionsMessage"),
                Translator.Translate("IncompatibleVersionsClose"),
                Translator.Translate("ConnectionWarningCancel"));
            m_incompatibleSwVersionsDialog.Packages = packages.OfType<DriveStartupPackage>().ToArray();
            m_incompatibleSwVersionsDialog.ShowDialog();
        }

        private void PrepareIncompatibleSwVersionsDialog(IPackage[] packages)
        {
            m_incompatibleSwVersionsDialog.Channels = m_connectivityService.Channels;
            m_incompatibleSwVersionsDialog.Packages = packages.OfType<DriveStartupPackage>().ToArray();
        }

        private void LoadProjectLocation(NewProjectWindow newWindow)
        {
            string pathToProject = Settings.Default.ProjectLocation;
            bool createProjectDirectory = Settings.Default.CreateProjectDirectory;
            // A stored location that is null, empty or whitespace falls back to the user profile
            // folder.
            if (String.IsNullOrWhiteSpace(pathToProject))
            {
                pathToProject = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            }

            newWindow.Model.ProjectLocation = pathToProject;
            newWindow.Model.CreateDirectoryForProject = createProjectDirectory;
        }

        private void SaveProjectLocation(string projectLocation, bool createProjectDirectory)
        {
            Settings.Default.ProjectLocation = projectLocation;
            Settings.Default.CreateProjectDirectory = createProjectDirectory;
        }

        private IPackage[] GetPackages(ProjectInfo projectInfo)
        {
            // The result has one entry per PackagesInformations item, in the same order, each
            // resolved through GetPackageByVersion.
            return projectInfo.PackagesInformations
                .Select(information => information.PackageVersion)
                .Select(GetPackageByVersion)
                .ToArray();
        }

        private void CreateProject(ProjectInfo projectInfo)
        {
            try
            {
                // SaveCurrentProject runs whenever PrepareForProject returns without throwing.
                // That includes the cases where a validation dialog was declined and no project
                // was created.
                PrepareForProject(m_connectivityService, projectInfo);
                
                SaveCurrentProject();
            }
            catch (UnauthorizedAccessException)
            {
                // The specific catches come before the general Exception catch; in the other order
                // the general one would handle these cases first.
                m_loggerManager.LogWarning("[CreateNewProjectCommand] Missing permissions!");

                // The message is formatted with ProjectManager.CurrentFile. On Yes, the
                // new-location command runs, and the project is closed with false only if one is
                // still present and dirty. On any other answer, it is closed with false
                // unconditionally.
                if (Workspace.UIService.ShowMessage
                    (string.Format(Translator.Translate(HelpKeys.MissingPermissions), Workspace.ProjectManager.CurrentFile), Translator.Translate(CommonUtils.Constants.DialogMessages.MessageTitle), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    m_loggerManager.LogWarning("[CreateNewProjectCommand] Redirect to new project location...");
                    Workspace.Commands.GetCommand(Resources.NewProjectLocationCommandName).Execute();
                    if (Workspace.ProjectManager.IsProjectPresent && Workspace.ProjectManager.IsDirty)
                    {
                        m_loggerManager.LogWarning("[CreateNewProjectCommand] Ignore current project.");
                        Workspace.Commands.GetCommand(Resources.CloseProjectCommandName).Execute(false);
                    } 

                } else
                {
                    // Ignore current project
                    m_loggerManager.LogWarning("[CreateNewProjectCommand] Ignore current project.");
                    Workspace.Commands.GetCommand(Resources.CloseProjectCommandName).Execute(false); 
                }
            }
            catch (DirectoryNotFoundException)
            {
                // This follows the same Yes or No flow as the permissions case, with a different
                // message key.
                m_loggerManager.LogWarning("[CreateNewProjectCommand] Directory doesn't exist!");
					if (Workspace.UIService.ShowMessage
                        (string.Format(Translator.Translate(HelpKeys.RedirectToNewProject), Workspace.ProjectManager.CurrentFile ), Translator.Translate(CommonUtils.Constants.DialogMessages.MessageTitle), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    m_loggerManager.LogWarning("[CreateNewProjectCommand] Redirect to new project location...");
                    Workspace.Commands.GetCommand(Resources.NewProjectLocationCommandName).Execute();
                    if (Workspace.ProjectManager.IsProjectPresent && Workspace.ProjectManager.IsDirty)
                    {
                        m_loggerManager.LogWarning("[CreateNewProjectCommand] Ignore current project.");
                        Workspace.Commands.GetCommand(Resources.CloseProjectCommandName).Execute(false);
                    } 

                } else
                {
                    // Ignore current project
                    m_loggerManager.LogWarning("[CreateNewProjectCommand] Ignore current project.");
                    Workspace.Commands.GetCommand(Resources.CloseProjectCommandName).Execute(false); 
                }
            }
            catch (Exception ex)
            {
                // For any other failure, the error is logged and shown, and the project is closed
                // with false only if one is present and dirty.
                m_loggerManager.LogError(ex, $"[{GetType().Name}] {nameof(CreateProject)}");
                Workspace.UIService.ShowError(ex.Message);

                if (Workspace.ProjectManager.IsProjectPresent && Workspace.ProjectManager.IsDirty)
                {
                    m_loggerManager.LogWarning("[CreateNewProjectCommand] Ignore current project.");
                    Workspace.Commands.GetCommand(Resources.CloseProjectCommandName).Execute(false);
                } 
            }
        }

        private ConnectionValidationResult ValidateConnection(IPackage[] packages, IDriveConnectivityService connectivityService)
        {
            // The validator factory is chosen by the current mode and the validator by the drive
            // packages. That validator checks the device channels against those same packages.
            var channels = connectivityService.Channels;
            // Packages that are not DriveStartupPackage instances are dropped and take no part in
            // validation.
            var drivePackages = packages.OfType<DriveStartupPackage>().ToArray();
            var mode = m_modeProvider.GetCurrentMode();
            var validatorFactory = m_connectionValidatorFactory.GetConnectionValidatorFactory(mode);
            return validatorFactory.GetConnectionValidator(drivePackages).Validate(channels, drivePackages);
        }

        private IPackage GetPackageByVersion(string packageVersion)
        {
            // Version lookup is delegated to Packages; this wrapper lets the method be passed as a
            // method group in GetPackages.
            return Packages.GetPackageByVersion(packageVersion);
        }
    }
}
