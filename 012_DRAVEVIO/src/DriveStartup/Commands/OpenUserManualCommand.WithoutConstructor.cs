using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Command to  View User Manual  
    /// </summary>
    /// <seealso cref="DRAVEVIO.DriveStartup.Commands.Command" />
    public class OpenUserManualCommand : Command
    {
        /// <summary>
        /// Executes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            try
            {
                int? linkId = null;
                string userManualPath;

                // If parameter is specified, it defines the link ID edge case of specific devices , and the associated page.
                if (parameter != null)
                {
                    int index = -1;
                    // The parameter is read through ToString, so both an int and a numeric string
                    // are accepted as a link ID.
                    if (int.TryParse(parameter.ToString(), out index))
                    {
                        linkId = index;
                    }
                    else
                    {
                        // An unparsable argument is only logged, and the manual still opens with
                        // no link ID.
                        m_loggerManager.LogError("Help menu clicked with unhandled argument " + parameter);
                    }
                }

                userManualPath = FileUtils.GetDocumentationPath(Assembly.GetExecutingAssembly());
                // If the configuration is null, the file name passed to Path.Combine is null and
                // it throws, which ends in the error box below.
                string allUserManual = Path.Combine(userManualPath, m_appConfig?.ApplicationUserManual);
                FileUtils.DisplayManual(allUserManual, linkId);
            }
            catch (Exception exp)
            {
                // Any failure while locating or opening the manual is shown to the user and not
                // rethrown, so the caller never sees it.
                var button = MessageBoxButtons.OK;
                var icon = MessageBoxIcon.Hand;
                var title = Translator.Translate("Error");
                MessageBox.Show(exp.Message, title, button, icon);
            }
        }
    }
}
