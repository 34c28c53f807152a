/*
 * Moves the comparison results table back to the previous difference. The command parameter is not
 * used.
 */
using DRAVEVIO.DriveStartup.Commands;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class PreviousDifferenceCommand : BaseCommand
    {
        #region Command implementation

        public override void Execute(object parameter)
        {
            Workspace.Shell.ComparisonResultsTable.GoPreviousDifference();
        }
        #endregion
    }
}
