/*
 * Opens a saved project file, picked by path or through a file dialog, after the current project
 * has been saved. When a device is connected, the project is first deserialized and its packages
 * and stored configuration are checked against the device channels. On a mismatch, a dialog lets
 * the user either close communication and go on, or cancel. When no device is connected, the file
 * is loaded directly. Every load runs under a progress notification, and any failure is reported
 * through the workspace UI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Handlers;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Commands
{
    public partial class OpenExistingProjectCommand : ProjectCommand
    {
        /// <summary>
        /// Aborts if EnsureSavedProject returns false. A missing or empty string parameter falls
        /// back to the file dialog, and cancelling that dialog aborts as well. An already opened
        /// project gets the ISSAVED workspace command run before the new file is loaded.
        /// </summary>
        public override void Execute(object parameter)
        {
            LogUsage(parameter);
            if (!EnsureSavedProject()) return;
            var fileName = parameter as string;
            if (!fileName.IsNotNullAndNotEmpty())
            {
                if (!RequestFilename(out fileName))
                    return;
            }

            if (IsProjectOpened)
                m_workspace.Commands.GetCommand(m_WorkspaceCommandConstsProperties.ISSAVED).Execute();
            TryLoadProject(fileName);
        }

        private static bool RequestFilename(out string fileName)
        {
            // The dialog's DialogResult decides success, so cancelling returns false even though
            // fileName is still assigned.
            var dialog = new OpenFileDialog();
            dialog.DefaultExt = ".xml";
            dialog.Filter = ProjectFileFilter;
            var result = dialog.ShowDialog();
            fileName = dialog.FileName;
            return result == DialogResult.OK;
        }

        /// <summary>
        /// Yields one new configuration per project package, filled from that package's stored
        /// name/value items. The iterator is lazy, so nothing runs until the validator enumerates
        /// it, and each enumeration builds fresh configurations from m_ConfigProvider.
        /// </summary>
        private IEnumerable<IConfiguration> LoadConfigurationItemInfo(Project projectToLoad)
        {
            var configItemInfoSource = projectToLoad.Packages.Select(p => p.Configuration);

            foreach (var infos in configItemInfoSource)
            {
                var config = m_ConfigProvider.Invoke();
                // Select is lazy, so ToList forces the Set call for every item; the list itself is
                // discarded.
                infos.Select(info => config.Set(info.Name, info.Value)).ToList();
                yield return config;
            }
        }

        /// <summary>
        /// Picks the dialog handler matching the connection failure and returns its verdict: true
        /// continues loading, false stops it. The three cases share the same two options. Configure
        /// (OK) closes device communication and returns true. Close (Cancel) returns false. Any
        /// other value, including Ok, throws, and TryLoadProject shows it as an error.
        /// </summary>
        private bool ValidateConfigValues(ConnectionValidationResult conVrRslt, Project project, params DriveStartupPackage[] proposedPackages)
        {
            IProject2ConnectionStateBindingErrorHandler handler;

            switch (conVrRslt)
            {
                case ConnectionValidationResult.WrongNumberOfBoards:
                   var wnob = new WrongNumberOfBoardsCaseHandler(TxtFormattingService, TrnslessFormattingService);
                    wnob.Options = new[]
                    {
                        new ConnectionValidationErrorDialogOptions(
                            Translator.Translate("LOC_CONNECTIONSTATE_CONN_STATE_BINDING_WARNDLG_CONFIGURE"),
                            DialogResult.OK, () => { TrnslessFormattingService.CloseCommunication(); return true; }),
                        new ConnectionValidationErrorDialogOptions(
                            Translator.Translate("LOC_COM_MSGBOX_CLOSE_T"),
                            DialogResult.Cancel, () => {  return false; })
                    };
                    handler = wnob;
                    break;
                case ConnectionValidationResult.WrongTypeOfBoards:
                    var wtob = new WrongTypeOfBoardsCaseHandler(TxtFormattingService,  TrnslessFormattingService);
                    wtob.Options = new[]
                    {
                        new ConnectionValidationErrorDialogOptions(
                            Translator.Translate("LOC_CONNECTIONSTATE_CONN_STATE_BINDING_WARNDLG_CONFIGURE"),
                            DialogResult.OK, () =>
                            {
                                TrnslessFormattingService.CloseCommunication();
                                return true;
                            }),
                        new ConnectionValidationErrorDialogOptions(
                            Translator.Translate("LOC_COM_MSGBOX_CLOSE_T"),
                            DialogResult.Cancel, () => { return false; })
                    };
                    handler = wtob;
                    break;
                case ConnectionValidationResult.WrongVersionOfBoards:
                    var wvob = new WrongVersionOfBoardsCaseHandler(TxtFormattingService,TrnslessFormattingService);
                    wvob.Options = new[]
                    {
                        new ConnectionValidationErrorDialogOptions(
                            Translator.Translate("LOC_CONNECTIONSTATE_CONN_STATE_BINDING_WARNDLG_CONFIGURE"),
                            DialogResult.OK,
                            () =>
                            {
                                TrnslessFormattingService.CloseCommunication();
                                return true;
                            }),
                        new ConnectionValidationErrorDialogOptions(
                            Translator.Translate("LOC_COM_MSGBOX_CLOSE_T"),
                            DialogResult.Cancel,
                            () =>
                            {
                                return false;
                            })
                    };
                    handler = wvob;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(conVrRslt));
            }
            return handler.Handle(proposedPackages);
        }

        /// <summary>
        /// The connection state picks the path: connected means validation before loading,
        /// disconnected means a plain load. Both exception types are shown under the same title,
        /// and the finally block resets the status bar whether loading succeeded, was cancelled or
        /// failed.
        /// </summary>
        private void TryLoadProject(string fileName)
        {
            try
            {
                if (TrnslessFormattingService.IsConnectedToDevice)
                    LoadProjectWithValidation(fileName);
                else
                    StartLoadProjectSynchronized(fileName);
            }
            catch (InvalidProjectVersionException ipe)
            {
                m_workspace.UIService.ShowMessage(ipe.Message, Translator.Translate("LOC_CALCULATION_INVALID_PROJECT_VERSION_TITLE"));
            }
            catch (Exception e)
            {
                m_workspace.UIService.ShowError(e.Message, Translator.Translate("LOC_CALCULATION_INVALID_PROJECT_VERSION_TITLE"));
            }
            finally
            {
                m_workspace.UIService.ShowStatus(Translator.Translate("LOC_APPLICATION_READY"));
            }
        }

        private void LoadFile(string fileName)
        {
            // IsProjectNotSupported is passed as the callback that ProjectIO uses to decide on the
            // loaded project.
            ProjectIO.LoadFile(fileName, IsProjectNotSupported);
        }

        private void StartLoadProjectSynchronized(string fileName)
        {
            DisplayStatusAndRunWithProgress(fileName, () => LoadFile(fileName));
        }

        /// <summary>
        /// Formats the file name without its directory into the localized loading message, then
        /// runs the action inside the workspace progress runner after posting that message.
        /// </summary>
        private void DisplayStatusAndRunWithProgress(string fileName, Action action)
        {
            var statusMessage = String.Format(Translator.Translate("LOC_STATUSPROGRESSBAR_LOADING_FILE_T"), Path.GetFileName(fileName));
            m_workspace.UIService.RunWithProgress(n =>
            {
                n.Notify(statusMessage);
                action();
            });
        }

        private ConnectionValidationResult GetValidationResultOfRequiredDriveChannels(params DriveStartupPackage[] proposedPackages)
        {
            // Channels are read before the null check, so a null argument still touches the device
            // service first.
            var channels = TrnslessFormattingService.Channels;
            if (proposedPackages == null)
                throw new InvalidOperationException($@"In method LoadFile({nameof(proposedPackages)}) must be not null");

            var mode = m_driveStartupModeProvider.GetCurrentMode();
            // The validator is resolved in two steps, first by the current drive startup mode and
            // then by the proposed packages.
            var connectionValidator = m_connectionValidatorFactory.GetConnectionValidatorFactory(mode).GetConnectionValidator(proposedPackages);

            return connectionValidator.Validate(channels,proposedPackages);
        }

        /// <summary>
        /// Deserializes the project only to validate it; after validation passes, LoadFile reads
        /// the file again by name.
        /// </summary>
        private void LoadProjectWithValidation(string fileName)
        {
            var project = (Project)m_ProjectProvider.Deserialize(fileName);
            if (project is UnsupportedProject)
                throw new InvalidOperationException("The project format is not supported.");

            var packageManagementService = m_workspace.Context.Resolve<IPackageManagementService>();
            var packageVersions = project.Packages.Select(p => p.PackageVersion);
            // Each stored package version is mapped to an installed package, and only
            // DriveStartupPackage results are kept. Unknown versions therefore drop out rather
            // than failing here.
            var driveStartupPackages = packageVersions.Select(packageManagementService.GetPackageByVersion).OfType<DriveStartupPackage>().ToArray();
            if (driveStartupPackages.Count() == 0)
            {
                // The message lists every stored version, not only the ones that failed to match.
                var missingVersions = string.Join(", ", packageVersions.ToArray());
                throw new InvalidOperationException("No available package matches the project packages: " + missingVersions);
            }

            var packageValidation = GetValidationResultOfRequiredDriveChannels(driveStartupPackages);
            var configurations = LoadConfigurationItemInfo(project);
            var configOperationResult = m_validator.Validate(TrnslessFormattingService.Channels, configurations);

            // Only both checks returning Ok loads without a dialog. If the package check passes
            // but the configuration reports InvalidCommunicationSettings, it is shown as
            // WrongVersionOfBoards so the user still gets a choice. Any other configuration
            // failure keeps Ok and reaches the handler switch.
            if (packageValidation == ConnectionValidationResult.Ok)
            {
                if (configOperationResult == ConfigurationValidatorResult.Ok)
                {
                    DisplayStatusAndRunWithProgress(fileName, () => LoadFile(fileName));
                    return;
                }
                if (configOperationResult == ConfigurationValidatorResult.InvalidCommunicationSettings)
                    packageValidation = ConnectionValidationResult.WrongVersionOfBoards;
            }

            // Loading proceeds only when the chosen dialog option returns true, as Configure does
            // after closing communication.
            if (!ValidateConfigValues(packageValidation, project, driveStartupPackages)) return;
            DisplayStatusAndRunWithProgress(fileName, () => LoadFile(fileName));
        }

        /// <summary>
        /// Returns false for null or UnsupportedProject, and true when FormatVersion equals the
        /// literal "2.2.0". For any other version it asks the user and returns their confirmation.
        /// </summary>
        private bool IsProjectNotSupported(Project project)
        {
            if (project == null || project is UnsupportedProject)
            {
                return false;
            }
            if (project.FormatVersion == "2.2.0")
            {
                return true;
            }
            return m_workspace.Confirm(Translator.Translate("LOC_COM_MSGBOX_QUESTION_PROJ_VER_NOT_SUPPORTED_M"),
                Translator.Translate("LOC_COM_MSGBOX_QUESTION_T"));
        }
    }
}
