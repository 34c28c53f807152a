/*
 * Opens the read/write value dialog between two progress dialogs: the first initializes drive
 * communication and the second closes it once the dialog is dismissed. The value dialog and the
 * progress window are both created lazily on first use. Later executions reuse them until Dispose
 * releases them.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Views;
using DRAVEVIO.DriveStartup.CommonUtils;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.WizardEngine;
using LOC = DRAVEVIO.ParameterComparer.Properties.Resources;
using Autofac;
using System.Linq;

namespace DRAVEVIO.ParameterComparer.Commands
{
    /// <summary>
    /// Command that opens the read write dialog
    /// </summary>
    public class ReadWriteParameterCommand : BaseCommand
    {
        private ReadWriteValueDialog _dialog = null;

        private ProgressDialog _progressNotifier = null;

        private ReadWriteValueDialog Dialog
        {
            // Resolved from the workspace container only on first access. Every later execution
            // shows the same dialog instance until Dispose clears the field.
            get { return _dialog ?? (_dialog = Workspace.Container.DynamicResolve<ReadWriteValueDialog>()); }
        }

        private ProgressDialog ProgressNotifier
        {
            get { return _progressNotifier ?? (_progressNotifier = new ProgressDialog()); }
        }
     
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public override void Execute(object parameter)
        {
            ProgressNotifier.State = LOC.ID_PROGRESS_PARAM_READWRITE;
            ProgressNotifier.ShowDialog(new Action(() =>
            {
                try
                {
                    _deviceConnectivityService.InitializeCommunication();
                }
                catch (NoDriveFoundException)
                {
                    //if we are already connected to a drive do not throw, otherwise throw.
                    if (!_deviceConnectivityService.IsConnectedToDevice || !_deviceConnectivityService.Channels.Any())
                    {
                        // A missing drive is tolerated only when a device connection already
                        // exists with at least one channel. In every other case the exception is
                        // rethrown out of the progress action.
                        throw;
                    }
                }
            }));

            // This dialog is modal, so communication is closed below only after the user dismisses
            // it.
            Dialog.ShowDialog();

            ProgressNotifier.State = LOC.ID_PROGRESS_PARAM_READWRITE_DONE;
            ProgressNotifier.ShowDialog(new Action<ProgressNotyfier>(c =>
            {
                _driveConnector.CloseCommunication();
            }));
        }

        protected override void Dispose(bool disposing)
        {
            if (_progressNotifier != null)
            {
                _progressNotifier.Dispose();
            }
            // The fields are nulled after disposal, so any later access through the properties
            // builds fresh instances instead of returning disposed ones.
            _progressNotifier = null;
            if (_dialog != null)
            {
                _dialog.Dispose();
            }
            _dialog = null;
            base.Dispose(disposing);
        }
    }
}
