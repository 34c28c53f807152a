/*
 * Makes the runtime channel id configurator reassign ids each time a device connects or a dongle
 * id is set, with both handlers subscribed in the constructor rather than in Execute. The task is
 * marked to run first (order 0), but the subscriptions already exist once the task is constructed,
 * and Execute adds nothing.
 */
using System;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    [ExecutionOrder(Order = 0)]
    public class InitializeRuntimeChannelsIdentyfiersTask : IStartupTask
    {
        private readonly RuntimeChannnelsIdsConfigurator _idConfigurator;
        /// <summary>
        /// Event aggregator.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// The loaded event
        /// </summary>
        public ProjectLoadedEvent Event;


        public InitializeRuntimeChannelsIdentyfiersTask(IEventAggregator eventAggregator,
                                                        RuntimeChannnelsIdsConfigurator idConfigurator)
        {
            _eventAggregator = eventAggregator;
            _idConfigurator = idConfigurator;
            // Both subscriptions run on the UI thread and pass true to keep a strong reference to
            // the handler, so ids keep being reassigned after the task itself is no longer
            // referenced.
            _eventAggregator.GetEvent<DeviceConnectedEvent>()
                            .Subscribe(_ => _idConfigurator.AssignIds(), ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<DongleIdSetEvent>()
                            .Subscribe(_ => _idConfigurator.AssignIds(), ThreadOption.UIThread, true);
        }

        #region IStartupTask implementation

        public void Execute()
        {

        }

        #endregion
    }
}
