using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Command to display the user manual.
    /// </summary>
    /// <seealso cref="DRAVEVIO.DriveStartup.Commands.Command" />
    public class OpenManualCommand : Command
    {
        /// <summary>
        /// Executes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            string sectionId = null;
            // If parameter is specified, it defines the section ID in the user manual that should be opened.
            if (parameter != null)
            {
                // A non-string parameter becomes null here and is then rejected below as an empty
                // section.
                sectionId = parameter as string;
                // if the parameter is empty, this is an error. We don't allow default section in this command.
                if (sectionId.IsNullOrEmpty())
                {
                    // Only an explicit empty or non-string section is an error; a null parameter
                    // falls through to the manual home page.
                    throw new InvalidCommandParameterException();
                }
            }

            // if parameter is not specified, we go to manual home page.
            DRAVEVIO.DriveStartup.Utils.FileUtils.DisplayManual(sectionId);
        }
    }
}
