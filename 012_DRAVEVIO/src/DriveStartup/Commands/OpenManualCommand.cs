/*
 * Shows a manual through the injected help service, using the command parameter as the manual path
 * and passing no page.
 */
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Represents the Open Manual command.
    /// </summary>
    public partial class OpenManualCommand : Command
    {
        private readonly DRAVEVIO.DriveStartup.WizardEngine.IHelpService m_manualViewer;

        public OpenManualCommand(DRAVEVIO.DriveStartup.WizardEngine.IHelpService manualViewer, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.OpenManual, loggerManager)
        {
            m_manualViewer = manualViewer;
        }

        /// <inheritdoc/>
        public override void Execute(object parameter)
        {
            string path = null;

            if (parameter == null)
                throw new InvalidCommandParameterException();

            path = parameter as string;

            // A null parameter and an empty path both raise InvalidCommandParameterException, so
            // an empty path never reaches DisplayManual.
            if (path.IsNullOrEmpty())
                throw new InvalidCommandParameterException();

            // The page argument is null, so the help service is not asked for any particular page.
            m_manualViewer.DisplayManual(path, null);

            return;
        }

    }
}
