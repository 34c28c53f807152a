namespace DRAVEVIO.DriveStartup.WizardEngine
{
    using System;
    using global::Core.Lib.Extensions;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;
    using PdfControlLibrary;

    using System.IO;
    using System.IO.Abstractions;

    /// <summary>
    /// Provides Help Documentation access and Context Help
    /// </summary>
    public class HelpService : IHelpService
    {
        #region Private Fields
        private readonly IFileSystem fileSystem;

        private readonly PdfLaunchManager pdfManager;

        private string defaultManual;

        private string documentationDirectory;

        private IUIService uiService;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of HelpService
        /// </summary>
        /// <param name="fileSystem"></param>
        /// <param name="pdfLaunchManager"></param>
        public HelpService(IFileSystem fileSystem, PdfLaunchManager pdfLaunchManager)
        {
            pdfManager = pdfLaunchManager;
            this.fileSystem = fileSystem;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the FileName of the default product manual
        /// </summary>
        public string DefaultManual
        {
            get { return defaultManual; }
            set { defaultManual = value; }
        }

        /// <summary>
        /// Gets or sets The Documentation Directory where help
        /// manuals are located
        /// </summary>
        public string DocumentationDirectory
        {
            get { return documentationDirectory; }
            set { documentationDirectory = value; }
        }

        /// <summary>
        /// Gets or sets The UI Service to use for user notification
        /// </summary>
        public IUIService UIService
        {
            get { return uiService; }
            set { uiService = value; }
        }

        /// <summary>
        /// Help counts as available only when the launch manager reports that Adobe Reader is
        /// installed.
        /// </summary>
        public bool IsEnabled
        {
            get { return pdfManager.HasInstalledAdobeReader; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Displays the context-sensitive help (for the current step)
        /// in the pdf viewer, if possible
        /// </summary>
        /// <param name="step"></param>
        public void DisplayContextualHelp(IWizardStep step)
        {
            // A null or empty translated file name falls back to DefaultManual; the page number is
            // still taken from the step.
            var manual = step.TranslatedManualFileName.IsNullOrEmpty() ? DefaultManual : step.TranslatedManualFileName;
            var manualFullPath = GetPhysicalManualPath(manual);
            // Nothing is opened when the file is missing, since the user has already been told or
            // an exception was thrown.
            if (!DisplayPhysicalManual(manualFullPath))
            {
                return;
            }
            pdfManager.OpenFileInAcrobatReaderAtPage(manualFullPath, step.TranslatedManualPage);
        }

        /// <summary>
        /// Displays the given manual in the pdf viewer, if possible,
        /// optionally at the given page
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="pageNumber"></param>
        public void DisplayManual(string fileName, int? pageNumber = null)
        {
            var manualFullPath = GetPhysicalManualPath(fileName);
            if (!DisplayPhysicalManual(manualFullPath))
            {
                return;
            }
            if (pageNumber.HasValue)
            {
                pdfManager.OpenFileInAcrobatReaderAtPage(manualFullPath, pageNumber.Value);
            }
            else
            {
                pdfManager.OpenFileInAcrobatReader(manualFullPath);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true only when the file exists. When it is missing, shows a message if a
        /// UIService is set and returns false, otherwise throws FileNotFoundException.
        /// </summary>
        private bool DisplayPhysicalManual(string fullPath)
        {
            if (!fileSystem.File.Exists(fullPath))
            {
                // The message puts the full path on its own line above the translated text, so the
                // user sees which file is missing.
                var message = fullPath + Environment.NewLine + Translator.Translate("IDS_HELP_MANUAL_NOTFOUND");
                if (UIService != null)
                {
                    UIService.ShowMessage(message, Translator.Translate("IDH_HELP_MANUAL_NOTFOUND"));
                }
                else
                {
                    throw new FileNotFoundException(message, fullPath);
                }

                return false;
            }

            return true;
        }

        private string GetPhysicalManualPath(string fileName)
        {
            // Rooted names are used as given. Relative names are resolved against
            // DocumentationDirectory when set, otherwise against FileUtils.GetDocumentationPath.
            if (!fileSystem.Path.IsPathRooted(fileName))
            {
                var baseDirectory = DocumentationDirectory.IsNullOrEmpty() ? FileUtils.GetDocumentationPath(null) : DocumentationDirectory;
                fileName = fileSystem.Path.Combine(baseDirectory, fileName);
                fileName = fileSystem.Path.GetFullPath(fileName);
            }

            // The check is case-sensitive, so "Guide.PDF" becomes "Guide.PDF.pdf", while "Guide"
            // becomes "Guide.pdf".
            if (fileName.EndsWith(".pdf") == false)
            {
                fileName = fileName + ".pdf";
            }

            return fileName;
        }
        #endregion
    }
}
