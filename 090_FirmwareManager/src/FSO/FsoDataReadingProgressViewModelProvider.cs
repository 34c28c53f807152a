/*
 * Creates a determinate progress view model for an FsoDataReadingWorkHandler. The handler is
 * resolved from the Unity container with the caller's drive, package reader and work handler
 * context injected by constructor parameter name. Unlike the other provider, its display options
 * and time estimate are fixed literals rather than constants or arguments.
 */
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.Threading;
using FirmwareManager.Common;
using FirmwareManager.Common.ViewModels;
using Unity;
using Unity.Resolution;

namespace FirmwareManager.FSO
{
    public class FsoDataReadingProgressViewModelProvider : IFsoDataReadingProgressViewModelProvider
    {
        private readonly IUnityContainer container;

        public FsoDataReadingProgressViewModelProvider(IUnityContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// No argument is checked for null, so null values reach the handler's constructor as
        /// override values.
        /// </summary>
        public IDeterminateProgressViewModel Create(IUiDrive drive, IFsoPackageReader fsoPackageReader,
            IFsoWorkHandlerContext fsoWorkHandlerContext)
        {
            const bool showProgressText = true;

            var fsoDataReadingWorkHandler = container.Resolve<FsoDataReadingWorkHandler>(
                new ParameterOverride("drive", drive),
                new ParameterOverride("fsoPackageReader", fsoPackageReader),
                new ParameterOverride("fsoWorkHandlerContext", fsoWorkHandlerContext));

            // The trailing false, true and 5u fill the same positions as showCancelButton,
            // preventSystemSleep and estimatedTimeInMinutes in the other provider's calls.
            return new DeterminateProgressViewModel(container.Resolve<ILocalizationProvider>(),
                fsoDataReadingWorkHandler,
                container.Resolve<ISystemStateManager>(),
                container.Resolve<IDispatcherProxy>(),
                string.Empty,
                showProgressText,
                false,
                container.Resolve<Microsoft.Practices.Prism.PubSubEvents.IEventAggregator>(),
                true,
                5u);
        }
    }
}
