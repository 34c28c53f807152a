/*
 * Exports a connected drive's parameters, and keeps the command's CanExecute in step with the
 * drive connection. Four Prism events, delivered on the UI thread, set CanExecute directly.
 * Channel-status changes arrive through an Rx buffer that releases a batch every second. Execute
 * asks the user for one channel, matches it to a known channel, finds that channel's parameter
 * source on the resolved server, and passes it to a parameter browser view model to save. Dispose
 * removes the four Prism subscriptions.
 */
namespace DRAVEVIO.DriveStartup.Commands
{
    using DRAVEVIO.DriveStartup.Controls;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
    using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
    using DRAVEVIO.DriveStartup.Services.Api.Device;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using global::Core.Lib.Interface;
    using global::Core.Modules.ParameterBrowser.ViewModel;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Unity;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Linq;
    using DRAVEVIO.DriveStartup.Services.Api;
    using DRAVEVIO.DriveStartup.Services.Api.Drive;
    using System.Windows.Forms;

    public partial class ExportParametersCommand : Command
    {
        private readonly IChannelsBrowser m_channelsBrowser;
        private readonly IUnityContainer m_container;
        private readonly IDriveConnectivityService m_driveConnectivityService;
        private readonly IUIService m_uiService;
        private readonly DeviceConnectedEvent m_deviceConnectedEvent;
        private readonly DeviceDisconnectedEvent m_deviceDisconnectedEvent;
        private readonly ConnectionLostEvent m_connectionLostEvent;
        private readonly ConnectionRestoredEvent m_connectionRestoredEvent;
        /// <summary>
        /// Re-entry guard for OnChannelStatusChanged. It is set while a batch is evaluated and
        /// cleared in a finally block.
        /// </summary>
        private bool m_isUpdatingCanExecute;

        /// <summary>
        /// Export is possible while a drive is connected; channel-status changes are taken in batches
        /// of a second.
        /// </summary>
        public ExportParametersCommand(IChannelsBrowser channelsBrowser, IUnityContainer container, IDriveConnectivityService driveConnectivityService,
            IUIService uiService, IEventAggregator eventAggregator, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.ExportParameters, loggerManager)
        {
            m_channelsBrowser = channelsBrowser;
            m_container = container;
            m_driveConnectivityService = driveConnectivityService;
            m_uiService = uiService;
            m_deviceConnectedEvent = eventAggregator.GetEvent<DeviceConnectedEvent>();
            // Connect and disconnect share one handler, which copies the
            // ConnectionStatus.IsConnected flag straight into CanExecute.
            m_deviceConnectedEvent.Subscribe(OnDeviceConnectionChanged, ThreadOption.UIThread);
            m_deviceDisconnectedEvent = eventAggregator.GetEvent<DeviceDisconnectedEvent>();
            m_deviceDisconnectedEvent.Subscribe(OnDeviceConnectionChanged, ThreadOption.UIThread);
            m_connectionLostEvent = eventAggregator.GetEvent<ConnectionLostEvent>();
            m_connectionLostEvent.Subscribe(OnConnectionLost, ThreadOption.UIThread);
            m_connectionRestoredEvent = eventAggregator.GetEvent<ConnectionRestoredEvent>();
            m_connectionRestoredEvent.Subscribe(OnConnectionRestored, ThreadOption.UIThread);
            // Buffer(TimeSpan) emits a list every second, even when no event arrived, so an empty
            // list reaches OnChannelStatusChanged. Rx runs these batches on its default scheduler,
            // not through the UI-thread option used for the Prism events.
            System.Reactive.Linq.Observable.FromEventPattern<ChannelStatusChangedEventArgs>(
                    h => driveConnectivityService.ChannelStatusChanged += h, h => driveConnectivityService.ChannelStatusChanged -= h)
                .Buffer(TimeSpan.FromSeconds(1)).Subscribe(OnChannelStatusChanged);
        }

