/*
 * Startup task that attaches a new ConnectionStatusChangedPublisher, built from the connectivity
 * service and event aggregator, to the service's ConnectionStatusChanged event.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DS.StepDesigner.AppStartupTasks
{
    public class HookUpCoonnectionStateEventsTask : IStartupTask
    {
        private readonly IEventAggregator _agregator;
        private readonly IDeviceConnectivityService _service;

        public HookUpCoonnectionStateEventsTask(IDeviceConnectivityService cs, IEventAggregator agregator)
        {
            _service = cs;
            _agregator = agregator;
        }

        public void Execute()
        {
            // This subscription is what keeps the publisher alive, and each call to Execute adds
            // another one.
            _service.ConnectionStatusChanged += new ConnectionStatusChangedPublisher(_service, _agregator).OnConnectionStatusChanged;
        }
    }
}
