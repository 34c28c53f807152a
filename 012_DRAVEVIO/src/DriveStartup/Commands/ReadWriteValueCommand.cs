/*
 * Opens a modal read/write dialog for one drive parameter address and closes it as soon as a value
 * has been written. Execute checks that the argument is a ParameterAddress, resolves a new dialog
 * from the lifetime scope, configures it and subscribes to its ValueWritten event. It then shows
 * the dialog owned by the shell. The handler detaches itself and closes the dialog, which ends
 * ShowDialog, and the dialog is then disposed.
 */
using DRAVEVIO.DriveStartup.Controls.Views;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.WizardEngine;
using Autofac;
using System;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Command to execute Read/Write
    /// </summary>
    public class ReadWriteValueCommand : Command
    {
        private readonly ILifetimeScope Container;

        public ReadWriteValueCommand(ILifetimeScope context, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.ReadWriteValue, loggerManager)
        {
            Container = context;
        }

        /// <inheritdoc />
        /// <summary>
        /// define what is to execute
        /// </summary>
        /// <param name="parameter">Address of the parameter to read or write</param>
        public override void Execute(object parameter)
        {
            // An argument that is null or not a ParameterAddress becomes null here and is rejected
            // with an ArgumentException before any dialog is created.
            var address = parameter as ParameterAddress;
            ReadWriteValueDialog readValueFromDriveDialog;
            if (address == null)
            {
                throw new ArgumentException(Resources.Language.ParameterType_Error);
            }
            readValueFromDriveDialog = Container.DynamicResolve<ReadWriteValueDialog>();
            try
            {
                readValueFromDriveDialog.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                readValueFromDriveDialog.ShowInTaskbar = false;
                readValueFromDriveDialog.Address = address;
                readValueFromDriveDialog.SetWriteButtonAsDefault();
                readValueFromDriveDialog.ValueWritten += Dialog_OnValueWritten;
                readValueFromDriveDialog.ShowDialog(Container.Resolve<DriveStartupShellBase>());
            }
            finally
            {
                // Runs after ShowDialog returns, whether the dialog closed normally or threw, so
                // each execution releases the dialog it created.
                readValueFromDriveDialog?.Dispose();
            }
        }

        private void Dialog_OnValueWritten(object sender, EventArgs e)
        {
            var dialog = sender as ReadWriteValueDialog;
            if (dialog != null)
            {
                dialog.ValueWritten -= Dialog_OnValueWritten;
                dialog.Close();
            }
        }
    }
}
