/*
 * Command bound to ParameterComparerCommands.PreviousDifference that asks the comparison results
 * table to move back to its previous difference. The command parameter is ignored.
 */
using DRAVEVIO.DriveStartup.Commands;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class PreviousDifferenceCommand : BaseCommand
    {
        public PreviousDifferenceCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.PreviousDifference, workspace, loggerManager)
        {
        }

        public override void Execute(object parameter)
        {
            Workspace.Shell.ComparisonResultsTable.GoPreviousDifference();
        }
    }
}
