namespace DRAVEVIO.DriveStartup.Commands
{
    using System;

    using DRAVEVIO.DriveStartup.Controls;
    using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

    using Core.Lib.Interface;
    using Core.Modules.ParameterBrowser.ViewModel;

    using System.Linq;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Windows.Forms;
    using System.Collections.Generic;

    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;

    /// <summary>
    /// Defines the <see cref="ExportParametersCommand" />.
    /// </summary>
    public partial class ExportParametersCommand : Command
    {
        /// <summary>
        /// Executes the export parameter operation
        /// Lets the user select the AMC board
        /// Reads the parameter source of the drive on that board
        /// Saves the parameter source
        /// </summary>
        /// <param name="parameter">The parameter<see cref="object"/>, not used.</param>
        public override void Execute(object parameter)
        {
            this.m_loggerManager.LogImportantInfo("{0} execution started.", this.CommandId);

            // Every failure below, including the ones thrown on purpose, is logged and shown to
            // the user instead of escaping Execute.
            try
            {
                AmcBoardSelector driveSelector = new AmcBoardSelector();
                driveSelector.ChannelBrowser = this.m_driveConnectivityService;
                driveSelector.MultiSelect = false;

                // Any result other than OK ends the command without reading anything.
                if (driveSelector.Display() == DialogResult.OK)
                {
                    var paramViewModel = Unity.UnityContainerExtensions.Resolve<DriveParameterBrowserViewModel>(this.Container);

                    // The selector's Url holds the chosen channel's name; the first channel with
                    // that name is used.
                    string channelName = (string)driveSelector.Url;
                    var channel = this.m_driveConnectivityService.Channels.FirstOrDefault(ch => ch.Name == channelName);
                    if (channel == null)
                        throw new Exception(string.Format(VersioningPackage.Languages.Resources.ChannelCouldNotFound, channelName));

                    var server = Unity.UnityContainerExtensions.Resolve<IServer>(this.Container);

                    var standardDrives = server.GetDrives();
                    // A null or empty drive list stops the export before any parameter source is
                    // requested.
                    if (standardDrives == null || !standardDrives.Any())
                        throw new Exception(string.Format(VersioningPackage.Languages.Resources.DriveNotFound, channel.ChannelNumber, channel.NodeNumber));

                    // Channel and node numbers of the chosen channel address the drive on the
                    // server.
                    var parameterSource = (IDriveParameterSource)server.GetParameterSource(channel.ChannelNumber, channel.NodeNumber);
                    if (parameterSource == null)
                        throw new Exception(string.Format(
                                                VersioningPackage.Languages.Resources
                                                    .FailedToReadFromDriveWithStatus,
                                                channel.ChannelNumber,
                                                channel.NodeNumber));

                    //Fill the source for export.
                    paramViewModel.DriveParameterSource = parameterSource;

                    // Start the process
                    paramViewModel.SaveParameterSource(null);
                }
            }
            catch (Exception ex)
            {
                // Message and stack trace are logged together; the user sees only the message.
                this.m_loggerManager.LogErrorFormat("{0}: Error occured!{1}{2}", this.CommandId, ex.Message, ex.StackTrace);
                this.m_uiService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribe the events
            if (this.m_connectionRestoredEvent != null)
            {
                // Each subscription exists only if its event was obtained, so each unsubscribe is
                // guarded separately.
                this.m_connectionRestoredEvent.Unsubscribe(this.OnConnectionRestored);
            }

            if (this.m_connectionLostEvent != null)
            {
                this.m_connectionLostEvent.Unsubscribe(this.OnConnectionLost);
            }

            if (this.m_deviceConnectedEvent != null)
            {
                // Connect and disconnect events share one handler and must each be unsubscribed.
                this.m_deviceConnectedEvent.Unsubscribe(this.OnDeviceConnectionChanged);
            }

            if (this.m_deviceDisconnectedEvent != null)
            {
                this.m_deviceDisconnectedEvent.Unsubscribe(this.OnDeviceConnectionChanged);
            }

            // The base class is released after the unsubscriptions so no handler fires on a
            // disposed command.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Updates the execution state from the device connection status.
        /// </summary>
        /// <param name="status">The connection status.</param>
        private void OnDeviceConnectionChanged(ConnectionStatus status)
        {
            this.CanExecute = status.IsConnected;
        }

        /// <summary>
        /// Updates the execution state when a connection is restored.
        /// </summary>
        /// <param name="channel">The channel.</param>
        private void OnConnectionRestored(IChannelInfo channel)
        {
            // A restored channel does not enable the command by itself; it follows the service's
            // device connection.
            this.CanExecute = this.m_driveConnectivityService.IsConnectedToDevice;
        }

        /// <summary>
        /// Disables the command when a connection is lost.
        /// </summary>
        /// <param name="channel">The channel.</param>
        private void OnConnectionLost(IChannelInfo channel)
        {
            this.CanExecute = false;
        }

        /// <summary>
        /// Updates the execution state when channel statuses change.
        /// </summary>
        /// <param name="events">The list of events that led to the command to be invoked.</param>
        private void DriveConnct_RealChannelStatusChanged(IList<EventPattern<ChannelStatusChangedEventArgs>> events)
        {
            // With no events, no channel in any event, or every channel coming from NotPresent,
            // the state falls back to the service's device connection.
            if (events == null || events.All(arg => arg.EventArgs.Channel == null)
                || events.All(arg => arg.EventArgs.PreviousStatus == ChannelStatus.NotPresent))
            {
                this.CanExecute = this.m_driveConnectivityService.IsConnectedToDevice;
                return;
            }

            // Re-entry guard: a batch arriving while another is still being processed is dropped,
            // and the finally block clears the flag even if the query throws.
            if (this.m_eventLock)
            {
                return;
            }

            try
            {
                this.m_eventLock = true;

                // Only events whose channel is now Present count as a real change; each name is
                // wrapped in braces and duplicates are removed.
                var realChange = events
                    .Where(arg => arg.EventArgs != null
                        && arg.EventArgs.Channel != null && arg.EventArgs.Channel.ChannelStatus == ChannelStatus.Present)
                    .Select(arg => "{\r\n" + arg.EventArgs.Channel.Name + "\r\n}").Distinct().ToArray();

                // Any channel becoming Present disables the command; otherwise the device
                // connection decides.
                if(!realChange.Any())
                {
                    this.CanExecute = this.m_driveConnectivityService.IsConnectedToDevice;
                }
                else
                {
                    this.CanExecute = false;
                }
            }
            finally
            {
                this.m_eventLock = false;
            }
        }
    }
}
