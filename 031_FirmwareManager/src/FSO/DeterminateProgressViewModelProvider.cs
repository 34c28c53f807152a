/*
 * Builds determinate progress view models for three FSO operations: firmware upload, verification
 * and a safety backup. Each method resolves a work handler from the Unity container, passing its
 * inputs as named constructor overrides. It then wraps the handler in a new
 * DeterminateProgressViewModel, together with localization, system state, dispatcher and event
 * aggregator services taken from the same container. All three methods use the same flags: system
 * sleep is prevented, the cancel button is hidden and progress text is shown. The upload and
 * backup methods return null instead of a view model when a required argument is null.
 */
using System.Runtime.CompilerServices;
using Core.Lib;
using FirmwareManager.Common;
using FirmwareManager.Common.ViewModels;
using FirmwareManager.Common.Providers;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.Threading;
using FirmwareManager.Common.WorkHandlers;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Unity.Resolution;
using Environment = System.Environment;

namespace FirmwareManager.FSO
{
    using System;

    internal class DeterminateProgressViewModelProvider : IDeterminateProgressViewModelProvider
    {
        /// <summary>
        /// These are declared protected internal const so other classes in the assembly, such as
        /// the data-reading provider, can reuse the same settings. Const values are copied into
        /// calling code at compile time, so changing one means those callers must be rebuilt too.
        /// </summary>
        protected internal const bool breakWhenFirmwareUploadFailed = true;
        protected internal const string fsoConfigurationBackupHeaderXPath = "/FirmwareManager/FSO/Uploading/FsoConfigurationBackupHeader";
        protected internal const bool preventSystemSleep = true;
        protected internal const bool showCancelButton = false;
        protected internal const bool showProgressText = true;

        /// <summary>
        /// The container is set once in the constructor. It is used both to build work handlers
        /// with per-call overrides and to fetch the shared services each view model needs.
        /// </summary>
        private readonly IUnityContainer mUnityContainer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeterminateProgressViewModelProvider(IUnityContainer unityContainer)
        {
            mUnityContainer = unityContainer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDeterminateProgressViewModel GetFsoFirmwareUploadProgressViewModel(IDrive drive, IFsoPackageReader fsoPackageReader, IFsoWorkHandlerContext fsoWorkHandlerContext,
                                                                                  string progressNameXPath, uint estimatedTimeInMinutes)
        {
            // The method returns null rather than throwing, so callers must check the result
            // before using it.
            if (drive == null)
                return null;

            // ParameterOverride matches by constructor parameter name, so these strings must stay
            // in step with the parameter names of FsoFirmwareUploaderWorkHandler. The order of the
            // overrides does not matter.
            var workHandler = mUnityContainer.Resolve<FsoFirmwareUploaderWorkHandler>(new ParameterOverride("fsoWorkHandlerContext", fsoWorkHandlerContext),
                                                                                      new ParameterOverride("fsoPackageReader", fsoPackageReader),
                                                                                      new ParameterOverride("drive", drive));

            return new DeterminateProgressViewModel(
                mUnityContainer.Resolve<ILocalizationProvider>(),
                workHandler,
                mUnityContainer.Resolve<ISystemStateManager>(),
                mUnityContainer.Resolve<IDispatcherProxy>(),
                progressNameXPath,
                preventSystemSleep,
                showCancelButton,
                mUnityContainer.Resolve<IEventAggregator>(),
                showProgressText,
                estimatedTimeInMinutes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDeterminateProgressViewModel GetFsoVerificationProgressViewModel(IDrive drive, IFsoPackageReader fsoPackageReader, IFsoWorkHandlerContext fsoWorkHandlerContext,
                                                                                string progressNameXPath, uint estimatedTimeInMinutes)
        {
            // The handler is resolved as a concrete type, so the container builds
            // FsoVerifierWorkHandler itself, supplying these three values through the named
            // overrides.
            var workHandler = mUnityContainer.Resolve<FsoVerifierWorkHandler>(new ParameterOverride("fsoWorkHandlerContext", fsoWorkHandlerContext),
                                                                              new ParameterOverride("drive", drive),
                                                                              new ParameterOverride("fsoPackageReader", fsoPackageReader));

            return new DeterminateProgressViewModel(
                mUnityContainer.Resolve<ILocalizationProvider>(),
                workHandler,
                mUnityContainer.Resolve<ISystemStateManager>(),
                mUnityContainer.Resolve<IDispatcherProxy>(),
                progressNameXPath,
                preventSystemSleep,
                showCancelButton,
                mUnityContainer.Resolve<IEventAggregator>(),
                showProgressText,
                estimatedTimeInMinutes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDeterminateProgressViewModel GetSafetyBackupProgressViewModel(IDrive drive, IBackupFileNameProvider backupFileName, uint estimatedTimeInMinutes)
        {
            if (drive == null || backupFileName == null)
                return null;

            // The handler is resolved by interface under the registration name "HeathrowBackup",
            // so its concrete type is whatever is registered under that name. The backup file name
            // provider reaches it through the "backupFileName" override.
            var workHandler = mUnityContainer.Resolve<IWorkHandler>("HeathrowBackup",
                                                                    new ParameterOverride("drive", drive),
                                                                    new ParameterOverride("backupFileName", backupFileName));

            return new DeterminateProgressViewModel(
                mUnityContainer.Resolve<ILocalizationProvider>(),
                workHandler,
                mUnityContainer.Resolve<ISystemStateManager>(),
                mUnityContainer.Resolve<IDispatcherProxy>(),
                "/FirmwareManager/FSO/Backup/Progress",
                preventSystemSleep,
                showCancelButton,
                mUnityContainer.Resolve<IEventAggregator>(),
                showProgressText,
                estimatedTimeInMinutes);
        }
    }
}
