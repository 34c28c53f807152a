/*
 * Lets the user customize reports for the selected packages in a modal window, then merges the
 * chosen main template with any additional reports and passes the merged file to the
 * report-creation command. The owner window is shown again after a cancel, an early exit or a
 * finished run. Any merged file whose path differs from the template is deleted after report
 * creation ends, whether it succeeded or failed. Exceptions are logged and shown to the user.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WpfControls.ViewModels.ReportCustomizer;
using DRAVEVIO.DriveStartup.WpfControls.Windows;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.Commands
{
	public class CustomizerCommand : Command
	{
		public CustomizerCommand(IFileService fileService, DRAVEVIO.WizardEngine.Api.Reporting.IReportTemplateMerger reportTemplateMerger,
			Lazy<IUIService> uiService, Workspace workspace, IDSLoggerManager loggerManager)
			: base(DriveStartupCommands.ReportCustomizer, loggerManager)
		{
			_fileService = fileService;
			_reportTemplateMerger = reportTemplateMerger;
			_uiService = uiService;
			_workspace = workspace;
		}

		private readonly IFileService _fileService;
		private readonly DRAVEVIO.WizardEngine.Api.Reporting.IReportTemplateMerger _reportTemplateMerger;
		private readonly Lazy<IUIService> _uiService;
		private readonly Workspace _workspace;

		public override void Execute(object parameter)
		{
			// A parameter that is not a package sequence becomes null here and is passed to the
			// view model as is.
			var selectedPackages = parameter as IEnumerable<PackageInformation>;
			try
			{
				using (var viewModel = new ReportCustomizerViewModel(selectedPackages))
				{
					var customizerDialog = new ReportCustomizerWindow
					{
						DataContext = viewModel
					};
					customizerDialog.AssignOwnerToWpfWindow(_uiService.Value.BaseControl);
					// ShowDialog returns a nullable bool, so Cancel or closing the window (false
					// or null) skips the merge.
					if (customizerDialog.ShowDialog() == true)
					{
						var reportMergerModel = viewModel.GetMainReportMergerModel();

						// Without a template path and a configuration id there is nothing to
						// merge, so the command ends without a report.
						if (reportMergerModel == null || string.IsNullOrWhiteSpace(reportMergerModel.TemplateFilePath) || string.IsNullOrWhiteSpace(reportMergerModel.ConfigId))
						{
							customizerDialog.ShowWpfWindowOwner();
							return;
						}

						var outputFile = _reportTemplateMerger.MergeFiles(reportMergerModel, viewModel.GetAdditionalReportsMergerModel());
						try
						{
							_workspace.Commands.GetCommand<CreateReportCommand>().Execute(outputFile);
						}
						finally
						{
							// When the output path equals the template path, ignoring case, the
							// file is kept; any other output is removed, even when report creation
							// throws.
							if (string.Compare(outputFile, reportMergerModel.TemplateFilePath, ignoreCase: true, culture: CultureInfo.InvariantCulture) != 0)
							{
								_fileService.DeleteFile(outputFile, 5);
							}
						}
					}
					// The early return above restores the owner itself.
					customizerDialog.ShowWpfWindowOwner();
				}
			}
			catch (Exception exception)
			{
				// Failures from the dialog, the merge or report creation are reported here rather
				// than passed to the caller.
				m_loggerManager.LogError(exception);
				_uiService.Value.ShowError(exception.Message);
			}
		}
	}
}
