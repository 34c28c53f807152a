using DRAVEVIO.DriveStartup.Commands;

namespace DRAVEVIO.ParameterComparer.Commands
{
    /// <summary>
    /// Moves the table selection to the previous row that differs.
    /// </summary>
    public class PreviousDifferenceCommand : BaseCommand
    {
        public override void Execute(object parameter)
        {
            Workspace.Shell.ComparisonResultsTable.GoPreviousDifference();
        }
    }
}
