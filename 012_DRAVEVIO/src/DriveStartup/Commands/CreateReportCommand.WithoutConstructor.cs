/*
 * Generates a report for the current project from a template file given as the command parameter,
 * after asking the user where to save it. Execute checks the template path and proposes a file
 * name. It keeps reopening the save dialog while the chosen path lies inside the project's package
 * attachments directory. It then deletes any existing target, saves the project, clears the step
 * message logger, builds the report under a progress notifier, shows the collected messages and
 * opens the result. The one lazily created save dialog is shared state: its FileName gives the
 * target path and its FilterIndex the output format. Project load and unload events switch
 * CanExecute, and Dispose unsubscribes them and drops the held services.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Core.Lib.Extensions;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.WizardEngine.Api.Reporting;
using DRAVEVIO.WizardEngine.Api.Steps;

namespace DRAVEVIO.DriveStartup.Commands
{
    public partial class CreateReportCommand : Command
    {
        /// <summary>
        /// True when any language differs from the plain case: the application language is not the
        /// application default, the configpkg language is not English, or the drive default
        /// language is not English. With all three at the plain values it is false and no step
        /// preparation runs before the report.
        /// </summary>
        private bool NeedExtraInformation
        {
            get
            {
                return !m_applicationLanguageService.GetDefaultApplicationLanguage().IsApplicationDefault
                       || m_configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum !=
                       ConfigpkgLanguageEnum.English
                       || m_driveLanguageService.GetDriveDefaultLanguage().DriveLanguageEnum !=
                       DriveLanguageEnum.English;
            }
        }

        /// <summary>
        /// Created on first access and then reused, so the last FileName and FilterIndex carry over
        /// between executions until Dispose clears the field.
        /// </summary>
        private SaveFileDialog SaveFileDialog
        {
            get
            {
                if (m_saveFileDialog == null)
                {
                    m_saveFileDialog = new SaveFileDialog
                    {
                        DefaultExt = Message.ReportDefaultExtension,
                        Filter = Translator.Translate(Message.ReportFileFilter)
                    };
                }

                return m_saveFileDialog;
            }
        }

        public override void Execute(object parameter)
        {
            m_loggerManager.LogImportantInfo(Message.CommandStarted, CommandId);
            // A ConfigurationFile yields its FullPath, and any other object yields its ToString().
            // A null parameter stays null, which the check below rejects with an exception.
            object parameterFilePathObj = (parameter as ConfigurationFile)?.FullPath ?? parameter?.ToString();
            string parameterFilePath = (string)parameterFilePathObj;
            try
            {
                // A missing template file has already been reported to the user here. A null or
                // empty path throws, and the catch at the end of this method handles it.
                if (!CheckIfParameterFilePathIsValidOrNeeded(parameterFilePath))
                {
                    return;
                }

                FindReport();
                DialogResult dialogResult = DialogResult.Cancel;

                string projectPackageAttachmentsDirectoryPath =
                    m_projectPathProvider.GetPackageAttachmentsDirectoryPath(m_navigationService.CurrentStep?.Configuration,
                        m_workspace.ProjectManager.CurrentProject);

                // A chosen path inside the attachments directory triggers a warning. Cancel ends
                // the whole command, while OK reopens the dialog. The loop ends when the dialog is
                // cancelled or the chosen path lies outside that directory.
                do
                {
                    dialogResult = SaveFileDialog.ShowDialog();
                    if (IsPathInsideDirectory(projectPackageAttachmentsDirectoryPath, SaveFileDialog.FileName))
                    {
                        m_loggerManager.LogWarning(Message.ReportInAttachmentsDirectory);
                        if (m_uiService.ShowMessage(Translator.Translate(Message.ReportInAttachmentsDirectoryQuestion),
                                Translator.Translate(Message.Warning), MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Exclamation) == DialogResult.Cancel)
                        {
                            m_loggerManager.LogWarning(Message.GenerateReportCancelled);
                            return;
                        }
                    }
                } while (dialogResult == DialogResult.OK &&
                         IsPathInsideDirectory(projectPackageAttachmentsDirectoryPath, SaveFileDialog.FileName));

                if (dialogResult != DialogResult.OK)
                {
                    m_loggerManager.LogImportantInfo(Message.CommandCancelled, CommandId);
                    return;
                }

                string targetFilePath = SaveFileDialog.FileName;
                // Any old report is removed before generation. If it cannot be removed, the
                // command stops without touching the project.
                if (!DeleteFileIfExists(targetFilePath))
                {
                    m_loggerManager.LogWarning(Message.ExistingReportCouldNotBeRemoved);
                    return;
                }

                // The project file is saved before the report is built from the current project.
                m_projectFileLoader.SaveProjectToFile(m_workspace.ProjectManager.CurrentFile);
                ((IStepMessageLogger)m_messageLogger).Clear();
                GenerateReport(parameterFilePath, targetFilePath);
                m_workspace.Commands.GetCommand<DisplayMessagesCommand>()
                    .Execute(((IStepMessageLogger)m_messageLogger).Messages.ToArray());
                OpenReportFile(targetFilePath);
            }
            catch (Exception e)
            {
                m_workspace.UIService.ShowError(Translator.Translate(Message.GenerateReportFailed) + e.Message);
                m_loggerManager.LogWarning(Message.GenerateReportFailedLog + e.Message);
            }
        }

        private static void OpenReportFile(string filePath)
        {
            // Does nothing when generation left no file at the target path.
            if (File.Exists(filePath))
            {
                ProcessStartInfo processStartInfo =
                    new ProcessStartInfo { FileName = filePath };
                Process.Start(processStartInfo);
            }
        }

        private void GenerateReport(string templateFile, string filePath)
        {
            IReportingService reportingService = m_workspace.Context.Resolve<IReportingService>();
            // The resolved reporting service has its properties injected from the same context
            // before use.
            m_workspace.Context.InjectProperties(reportingService);

            try
            {
                // The wait cursor covers only the step preparation. The finally block restores it
                // even if preparation throws.
                Cursor.Current = Cursors.WaitCursor;
                if (NeedExtraInformation)
                {
                    PrepareExtraInformation();
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            m_workspace.UIService.RunWithProgress(notifier =>
            {
                notifier.Notify(Translator.Translate(Message.GenerateReportFinishedQuestionToOpen));

                ReportFormat outputFormat;
                // FilterIndex is 1-based, so the first filter entry gives Excel and any other
                // index gives HTML. For example, choosing the second entry sets FilterIndex to 2,
                // which gives HTML.
                switch (SaveFileDialog.FilterIndex)
                {
                    case 1:
                        outputFormat = ReportFormat.Excel;
                        break;
                    default:
                        outputFormat = ReportFormat.HTML;
                        break;
                }

                reportingService.CreateReport(m_workspace.ProjectManager.CurrentProject, filePath, templateFile,
                    outputFormat);
            });
        }

        /// <summary>
        /// Returns true when no file exists or it was deleted. Only an IOException is turned into
        /// false with an error dialog. Other exceptions from File.Delete reach the catch in
        /// Execute.
        /// </summary>
        private bool DeleteFileIfExists(string filePath)
        {
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (IOException e)
                {
                    m_workspace.UIService.ShowError(e.Message, Translator.Translate(Message.FileCouldNotBeRemoved));
                    return false;
                }
            }

            return true;
        }

        private bool IsPathInsideDirectory(string directoryPath, string filePath)
        {
            // Both paths lose all spaces, are lowercased and trimmed, then a plain prefix test
            // decides. For example, "C:\My Proj\Att" becomes "c:\myproj\att", and "C:\My
            // Proj\Att\r.html" becomes "c:\myproj\att\r.html", so the result is true.
            directoryPath = directoryPath.Replace(" ", "").ToLower().Trim();
            filePath = filePath.Replace(" ", "").ToLower().Trim();

            return filePath.StartsWith(directoryPath);
        }

        private void PrepareExtraInformation()
        {
            // Only steps reached from root steps that are not Disabled are prepared. The sequence
            // is copied to an array before each step is prepared.
            m_navigationService.RootSteps
                .Where(step => step.State != WizardStepState.Disabled)
                .Descendants(step => step.Children)
                .ToArray()
                .ForEach(PrepareStepForReport);
        }

        private void PrepareStepForReport(IWizardStep step)
        {
            // Controls are created on the UI service's base control before the step prepares its
            // report data. A null UI service passes null as the parent.
            step.CreateAllControls(m_uiService?.BaseControl);
            step.PrepareNeededForReport();
        }

        private void FindReport()
        {
            // The translated format receives the project name as its first argument and the
            // current time as its second.
            SaveFileDialog.FileName = string.Format(Translator.Translate(Message.ReportFileName),
                m_workspace.ProjectManager.CurrentProject.Name, DateTime.Now);
        }

        private void HandleProjectLoadedEvent(ProjectInfo projectInfo)
        {
            // Enabled once a project is loaded, and disabled again by the unload handler below.
            CanExecute = true;
        }

        private void HandleProjectUnloadedEvent(ProjectInfo projectInfo)
        {
            CanExecute = false;
        }

        /// <summary>
        /// Both handlers run on the UI thread. A missing aggregator skips both subscriptions. A
        /// missing unloaded event still leaves the loaded subscription in place.
        /// </summary>
        private void SubscribeProjectEvent()
        {
            if (m_eventAggregator == null)
            {
                return;
            }

            var projectLoadedEvent = m_eventAggregator.GetEvent<ProjectLoadedEvent>();
            if (projectLoadedEvent != null)
            {
                projectLoadedEvent.Subscribe(HandleProjectLoadedEvent, ThreadOption.UIThread);
            }

            var projectUnloadedEvent = m_eventAggregator.GetEvent<ProjectUnloadedEvent>();
            if (projectUnloadedEvent == null)
            {
                return;
            }

            projectUnloadedEvent.Subscribe(HandleProjectUnloadedEvent, ThreadOption.UIThread);
        }

        /// <summary>
        /// Mirrors SubscribeProjectEvent, removing the same handlers under the same null checks.
        /// </summary>
        private void UnsubscribeProjectEvent()
        {
            if (m_eventAggregator == null)
            {
                return;
            }

            var projectLoadedEvent = m_eventAggregator.GetEvent<ProjectLoadedEvent>();
            if (projectLoadedEvent != null)
            {
                projectLoadedEvent.Unsubscribe(HandleProjectLoadedEvent);
            }

            var projectUnloadedEvent = m_eventAggregator.GetEvent<ProjectUnloadedEvent>();
            if (projectUnloadedEvent == null)
            {
                return;
            }

            projectUnloadedEvent.Unsubscribe(HandleProjectUnloadedEvent);
        }

        /// <summary>
        /// A null or empty path is logged and thrown as an invalid parameter. An existing file
        /// returns true. Otherwise the error dialog shows the path followed by the translated
        /// message, and the method returns false.
        /// </summary>
        private bool CheckIfParameterFilePathIsValidOrNeeded(string parameterFilePath)
        {
            if (parameterFilePath.IsNullOrEmpty())
            {
                m_loggerManager.LogWarning(Message.ParameterCanNotBePassedAs + GetType().Name);
                throw new InvalidCommandParameterException(Message.ParameterCanNotBePassedAs + GetType().Name);
            }

            if (File.Exists(parameterFilePath))
            {
                return true;
            }

            m_loggerManager.LogWarning(Translator.Translate(Message.FileDoesNotExistAnymoreError));
            m_workspace.UIService.ShowError(parameterFilePath + Translator.Translate(Message.FileDoesNotExistAnymoreError),
                Translator.Translate(Message.GenerateReport));
            return false;
        }

        #region IDisposable Implementation

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first. Managed cleanup runs only when disposing is true.
            base.Dispose(disposing);
            if (!disposing)
            {
                return;
            }

            UnsubscribeProjectEvent();
            if (m_uiService != null)
            {
                m_uiService.Dispose();
                m_uiService = null;
            }

            m_applicationLanguageService = null;
            m_configpkgLanguageService = null;
            m_driveLanguageService = null;
            m_messageLogger = null;
            m_navigationService = null;
            m_projectPathProvider = null;
            m_projectFileLoader = null;
            m_workspace = null;
            // With the field cleared, any later access to SaveFileDialog builds a new dialog.
            m_saveFileDialog = null;
            m_eventAggregator = null;
        }

        #endregion
    }
}
