/*
 * Runs the read/write parameter flow in a fixed order: a progress dialog opens drive
 * communication, the value dialog is shown modally, and a second progress dialog closes
 * communication through the drive connector. Both dialogs are created on first use and reused by
 * later executions. Dispose releases them and clears the fields, so any later access builds fresh
 * ones.
 */
using System.Linq;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Views;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public partial class ReadWriteParameterCommand : BaseCommand
    {
        private DRAVEVIO.DriveStartup.Services.Api.Drive.IDriveConnectivityService DeviceConnectivityService { get; }
        private IDriveConnector DriveConnector { get; }

        public ReadWriteParameterCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager, DRAVEVIO.DriveStartup.Services.Api.Drive.IDriveConnectivityService deviceConnectivityService, IDriveConnector driveConnector)
            : base(ParameterComparerCommands.ReadWriteParameter, workspace, loggerManager)
        {
            DeviceConnectivityService = deviceConnectivityService;
            DriveConnector = driveConnector;
        }

        private ProgressDialog progressDialog;
        private ReadWriteValueDialog valueDialog;

        private ProgressDialog ProgressDialog
        {
            // Created once on first access and reused for both progress phases of every execution.
            get => progressDialog ?? (progressDialog = new ProgressDialog());
        }

        private ReadWriteValueDialog ValueDialog
        {
            // Resolved from the workspace container only on first access, then kept until Dispose.
            get => valueDialog ?? (valueDialog = Workspace.Container.DynamicResolve<ReadWriteValueDialog>());
        }

        public override void Execute(object parameter)
        {
            ProgressDialog.State = Properties.Resources.ComparisonFixParameter;
            ProgressDialog.ShowDialog(() =>
            {
                try
                {
                    DeviceConnectivityService.InitializeCommunication();
                }
                catch (NoDriveFoundException)
                {
                    // A missing-drive error is tolerated only when a connection already exists
                    // with at least one channel; otherwise the bare rethrow keeps the original
                    // stack trace.
                    if (!DeviceConnectivityService.IsConnectedToDevice ||
                        !DeviceConnectivityService.Channels.Any())
                    {
                        throw;
                    }
                }
            });
            ValueDialog.ShowDialog();

            ProgressDialog.State = Properties.Resources.ComparisonApplyValue;
            // Runs only after the value dialog closes, so communication stays open for the whole
            // time the user works in it.
            ProgressDialog.ShowDialog(_ =>
            {
                DriveConnector.CloseCommunication();
            });
        }

        protected override void Dispose(bool disposing)
        {
            progressDialog?.Dispose();
            progressDialog = null;

            valueDialog?.Dispose();
            valueDialog = null;

            base.Dispose(disposing);
        }
    }
}
