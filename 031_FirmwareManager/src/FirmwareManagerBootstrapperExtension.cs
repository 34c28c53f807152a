/*
 * Maps the firmware manager's interfaces to their implementations in the Unity container when the
 * bootstrapper extension initializes, then attaches further container extensions. Most mappings
 * are unnamed and carry no lifetime manager, so Unity builds a new object on each resolve. One
 * fault-fixing failure register is shared per container. Database initializer factories and work
 * handlers are registered under names, so callers choose one by key.
 */
using System.Runtime.CompilerServices;
using FirmwareManager.Common;
using FirmwareManager.Common.Providers;
using FirmwareManager.Common.WorkHandlers;
using FirmwareManager.DriveRecoveryUserInterface.Providers;
using FirmwareManager.FaultFixingUserInterface.Providers;
using FirmwareManager.FaultFixingUserInterface.ViewModels;
using FirmwareManager.FirmwareLoader;
using FirmwareManager.FirmwareUpload;
using FirmwareManager.FSO;
using FirmwareManager.SwCompatibility;
using FirmwareManager.SwCompatibility.Interfaces;
using FirmwareManager.SwCompatibility.Managers;
using FirmwareManager.SwCompatibility.Managers.Initializers;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Unity.Lifetime;
using Unity.Injection;

namespace FirmwareManager
{
    public class FirmwareManagerBootstrapperExtension : UnityBootstrapperExtension
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Initialize()
        {
            // The base initialization runs before any mapping is added here.
            base.Initialize();
            Container.RegisterType<IFirmwareUploader, FirmwareUploader>();
            Container.RegisterType<IConnectionManagementTimeouts, ConnectionManagementTimeouts>();
            Container.RegisterType<IFirmwareManagerPathProvider, FirmwareManagerPathProvider>();
            Container.RegisterType<IFileSelectorViewModel, FileSelectorViewModel>();
            Container.RegisterType<ISwCompatibilityDBReader, SwCompatibilityDBReader>();
            Container.RegisterType<IDataDirectoryManager, DataDirectoryManager>();
            Container.RegisterType<ISwCompatibilityDbContextFactory, SwCompatibilityDbContextFactory>();
            Container.RegisterType<ICompatibilityFinder, CompatibilityFinder>();
            Container.RegisterType<IDeterminateProgressViewModelProvider, DeterminateProgressViewModelProvider>();
            Container.RegisterType<IFaultFixingSettingsViewModel, FaultFixingSettingsViewModel>();
            Container.RegisterType<IDriveRecoveryProcedureViewModelProvider, DriveRecoveryProcedureViewModelProvider>();
            Container.RegisterType<ITaskResultHandler, TaskResultHandler>();
            Container.RegisterType<IBackupFileNameProvider, BackupFileNameProvider>();
            // The container-controlled lifetime keeps one instance per container, so every
            // consumer records failures in the same register.
            Container.RegisterType<IFaultFixingFailureRegister, FaultFixingFailureRegister>(new ContainerControlledLifetimeManager());
            // The registration name is the enum member's name, so a resolver passes the same
            // string to pick this factory. The constructor receives the enum value and a
            // container-resolved IDbContextDataProvider for the same context type.
            Container.RegisterType<IDatabaseInitializerFactory<SwCompatibilityDbContext>, SwCompatibilityDatabaseInitializerFactory>(DatabaseInitializationStrategy.CreateIfNotExists.ToString(), new InjectionConstructor(DatabaseInitializationStrategy.CreateIfNotExists, typeof(IDbContextDataProvider<SwCompatibilityDbContext>)));
            // Same mapping as above, under a second name and with the other strategy value; both
            // coexist because named registrations of one interface don't replace each other.
            Container.RegisterType<IDatabaseInitializerFactory<SwCompatibilityDbContext>, SwCompatibilityDatabaseInitializerFactory>(DatabaseInitializationStrategy.DropCreateAlways.ToString(), new InjectionConstructor(DatabaseInitializationStrategy.DropCreateAlways, typeof(IDbContextDataProvider<SwCompatibilityDbContext>)));
            // Handlers are keyed by their class name. Resolving IWorkHandler without a name finds
            // none of these five, since all are named.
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
            // AddNewExtension creates the extension and initializes it on this container, so its
            // registrations follow the ones above.
            Container.AddNewExtension<FutureBootstrapperExtensions>();
            Container.AddNewExtension<FirmwareLoaderBootstrapperExtension>();
            Container.AddNewExtension<FsoFirmwareLoaderBootstrapperExtension>();
            Container.AddNewExtension<FutureBootstrapperExtensions>();
        }
    }
}
