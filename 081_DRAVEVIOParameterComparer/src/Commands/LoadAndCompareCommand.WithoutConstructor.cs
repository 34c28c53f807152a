/*
 * Loads a source and a target parameter provider, taken from a passed argument or from a
 * multi-select dialog, and runs the workspace's ComparisonCommand on them. Afterwards it titles
 * the results table, enables the update and accept commands according to the target's
 * capabilities, and raises the shell's loaded event. Both dialogs are created on first use and
 * released on dispose. Exceptions during loading are shown in a message box instead of
 * propagating.
 */
using System;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.ParameterComparer.Controls;

namespace DRAVEVIO.ParameterComparer.Commands
{

	public class LoadAndCompareCommand : BaseCommand
	{
		private ProgressDialog _progressDialog;
		/// <summary>
		/// Created once and reused across executions until disposed.
		/// </summary>
		private NewComparisonDialog<IParameterSource> _comparisonDialog;

		private ProgressDialog Progress
		{
			get
			{
				if (_progressDialog == null)
				{
					_progressDialog = new ProgressDialog();
				}
				return _progressDialog;
			}
		}

		private NewComparisonDialog<IParameterSource> ComparisonDialog
		{
			get
			{
				if (_comparisonDialog == null)
				{
					_comparisonDialog = new NewComparisonDialog<IParameterSource>(this.Workspace.Container) { MultiSelect = true };
				}
				return _comparisonDialog;
			}
		}

		public override void Execute(object parameter)
		{
			// Execution stops here, before any dialog or loading, when this returns false.
			if (!EnsureSavedChanges())
			{
				return;
			}

			// use argument if there is one and it is set, otherwise open a dialog
			LoadAndCompareCommandArgument cca = parameter as LoadAndCompareCommandArgument;
			// An argument that is absent, of another type or not set falls back to the dialog, and
			// cancelling it leaves the workspace unchanged.
			if (cca == null || !cca.IsSet)
			{
				// open dialog to get arguments
				if (ComparisonDialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				else
				{
					LoadComparison(ComparisonDialog.SourceUrl, ComparisonDialog.SourceProvider, ComparisonDialog.TargetUrl, ComparisonDialog.TargetProvider);
					return;
				}
			}
			else
			{
				LoadComparison(cca.SourceUrl, cca.SourceProvider, cca.TargetUrl, cca.TargetProvider);
			}
		}
		
		/// <summary>
		/// Releases both dialogs whatever the value of disposing, and nulls the fields so the
		/// getters would create new ones.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_progressDialog != null)
			{
				_progressDialog.Dispose();
				_progressDialog = null;
			}

			if (_comparisonDialog != null)
			{
				_comparisonDialog.Dispose();
				_comparisonDialog = null;
			}

			base.Dispose(disposing);
		}

		private void LoadComparison(string source, IParameterSource sourceProvider, string target, IParameterSource targetProvider)
		{
			try
			{
				this.Workspace.Shell.Source = sourceProvider;
				this.Workspace.Shell.Target = targetProvider;
				// Marked executable before it is invoked directly.
				this.Workspace.Commands.GetCommand<ComparisonCommand>().CanExecute = true;
				this.Workspace.Commands.GetCommand<ComparisonCommand>().Execute(null);

				this.Workspace.Shell.ComparisonResultsTable.SourceTitle = "Comparison target - " + source;
				this.Workspace.Shell.ComparisonResultsTable.ReferenceTitle = "Comparison reference - " + target;

				// Update is enabled only when the target's capabilities include Write, so a target
				// with only Edit leaves it disabled.
				this.Workspace.Commands.GetCommand<UpdateCommand>().CanExecute =
					(this.Workspace.Shell.Target.Capabilities & ParameterSourceCapabilities.Write) != 0;

				// Accept also needs at least one selected row in the results table right after the
				// comparison.
				this.Workspace.Commands.GetCommand<AcceptCommand>().CanExecute =
					this.Workspace.Shell.ComparisonResultsTable.SelectedRows.Length > 0 &&
					(this.Workspace.Shell.Target.Capabilities & ParameterSourceCapabilities.Edit) != 0;

				this.Workspace.Shell.ParametersLoadedEvent(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				// Assignments made before the failing step, such as the new Source and Target,
				// stay in place.
				MessageBox.Show(ex.Message, "File Load Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
