/*
 * Loads two parameter sets and compares them, taking the source and target either from a prepared
 * command argument or from a comparison dialog. Execute runs only after EnsureSavedChanges agrees.
 * It then hands both providers to the shell and runs ComparisonCommand. The result decides which
 * follow-up commands are enabled, based on the target's capabilities and the current row
 * selection. Both dialogs are created lazily and released in Dispose.
 */
using DRAVEVIO.DriveStartup.Parameters;
using System;
using System.Windows.Forms;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class LoadAndCompareCommand : BaseCommand
    {
        public LoadAndCompareCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.LoadAndCompare, workspace, loggerManager)
        {
        }

        public override void Execute(object parameter)
        {
            // If EnsureSavedChanges returns false, nothing is loaded and no dialog appears.
            if(EnsureSavedChanges())
            {
                LoadAndCompareCommandArgument loadAndCompareArgument = parameter as LoadAndCompareCommandArgument;
                // A missing or unset argument falls back to the dialog, and cancelling the dialog
                // leaves the workspace unchanged.
                if (loadAndCompareArgument != null && loadAndCompareArgument.IsSet)
                {
                    LoadParametersAndCompareParameters((string)loadAndCompareArgument.SourceUrl, (IParameterSource)loadAndCompareArgument.SourceProvider, (string)loadAndCompareArgument.TargetUrl, (IParameterSource)loadAndCompareArgument.TargetProvider);
                }
                else if (NewComparisonDialog.ShowDialog() == DialogResult.OK)
                {
                    LoadParametersAndCompareParameters((string)NewComparisonDialog.SourceUrl, NewComparisonDialog.SourceProvider, (string)NewComparisonDialog.TargetUrl, NewComparisonDialog.TargetProvider);
                }
            }
        }

        private DRAVEVIO.DriveStartup.Controls.ProgressDialog _progressDialog;

        private DRAVEVIO.DriveStartup.Controls.ProgressDialog ProgressDialog
        {
            get
            {
                // The dialog is created on first use and kept for later calls.
                if (_progressDialog == null)
                {
                    _progressDialog = new DRAVEVIO.DriveStartup.Controls.ProgressDialog();
                }
                return _progressDialog;
            }
        }

        private DRAVEVIO.ParameterComparer.Controls.NewComparisonDialog<DRAVEVIO.DriveStartup.Parameters.IParameterSource> _newComparisonDialog;

        private DRAVEVIO.ParameterComparer.Controls.NewComparisonDialog<DRAVEVIO.DriveStartup.Parameters.IParameterSource> NewComparisonDialog
        {
            get
            {
                if (_newComparisonDialog == null)
                {
                    // The dialog is reused, so choices from a previous comparison may still be
                    // shown when it reopens.
                    _newComparisonDialog = new DRAVEVIO.ParameterComparer.Controls.NewComparisonDialog<DRAVEVIO.DriveStartup.Parameters.IParameterSource>(this.Workspace.Container) { MultiSelect = true };
                }
                return _newComparisonDialog;
            }
        }
        
        private void LoadParametersAndCompareParameters(string sourceUrl, IParameterSource sourceProvider, string targetUrl, IParameterSource targetProvider)
        {
            try
            {
                // Source and Target must be assigned before ComparisonCommand runs, because the
                // comparison works from these shell properties.
                Workspace.Shell.Source = sourceProvider;
                Workspace.Shell.Target = targetProvider;

                // CanExecute is set to true before Execute so the comparison can run even if it
                // was disabled earlier.
                Workspace.Commands.GetCommand<ComparisonCommand>().CanExecute = true;
                Workspace.Commands.GetCommand<ComparisonCommand>().Execute(null);
                Workspace.Shell.ComparisonResultsTable.SourceTitle = Properties.Resources.Source_Text + " " + sourceUrl;
                Workspace.Shell.ComparisonResultsTable.ReferenceTitle = Properties.Resources.Target_Text + " " + targetUrl;
                // A flags test: Update is enabled only when the target's Capabilities include the
                // Update bit.
                Workspace.Commands.GetCommand<UpdateCommand>().CanExecute = (Workspace.Shell.Target.Capabilities & ParameterSourceCapabilities.Update) != 0;
                // Accept needs at least one selected result row and the Accept bit on the target,
                // so having zero selected rows disables it.
                Workspace.Commands.GetCommand<AcceptCommand>().CanExecute = Workspace.Shell.ComparisonResultsTable.SelectedRows.Length != 0 && (Workspace.Shell.Target.Capabilities & ParameterSourceCapabilities.Accept) != 0;

                // Listeners are notified only after every earlier step has succeeded.
                Workspace.Shell.ParametersLoadedEvent(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // Any failure ends in this message box, and assignments made before the failure
                // stay in effect.
                MessageBox.Show(ex.Message, Properties.Resources.Error_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only dialogs that were actually created are disposed, and their fields are cleared
            // before the base cleanup runs.
            if (_progressDialog != null)
            {
                _progressDialog.Dispose();
                _progressDialog = null;
            }

            if (_newComparisonDialog != null)
            {
                _newComparisonDialog.Dispose();
                _newComparisonDialog = null;
            }
            base.Dispose(disposing);
        }
    }
}
