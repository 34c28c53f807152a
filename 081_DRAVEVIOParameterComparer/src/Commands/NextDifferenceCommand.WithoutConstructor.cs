/*
 * Moves the comparison results table to the next difference. The command parameter is ignored.
 */
using DRAVEVIO.DriveStartup.Commands;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class NextDifferenceCommand : BaseCommand
    {
        #region Command implementation

        public override void Execute(object parameter)
        {
            Workspace.Shell.ComparisonResultsTable.GoToNextDifference();
        }
        #endregion
    }
}
