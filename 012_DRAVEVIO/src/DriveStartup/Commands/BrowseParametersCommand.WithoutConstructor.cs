/*
 * Shows the parameter browser dialog and enables the command only while a device is connected, via
 * a handler for connection status events. The dialog is resolved from the DI provider on first use
 * and resolved again whenever the cached one has been disposed. Dispose unsubscribes the handler
 * from both device events and drops the cached dialog.
 */
#region using

using DRAVEVIO.DriveStartup.Controls.Constants;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.WizardEngine;
using Microsoft.Practices.Prism.PubSubEvents;

#endregion

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// A command to browse parameters
    /// </summary>
    public partial class BrowseParametersCommand : Command
    {

        /// <summary>
        /// Browse parameters dialog
        /// </summary>
        public RichParameterBrowserDialog Dialog
        {
            get
            {
                // A disposed dialog cannot be shown again, so a new one is resolved. Otherwise the
                // same instance is reused on every Execute.
                if (m_browsingDlg == null || m_browsingDlg.IsDisposed)
                {
                    m_browsingDlg = DIProvider.Resolve<RichParameterBrowserDialog>();
                }
                return m_browsingDlg;
            }
        }
     
        /// <summary>
        /// Executes the command parameter
        /// </summary>
        /// <param name="parameter">The command parameter</param>
        public override void Execute(object parameter)
        {
            // With no UI service the owner passed is null, so the dialog opens without a parent
            // window.
            Dialog.ShowDialog(m_uiService?.BaseControl);
        }


        /// <summary>
        /// Disposes all resources used by this command
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Either event may never have been obtained, so each is checked before unsubscribing.
            if (m_deviceDisconnectedEvent != null)
            {
                m_deviceDisconnectedEvent.Unsubscribe(ConnectionStatusChanged);
            }

            if (m_deviceConnectedEvent != null)
            {
                m_deviceConnectedEvent.Unsubscribe(ConnectionStatusChanged);
            }

            // Only the reference is cleared, so a later Dialog access resolves a new instance.
            m_browsingDlg = null;

            base.Dispose(disposing);
        }

        private void ConnectionStatusChanged(ConnectionStatus status)
        {
            // A connected status enables the command and a disconnected one disables it.
            CanExecute = status.IsConnected;
        }
    }
}
