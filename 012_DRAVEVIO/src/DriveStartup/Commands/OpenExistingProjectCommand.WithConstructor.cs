/*
 * Opens a project file into the workspace, asking for a file when no name is passed and closing
 * any open project first. When a drive is connected, the project is deserialized up front and its
 * package versions are mapped to installed packages. Connection and configuration checks then
 * decide whether to load at once, load after a board-error dialog, or stop. Without a connection
 * the file is loaded directly. Every load goes through RunWithProgress and LoadFile, where the
 * loader uses CanLoadProject as a gate, and OpenProject turns any exception into a message or
 * error dialog.
 */
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Handlers;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.Model;
using System;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Commands
{
    public partial class OpenExistingProjectCommand : ProjectCommand
    {
        private readonly ServiceFactory<IConfiguration> m_configurationFactory;
        private readonly IConfigurationValidator m_configurationValidator;
        private readonly IAbstractConnectionValidatorFactory m_connectionValidatorFactory;
        private readonly IDriveConnectivityService m_deviceConnectivityService;
        private readonly IDriveStartupModeProvider m_modeProvider;
        /// <summary>
        /// Holds the incompatible-versions dialog, which is handed to each board-error handler
        /// built in HandleConnectionValidationResult.
        /// </summary>
        private readonly IIncompatibleSwVersionsDialog m_packageService;
        private readonly IProjectFileLoader m_projectLoader;
        private readonly IProjectSerializer m_projectSerializer;

        /// <summary>
        /// The loader goes to the base class and is also kept here, because LoadFile calls it
        /// directly with CanLoadProject as its gate.
        /// </summary>
        public OpenExistingProjectCommand(Workspace workspace, IProjectFileLoader projectFileLoader, IProjectSerializer projectSerializer,
            ServiceFactory<IConfiguration> configurationFactory, IConfigurationValidator configurationValidator,
            IAbstractConnectionValidatorFactory connectionValidatorFactory, IDriveConnectivityService deviceConnectivityService,
            IDriveStartupModeProvider modeProvider, IIncompatibleSwVersionsDialog incompatibleSwVersionsDialog, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.OpenProject, workspace, projectFileLoader, loggerManager)
        {
            m_projectLoader = projectFileLoader;
            m_projectSerializer = projectSerializer;
            m_configurationFactory = configurationFactory;
            m_configurationValidator = configurationValidator;
            m_connectionValidatorFactory = connectionValidatorFactory;
            m_deviceConnectivityService = deviceConnectivityService;
            m_modeProvider = modeProvider;
            m_packageService = incompatibleSwVersionsDialog;
        }

        public override void Execute(object parameter)
        {
            // Usage is logged before any check, so it is recorded even when opening is later
            // abandoned.
            LogUsage(parameter);
            if (this.EnsureSavedProject())
            {
                // A parameter that is not a string, or an empty string, is treated as no file name
                // and triggers the file dialog.
                var fileName = parameter as string;

                if (string.IsNullOrEmpty(fileName))
                {
                    // Cancelling the dialog returns before the close step, so the current project
                    // stays open.
                    if (!TrySelectProjectFile(out fileName))
                    {
                        return;
                    }
                }

                // The open project is closed only once a file name is known, and just before
                // loading the new one.
                if (IsProjectOpened)
                {
                    var closeCommand = m_workspace.Commands.GetCommand(DriveStartupCommands.CloseProject);
                    closeCommand.Execute();
                }

                OpenProject(fileName);

            }

        }

        /// <summary>
        /// Shows an open-file dialog with the .dsproj default extension and the shared filter. The
        /// file name is copied out even when the dialog is cancelled, but only an OK result returns
        /// true.
        /// </summary>
        private static bool TrySelectProjectFile(out string fileName)
        {
            var openDialog = new OpenFileDialog
            {
                DefaultExt = ".dsproj",
                Filter = ProjectFileFilter
            };

            var result = openDialog.ShowDialog();

            fileName = openDialog.FileName;

            return result == DialogResult.OK;
        }

        /// <summary>
        /// Builds one configuration per package, each a fresh instance from the factory, by copying
        /// every name/value pair from the package into it. Because of yield, nothing is built until
        /// the validator enumerates the sequence.
        /// </summary>
        private IEnumerable<IConfiguration> GetProjectConfigurations(Project projectToLoad)
        {
            foreach (var configurationItems in projectToLoad.Packages.Select(package => package.Configuration))
            {
                var config = m_configurationFactory();
                foreach (var info in configurationItems)
                {
                    config.Set(info.Name, info.Value);
                }

                yield return config;
            }
        }

        /// <summary>
        /// Picks a handler for one of the three board errors, gives it OK and Cancel choices, and
        /// returns the handler's verdict on the proposed packages. Any other result, including Ok,
        /// throws ArgumentOutOfRangeException, which OpenProject shows as an error.
        /// </summary>
        private bool HandleConnectionValidationResult(ConnectionValidationResult validationResult, Project projectToLoad, params DriveStartupPackage[] proposedPackages)
        {
            IProject2ConnectionStateBindingErrorHandler handler;
            switch (validationResult)
            {
                case ConnectionValidationResult.WrongNumberOfBoards:
                    handler = new WrongNumberOfBoardsCaseHandler(m_packageService, m_deviceConnectivityService);
                    break;
                case ConnectionValidationResult.WrongTypeOfBoards:
                    handler = new WrongTypeOfBoardsCaseHandler(m_packageService, m_deviceConnectivityService);
                    break;
                case ConnectionValidationResult.WrongVersionOfBoards:
                    handler = new WrongVersionOfBoardsCaseHandler(m_packageService, m_deviceConnectivityService);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(validationResult));
            }

            // OK closes communication with the drive and yields true; Cancel yields false. The
            // caller loads the project only on true.
            handler.Options = new[]
            {
                new ConnectionValidationErrorDialogOptions(Translator.Translate("TXT_BUTTON_OK"), DialogResult.OK, CloseCommunication),
                new ConnectionValidationErrorDialogOptions(Translator.Translate("TXT_BUTTON_CANCEL"), DialogResult.Cancel, () => false)
            };

            return handler.Handle(proposedPackages);
        }

        /// <summary>
        /// Chooses the path by connection state. An InvalidProjectVersionException is shown as a
        /// plain message and any other exception as an error. The finally block clears the status
        /// text on every outcome.
        /// </summary>
        private void OpenProject(string fileName)
        {
            try
            {
                if (m_deviceConnectivityService.IsConnectedToDevice)
                {
                    ReadProjectWithEmbeddedInstalledPackages(fileName);
                }
                else
                {
                    ReadProjectWithEmbeddedPackages(fileName);
                }
            }
            catch (InvalidProjectVersionException exception)
            {
                m_workspace.UIService.ShowMessage(exception.Message, Translator.Translate("TXT_TITLE_LOAD_PROJECT"));
            }
            catch (Exception exception)
            {
                m_workspace.UIService.ShowError(exception.Message, Translator.Translate("TXT_TITLE_LOAD_PROJECT"));
            }
            finally
            {
                m_workspace.UIService.ShowStatus(Translator.Translate(string.Empty));
            }
        }

        private void LoadFile(string fileName)
        {
            m_projectLoader.LoadFile(fileName, CanLoadProject);
        }

        private void ReadProjectWithEmbeddedPackages(string fileName)
        {
            RunWithProgress(fileName, () => LoadFile(fileName));
        }

        private void ReadProjectWithEmbeddedInstalledPackages(string fileName)
        {
            // The file is deserialized here only to check it; the actual load later reads it again
            // through the loader.
            var projectToLoad = (Project)m_projectSerializer.Deserialize(fileName);
            if (projectToLoad is UnsupportedProject)
            {
                throw new InvalidOperationException("The project format is not supported.");
            }

            var packageService = m_workspace.Context.Resolve<IPackageManagementService>();
            var packageVersions = projectToLoad.Packages.Select(package => package.PackageVersion);
            // Versions that do not resolve to a DriveStartupPackage are dropped. For example, if
            // two of three versions are installed, only those two are validated and the load
            // continues.
            var proposedPackages = packageVersions.Select(packageService.GetPackageByVersion).OfType<DriveStartupPackage>().ToArray();

            // Stops only when no version matched. The message lists every package version in the
            // project, not only the missing ones.
            if (proposedPackages.Count() == 0)
            {
                String packageCompatibilityResult = String.Join(Environment.NewLine, packageVersions.ToArray());

                throw new InvalidOperationException("Current drive doesn't support following packages. " + packageCompatibilityResult);
            }

            var connectionValidationResult = CheckProposedPackagesCompatibility(proposedPackages);
            // Lazy, so the configurations are created inside the Validate call on the next line.
            var configurations = GetProjectConfigurations(projectToLoad);
            var configurationValidationResult = m_configurationValidator.Validate(m_deviceConnectivityService.Channels, configurations);

            // The cases run as follows. If the connection and configuration are both Ok, the file
            // loads at once. If the connection is Ok but the configuration is WrongSw, this is
            // handled as WrongVersionOfBoards. Any connection failure goes to the handler,
            // whatever the configuration result.
            if (connectionValidationResult == ConnectionValidationResult.Ok)
            {
                if (configurationValidationResult == ConfigurationValidatorResult.Ok)
                {
                    RunWithProgress(fileName, () => LoadFile(fileName));
                    return;
                }

                if (configurationValidationResult == ConfigurationValidatorResult.WrongSw)
                {
                    connectionValidationResult = ConnectionValidationResult.WrongVersionOfBoards;
                }
            }

            // Loads only when the handler returns true, for example after the user picks OK and
            // communication is closed.
            if (HandleConnectionValidationResult(connectionValidationResult, projectToLoad, proposedPackages))
            {
                RunWithProgress(fileName, () => LoadFile(fileName));
            }
        }

        /// <summary>
        /// Formats the translated status with just the file's name, without its folder, before
        /// starting. It then runs the action inside the UI service's progress callback, right after
        /// posting that status.
        /// </summary>
        private void RunWithProgress(string fileName, Action action)
        {
            string statusMessage =
                string.Format(Translator.Translate("MSG_STATUS_OPENING_PROJECT"),
                    Path.GetFileName(fileName));
            m_workspace.UIService.RunWithProgress(C =>
            {
                C.Notify(statusMessage);
                action();
            });
        }

        /// <summary>
        /// The validator factory depends on the current startup mode, and the validator is chosen
        /// from the proposed packages. A null array is rejected before the validator is asked for.
        /// </summary>
        private ConnectionValidationResult CheckProposedPackagesCompatibility(params DriveStartupPackage[] proposedPackages)
        {
            IEnumerable<IChannelInfo> pullChannelInfos = m_deviceConnectivityService.Channels;
            if (proposedPackages == null)
            {
                throw new InvalidOperationException("No packages proposed for the connected drive.");
            }

            var mode = m_modeProvider.GetCurrentMode();
            var validatorFactory = m_connectionValidatorFactory.GetConnectionValidatorFactory(mode);
            return validatorFactory.GetConnectionValidator(proposedPackages).Validate(pullChannelInfos, proposedPackages);
        }

        /// <summary>
        /// Always returns true after closing communication, so choosing OK lets loading go ahead.
        /// </summary>
        private bool CloseCommunication()
        {
            m_deviceConnectivityService.CloseCommunication();
            return true;
        }

        /// <summary>
        /// Passed to the loader as its gate. It returns false for a null or unsupported project.
        /// Format "1.0" loads without a prompt, and any other format version asks the user to
        /// confirm.
        /// </summary>
        private bool CanLoadProject(Project projectToLoad)
        {
            if (projectToLoad == null || projectToLoad is UnsupportedProject)
            {
                return false;
            }

            if (projectToLoad.FormatVersion == "1.0")
            {
                return true;
            }

            return m_workspace.Confirm(Translator.Translate("MSG_BODY_OPENING_STANDARD_PROJECT"), Translator.Translate("TXT_TITLE_OPEN_PROJECT"));
        }
    }
}
