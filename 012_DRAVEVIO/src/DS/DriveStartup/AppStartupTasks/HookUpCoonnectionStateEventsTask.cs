/*
 * Forwards connection status changes from the device connectivity service to the event aggregator
 * through a ConnectionStatusChangedPublisher created here.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    public class HookUpCoonnectionStateEventsTask : IStartupTask
    {
        private readonly IDeviceConnectivityService cs;
        private readonly IEventAggregator agregator;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HookUpCoonnectionStateEventsTask(IDeviceConnectivityService cs, IEventAggregator agregator)
        {
            this.cs = cs;
            this.agregator = agregator;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Execute()
        {
            // The publisher is held only by the delegate attached to ConnectionStatusChanged, so
            // it lives as long as that subscription. No field keeps a reference to it, and the
            // handler is never detached here.
            cs.ConnectionStatusChanged += new ConnectionStatusChangedPublisher(cs, agregator).OnConnectionStatusChanged;
        }
    }
}
