/*
 * Creates a new project, either from a ProjectInfo passed as the command parameter or from a modal
 * new-project window. Execute first makes sure the current project is saved, closes any open
 * project, then hands the new project to CreateProject. With no device connected the project is
 * created directly. With a device connected, its packages are checked against the drive's
 * channels, and any mismatch shows a warning dialog whose confirmation closes communication before
 * creation. Write-access and missing-directory failures offer a save-as, otherwise the project is
 * closed.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WpfControls;
using DRAVEVIO.DriveStartup.WpfControls.ViewModels;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.DS.DriveStartup.Core;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DriveStartup.Commands
{
    public partial class CreateNewProjectCommand : ProjectCommand
    {
        /// <summary>
        /// Picks a validator factory for the current startup mode in ValidateConnection.
        /// </summary>
        private readonly IAbstractConnectionValidatorFactory m_connectionValidatorFactory;
        private readonly IDriveConnectivityService m_driveConnectivityService;
        /// <summary>
        /// One warning dialog instance reused by all three mismatch flows; each flow sets its texts
        /// and the shared Channels and Packages before showing it.
        /// </summary>
        private readonly IIncompatibleSwVersionsDialog m_driveSolutionCb;
        /// <summary>
        /// Owner of the new-project window, assigned in TryToCreateNewProjectWindow.
        /// </summary>
        private readonly Control m_mainForm;
        private readonly IDriveStartupModeProvider m_modeProvider;
        /// <summary>
        /// OpenFileCommand wrapped as a WPF ICommand so the new-project window's view model can
        /// trigger it.
        /// </summary>
        private readonly System.Windows.Input.ICommand m_openFileCommand;
        private readonly IPackageManagementService m_packageManagementService;

        public CreateNewProjectCommand(Workspace workspace, IProjectFileLoader projectFileLoader, IAbstractConnectionValidatorFactory connectionValidatorFactory,
            IDriveConnectivityService driveConnectivityService, IIncompatibleSwVersionsDialog driveSolutionCb, DriveStartupShellBase mainForm,
            IDriveStartupModeProvider modeProvider, OpenFileCommand openFileCommand, IPackageManagementService packageManagementService,
            IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.CreteProject, workspace, projectFileLoader, loggerManager)
        {
            m_connectionValidatorFactory = connectionValidatorFactory;
            m_driveConnectivityService = driveConnectivityService;
            m_driveSolutionCb = driveSolutionCb;
            m_mainForm = mainForm;
            m_modeProvider = modeProvider;
            m_openFileCommand = new DRAVEVIO.DriveStartup.WpfControls.Commands.RelayCommand(openFileCommand.Execute);
            m_packageManagementService = packageManagementService;
        }

        public override void Execute(object parameter)
        {
            ProjectInfo newProject = null;

            LogUsage(parameter);

            // When this returns false the command stops before any window opens or project closes.
            if (!EnsureSavedProject())
                return;

            // find possible project parameters from parameters
            newProject = parameter as ProjectInfo;
            if (newProject == null)
            {
                // A cancelled window ends the command, and the open project stays untouched.
                if (!CreateNewProjectFromWindow(out newProject))
                    return;
            }

            // The open project is closed only once the new project's details are known, so
            // cancelling never loses it.
            if (IsProjectOpened)
                Workspace.Commands.GetCommand(DriveStartupCommands.CloseProject).Execute();

            CreateProject(newProject);
        }

        private bool CreateNewProjectFromWindow(out ProjectInfo newProject)
        {
            var projectWindow = TryToCreateNewProjectWindow();
            // Must run after the window exists and before ShowDialog, so the dialog opens
            // prefilled from the stored settings.
            InitializeProjectLocation(projectWindow);

            bool? dialogResult = projectWindow.ShowDialog();
            // Called after the dialog closes, whatever its result.
            projectWindow.ShowWpfWindowOwner();
            newProject = null;

            if (dialogResult == true)
            {
                newProject = projectWindow.Model.Result;
                string extension = Strings.PRJ_FILE_EXTENSION;

                // The extension is appended only when Path.GetExtension differs from it, so a name
                // already ending in it is kept as is. The comparison is case-sensitive, so a
                // differently cased extension gets a second one appended. A name such as "a.b" has
                // extension ".b" and also gets it appended.
                newProject.Name = newProject.Name + (Path.GetExtension(newProject.Name) != extension ? extension : string.Empty);
                newProject.Location = newProject.Location + (Path.GetExtension(newProject.Location) != extension ? extension : string.Empty);

                // Stored only on OK, so a cancelled dialog keeps the previous location for the
                // next InitializeProjectLocation.
                SaveNewLocationInSettings(projectWindow.Model.ProjectLocation, projectWindow.Model.CreateDirectoryForProject);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Communication with the drive is closed before the project is created, once the user has
        /// accepted a mismatch warning.
        /// </summary>
        /// <summary>
        /// The new project from the window's choices: the project file (name plus extension) in the
        /// chosen location, or in a folder of the project's name there, with the chosen package as
        /// its one, primary package and the version of its steps definition (which opening the saved
        /// project checks against the package's required version).
        /// </summary>
        private ProjectInfo OnResultOfCustomizationMethod(NewProjectWindowViewModel model)
        {
            // Example: location C:\Work, name Pump. With the option set, Location becomes
            // C:\Work\Pump\Pump; without it, C:\Work\Pump. The extension is appended later in
            // CreateNewProjectFromWindow.
            string directory = model.CreateDirectoryForProject ? Path.Combine(model.ProjectLocation, model.ProjectName) : model.ProjectLocation;
            return new DRAVEVIO.DriveStartup.Services.ProjectManager.DriveStartupProjectInfo
            {
                Name = model.ProjectName,
                Location = Path.Combine(directory, model.ProjectName),
                PackagesInformations =
                {
                    new PackageInformation
                    {
                        // SelectedPackage is dereferenced directly, so a null selection throws
                        // here.
                        PackageVersion = model.SelectedPackage.Version,
                        StepsDefinitionVersion = model.SelectedPackage.StepsDefinition.Version,
                        Package = model.SelectedPackage,
                        IsPrimary = true
                    }
                }
            };
        }

        private void CloseCommunicationAndCreateProject(ProjectInfo newProject)
        {
            m_driveConnectivityService.CloseCommunication();
            FinallyCreateNewProject(newProject);
        }

        private NewProjectWindow TryToCreateNewProjectWindow()
        {
            // Only packages of the current mode that are DriveStartupPackage are offered. The
            // result builder is passed as a delegate together with them.
            var projectWindow = new NewProjectWindow(new NewProjectWindowViewModel(
                m_packageManagementService.GetPackagesForCurrentMode().OfType<DriveStartupPackage>(),
                OnResultOfCustomizationMethod,
                Workspace.UIService,
                m_openFileCommand));
            projectWindow.AssignOwnerToWpfWindow(m_mainForm);
            return projectWindow;
        }

        private void InitializeProject(IDriveConnectivityService driveConnectivityService, ProjectInfo newProject)
        {
            // Offline creation skips package validation entirely; only a connected device triggers
            // the channel check.
            if (driveConnectivityService.IsConnectedToDevice)
                CreateProjectWithSolutionValidation(newProject);
            else
                CreateProjectWithoutSolutionValidation(newProject);
        }

        private void CreateProjectWithoutSolutionValidation(ProjectInfo newProject)
        {
            // Logs location, name and directory path, separated by Strings.LOCATION.
            m_loggerManager.LogInformation(Strings.INIT_PROJECT + newProject.Location + Strings.LOCATION + newProject.Name + Strings.LOCATION + newProject.DirectoryPath);
            FinallyCreateNewProject(newProject);
        }

        private void CreateProjectWithSolutionValidation(ProjectInfo newProject)
        {
            m_loggerManager.LogInformation(Strings.INIT_PROJECT_DEVICE + newProject.Location + Strings.LOCATION + newProject.Name + Strings.LOCATION + newProject.DirectoryPath);

            // Resolves each package version recorded in the project to a package.
            // ValidateConnection later keeps only DriveStartupPackage entries, and OfType also
            // drops null results.
            var activePackages = GetProjectPackages(newProject);
            var connectionResult = ValidateConnection(activePackages, m_driveConnectivityService);

            // A matching drive creates the project without any dialog.
            if (connectionResult == ConnectionValidationResult.Ok)
            {
                FinallyCreateNewProject(newProject);
                return;
            }

            // Every non-Ok result goes to a warning dialog; nothing is created unless the user
            // confirms.
            SetChannelsForNewProject(connectionResult, newProject, activePackages);
        }

        private void FinallyCreateNewProject(ProjectInfo projectInfo)
        {
            // Creation runs inside the UI service's progress wrapper, which is handed a notifier
            // that shows the translated progress text first.
            Workspace.UIService.RunWithProgress(nipn => {
                nipn.Notify(Translator.Translate(BaseResources.Progress_CreatingNewProject));
                Workspace.ProjectManager.CreateNewProject(projectInfo);
            });
        }

        private void SetChannelsForNewProject(ConnectionValidationResult connectionResult, ProjectInfo newProject, IPackage[] activePackages)
        {
            // Filled before the switch so whichever flow runs shows the current channels and
            // packages.
            PrepareSolutionDialog(activePackages);

            switch (connectionResult)
            {
                case ConnectionValidationResult.WrongVersionOfBoards:
                    IncompatibleSolutionFlow(newProject);
                    break;
                case ConnectionValidationResult.WrongNumberOfBoards:
                    MissingSolutionFlow(newProject);
                    break;
                case ConnectionValidationResult.WrongTypeOfBoards:
                    UnknownDriveTypeFlow(newProject);
                    break;
                default:
                    // Reached for any result other than the three mismatch values, since Ok
                    // returned earlier. The exception lands in CreateProject's general catch,
                    // which shows its message.
                    throw new ArgumentOutOfRangeException();
            }
        }

        #region Choose project options

        /// <summary>
        /// On Cancel nothing is created and communication stays open, although Execute has already
        /// closed the previous project.
        /// </summary>
        private void IncompatibleSolutionFlow(ProjectInfo newProject)
        {
            m_driveSolutionCb.SetWarningMessageWithOkCancelOptions(Translator.Translate("IDS_INCOMPATIBLE_SW_VERSIONS"),
                Translator.Translate("IDS_LOWER_VERSION_INSTALLED_Q"),
                Translator.Translate("IDS_PROCEED_WITH_CAUTION"));
            if (m_driveSolutionCb.ShowDialog() == DialogResult.OK)
                CloseCommunicationAndCreateProject(newProject);
        }

        /// <summary>
        /// Same question and caution texts as the version-mismatch flow; only the title differs.
        /// </summary>
        private void UnknownDriveTypeFlow(ProjectInfo newProject)
        {
            m_driveSolutionCb.SetWarningMessageWithOkCancelOptions(Translator.Translate("IDS_UNKNOWN_DRIVE_TYPE"),
                Translator.Translate("IDS_LOWER_VERSION_INSTALLED_Q"),
                Translator.Translate("IDS_PROCEED_WITH_CAUTION"));
            if (m_driveSolutionCb.ShowDialog() == DialogResult.OK)
                CloseCommunicationAndCreateProject(newProject);
        }

        /// <summary>
        /// Like the other two flows, the project is created only when the user confirms the dialog.
        /// </summary>
        private void MissingSolutionFlow(ProjectInfo newProject)
        {
            var activePackages = GetProjectPackages(newProject);
            m_driveSolutionCb.SetWarningMessageWithOkCancelOptions(Translator.Translate("IDS_NO_SOLUTIONS_FOR_DRIVE"),
                Translator.Translate("IDS_NO_DRIVE_DETECTED"),
                Translator.Translate("IDS_PROCEED_WITH_CAUTION"));
            m_driveSolutionCb.Packages = activePackages.OfType<DriveStartupPackage>().ToArray();
            if (m_driveSolutionCb.ShowDialog() == DialogResult.OK)
                CloseCommunicationAndCreateProject(newProject);
        }

        private void PrepareSolutionDialog(IPackage[] activePackages)
        {
            m_driveSolutionCb.Channels = m_driveConnectivityService.Channels;
            m_driveSolutionCb.Packages = activePackages.OfType<DriveStartupPackage>().ToArray();
        }

        private void InitializeProjectLocation(NewProjectWindow projectWindow)
        {
            // The last location and directory option, stored by SaveNewLocationInSettings after a
            // confirmed dialog.
            string chosenPath = Properties.Settings.Default.ProjectLocation;
            bool createDirectoryForProject = Properties.Settings.Default.CreateProjectDirectory;

            // An empty or whitespace setting, as before any project was created, falls back to the
            // user's profile folder.
            if (string.IsNullOrWhiteSpace(chosenPath))
                chosenPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

            projectWindow.Model.ProjectLocation = chosenPath;
            projectWindow.Model.CreateDirectoryForProject = createDirectoryForProject;
        }

        private void SaveNewLocationInSettings(string projectLocation, bool createDirectoryForProject)
        {
            Properties.Settings.Default.ProjectLocation = projectLocation;
            Properties.Settings.Default.CreateProjectDirectory = createDirectoryForProject;
        }

        #endregion

        private IPackage[] GetProjectPackages(ProjectInfo projectInfo)
        {
            // One package per PackageInformation, in the same order, looked up only by
            // PackageVersion.
            return projectInfo.PackagesInformations
                .Select(item => item.PackageVersion)
                .Select(GetPackageByVersion)
                .ToArray();
        }

        private void CreateProject(ProjectInfo newProject)
        {
            // The project is saved right after initialization, so write failures surface here and
            // reach the handlers below.
            try
            {
                InitializeProject(m_driveConnectivityService, newProject);
                SaveCurrentProject();
            }
            catch (UnauthorizedAccessException)
            {
                m_loggerManager.LogWarning("UnauthorizedAccessException ");
                // Asks whether to save elsewhere. Yes runs the SaveProject command; if a project
                // is still present and dirty afterwards, it is closed with false passed to the
                // close command. No closes it the same way.
                if (Workspace.UIService.ShowMessage(
                        string.Format(Translator.Translate("IDS_CREATE_PROJECT_FILE_NOT_WRITEABLE_ASK_FOR_SAVEAS"),
                            Workspace.ProjectManager.CurrentFile),
                        Translator.Translate("IDS_ERROR"), MessageBoxButtons.YesNo,
                        MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    m_loggerManager.LogWarning("Executing the save as command");
                    Workspace.Commands.GetCommand(DriveStartupCommands.SaveProject).Execute();
                    if (Workspace.ProjectManager.IsProjectPresent && Workspace.ProjectManager.IsDirty)
                    {
                        m_loggerManager.LogWarning("Project is saved , Hence creating New Project with blank project ");
                        Workspace.Commands.GetCommand(DriveStartupCommands.CloseProject).Execute(false);
                    }
                }
                else
                {
                    m_loggerManager.LogWarning("Creating New Project with Blank Project ");
                    Workspace.Commands.GetCommand(DriveStartupCommands.CloseProject).Execute(false);
                }
            }
            catch (DirectoryNotFoundException)
            {
                // Same recovery as for access denial, with a message about the path no longer
                // existing.
                m_loggerManager.LogWarning("DirectoryNotFoundException ");
                if (Workspace.UIService.ShowMessage(
                        string.Format(Translator.Translate("IDS_PATH_NO_LONGER_EXISTS_ASK_FOR_SAVEAS"),
                            Workspace.ProjectManager.CurrentFile),
                        Translator.Translate("IDS_ERROR"), MessageBoxButtons.YesNo,
                        MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    m_loggerManager.LogWarning("Executing the save as command");
                    Workspace.Commands.GetCommand(DriveStartupCommands.SaveProject).Execute();

                    if (Workspace.ProjectManager.IsProjectPresent && Workspace.ProjectManager.IsDirty)
                    {
                        m_loggerManager.LogWarning("Project is saved , Hence creating New Project with blank project ");
                        Workspace.Commands.GetCommand(DriveStartupCommands.CloseProject).Execute(false);
                    }
                }
                else
                {
                    m_loggerManager.LogWarning("Creating New Project with Blank Project ");
                    Workspace.Commands.GetCommand(DriveStartupCommands.CloseProject).Execute(false);
                }
            }
            catch (Exception ex)
            {
                // Any other failure is logged and its message shown. The project is closed, with
                // false passed, only when one is present and has unsaved changes.
                m_loggerManager.LogError(ex, "Error when CreateNewProjectCommand");
                Workspace.UIService.ShowError(ex.Message);
                if (Workspace.ProjectManager.IsProjectPresent && Workspace.ProjectManager.IsDirty)
                {
                    m_loggerManager.LogWarning("Project is saved , Hence creating New Project with blank project ");
                    Workspace.Commands.GetCommand(DriveStartupCommands.CloseProject).Execute(false);
                }
            }
        }

        private ConnectionValidationResult ValidateConnection(IPackage[] packages, IDriveConnectivityService driveConnectivityService)
        {
            var channels = driveConnectivityService.Channels;
            var activePackages = packages.OfType<DriveStartupPackage>().ToArray();
            // The mode picks the validator factory, the factory picks a validator for these
            // packages, and that validator compares the drive's channels with them.
            var driveStartupMode = m_modeProvider.GetCurrentMode();

            var connectionValidator = m_connectionValidatorFactory
                .GetConnectionValidatorFactory(driveStartupMode).GetConnectionValidator(activePackages);
            return connectionValidator.Validate(channels, activePackages);
        }

        private IPackage GetPackageByVersion(string packageVersion)
        {
            // Delegates to the package management service; the result is used as returned.
            return m_packageManagementService.GetPackageByVersion(packageVersion);
        }
    }
}
