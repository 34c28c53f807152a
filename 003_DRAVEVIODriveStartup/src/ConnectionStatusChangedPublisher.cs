/*
 * Turns a connection status change into a Prism pub/sub event: DeviceConnectedEvent when the
 * device connectivity service reports a connection, otherwise DeviceDisconnectedEvent, each
 * carrying a ConnectionStatus built from that flag.
 */
using System;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup
{
    public class ConnectionStatusChangedPublisher
    {
        private readonly IEventAggregator _agregator;
        private readonly IDeviceConnectivityService _deviceConnector;

        public ConnectionStatusChangedPublisher(IDeviceConnectivityService deviceConnector, IEventAggregator agregator)
        {
            _agregator = agregator;
            _deviceConnector = deviceConnector;
        }

        /// <summary>
        /// Has the EventHandler shape so it can be attached to a change notification; sender and
        /// args are ignored and the state is reread from the service.
        /// </summary>
        public void OnConnectionStatusChanged(object sender, EventArgs e)
        {
            if (_deviceConnector.IsConnectedToDevice)
            {
                _agregator.GetEvent<DeviceConnectedEvent>().Publish(new ConnectionStatus(_deviceConnector.IsConnectedToDevice));
            }
            else
            {
                _agregator.GetEvent<DeviceDisconnectedEvent>().Publish(new ConnectionStatus(_deviceConnector.IsConnectedToDevice));
            }
        }
    }
}
