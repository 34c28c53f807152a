/*
 * Command bound to ParameterComparerCommands.NextDifference that asks the comparison results table
 * to move to its next difference. The command parameter is ignored.
 */
using DRAVEVIO.DriveStartup.Commands;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class NextDifferenceCommand : BaseCommand
    {
        public NextDifferenceCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.NextDifference, workspace, loggerManager)
        {
        }

        public override void Execute(object parameter)
        {
            Workspace.Shell.ComparisonResultsTable.GoToNextDifference();
        }
    }
}