        #region public methods
        /// <summary>
        /// Do the actual export of the parameters
        /// </summary>
        /// <param name="parameter"/>
        public override void Execute(object parameter)
        {
            // display the channel selection dialog, asking the user for the channel to export the parameters from
            this.m_loggerManager.LogImportantInfo("{0} Command: Executing", this.CommandId);
            try
            {
                // MultiSelect is turned off so the dialog yields a single channel, read back from
                // Url as a name.
                AmcBoardSelector boardSelector = new AmcBoardSelector { ChannelBrowser = this.m_channelsBrowser };
                boardSelector.MultiSelect = false;
                if (boardSelector.Display() == DialogResult.OK)
                {
                    // after the channel is selected, create the parameter browser view model
                    var viewModel = this.m_container.Resolve<DriveParameterBrowserViewModel>();
                    // If Url does not hold a string, the cast throws. The catch below logs that
                    // error and shows it like the other failures.
                    string channelName = (string)boardSelector.Url;

                    // Channels are matched by exact name. If two channels share a name, the first
                    // one wins.
                    IChannelInfo selectedChannel = this.m_driveConnectivityService.Channels.FirstOrDefault(ch => ch.Name == channelName);
                    if (selectedChannel == null)
                    {
                        throw new Exception(string.Format(Resources.Strings.CannotLocateChannelFormat, channelName));
                    }

                    var server = this.m_container.Resolve<IServer>();
                    // This checks that the server reports any drive at all. The list is not
                    // filtered by the selected channel.
                    var drives = server.GetDrives();
                    if (drives == null || !drives.Any())
                    {
                        throw new Exception(string.Format(Resources.Strings.ThereAreNoDrivesOnTheSelectedChannelFormat, selectedChannel.ChannelNumber, selectedChannel.NodeNumber));
                    }

                    // The parameter source is looked up by the selected channel's channel and node
                    // numbers. A null result is turned into a user-facing error.
                    var driveParameterSource = server.GetParameterSource(selectedChannel.ChannelNumber, selectedChannel.NodeNumber);
                    if (driveParameterSource == null)
                    {
                        throw new Exception(string.Format(Resources.Strings.CannotFindParameterSourceForSelectedChannelFormat, selectedChannel.ChannelNumber, selectedChannel.NodeNumber));
                    }

                    // set the parameters for the export
                    viewModel.DriveParameterSource = driveParameterSource;
                    // This must follow the assignment above, so the save works on the source just
                    // found.
                    viewModel.SaveParameterSource(null, false);
                }
            }
            catch (Exception ex)
            {
                // The log gets the message and the stack trace. The user sees only the message.
                this.m_loggerManager.LogErrorFormat("{0} Command: Failed to execute. Exception: {1} {2}", this.CommandId, ex.Message, ex.StackTrace);
                this.m_uiService.ShowError(ex.Message);
            }
        }

        #endregion

        #region protected methods
        /// <summary>
        /// Releases the unmanaged resources used by the Command and optionally releases the managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources</param>
        protected override void Dispose(bool disposing)
        {
            // Each event is unsubscribed only if it was obtained, which keeps Dispose from failing
            // on a missing event.
            if (this.m_deviceConnectedEvent != null)
            {
                this.m_deviceConnectedEvent.Unsubscribe(this.OnDeviceConnectionChanged);
            }

            if (this.m_deviceDisconnectedEvent != null)
            {
                this.m_deviceDisconnectedEvent.Unsubscribe(this.OnDeviceConnectionChanged);
            }

            if (this.m_connectionLostEvent != null)
            {
                this.m_connectionLostEvent.Unsubscribe(this.OnConnectionLost);
            }

            if (this.m_connectionRestoredEvent != null)
            {
                this.m_connectionRestoredEvent.Unsubscribe(this.OnConnectionRestored);
            }

            // The base class is disposed only after all subscriptions are removed.
            base.Dispose(disposing);
        }

        #endregion

        #region private methods
        private void OnChannelStatusChanged(IList<EventPattern<ChannelStatusChangedEventArgs>> list)
        {
            // All() is true on an empty list, so an idle one-second batch takes this branch.
            // CanExecute is then simply refreshed from the service's connection flag. The branch
            // is also taken when every event lacks a channel or has a default previous status.
            if (list == null || list.All(x => x.EventArgs.Channel == null) || list.All(x => x.EventArgs.PreviousChannelStatus == default(ChannelStatus)))
            {
                this.CanExecute = m_driveConnectivityService.IsConnectedToDevice;
                return;
            }

            // A batch that arrives while another is still being evaluated is dropped without
            // changing CanExecute.
            if (this.m_isUpdatingCanExecute)
            {
                return;
            }

            try
            {
                this.m_isUpdatingCanExecute = true;

                // The prefixed, distinct names are only counted. The command is re-enabled only
                // when no channel in the batch reached Connected.
                if (!list
                    .Where(x => x.EventArgs != null && x.EventArgs.Channel != null && x.EventArgs.Channel.ChannelStatus == ChannelStatus.Connected)
                    .Select(x => "TRC_" + x.EventArgs.Channel.Name + "TRC_")
                    .Distinct().ToArray().Any())
                {
                    this.CanExecute = m_driveConnectivityService.IsConnectedToDevice;
                    return;
                }

                // A channel reached Connected in this batch, so export stays disabled until a
                // later event enables it.
                this.CanExecute = false;
            }
            finally
            {
                // Clearing the guard in finally means an exception in the query cannot leave later
                // batches ignored.
                m_isUpdatingCanExecute = false;
            }
        }

        private void OnDeviceConnectionChanged(ConnectionStatus status)
        {
            this.CanExecute = status.IsConnected;
        }

        private void OnConnectionLost(IChannelInfo channel)
        {
            // Losing the connection always disables export, whatever the channel.
            this.CanExecute = false;
        }

        private void OnConnectionRestored(IChannelInfo channel)
        {
            // A restored connection does not enable export by itself. It re-reads the service's
            // overall device-connection state.
            this.CanExecute = m_driveConnectivityService.IsConnectedToDevice;
        }
        #endregion
    }
}
