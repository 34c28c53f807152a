/*
 * Opens the user manual through the help service. The path is built from the executing assembly's
 * documentation folder and the UserManual setting. Any exception is caught and shown in an error
 * box titled with the translated "_NoManualFound" text, including the one raised for an empty
 * path. Nothing propagates to the caller.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;
using System;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using System.IO.Abstractions;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public partial class OpenManualCommand : Command
    {
        /// <summary>
        /// The file system abstraction is used only for Path.Combine, so path building can run
        /// against a substituted file system.
        /// </summary>
        public OpenManualCommand(IFileSystem fileSystem, DRAVEVIO.DriveStartup.WizardEngine.IHelpService manualService, IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.OpenManual, loggerManager)
        {
            FileSystem = fileSystem;
            ManualService = manualService;
        }

        private IFileSystem FileSystem { get; }

        private DRAVEVIO.DriveStartup.WizardEngine.IHelpService ManualService { get; }

        public override void Execute(object parameter)
        {
            try
            {
                // If the UserManual setting is an absolute path, Combine returns it unchanged and
                // the documentation folder is dropped.
                var manualPath = FileSystem.Path.Combine(FileUtils.GetDocumentationPath(Assembly.GetExecutingAssembly()), Properties.Settings.Default.UserManual);

                if (manualPath.IsNullOrEmpty())
                {
                    // This is thrown inside the try, so the catch below turns it into the error
                    // message box.
                    throw (new InvalidCommandParameterException());
                }

                ManualService.DisplayManual(manualPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Translator.Translate("_NoManualFound"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
