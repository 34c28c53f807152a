/*
 * Builds progress view models for three long-running drive operations: backup, firmware upload and
 * restore from a backup file. Each method rejects missing input by returning null. It then
 * resolves the IWorkHandler registered under that operation's WorkHandlerIds name, passing
 * call-specific constructor arguments as Unity parameter overrides. Finally it wraps the handler
 * in a new DeterminateProgressViewModel together with freshly resolved services and the shared
 * constants, so every view shows progress text, hides the cancel button and prevents system sleep.
 * Only the header differs: backup and restore use fixed paths, while firmware upload uses the
 * caller's progressNameXPath.
 */
using System.Diagnostics.CodeAnalysis;
using FirmwareManager.Common.Models;
using FirmwareManager.Common.ViewModels;
using FirmwareManager.Common.WorkHandlers;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Unity.Resolution;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.Threading;

namespace FirmwareManager.Common.Providers
{
    /// <summary />
    internal class DeterminateProgressViewModelProvider : IDeterminateProgressViewModelProvider
    {
        #region Constants
        /// <summary />
        protected internal const string backupGridHeader = "/FirmwareManager/Common/Views/BackupGridHeader";
        /// <summary />
        protected internal const bool breakWhenFirmwareUploadFailed = true;
        /// <summary />
        protected internal const bool preventSystemSleep = true;
        /// <summary />
        protected internal const string restoreGridHeader = "/FirmwareManager/Common/Views/RestoreGridHeader";
        /// <summary />
        protected internal const bool showCancelButton = false;
        /// <summary />
        protected internal const bool showProgressText = true;
        #endregion Constants

        #region Fields

        /// <summary>
        /// The container resolves both the named work handlers and each view model's services; the
        /// provider holds no other state, so one instance can serve any number of calls.
        /// </summary>
        private readonly IUnityContainer unityContainer;

        #endregion Fields

        #region Constructors

        /// <summary />
        [SuppressMessage("", "UseAppropriateDependencyInjectionPatterns", Justification = Justifications.ConstructorInjection)]
        public DeterminateProgressViewModelProvider(IUnityContainer unityContainer)
        {
            this.unityContainer = unityContainer;
        }

        #endregion Constructors

        #region Methods

        /// <remarks />
        public IDeterminateProgressViewModel? GetBackupProgressViewModel(IUiDrive drive, IBackupFileNameProvider backupParameterFileNameProvider, uint estimatedTimeInMinutes)
        {
            IWorkHandler? workHandler;
            // Missing input yields null instead of an exception, so callers must check the result
            // before binding or starting it.
            if (drive == null || backupParameterFileNameProvider == null)
            {
                return null;
            }

            // Each ParameterOverride name must match a constructor parameter name of the handler
            // registered under WorkHandlerIds.Backup, or that argument will not be supplied.
            workHandler = unityContainer.Resolve<IWorkHandler>(
                WorkHandlerIds.Backup,
                new ParameterOverride("drive", drive),
                new ParameterOverride("backupParameterFileNameProvider", backupParameterFileNameProvider));
            return new DeterminateProgressViewModel(
                unityContainer.Resolve<ILocalizationProvider>(),
                workHandler,
                unityContainer.Resolve<ISystemStateManager>(),
                unityContainer.Resolve<IDispatcherProxy>(),
                backupGridHeader,
                showProgressText,
                showCancelButton,
                unityContainer.Resolve<IEventAggregator>(),
                preventSystemSleep,
                estimatedTimeInMinutes);
        }


        /// <remarks />
        public IDeterminateProgressViewModel? GetFirmwareUploadProgressViewModel(IUiDrive drive, FirmwareInfoAndPath firmwareInfo, string progressNameXPath, string inProgressMessageXPath,
            uint estimatedTimeInMinutes)
        {
            IWorkHandler? workHandler;
            // FirmwareInfoAndPath.Empty is treated the same as null, so a package that could not
            // be found or read never starts an upload.
            if (drive == null || firmwareInfo == null || firmwareInfo == FirmwareInfoAndPath.Empty)
            {
                return null;
            }

            // Unlike backup, this handler gets the drive's channel and node rather than the drive
            // itself, plus the package path and info. breakWhenFirmwareUploadFailed is always true
            // here.
            workHandler = unityContainer.Resolve<IWorkHandler>(
                WorkHandlerIds.FirmwareUpload,
                new ParameterOverride("driveChannel", drive.Channel),
                new ParameterOverride("driveNode", drive.DriveNode),
                new ParameterOverride("fileName", firmwareInfo.Path),
                new ParameterOverride("packageInfo", firmwareInfo.PackageInfo),
                new ParameterOverride("breakWhenFirmwareUploadFailed", breakWhenFirmwareUploadFailed),
                new ParameterOverride("inProgressMessageXPath", inProgressMessageXPath));
            // The caller's progressNameXPath becomes the header, while inProgressMessageXPath went
            // to the handler above, so the title and running message can be set per package.
            return new DeterminateProgressViewModel(
                unityContainer.Resolve<ILocalizationProvider>(),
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

        /// <remarks />
        public IDeterminateProgressViewModel? GetRestoreBackupProgressViewModel(IUiDrive drive, string pathToBackupFile, uint estimatedTimeInMinutes)
        {
            IWorkHandler? workHandler;

            // IsNullOrEmpty rejects both a null and an empty path; whether the file exists is not
            // checked before the handler is resolved.
            if (drive == null || string.IsNullOrEmpty(pathToBackupFile))
            {
                return null;
            }

            // Restore, like upload, passes the drive's channel and node instead of the drive
            // object, so the handler depends only on those two values and the backup path.
            workHandler = unityContainer.Resolve<IWorkHandler>(
                WorkHandlerIds.Restore,
                new ParameterOverride("driveChannel", drive.Channel),
                new ParameterOverride("driveNode", drive.DriveNode),
                new ParameterOverride("backupFilePath", pathToBackupFile));
            return new DeterminateProgressViewModel(
                unityContainer.Resolve<ILocalizationProvider>(),
                workHandler,
                unityContainer.Resolve<ISystemStateManager>(),
                unityContainer.Resolve<IDispatcherProxy>(),
                restoreGridHeader,
                showProgressText,
                showCancelButton,
                unityContainer.Resolve<IEventAggregator>(),
                preventSystemSleep,
                estimatedTimeInMinutes);
        }

        #endregion Methods
    }
}
