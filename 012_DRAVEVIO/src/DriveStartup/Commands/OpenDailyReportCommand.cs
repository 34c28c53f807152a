/*
 * Opens a report file for the current project. The parameter is either a ConfigurationFile or any
 * object whose string form is a path. After the source file is checked, it is copied into the
 * current step's package attachments directory under a name built from the project, unless a copy
 * is already there. The copy at that target path is then handed to a process starter. A missing
 * parameter throws and is caught by Execute, while a missing file shows its own error and stops.
 * Every other failure is shown to the user and logged as a warning.
 */
using System;
using System.IO.Abstractions;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Processes;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Commands
{
    public class OpenDailyReportCommand : Command
    {
        private readonly IFileSystem m_fileSystem;
        private readonly INavigationService m_navigationService;
        private readonly IProcessStarterFactory m_processStarterFactory;
        private readonly IProjectManagementService m_projectManagementService;
        private readonly IProjectPathProvider m_projectPathProvider;
        private readonly Workspace m_workspace;

        public OpenDailyReportCommand(IFileSystem fileSystem, INavigationService navigationService, IProcessStarterFactory processStarterFactory,
            IProjectManagementService projectManagementService, IProjectPathProvider projectPathProvider, Workspace workspace, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.OpenDailyReport, loggerManager)
        {
            m_fileSystem = fileSystem;
            m_navigationService = navigationService;
            m_processStarterFactory = processStarterFactory;
            m_projectManagementService = projectManagementService;
            m_projectPathProvider = projectPathProvider;
            m_workspace = workspace;
        }

        public override void Execute(object parameter)
        {
            ConfigurationFile confFile = parameter as ConfigurationFile;
            // Prefers the ConfigurationFile's FullPath, falling back to parameter.ToString() when
            // it is null or the parameter is another type, so a plain string path also works; a
            // null parameter leaves fileName null for CheckParameters to reject.
            string fileName = (confFile != null ? confFile.FullPath : null) ?? (parameter != null ? parameter.ToString() : null);

            try
            {
                if (CheckParameters(fileName))
                {
                    string projectName = m_projectManagementService.CurrentProject.Name;

                    // For example, source daily.xlsx with no alias in project Alpha gives
                    // daily_Alpha.xlsx, while alias Report gives Report_Alpha.xlsx.
                    string packageFileName = GetValidPackageFilePath(fileName, confFile != null ? confFile.Alias : null, projectName);

                    var currentStep = m_navigationService.CurrentStep;
                    string filePath = m_fileSystem.Path.Combine(
                        m_projectPathProvider.GetPackageAttachmentsDirectoryPath(currentStep != null ? currentStep.Configuration : null, m_projectManagementService.CurrentProject),
                        packageFileName);

                    // An existing copy is reused rather than overwritten, so changes made to an
                    // earlier copy stay in place when the report is opened again.
                    if (!m_fileSystem.File.Exists(filePath))
                    {
                        CopySourceFile(fileName, filePath);
                    }

                    StartReportViewer(filePath);
                }
            }
            catch (Exception ex)
            {
                ((DRAVEVIO.DriveStartup.WizardEngine.IUIService)m_workspace.UIService).ShowError(Translator.Translate("E12800_FailedToShowReport") + ex.Message);
                // The same exception message is both appended to the translated error shown to the
                // user and logged.
                m_loggerManager.LogWarning("Failed to open report. Details: " + ex.Message);
            }
        }

        private string GetValidPackageFilePath(string fileToPackage, string packageAlias, string projectName)
        {
            string extension = m_fileSystem.Path.GetExtension(fileToPackage);
            string packageFile = m_fileSystem.Path.GetFileNameWithoutExtension(fileToPackage);

            if (!string.IsNullOrEmpty(packageAlias))
            {
                packageFile = packageAlias;
            }

            // GetExtension keeps the leading dot, so no separator is placed before the extension.
            return string.Format("{0}_{1}{2}", packageFile, projectName, extension);
        }

        /// <summary>
        /// The copy runs inside the UI service's progress wrapper, with the translated
        /// generate-report text passed to Notify first.
        /// </summary>
        private void CopySourceFile(string templateFile, string filePath)
        {
            ((DRAVEVIO.DriveStartup.WizardEngine.IUIService)m_workspace.UIService).RunWithProgress(prog =>
            {
                prog.Notify(Translator.Translate("DP_001001_GenerateReport"));
                m_fileSystem.File.Copy(templateFile, filePath);
            });
        }

        private void StartReportViewer(string templateFile)
        {
            var processStartArguments = new ProcessStartArguments
            {
                FileName = templateFile
            };

            // If the file does not exist, nothing is started and no error is raised.
            if (m_fileSystem.File.Exists(templateFile))
            {
                m_processStarterFactory.CreateProcessStarter(processStartArguments).Start();
            }
        }

        private bool CheckParameters(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                m_loggerManager.LogWarning("Parameter was not specified: " + this.GetType().Name);
                // This exception reaches Execute's catch, so the user sees the generic show-report
                // failure followed by this text.
                throw new InvalidCommandParameterException("Command parameter was not specified: " + this.GetType().Name);
            }

            if (!m_fileSystem.File.Exists(fileName))
            {
                m_loggerManager.LogWarning(Translator.Translate("E12899_FileNotFound"));
                ((DRAVEVIO.DriveStartup.WizardEngine.IUIService)m_workspace.UIService).ShowError(fileName + Translator.Translate("E12899_FileNotFound"), Translator.Translate("E12990_OperationFailed"));

                // Returning false instead of throwing lets Execute skip the copy and launch
                // without also showing the generic failure message.
                return false;
            }

            return true;
        }
    }
}
