/*
 * Builds WCF service hosts whose services get their dependencies from one Ninject kernel, and
 * restarts a host after it faults. The constructor fills the kernel once: a class-named NLog
 * logger, a single AutoMapper IMapper built from the listed profiles, and per-request bindings for
 * configuration, data access, domain services and database contexts. Some of these are registered
 * twice under EU and China names. CreateServiceHost hands the kernel to each NinjectServiceHost
 * and subscribes OnServiceHostFaulted. That handler aborts a faulted host, waits, and opens a
 * replacement subscribed to the same handler.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading;
using System.Web;
using DRAVEVIO.Drives.DriveBase.MappingProfile;
using DRAVEVIO.BELVIVAN.Configuration;
using DRAVEVIO.BELVIVAN.ADAM;
using DRAVEVIO.Drives.DriveBase.Validation;
using DRAVEVIO.Drives.DriveBase.UserUtils;
using AutoMapper;
using Ninject;
using Ninject.Web.Common;
using DRAVEVIO.BELVIVAN.ADAM.Automapper;
using DRAVEVIO.BELVIVAN.ListsDB.Models;
using DRAVEVIO.BELVIVAN.SAP;
using NLog;
using DRAVEVIO.BELVIVAN.ComponentDB;
using DRAVEVIO.BELVIVAN.ComponentsService;
using DRAVEVIO.BELVIVAN.ConditionDataDB.Models;
using DRAVEVIO.BELVIVAN.ReportingDB;
using DRAVEVIO.BELVIVAN.ReportingService;
using DRAVEVIO.BELVIVAN.ServiceEventDB;
using DRAVEVIO.BELVIVAN.ServiceEventsService;
using DRAVEVIO.BELVIVAN.ServiceEventsService.Automapper;
using DRAVEVIO.BELVIVAN.Processing;
using DRAVEVIO.BELVIVAN.DrivePackageService.DAL;
using DRAVEVIO.BELVIVAN.DrivePackageService.Services;
using DRAVEVIO.BELVIVAN.FileDB;
using DRAVEVIO.BELVIVAN.ValuesService;
using DRAVEVIO.BELVIVAN.ComponentsService.Automapper;
using DRAVEVIO.BELVIVAN.ValuesService.Automapper;
using DRAVEVIO.BELVIVAN.ReportingService.Automapper;
using DRAVEVIO.BELVIVAN.DrivePackageService.Automapper;
using DRAVEVIO.BELVIVAN.DrivePackageDB;

namespace DRAVEVIO.Drives.DriveBase.ServiceHostFactory
{
    /// <summary>
    /// Every host this instance builds, including replacements after faults, shares the kernel made
    /// in the constructor.
    /// </summary>
    public class NinjectServiceHostFactory : System.ServiceModel.Activation.ServiceHostFactory
    {
        /// <summary>
        /// Last service type and base addresses passed to CreateServiceHost.
        /// </summary>
        private Type _incomingServiceType;
        private Uri[] _incomingBaseAddresses;
        /// <summary>
        /// Set once in the constructor. The fault handler reuses it, so a restarted host resolves
        /// services from the same bindings as the first one.
        /// </summary>
        private readonly IKernel kernel;

        /// <summary>
        /// Replaces a faulted host: the old one is aborted, a new one is built from its service type
        /// and addresses, and it is hooked to this handler again so later faults restart it too.
        /// </summary>
        void OnServiceHostFaulted(object sender, EventArgs e)
        {
            ((ICommunicationObject)sender).Abort();

            // The host is aborted first, and its BaseAddresses and Description are then read from
            // the aborted object to build its replacement.
            var faultedHost = (ServiceHost)sender;
            // BaseAddresses is a collection and the constructor takes an array, so the addresses
            // are copied into an array of the same size; a host with an http and an https address
            // yields a two-element array.
            var faultedBaseAddresses = new Uri[faultedHost.BaseAddresses.Count];
            faultedHost.BaseAddresses.CopyTo(faultedBaseAddresses, 0);
            var host = new NinjectServiceHost(kernel, faultedHost.Description.ServiceType, faultedBaseAddresses);
            // Subscribing the new host keeps the restart going: if it faults in turn, this handler
            // runs again for it.
            host.Faulted += this.OnServiceHostFaulted;

            // Blocks the thread that raised Faulted for ten seconds before reopening, so the
            // replacement does not start at once after the failure.
            Thread.Sleep(TimeSpan.FromSeconds(10));

            host.Open();
        }

        /// <summary>
        /// Sets up all bindings once per factory instance. They are in place before
        /// CreateServiceHost runs, since hosts resolve services from this kernel.
        /// </summary>
        public NinjectServiceHostFactory()
        {
            kernel = new StandardKernel();

            // Setup Nlog dependency injection. Everyone asking for a NLog ILogger should get a logger instance that is
            // named after the Class using it as an improved touchstone when looking at the logs to resolve issues/errors
            kernel.Bind<NLog.ILogger>().ToMethod(p => LogManager.GetLogger(p.Request.Target.Member.DeclaringType.ToString()));

            // Setup Mapper.
            var configuration = new MapperConfiguration(cfg =>
            {
                // Lets AutoMapper create the resolvers and converters the profiles use through the
                // kernel, so they receive injected dependencies. The lambda captures kernel, which
                // is already assigned at this point.
                cfg.ConstructServicesUsing(type => kernel.Get(type));

                // The mapper built below knows only the maps defined in these profiles; a map
                // missing from them fails at mapping time.
                cfg.AddProfile<DRAVEVIO.BELVIVAN.ValuesService.Automapper.ValuesProfile>();
                cfg.AddProfile<ComponentsProfile>();
                cfg.AddProfile<DriveBaseProfile>();
                cfg.AddProfile<AdamProfile>();
                cfg.AddProfile<ServiceEventServiceProfile>();
                cfg.AddProfile<ReportingServiceProfile>();
                cfg.AddProfile<DriveComposerServiceProfile>();
                cfg.AddProfile<DriveComposerDbProfile>();
                cfg.AddProfile<DriveComposerZipProfile>();
                cfg.AddProfile<DrivePackageServiceProfileAzure>();
                cfg.AddProfile<DRAVEVIO.BELVIVAN.Azure.Storage.Automapper.AzureStorageProfile>();
                cfg.AddProfile<DRAVEVIO.BELVIVAN.FirmwareService.Automapper.FirmwareServiceProfile>();
            });
            
            var mapper = configuration.CreateMapper();

            // Bound as a constant, so every resolve in every request gets this same mapper
            // instance.
            kernel.Bind<IMapper>().ToConstant(mapper);


            // Configuration manager
            kernel.Bind<IManager>().To<Manager>().InRequestScope();
            // User utilities
            kernel.Bind<IUserUtils>().To<UserUtils.UserUtils>().InRequestScope();

            // Adam DAL
            kernel.Bind<IADAMDAL>().To<ADAMDAL>().InRequestScope();

            // Values service
            kernel.Bind<IValuesService>().To<DRAVEVIO.BELVIVAN.ValuesService.ValuesService>().InRequestScope();
            // InRequestScope, from Ninject.Web.Common, gives one instance per web request. Here
            // that means every service resolved in the same request shares one values context.
            kernel.Bind<DIBv4ValuesContext>().ToSelf().InRequestScope();

            // DriveSearchDAL service
            kernel.Bind<IDriveSearchDAL>().To<DriveSearchDAL>().InRequestScope();

            // Event DAL
            kernel.Bind<IEventDAL>().To<EventDAL>().InRequestScope();

            // Component service
            kernel.Bind<IComponentsService>().To<DRAVEVIO.BELVIVAN.ComponentsService.ComponentsService>().InRequestScope();
            kernel.Bind<ComponentsContext>().ToSelf().InRequestScope();
            kernel.Bind<IComponentValidation>()
                .To<ComponentValidation>().InRequestScope();

            // ServiceEvents service
            kernel.Bind < IServiceEventsService>().To<DRAVEVIO.BELVIVAN.ServiceEventsService.ServiceEventsService>().InRequestScope();
            kernel.Bind<ServiceEventContext>().ToSelf().InRequestScope();

            // Reporting service
            kernel.Bind<ReportingContext>().ToSelf().InRequestScope();
            kernel.Bind<IReportingService>().To<DRAVEVIO.BELVIVAN.ReportingService.ReportingService>().InRequestScope();

            // Drive Composer Service 
            kernel.Bind<DRAVEVIO.BELVIVAN.DrivePackageService.Services.IDriveComposerService>().To<DRAVEVIO.BELVIVAN.DrivePackageService.Services.DriveComposerService>().InRequestScope().Named("DriveComposerEu");
            kernel.Bind<DRAVEVIO.BELVIVAN.DrivePackageService.Services.IDriveComposerService>().To<DRAVEVIO.BELVIVAN.DrivePackageService.Services.DriveComposerServiceChina>().InRequestScope().Named("DriveComposerChina");
            kernel.Bind<DRAVEVIO.BELVIVAN.BinaryDataStoreRepository.IBinaryDataStoreRepository>().To<DRAVEVIO.BELVIVAN.BinaryDataStoreRepository.BinaryDataStoreRepository>().InRequestScope();
            // No scope is given, so these clients are transient: each resolve creates a new
            // instance.
            kernel.Bind<FIABB.Drives.IB4.BinaryDataStore.ServiceClientLib.GetClient>().ToSelf();
            kernel.Bind<FIABB.Drives.IB4.BinaryDataStore.ServiceClientLib.PutClient>().ToSelf();
            kernel.Bind<FIABB.Drives.IB4.BinaryDataStore.ServiceClientLib.InfoClient>().ToSelf();
            
            // The only IFileStorageManager binding, so every request for it gets the China
            // implementation, whichever region's package service asks.
            kernel.Bind<DRAVEVIO.BELVIVAN.Azure.Storage.IFileStorageManager>().To<DRAVEVIO.BELVIVAN.Azure.Storage.FileStorageManagerChina>().InRequestScope();

            // DrivePackage Service
            kernel.Bind<IDrivePackageService>()
                .To<DRAVEVIO.BELVIVAN.DrivePackageService.Services.DrivePackageService>().InRequestScope()
                .Named("DrivePackageServiceEu");

            kernel.Bind<IDrivePackageService>()
                .To<DRAVEVIO.BELVIVAN.DrivePackageService.Services.DrivePackageServiceChinaAzure>().InRequestScope()
                .Named("DrivePackageServiceChina");
            
            // Repositories follow the same EU and China naming as the package services above.
            kernel.Bind<IDrivePackageRepository>()
                .To<DrivePackageRepository>().InRequestScope()
                .Named("DrivePackageRepositoryEu");

            kernel.Bind<IDrivePackageRepository>()
                .To<DrivePackageRepositoryChina>().InRequestScope()
                .Named("DrivePackageRepositoryChina");
            
            kernel.Bind<IZipArchiveService>().To<ZipArchiveService>().InRequestScope();
            
            // Both contexts are the same type and differ only in the value passed to the
            // constructor parameter named connectionString. The binding name decides which one a
            // consumer gets.
            kernel.Bind<DrivePackageContext>().ToSelf().InRequestScope().Named("DrivePackageContextEu").WithConstructorArgument("connectionString", "DrivePackageContext");

            kernel.Bind<DrivePackageContext>().ToSelf().InRequestScope().Named("DrivePackageContextChina").WithConstructorArgument("connectionString", "DrivePackageContextChina");

            kernel.Bind<IPackageValidation>().To<PackageValidation>().InRequestScope();

            // DI for condition data upload
            kernel.Bind<IConditionDataUpload >().To<ConditionDataUpload >().InRequestScope();
            kernel.Bind<DIBv4ConditionDataContext>().ToSelf().InRequestScope();

            //Firmware Update services
            kernel.Bind<DRAVEVIO.BELVIVAN.FirmwareService.IFirmwareService>().To<DRAVEVIO.BELVIVAN.FirmwareService.FirmwareService>().InRequestScope();
        }

        /// <summary>
        /// Called by WCF activation for each service; besides building the host it records its
        /// arguments.
        /// </summary>
        protected override ServiceHost CreateServiceHost(Type serviceType, Uri[] baseAddresses)
        {
            // Recorded on every call, so with several services the fields hold only the latest
            // one.
            this._incomingServiceType = serviceType;
            this._incomingBaseAddresses = baseAddresses;

            var host = new NinjectServiceHost(this.kernel, serviceType, baseAddresses);
            // Subscribed before the host is returned, so a fault at any point after WCF opens it
            // triggers the restart handler.
            host.Faulted += this.OnServiceHostFaulted;
            return host;
        }
    }
}
