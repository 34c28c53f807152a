/*
 * Switches the key (name or address) used to match parameters, then reruns the comparison of the
 * shell's source and target tables inside a modal progress dialog. The results are pushed into the
 * results table, the marker bar and the two status texts. The progress dialog is created on first
 * use, reused on later runs and released in Dispose.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.ParameterComparer.Properties;

namespace DRAVEVIO.ParameterComparer.Commands
{
    /// <summary>
    /// Command for comparing the 2 configuration tables
    /// </summary>
    public partial class ComparisonCommand : BaseCommand
    {
        /// <summary>
        /// Lazily creates the dialog on first access, so the same instance serves every run until
        /// Dispose clears the field.
        /// </summary>
        private ProgressDialog ProgressDialog => _progressDialog ?? (_progressDialog = new ProgressDialog());

        /// <summary>
        /// Executes the command
        /// </summary>
        public override void Execute(object parameter)
        {
            ComparisonKeyType type;

            // A null parameter, or one of any other type, leaves the comparison unchanged.
            if (parameter is ComparisonKeyType)
            {
                type = (ComparisonKeyType)parameter;
            }
            else
            {
                return;
            }

            // Re-selecting the active key returns early, so the comparison is not recomputed.
            if (type == _parameterComparer.ComparisonType)
            {
                return;
            }
            _parameterComparer.ComparisonType = type;

            // Each menu check mark compares against the stored type, so at most one of the two is
            // checked.
            Workspace.Shell.NameMenuItem.Checked = _parameterComparer.ComparisonType == ComparisonKeyType.Name;
            Workspace.Shell.AddressMenuItem.Checked = _parameterComparer.ComparisonType == ComparisonKeyType.Address;

            ProgressDialog.InitializeComponentText();

            // The comparer is handed to the dialog as the progress source while Compare runs.
            Workspace.Shell.ComparisonResults = ProgressDialog.ShowDialog<ComparisonResult[]>(() => (ComparisonResult[])_parameterComparer.Compare(Workspace.Shell.Source, Workspace.Shell.Target), (INotifyProgress)_parameterComparer);

            // An error raised during the comparison is rethrown here, after the dialog has closed.
            if (ProgressDialog.ErrorOccured)
            {
                throw (System.Exception)ProgressDialog.Error;
            }
            Workspace.Shell.ComparisonResultsTable.ComparisonResults = Workspace.Shell.ComparisonResults;
            ((ParameterComparerMarkerBar)Workspace.Shell.MarkerBar).ComparisonResults = Workspace.Shell.ComparisonResults;

            // Counts results that have a source entry, so 3 such rows out of 5 give "3" followed
            // by the localized text.
            Workspace.Shell.ComparisonResultsTable.SourceStatus = string.Concat((object)Workspace.Shell.ComparisonResults.Count(cr => cr.Source != null), Localization.SourceUploaded);
            Workspace.Shell.ComparisonResultsTable.ReferenceStatus = string.Concat((object)Workspace.Shell.ComparisonResults.Count(cr => cr.Target != null), Localization.ReferenceUploaded);

            // Marks the range of rows currently visible in the table.
            Workspace.Shell.MarkerBar.Select(Workspace.Shell.ComparisonResultsTable.FirstDisplayedScrollingRowIndex, Workspace.Shell.ComparisonResultsTable.LastDisplayedScrollingRowIndex);
        }

        /// <summary>
        /// Releases the resources used by this command.
        /// </summary>
        /// <param name="disposing"> Indicates if is called by user code or by the .NET framework. </param>
        protected override void Dispose(bool disposing)
        {
            if (_progressDialog != null)
            {
                _progressDialog.Dispose();
            }
            // Clearing the field makes the lazy property build a fresh dialog if it is accessed
            // again.
            _progressDialog = null;
            base.Dispose(disposing);
        }
    }
}
