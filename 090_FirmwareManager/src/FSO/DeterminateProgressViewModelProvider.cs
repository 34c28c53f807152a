/*
 * Builds determinate progress view models for three drive operations: firmware upload,
 * verification and safety backup. Each method resolves a work handler from the Unity container,
 * injecting the caller's drive and package or backup objects by constructor parameter name. It
 * then wraps that handler in a DeterminateProgressViewModel along with localization, system-state,
 * dispatcher and event-aggregator services, which are also resolved from the container. All three
 * methods share the class constants, so every dialog gets the same progress-text, cancel-button
 * and sleep-prevention settings. Upload and backup return null instead of a view model when a
 * required input is null.
 */
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.Threading;
using FirmwareManager.Common;
using FirmwareManager.Common.Providers;
using FirmwareManager.Common.ViewModels;
using FirmwareManager.Common.WorkHandlers;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Unity.Resolution;

namespace FirmwareManager.FSO
{
    internal class DeterminateProgressViewModelProvider : IDeterminateProgressViewModelProvider
    {
        protected internal const bool breakWhenFirmwareUploadFailed = true;
        /// <summary>
        /// The safety backup dialog always uses this fixed header path, while the other two dialogs
        /// take theirs from the caller.
        /// </summary>
        protected internal const string fsoConfigurationBackupHeaderXPath =
            "/FirmwareManager/FSO/Uploading/FsoConfigurationBackupHeader";

        /// <summary>
        /// These flags are passed positionally to every view model built here, so changing one
        /// affects all three dialogs at once.
        /// </summary>
        protected internal const bool preventSystemSleep = true;
        protected internal const bool showCancelButton = false;
        protected internal const bool showProgressText = true;
        private readonly IUnityContainer unityContainer;

        public DeterminateProgressViewModelProvider(IUnityContainer unityContainer)
        {
            this.unityContainer = unityContainer;
        }

        public IDeterminateProgressViewModel GetFsoFirmwareUploadProgressViewModel(IUiDrive drive,
            IFsoPackageReader fsoPackageReader, IFsoWorkHandlerContext fsoWorkHandlerContext, string progressNameXPath,
            uint estimatedTimeInMinutes)
        {
            // A null drive yields null before anything is resolved, so callers must handle a null
            // result.
            if (drive == null)
            {
                return null;
            }

            // The override names must match the handler's constructor parameter names, and a
            // mismatch is not caught at compile time.
            var workHandler = unityContainer.Resolve<FsoFirmwareUploaderWorkHandler>(
                new ParameterOverride("fsoWorkHandlerContext", fsoWorkHandlerContext),
                new ParameterOverride("fsoPackageReader", fsoPackageReader),
                new ParameterOverride("drive", drive));

            // Only progressNameXPath and estimatedTimeInMinutes vary per call; the flag arguments
            // come from the class constants in the same order in all three methods.
            return new DeterminateProgressViewModel(unityContainer.Resolve<ILocalizationProvider>(),
                workHandler,
                unityContainer.Resolve<ISystemStateManager>(),
                unityContainer.Resolve<IDispatcherProxy>(),
                progressNameXPath,
                showProgressText,
                showCancelButton,
                unityContainer.Resolve<IEventAggregator>(),
                preventSystemSleep,
                estimatedTimeInMinutes);
        }

        public IDeterminateProgressViewModel GetFsoVerificationProgressViewModel(IUiDrive drive,
            IFsoPackageReader fsoPackageReader,
            IFsoWorkHandlerContext fsoWorkHandlerContext, string progressNameXPath, uint estimatedTimeInMinutes)
        {
            // There is no null check here, so a null drive is passed on as the override value for
            // the handler's constructor.
            var workHandler =
                unityContainer.Resolve<FsoVerifierWorkHandler>(
                    new ParameterOverride("drive", drive),
                    new ParameterOverride("fsoPackageReader", fsoPackageReader),
                    new ParameterOverride("fsoWorkHandlerContext", fsoWorkHandlerContext));

            return new DeterminateProgressViewModel(unityContainer.Resolve<ILocalizationProvider>(),
                workHandler,
                unityContainer.Resolve<ISystemStateManager>(),
                unityContainer.Resolve<IDispatcherProxy>(),
                progressNameXPath,
                showProgressText,
                showCancelButton,
                unityContainer.Resolve<IEventAggregator>(),
                preventSystemSleep,
                estimatedTimeInMinutes);
        }

        public IDeterminateProgressViewModel GetSafetyBackupProgressViewModel(IUiDrive drive,
            IBackupFileNameProvider backupFileName, uint estimatedTimeInMinutes)
        {
            if (drive == null)
            {
                return null;
            }

            // Either missing input returns null before the container is touched, so no handler is
            // created.
            if (backupFileName == null)
            {
                return null;
            }

            // This handler is resolved through the IWorkHandler interface by the registration name
            // "SafetyBackupWorkHandler" rather than by concrete type, so a registration under that
            // exact name must exist.
            var safetyBackupWorkHandler = unityContainer.Resolve<IWorkHandler>(
                "SafetyBackupWorkHandler",
                new ParameterOverride("drive", drive),
                new ParameterOverride("backupFileName", backupFileName));

            return new DeterminateProgressViewModel(unityContainer.Resolve<ILocalizationProvider>(),
                safetyBackupWorkHandler,
                unityContainer.Resolve<ISystemStateManager>(),
                unityContainer.Resolve<IDispatcherProxy>(),
                fsoConfigurationBackupHeaderXPath,
                showProgressText,
                showCancelButton,
                unityContainer.Resolve<IEventAggregator>(),
                preventSystemSleep,
                estimatedTimeInMinutes);
        }
    }
}
