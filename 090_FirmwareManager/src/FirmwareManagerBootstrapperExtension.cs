/*
 * Sets up the firmware manager's dependency injection when Prism's Unity bootstrapper adds this
 * extension to its container. It maps each service interface to a concrete type and adds named
 * variants where one interface has several implementations. It then chains two firmware loader
 * extensions. Any later resolve of these interfaces through the container returns the types mapped
 * here.
 */
using FirmwareManager.Common;
using FirmwareManager.Common.Providers;
using FirmwareManager.DriveRecoveryUserInterface.Providers;
using FirmwareManager.FaultFixingUserInterface.Providers;
using FirmwareManager.FaultFixingUserInterface.ViewModels;
using FirmwareManager.FirmwareLoader;
using FirmwareManager.FirmwareUpload;
using FirmwareManager.FSO;
using FirmwareManager.SwCompatibility.Interfaces;
using FirmwareManager.SwCompatibility.Managers;
using FirmwareManager.SwCompatibility.Managers.Initializers;
using FirmwareManager.SwCompatibility;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Unity.Lifetime;
using Unity.Injection;
using FirmwareManager.Common.WorkHandlers;

namespace FirmwareManager
{
    public class FirmwareManagerBootstrapperExtension : UnityBootstrapperExtension
    {
        protected override void Initialize()
        {
            // Runs the base extension's setup before any of the registrations below are added.
            base.Initialize();

            // Registrations without a lifetime manager use Unity's default transient lifetime, so
            // each resolve builds a new instance.
            Container.RegisterType<IFirmwareUploader, FirmwareUploader>();
            Container.RegisterType<IConnectionManagementTimeouts, ConnectionManagementTimeouts>();
            Container.RegisterType<IFirmwareManagerPathProvider, FirmwareManagerPathProvider>();
            Container.RegisterType<IFileSelectorViewModel, FileSelectorViewModel>();
            Container.RegisterType<ISwCompatibilityDBReader, SwCompatibilityDBReader>();
            Container.RegisterType<IDataDirectoryManager, DataDirectoryManager>();
            Container.RegisterType<ISwCompatibilityDbContextFactory, SwCompatibilityDbContextFactory>();
            Container.RegisterType<IDbContextDataProvider<SwCompatibilityDbContext>, SwCompatibilityDataProvider>();
            Container.RegisterType<ICompatibilityFinder, CompatibilityFinder>();
            Container.RegisterType<Common.Providers.IDeterminateProgressViewModelProvider, Common.Providers.DeterminateProgressViewModelProvider>();
            Container.RegisterType<IFaultFixingSettingsViewModel, FaultFixingSettingsViewModel>();
            Container.RegisterType<IDriveRecoveryProcedureViewModelProvider, DriveRecoveryProcedureViewModelProvider>();
            Container.RegisterType<ITaskResultHandler, TaskResultHandler>();
            Container.RegisterType<IBackupFileNameProvider, BackupFileNameProvider>();
            // ContainerControlledLifetimeManager keeps a single instance per container, so every
            // consumer shares the same failure register.
            Container.RegisterType<IFaultFixingFailureRegister, FaultFixingFailureRegister>(new ContainerControlledLifetimeManager());
            // This and the next registration are named after the strategy enum values, so a caller
            // must resolve with a name such as "CreateIfNotExists". InjectionConstructor picks the
            // constructor that takes the strategy and a data provider. Passing typeof(...) tells
            // Unity to resolve that argument from the container, using the mapping above, rather
            // than to pass the Type object.
            Container.RegisterType<IDatabaseInitializerFactory<SwCompatibilityDbContext>, SwCompatibilityDatabaseInitializerFactory>(
                DatabaseInitializationStrategy.CreateIfNotExists.ToString(),
                new InjectionConstructor(new object[] { DatabaseInitializationStrategy.CreateIfNotExists, typeof(IDbContextDataProvider<SwCompatibilityDbContext>) }));
            Container.RegisterType<IDatabaseInitializerFactory<SwCompatibilityDbContext>, SwCompatibilityDatabaseInitializerFactory>(
                DatabaseInitializationStrategy.DropCreateAlways.ToString(),
                new InjectionConstructor(new object[] { DatabaseInitializationStrategy.DropCreateAlways, typeof(IDbContextDataProvider<SwCompatibilityDbContext>) }));
            // Each work handler is registered under its own string name, so one is chosen by name
            // at resolve time, and ResolveAll returns all five.
            Container.RegisterType<IWorkHandler, FirmwareUploadWorkHandler>("FirmwareUploadWorkHandler");
            Container.RegisterType<IWorkHandler, BackupWorkHandler>("BackupWorkHandler");
            Container.RegisterType<IWorkHandler, RestoreWorkHandler>("RestoreWorkHandler");
            Container.RegisterType<IWorkHandler, InvalidWorkHandler>("InvalidWorkHandler");
            Container.RegisterType<IWorkHandler, SafetyBackupWorkHandler>("SafetyBackupWorkHandler");
            Container.RegisterType<IFb14FaultChecker, Fb14FaultChecker>();
            Container.RegisterType<IFb14SupportPackageProvider, Fb14SupportPackageProvider>();
            Container.RegisterType<IFB14DriveExplorer, FB14DriveExplorer>();
            Container.RegisterType<IEmailOnFailureViewModel, EmailOnFailureViewModel>();
            Container.RegisterType<IFirmwareUpdateReportsService, FirmwareUpdateReportsService>();
            // AddNewExtension creates each loader extension and runs its initialization, after all
            // of this extension's registrations.
            Container.AddNewExtension<FirmwareLoaderBootstrapperExtension>();
            Container.AddNewExtension<FsoFirmwareLoaderBootstrapperExtension>();
        }
    }
}
