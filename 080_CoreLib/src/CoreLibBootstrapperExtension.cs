/*
 * Registers Core.Lib's services in the Unity container, mapping each interface to its
 * implementation so consumers resolve only the interface. A registration given a
 * ContainerControlledLifetimeManager produces one instance, built at the first resolve and then
 * shared. A registration without a lifetime manager builds a fresh instance at every resolve. The
 * settings object is handed in ready-made rather than built by the container. Changing which class
 * serves an interface means changing only its line here.
 */
using Core.Lib.App;
using Core.Lib.Converters;
using Core.Lib.Emailing;
using Core.Lib.Files;
using Core.Lib.Files.Zip;
using Core.Lib.Garrotro;
using Core.Lib.IniParsing;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.OperatingSystem;
using Core.Lib.SerialPorts;
using Core.Lib.Streams;
using Core.Lib.SwCompatibility;
using Core.Lib.SwCompatibility.Interfaces;
using Core.Lib.SwCompatibility.Managers;
using Core.Lib.Threading;
using Core.Lib.UnicosLoader.Managers;
using Core.Lib.Utils;
using Core.Lib.VirtualDrive;
using Core.Lib.Xaml;
using Core.Lib.Xml;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Unity.Lifetime;

namespace Core.Lib
{
    /// <summary>
    /// Fills the container with Core.Lib's own services (many of them internal to Core.Lib), which the
    /// tool's parts take through their interfaces. Services holding shared state (settings, folders,
    /// the dispatcher, the drive adapters, the communication library and its channels, serial ports,
    /// the system state) are single instances; the others are built anew for each consumer.
    /// </summary>
    public class CoreLibBootstrapperExtension : UnityBootstrapperExtension
    {
        /// <summary>
        /// The container calls this when the extension is added, with Container already set, so all
        /// registrations happen once at that point.
        /// </summary>
        protected override void Initialize()
        {
            // Runs the base extension's own setup before any of the registrations below are made.
            base.Initialize();
            // RegisterInstance stores this existing settings object, so every resolve of
            // ICoreLibSettings returns it and the container builds none.
            Container.RegisterInstance<ICoreLibSettings>(Properties.Settings.Default);
            // Each registration needs its own new ContainerControlledLifetimeManager; each one
            // holds the single instance of its type for as long as the container lives.
            Container.RegisterType<IAppSettingsProvider, AppSettingsProvider>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IApplicationFoldersProvider, ApplicationFoldersProvider>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDispatcherProxy, DispatcherProxy>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDriveAdapterContainer, DriveAdapterContainer>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IFolderManager, FolderManagerProvider>(new ContainerControlledLifetimeManager());
            // Registering the same interface again without a name would replace this mapping, so
            // each interface appears only once here.
            Container.RegisterType<ISystemStateManager, SystemStateManager>(new ContainerControlledLifetimeManager());

            Container.RegisterType<IGarrotroWrapperProvider, GarrotroWrapperProvider>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IGarrotroWrapperProxy, GarrotroWrapperProxy>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IGarrotroChannelProvider, GarrotroChannelProvider>(new ContainerControlledLifetimeManager());
            // With no lifetime manager, each resolve gets a new originator and, on the next line,
            // a new channel, while the channel provider above stays shared.
            Container.RegisterType<IGarrotroChannelOriginator, GarrotroChannelOriginator>();
            Container.RegisterType<IGarrotroChannel, GarrotroChannel>();
            Container.RegisterType<IGarrotroDeviceInfoReader, GarrotroDeviceInfoReader>();
            Container.RegisterType<ISerialPortProvider, SerialPortProvider>(new ContainerControlledLifetimeManager());
            // The scanner is built anew for each resolve, unlike the serial port provider
            // registered just above.
            Container.RegisterType<ISerialPortDeviceScanner, SerialPortDeviceScanner>();

            // From here to the end every registration is transient: each resolve, including each
            // constructor injection, builds a new object, so none of these can carry state from
            // one consumer to another.
            Container.RegisterType<IFileNameGenerator, FileNameGenerator>();
            Container.RegisterType<IFileStreamProvider, FileStreamProvider>();
            Container.RegisterType<ICompressor, Compressor>();
            Container.RegisterType<IZipReader, ZipReader>();
            Container.RegisterType<IZipWriter, ZipWriter>();
            Container.RegisterType<IZipSlipChecker, ZipSlipChecker>();
            Container.RegisterType<IStreamConverter, StreamConverter>();
            Container.RegisterType<IStreamProtection, StreamProtection>();
            Container.RegisterType<IIniFileHandler, IniFileHandler>();
            Container.RegisterType<IXmlDataProvider, XmlDataProvider>();
            Container.RegisterType<IXmlReaderProvider, XmlReaderProvider>();
            Container.RegisterType<IXmlWriterProvider, XmlWriterProvider>();
            Container.RegisterType<IXamlLoader, XamlLoader>();
            Container.RegisterType<IRtfToFlowDocumentConverter, RtfToFlowDocumentConverter>();

            // The e-mail serializer and deserializer are separate registrations, so a consumer
            // needing both gets two objects.
            Container.RegisterType<IEmailSender, EmailSender>();
            Container.RegisterType<IEmailResender, EmailResender>();
            Container.RegisterType<IEmailZipSerializer, EmailZipSerializer>();
            Container.RegisterType<IEmailZipDeserializer, EmailZipDeserializer>();

            Container.RegisterType<IProcessExecutor, ProcessExecutor>();
            Container.RegisterType<IExplorerLauncher, ExplorerLauncher>();
            Container.RegisterType<IInternetConnectionValidator, InternetConnectionValidator>();
            Container.RegisterType<IInternetExplorerVersionProvider, InternetExplorerVersionProvider>();
            Container.RegisterType<IRegistryReader, RegistryReader>();
            Container.RegisterType<IObjectReflectionService, ObjectReflectionService>();
            Container.RegisterType<ILanguageConverter, LanguageConverter>();

            Container.RegisterType<IControlBoardAndUnitNameConverter, ControlBoardAndUnitNameConverter>();
            Container.RegisterType<IDriveFeaturesVerifier, DriveFeaturesVerifier>();
            Container.RegisterType<IDataloggerPropertiesConverter, DataloggerPropertiesConverter>();
            Container.RegisterType<IDeviceNameToTypeParser, DeviceNameToTypeParser>();
            Container.RegisterType<IDriveAuthenticationResolver, DriveAuthenticationResolver>();
            Container.RegisterType<ISwVersionParser, SwVersionParser>();
            Container.RegisterType<ISwVersionWithKindParser, SwVersionWithKindParser>();
            Container.RegisterType<IVirtualDriveAccessibilityChecker, VirtualDriveAccessibilityChecker>();
            Container.RegisterType<IVirtualDriveFirmwareCompatibilityChecker, VirtualDriveFirmwareCompatibilityChecker>();
        }
    }
}
