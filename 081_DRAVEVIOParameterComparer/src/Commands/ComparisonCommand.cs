/*
 * Reruns the parameter comparison between the shell's source and target inside a progress dialog,
 * optionally switching the comparison key first, then pushes the results into the results table
 * and the marker bar. The dialog is created lazily, reused for later runs and released in Dispose.
 */
using System;
using System.Linq;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Parameters;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public partial class ComparisonCommand : BaseCommand
    {
        private readonly ParameterComparer m_parameterComparer;
        private ProgressDialog m_comparisonProgress;

        public ComparisonCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager, ParameterComparer parameterComparer)
            : base(ParameterComparerCommands.Comparison, workspace, loggerManager)
        {
            m_parameterComparer = parameterComparer;
        }

        private ComparisonResult[] Compare()
        {
            return m_parameterComparer.Compare(Workspace.Shell.Source,
                Workspace.Shell.Target);
        }

        /// <summary>
        /// Creates the dialog on first access and returns the same instance afterwards.
        /// </summary>
        private ProgressDialog ComparisonProgress
        {
            get
            {
                if (m_comparisonProgress == null)
                {
                    m_comparisonProgress = new ProgressDialog();
                }

                return m_comparisonProgress;
            }
        }

        /// <summary>
        /// A ComparisonKeyType equal to the current key returns without comparing again; any other
        /// parameter, null included, reruns the comparison with the current key.
        /// </summary>
        public override void Execute(object parameter)
        {
            if (parameter is ComparisonKeyType)
            {
                var comparisonMethod = (ComparisonKeyType)parameter;

                if (comparisonMethod == m_parameterComparer.ComparisonType)
                {
                    return;
                }

                m_parameterComparer.ComparisonType = comparisonMethod;
            }

            Workspace.Shell.compareByAddressMenuItem.Checked = m_parameterComparer.ComparisonType == ComparisonKeyType.Address;
            Workspace.Shell.compareByNameMenuItem.Checked = m_parameterComparer.ComparisonType == ComparisonKeyType.Name;

            ComparisonProgress.InitializeComponentText();
            // show progressdialog for loading
            Workspace.Shell.ComparisonResults = ComparisonProgress.ShowDialog(Compare, m_parameterComparer);

            // A failure captured during the comparison is rethrown before the table and marker bar
            // are updated, so they keep their previous results.
            if (ComparisonProgress.ErrorOccured)
            {
                throw ComparisonProgress.Error;
            }

            Workspace.Shell.ComparisonResultsTable.ComparisonResults = Workspace.Shell.ComparisonResults;
            Workspace.Shell.MarkerBar.ComparisonResults = Workspace.Shell.ComparisonResults;
            // Counts results with a non-null source; for example 10 results of which 3 lack a
            // source give "7" followed by the localized suffix.
            Workspace.Shell.ComparisonResultsTable.SourceStatus = Workspace.Shell.ComparisonResults.Count(cr => cr.Source != null).ToString() + GetString(6064);
            Workspace.Shell.ComparisonResultsTable.ReferenceStatus = Workspace.Shell.ComparisonResults.Count(cr => cr.Target != null).ToString() + GetString(6064);
            // Marks on the marker bar the range of rows that the table currently shows.
            Workspace.Shell.MarkerBar.Select(Workspace.Shell.ComparisonResultsTable.FirstDisplayedScrollingRowIndex, 
                Workspace.Shell.ComparisonResultsTable.LastDisplayedScrollingRowIndex);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_comparisonProgress != null)
            {
                m_comparisonProgress.Dispose();
            }

            // Cleared even when no dialog was created, so the property would build a new one if
            // used again.
            m_comparisonProgress = null;

            base.Dispose(disposing);
        }
    }
}
