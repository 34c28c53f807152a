/*
 * Implements the command that builds a project report. Execute takes a template path from its
 * parameter, asks for an output file through a reused save dialog, and rejects paths inside the
 * package attachments directory. It then deletes any old file, saves the project and clears the
 * step message log. CreateReport runs the reporting service under a progress notifier. Finally the
 * collected step messages are shown and the finished report is opened. Project loaded and unloaded
 * events toggle CanExecute, and Dispose removes those subscriptions before it drops the shared
 * services.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.WizardEngine.Api.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using Microsoft.Practices.Prism.PubSubEvents;
using StepExtensions = DRAVEVIO.WizardEngine.Api.Steps.Extensions;

namespace DRAVEVIO.DriveStartup.Commands
{
    public partial class CreateReportCommand : Command
    {
        private IApplicationLanguageService m_applicationLanguageService;
        private IConfigpkgLanguageService m_configpkgLanguageService;
        private IDriveLanguageService m_driveLanguageService;
        private IEventAggregator m_eventAggregator;
        private INavigationService m_navigationService;
        private IProjectFileLoader m_projectFileLoader;
        private IProjectPathProvider m_projectPathProvider;
        /// <summary>
        /// Backing field for the SaveFileDialog property; it stays null until the dialog is first
        /// needed.
        /// </summary>
        private SaveFileDialog m_saveFileDialog;
        private IWizardMessageLogger m_stepMessageLogger;
        private IUIService m_uiService;
        private Workspace m_workspace;

        /// <summary>Reports can be made while a project is loaded.</summary>
        public CreateReportCommand(IApplicationLanguageService applicationLanguageService, IConfigpkgLanguageService configpkgLanguageService,
            IDriveLanguageService driveLanguageService, IEventAggregator eventAggregator, INavigationService navigationService,
            IProjectFileLoader projectFileLoader, IProjectPathProvider projectPathProvider, IWizardMessageLogger stepMessageLogger,
            IUIService uiService, Workspace workspace, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.CreateReport, loggerManager)
        {
            m_applicationLanguageService = applicationLanguageService;
            m_configpkgLanguageService = configpkgLanguageService;
            m_driveLanguageService = driveLanguageService;
            m_eventAggregator = eventAggregator;
            m_navigationService = navigationService;
            m_projectFileLoader = projectFileLoader;
            m_projectPathProvider = projectPathProvider;
            m_stepMessageLogger = stepMessageLogger;
            m_uiService = uiService;
            m_workspace = workspace;
            // Runs last because SubscribeEvents reads m_eventAggregator, which must already be
            // assigned.
            SubscribeEvents();
        }

        #region Properties

        private bool IsNonDefaultLanguageUsed
        {
            get
            {
                // Checks short-circuit in order, so the configpkg and drive services are queried
                // only when the earlier language is the default or English.
                if (!m_applicationLanguageService.GetDefaultApplicationLanguage().IsApplicationDefault)
                    return true;

                if (m_configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum != ConfigpkgLanguageEnum.English)
                    return true;

                // True when any of the three language sources is non-default: a non-default
                // application language, a configpkg language other than English, or a drive
                // default language other than English.
                return m_driveLanguageService.GetDriveDefaultLanguage().DriveLanguageEnum != DriveLanguageEnum.English;
            }
        }

        private SaveFileDialog SaveFileDialog
        {
            get
            {
                // The dialog is created once and kept, so the file name, filter choice and
                // FilterIndex stay the same between Execute and CreateReport.
                if (m_saveFileDialog == null)
                {
                    SaveFileDialog dialog = new SaveFileDialog();
                    dialog.DefaultExt = GetString(12142);
                    dialog.Filter = Translator.Translate(GetString(12152));
                    m_saveFileDialog = dialog;
                }

                return m_saveFileDialog;
            }
        }

        #endregion

        #region Public Methods

        public override void Execute(object parameter)
        {
            m_loggerManager.LogImportantInfo(GetString(12220), CommandId);

            // A ConfigurationFile argument supplies its FullPath. Any other non-null argument
            // falls back to ToString(), and a null argument leaves the path null.
            string destinationFile = (parameter as ConfigurationFile)?.FullPath;
            if (destinationFile == null && parameter != null)
            {
                destinationFile = parameter.ToString();
            }

            try
            {
                // A null or empty path makes ValidateDestinationFile throw. The catch block below
                // handles it, showing and logging the message rather than letting it escape.
                if (!this.ValidateDestinationFile(destinationFile))
                {
                    return;
                }

                this.SetDefaultReportFileName();

                // The current step may be null, in which case a null configuration is passed to
                // the path provider.
                string attachmentsDirectory = m_projectPathProvider.GetPackageAttachmentsDirectoryPath(
                    m_navigationService.CurrentStep?.Configuration,
                    m_workspace.ProjectManager.CurrentProject);

                DialogResult result;
                // Shows the dialog again as long as the user confirms with OK and the chosen file
                // lies under the attachments directory. Choosing Cancel in the warning box ends
                // the command without writing a report.
                do
                {
                    result = this.SaveFileDialog.ShowDialog();
                    if (this.IsInsideDirectory(attachmentsDirectory, this.SaveFileDialog.FileName))
                    {
                        m_loggerManager.LogWarning(GetString(12270));
                        if (m_uiService.ShowMessage(Translator.Translate(GetString(12386)), Translator.Translate(GetString(698)), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
                        {
                            m_loggerManager.LogWarning(GetString(12518));
                            return;
                        }
                    }
                }
                while (result == DialogResult.OK && this.IsInsideDirectory(attachmentsDirectory, this.SaveFileDialog.FileName));

                // Reached when the dialog was dismissed with anything other than OK; the command
                // is logged as cancelled and stops.
                if (result != DialogResult.OK)
                {
                    m_loggerManager.LogImportantInfo(GetString(12706), CommandId);
                    return;
                }

                string reportFile = this.SaveFileDialog.FileName;
                // If an existing file of that name cannot be deleted, the report is not created.
                if (!this.DeleteExistingReport(reportFile))
                {
                    m_loggerManager.LogWarning(GetString(12584));
                    return;
                }

                m_projectFileLoader.SaveProjectToFile(m_workspace.ProjectManager.CurrentFile);
                // Clearing before the report is built means the messages displayed afterwards come
                // only from this run.
                m_stepMessageLogger.Clear();

                // The validated destinationFile is passed as the template argument, and the
                // dialog's file name becomes the output path.
                this.CreateReport(destinationFile, reportFile);

                m_workspace.Commands.GetCommand<DisplayMessagesCommand>().Execute(m_stepMessageLogger.Messages.ToArray());
                OpenReport(reportFile);
            }
            catch (Exception e)
            {
                // Any exception from the steps above, including the invalid-parameter exception,
                // is shown to the user and logged with its message.
                m_workspace.UIService.ShowError(Translator.Translate(GetString(12800)) + e.Message);
                m_loggerManager.LogWarning(GetString(12898) + e.Message);
            }
        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first. On the finalizer path (disposing false) nothing
            // else is released.
            base.Dispose(disposing);
            if (!disposing)
                return;

            // Unsubscribing must happen before m_eventAggregator is set to null, because
            // UnsubscribeEvents returns early when it is null.
            this.UnsubscribeEvents();
            if (m_uiService != null)
            {
                m_uiService.Dispose();
                m_uiService = null;
            }

            m_applicationLanguageService = null;
            m_configpkgLanguageService = null;
            m_driveLanguageService = null;
            m_stepMessageLogger = null;
            m_navigationService = null;
            m_projectPathProvider = null;
            m_projectFileLoader = null;
            m_workspace = null;
            m_saveFileDialog = null;
            m_eventAggregator = null;
        }

        #endregion

        #region Private Methods

        private static void OpenReport(string filePath)
        {
            // Does nothing when the file is missing, for example if the reporting service did not
            // produce it.
            if (File.Exists(filePath))
            {
                // used UseShellExecute to trigger correct associated program for the report
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = filePath;
                Process.Start(startInfo);
            }
        }

        private void CreateReport(string templateFile, string filePath)
        {
            // The service is resolved from the workspace context on each call, and its properties
            // are injected before use.
            IReportingService reportingService = m_workspace.Context.Resolve<IReportingService>();
            m_workspace.Context.InjectProperties(reportingService);

            try
            {
                // The wait cursor covers only step preparation, and the finally block restores it
                // even if preparation throws.
                Cursor.Current = Cursors.WaitCursor;
                if (this.IsNonDefaultLanguageUsed)
                {
                    this.PrepareStepsForReport();
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            // The output format is read inside the progress callback, from the FilterIndex the
            // user left on the shared dialog.
            m_workspace.UIService.RunWithProgress(notifier =>
            {
                notifier.Notify(Translator.Translate(GetString(19028)));
                // Filter index is 1-based in SaveFileDialog, so the first filter entry yields a
                // document (Docx) and every other entry yields PDF.
                ReportFormat format = this.SaveFileDialog.FilterIndex == 1 ? ReportFormat.Docx : ReportFormat.Pdf;

                reportingService.CreateReport(m_workspace.ProjectManager.CurrentProject, filePath, templateFile, format);
            });
        }

        /// <summary>
        /// Returns true when no file exists or it was deleted. Only an IOException is caught here
        /// and turned into an error box plus false. Other exceptions from File.Delete, such as
        /// UnauthorizedAccessException, propagate to Execute's catch.
        /// </summary>
        private bool DeleteExistingReport(string filePath)
        {
            // Remove previous report if selected file name already exists
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (IOException ex)
                {
                    m_workspace.UIService.ShowError(ex.Message, Translator.Translate(GetString(13004)));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Both paths go through the same character replacement, lowercasing and trimming, then a
        /// plain prefix test is made. For example, directory "c:\proj\att" and file
        /// "C:\Proj\Att\r.docx" compare as equal prefixes, so the result is true.
        /// </summary>
        private bool IsInsideDirectory(string directory, string filePath)
        {
            directory = directory.Replace(GetString(13084), GetString(13090)).ToLower().Trim();
            filePath = filePath.Replace(GetString(13084), GetString(13090)).ToLower().Trim();
            return filePath.StartsWith(directory);
        }

        private void PrepareStepsForReport()
        {
            // Keeps root steps whose State differs from the enum's default value, expands them
            // through Children with the Descendants extension, and materializes the list before
            // preparing each step.
            m_navigationService.RootSteps
                .Where(step => step.State != default(WizardStepState))
                .Descendants(step => step.Children)
                .ToList()
                .ForEach(this.PrepareStepForReport);
        }

        private void OnProjectLoaded(ProjectInfo project)
        {
            // Enables the command when a project finishes loading; the handler runs on the UI
            // thread per the subscription.
            CanExecute = true;
        }

        private void OnProjectUnloaded(ProjectInfo project)
        {
            CanExecute = false;
        }

        private void SetDefaultReportFileName()
        {
            // The translated format string receives the current project name as argument 0 and the
            // local DateTime.Now as argument 1.
            this.SaveFileDialog.FileName = string.Format(Translator.Translate(GetString(13096)), m_workspace.ProjectManager.CurrentProject.Name, DateTime.Now);
        }

        private void SubscribeEvents()
        {
            // With no aggregator the command never subscribes, so CanExecute is not changed by
            // project events.
            if (m_eventAggregator == null)
                return;

            ProjectLoadedEvent loadedEvent = m_eventAggregator.GetEvent<ProjectLoadedEvent>();
            if (loadedEvent != null)
            {
                // ThreadOption.UIThread makes Prism invoke the handler on the UI thread, which is
                // where CanExecute is changed.
                loadedEvent.Subscribe(this.OnProjectLoaded, ThreadOption.UIThread);
            }

            ProjectUnloadedEvent unloadedEvent = m_eventAggregator.GetEvent<ProjectUnloadedEvent>();
            if (unloadedEvent != null)
            {
                unloadedEvent.Subscribe(this.OnProjectUnloaded, ThreadOption.UIThread);
            }
        }

        private void UnsubscribeEvents()
        {
            if (m_eventAggregator == null)
                return;

            ProjectLoadedEvent loadedEvent = m_eventAggregator.GetEvent<ProjectLoadedEvent>();
            if (loadedEvent != null)
            {
                // Unsubscribes with the same method group used in SubscribeEvents, so the matching
                // handler is removed.
                loadedEvent.Unsubscribe(this.OnProjectLoaded);
            }

            ProjectUnloadedEvent unloadedEvent = m_eventAggregator.GetEvent<ProjectUnloadedEvent>();
            if (unloadedEvent != null)
            {
                unloadedEvent.Unsubscribe(this.OnProjectUnloaded);
            }
        }

        private bool ValidateDestinationFile(string destinationFile)
        {
            // A missing path is a caller error: it is logged and then thrown as
            // InvalidCommandParameterException, with the class name appended.
            if (StringExtensions.IsNullOrEmpty(destinationFile))
            {
                m_loggerManager.LogWarning(GetString(13166) + GetType().Name);
                throw new InvalidCommandParameterException(GetString(13166) + GetType().Name);
            }

            // An existing file is accepted. A path to a file that does not exist shows an error
            // containing the path and returns false without throwing.
            if (File.Exists(destinationFile))
            {
                return true;
            }

            m_loggerManager.LogWarning(Translator.Translate(GetString(13254)));
            m_workspace.UIService.ShowError(destinationFile + Translator.Translate(GetString(13254)), Translator.Translate(GetString(13326)));
            return false;
        }

        private void PrepareStepForReport(IWizardStep step)
        {
            // When m_uiService has been released, a null base control is passed for control
            // creation.
            StepExtensions.CreateAllControls(step, m_uiService != null ? m_uiService.BaseControl : null);
            StepExtensions.PrepareNeededForReport(step);
        }

        internal static string GetString(int id)
        {
            // Returns the string for the given id by casting the result of ol99ukmDA to string.
            return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }

        #endregion
    }
}
