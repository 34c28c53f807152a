/*
 * Opens the parameter browser as a modal dialog and keeps the command's availability in step with
 * the drive connection. The constructor subscribes a single handler to both the connected and the
 * disconnected event with UI-thread delivery, so CanExecute is always changed on the UI thread
 * from the reported status. The dialog is resolved lazily from the Autofac lifetime scope and
 * reused, and Dispose removes both subscriptions before handing over to the base class.
 */
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using Autofac;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Commands
{
    public partial class BrowseParametersCommand : Command
    {
        private readonly ILifetimeScope AutofacHost;
        private readonly IUIService m_uiService;
        private readonly DeviceConnectedEvent m_deviceConnectedEvent;
        private readonly DeviceDisconnectedEvent m_deviceDisconnectedEvent;
        private RichParameterBrowserDialog m_dialog;

        /// <summary>Browsing follows the drive connection: enabled while a drive is connected.</summary>
        public BrowseParametersCommand(ILifetimeScope autofacHost, IUIService uiService, IEventAggregator eventAggregator, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.BrowseParameters, loggerManager)
        {
            AutofacHost = autofacHost;
            m_uiService = uiService;
            m_deviceConnectedEvent = eventAggregator.GetEvent<DeviceConnectedEvent>();
            m_deviceConnectedEvent.Subscribe(OnConnectionStatusChanged, ThreadOption.UIThread);
            m_deviceDisconnectedEvent = eventAggregator.GetEvent<DeviceDisconnectedEvent>();
            m_deviceDisconnectedEvent.Subscribe(OnConnectionStatusChanged, ThreadOption.UIThread);
        }

        public RichParameterBrowserDialog Dialog
        {
            get
            {
                // A disposed form cannot be shown again, so a new dialog is resolved from the
                // scope in that case; otherwise the same instance is reused across executions.
                if (m_dialog is null || m_dialog.IsDisposed)
                {
                    m_dialog = AutofacHost.Resolve<RichParameterBrowserDialog>();
                }
                return m_dialog;
            }
        }
        public override void Execute(object parameter)
        {
            // ShowDialog blocks until the dialog closes; when no UI service was injected, the
            // owner passed is null.
            Dialog.ShowDialog(m_uiService?.BaseControl);
        }
        protected override void Dispose(bool disposing)
        {
            if (m_deviceDisconnectedEvent != null)
            {
                m_deviceDisconnectedEvent.Unsubscribe(OnConnectionStatusChanged);
            }
            if (m_deviceConnectedEvent != null)
            {
                m_deviceConnectedEvent.Unsubscribe(OnConnectionStatusChanged);
            }
            // Clearing the reference makes any later access to Dialog resolve a new instance.
            m_dialog = null;
            base.Dispose(disposing);
        }
        private void OnConnectionStatusChanged(ConnectionStatus connectionStatus)
        {
            // Both events carry the full status, so this one handler serves connect and disconnect
            // alike.
            CanExecute = connectionStatus.IsConnected;
        }
    }
}
