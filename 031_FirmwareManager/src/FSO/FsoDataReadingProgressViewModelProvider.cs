/*
 * Creates the progress view model for reading data through an FSO package. The container builds an
 * FsoDataReadingWorkHandler, with the drive, package reader and context passed as named overrides.
 * That handler is wrapped in a DeterminateProgressViewModel along with services resolved from the
 * same container. The sleep, cancel and progress-text flags come from
 * DeterminateProgressViewModelProvider, so view models from both providers behave the same way in
 * those respects.
 */
using System.Runtime.CompilerServices;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.Threading;
using FirmwareManager.Common;
using FirmwareManager.Common.ViewModels;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Unity.Resolution;

namespace FirmwareManager.FSO
{
    public class FsoDataReadingProgressViewModelProvider : IFsoDataReadingProgressViewModelProvider
    {
        /// <summary>
        /// The container is set once in the constructor and serves both handler construction and
        /// service lookup.
        /// </summary>
        private readonly IUnityContainer mUnityContainer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FsoDataReadingProgressViewModelProvider(IUnityContainer container)
        {
            mUnityContainer = container;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDeterminateProgressViewModel Create(IDrive drive, IFsoPackageReader fsoPackageReader, IFsoWorkHandlerContext fsoWorkHandlerContext)
        {
            // The override names must match the handler's constructor parameter names for these
            // values to be injected.
            FsoDataReadingWorkHandler workHandler = mUnityContainer.Resolve<FsoDataReadingWorkHandler>(new ParameterOverride("fsoWorkHandlerContext", fsoWorkHandlerContext),
                                                                                                      new ParameterOverride("fsoPackageReader", fsoPackageReader),
                                                                                                      new ParameterOverride("drive", drive));

            return new DeterminateProgressViewModel(mUnityContainer.Resolve<ILocalizationProvider>(),
                                                    workHandler,
                                                    mUnityContainer.Resolve<ISystemStateManager>(),
                                                    mUnityContainer.Resolve<IDispatcherProxy>(),
                                                    progressNameXPath: string.Empty,
                                                    DeterminateProgressViewModelProvider.preventSystemSleep,
                                                    DeterminateProgressViewModelProvider.showCancelButton,
                                                    mUnityContainer.Resolve<IEventAggregator>(),
                                                    DeterminateProgressViewModelProvider.showProgressText,
                                                    estimatedTimeInMinutes: 5);
        }
    }
}
