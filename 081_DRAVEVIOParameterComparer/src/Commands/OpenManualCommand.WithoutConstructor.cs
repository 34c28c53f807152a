/*
 * Opens the user manual. The path joins the documentation folder of the executing assembly with
 * the manual file name from settings, and Manual.DisplayManual shows the file. Any failure,
 * including the empty-path check, is caught and shown in an error message box. Unlike the
 * neighbouring commands, this class derives from Command rather than BaseCommand.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.ParameterComparer.Properties;

namespace DRAVEVIO.ParameterComparer.Commands
{
    /// <summary>
    /// Command which handles manual opening.
    /// </summary>
    public class OpenManualCommand : Command
    {
        #region implemented abstract members of Command

        public override void Execute(object parameter)
        {
            try 
            {
                string path = fileSystem.Path.Combine(
                     FileUtils.GetDocumentationPath(Assembly.GetExecutingAssembly()), Settings.Default.UserManual);
                
                // Throwing here sends an empty path to the catch below, so the user sees an error
                // box.
                if (path.IsNullOrEmpty())
                {
                    throw new InvalidCommandParameterException();
                }

                Manual.DisplayManual(path);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message,
                    Translator.Translate("33294b3b73cb6d1bf22730c0b043903c"), 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
            }

        }
        #endregion
    }
}
