namespace FirmwareManager.DriveRecoveryUserInterface.Providers
{
    using Common;
    using Common.ViewModels;
    using Common.WorkHandlers;
    using Core.Lib.OperatingSystem;
    using Core.Lib.SerialPorts;
    using Core.Lib.Threading;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Unity;
    using Unity.Resolution;

    /// <summary>
    /// Provides a default <see cref="IDriveRecoveryProcedureViewModelProvider" /> implementation. This
    /// class is responsible for constructing the drive recovery progress view model and
    /// providing it with the services it depends upon.
    /// </summary>
    public class DriveRecoveryProcedureViewModelProvider : IDriveRecoveryProcedureViewModelProvider
    {
        /// <inheritdoc />
        public DriveRecoveryProcedureViewModelProvider(IUnityContainer container)
        {
            // The container is kept so that services are resolved per call, not once at
            // construction.
            _container = container;
        }

        /// <inheritdoc />
        public IDeterminateProgressViewModel GetDriveRecoveryProgressViewModel(SerialPortDevice affectedDevice)
        {
            // The handler is resolved here rather than injected, so each call builds a fresh work
            // handler bound to the given device, showing the recovery status text. The override
            // names must match the handler's constructor parameter names, or Unity will not apply
            // them.
            return new DeterminateProgressViewModel(
                _container.Resolve<Core.Lib.Interface.ILocalizationProvider>(),
                _container.Resolve<MemoryStickRecoverWorkHandler>(
                    new ParameterOverride("affectedDevice", affectedDevice),
                    new ParameterOverride("inProgressMessageXPath", "RECV_DRIVE_PROG_STATUS")),
                _container.Resolve<ISystemStateManager>(),
                _container.Resolve<IDispatcherProxy>(),
                "RECV_DRIVE_PROG_STATUS",
                true,
                false,
                _container.Resolve<IEventAggregator>(),
                true,
                2);
        }

        private readonly IUnityContainer _container;
    }
}
