/*
 * Opens the application user manual, found by joining the documentation folder with the configured
 * manual file name, optionally at a page given by the parameter. Any exception while building the
 * path or displaying the manual is shown to the user in an error message box instead of being
 * rethrown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Represents the Open User Manual command.
    /// </summary>
    public partial class OpenUserManualCommand : Command
    {
        private readonly DRAVEVIO.DriveStartup.WizardEngine.IHelpService m_manualViewer;
        private readonly IApplicationConfigurationProvider m_applicationConfiguration;

        public OpenUserManualCommand(DRAVEVIO.DriveStartup.WizardEngine.IHelpService manualViewer, IApplicationConfigurationProvider applicationConfiguration,
            IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.OpenUserManual, loggerManager)
        {
            m_manualViewer = manualViewer;
            m_applicationConfiguration = applicationConfiguration;
        }

        /// <inheritdoc/>
        public override void Execute(object parameter)
        {
            string manual = null;
            int? page = null;

            try
            {
                if (parameter != null)
                {
                    int tmp;
                    // The parameter goes through ToString, so the int 12 and the string "12" both
                    // give page 12, while "abc" is logged and the manual still opens with no page.
                    if (int.TryParse(parameter.ToString(), out tmp))
                    {
                        page = tmp;
                    } 
                    else
                    {
                        m_loggerManager.LogError(Strings.PDF_invalid_parameter + parameter?.ToString());
                    }
                }
                // Path.Combine throws ArgumentNullException if either part is null, such as when
                // the configuration provider is null; the catch below turns that into the error
                // dialog.
                manual = Path.Combine(FileUtils.GetDocumentationPath(null),
                    m_applicationConfiguration?.ApplicationUserManual);

                m_manualViewer.DisplayManual(manual, page);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Translator.Translate(Strings.PDF_load_error), MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }
    }
}
