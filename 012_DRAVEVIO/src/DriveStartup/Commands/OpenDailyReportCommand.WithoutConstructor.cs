/*
 * Opens a per-project daily report built from a template file. Execute takes the template path
 * from the parameter and checks that the template exists. It then derives a report file name and
 * places the report in the current project's package attachments directory, copying the template
 * there only if no report exists yet. Finally it opens the report with the process starter. Any
 * exception along the way is shown to the user and logged as a warning.
 */
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

using System;

using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.Utils.Processes;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using Core.Properties;

namespace DRAVEVIO.DriveStartup.Commands
{
    public class OpenDailyReportCommand : Command
    {
        public override void Execute(object parameter)
        {
            var configuration = parameter as ConfigurationFile;
            // A ConfigurationFile supplies its FullPath and alias. If FullPath is null, or the
            // parameter is some other object, the parameter's ToString() is used instead.
            var finalFilePath = configuration?.FullPath ?? parameter?.ToString();

            try
            {
                if (CheckFileWithPath(finalFilePath))
                {
                    var dailyReport = ProjectManagementService.CurrentProject.Name;
                    var fileName = GetFilePath(finalFilePath, configuration?.Alias, dailyReport);
                    var projectPath = m_projectPathProvider.GetPackageAttachmentsDirectoryPath(NavigationService.CurrentStep?.Configuration, ProjectManagementService.CurrentProject);
                    var dailyFilePath = FileSystemInstance.Path.Combine(projectPath, fileName);

                    // An existing report is reused, so edits made to it earlier are kept and are
                    // not replaced by a fresh template copy.
                    if (!FileSystemInstance.File.Exists(dailyFilePath))
                    {
                        CopyTemplateFile(finalFilePath, dailyFilePath);
                    }

                    OpenDocument(dailyFilePath);
                }
            }
            catch (Exception ex)
            {
                Workspace.UIService.ShowError(Translator.Translate(StringConstants.UnableToOpenDailyReportMessage) + ex.Message);
                m_loggerManager.LogWarning($"Could not open daily report: {ex.Message}");
            }
        }

        /// <summary>
        /// Arguments to the Resources.DailyReport format are {0} the alias or else the template's
        /// base name, {1} the project name, and {2} the extension with its dot. For example,
        /// "C:\t\Report.xlsx" with no alias and project "P1" gives "Report", "P1" and ".xlsx".
        /// </summary>
        private string GetFilePath(string filePath, string alias = null, string dailyReport = null)
        {
            var extension = FileSystemInstance.Path.GetExtension(filePath);
            var newFilePath = FileSystemInstance.Path.GetFileNameWithoutExtension(filePath);
            if (!string.IsNullOrEmpty(alias))
            {
                newFilePath = alias;
            }
            return string.Format(Resources.DailyReport, newFilePath, dailyReport, extension);
        }

        private void CopyTemplateFile(string templateFile, string filePath)
        {
            this.Workspace.UIService.RunWithProgress(n =>
            {
                n.Notify(Translator.Translate(StringConstants.DailyReport_CopyTemplateFileMessage));
                FileSystemInstance.File.Copy(templateFile, filePath);
            });
        }

        private void OpenDocument(string filePath)
        {
            // Returns silently if the report is still missing, for example when the copy did not
            // produce it.
            if (!FileSystemInstance.File.Exists(filePath))
            {
                return;
            }

            var psi = new ProcessStartArguments()
            {
                FileName = filePath
            };
            this.processStarterFactory.CreateProcessStarter(psi).Start();
        }

        private bool CheckFileWithPath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                m_loggerManager.LogWarning("Could not open daily report: path is not valid in " + this.GetType().Name);
                // This exception is caught by Execute, which shows it as an error message.
                throw new InvalidCommandParameterException(StringConstants.InvalidTemplatesFilePath + this.GetType().Name);
            }

            if (FileSystemInstance.File.Exists(filePath))
            {
                return true;
            }

            m_loggerManager.LogWarning(Translator.Translate(StringConstants.FileTemplatesPath_NotDefinedErrorMessage));
            Workspace.UIService.ShowError(filePath + Translator.Translate(StringConstants.FileTemplatesPath_NotDefinedErrorMessage), Translator.Translate(StringConstants.DailyReport_TemplateNotFoundCaption));
            // A missing template is reported here, so Execute simply skips the rest without
            // raising an exception.
            return false;
        }
    }
}
