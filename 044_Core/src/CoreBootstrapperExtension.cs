/*
 * Sets up the application's Unity dependency-injection container during bootstrapping. The single
 * override, Initialize, maps interfaces to implementations. It makes per-container singletons of
 * services whose state must be shared, leaves everything else transient, and registers a few
 * ready-made objects such as the localization provider, the settings and two XAML resource
 * dictionaries. Some mappings are resolved at once to fill static holders, so each of those
 * resolves must come after the mappings it depends on. Once all mappings are made, it adds two
 * more container extensions and then runs the base initialization.
 */
using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Providers;
using Core.UserAuthentication;
using Core.UserControls.Dialogs;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Unity.Lifetime;
using System;
using System.IO.Abstractions;
using System.Windows;
using Core.Backup;
using Core.Common;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Files.Dialog;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.OperatingSystem;
using Core.Lib.UsageAnalytics;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.UserControls.NotificationBoxServices;
using Core.Lib.Utils;
using Core.Modules.ApplicationParameter;
using Core.Modules.DrivesInstalledBase;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Modules.DrivesInstalledBase.PreSendingWizard;
using Core.Modules.DrivesInstalledBase.Providers;
using Core.Modules.DrivesInstalledBase.Providers.ExternalTypes;
using Core.Modules.DrivesInstalledBase.Providers.Rest;
using Core.Modules.OpcServer.GarrotroComm;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.ParameterBrowser;
using Core.Modules.StartupSenderService;
using Core.Modules.UpdateCheck;
using Core.Properties;
using Core.Radius.RadiusConfig;
using Core.Radius.RadiusConfig.OfflineUserCredential;
using Core.Radius.RadiusLogon.ViewModels;
using Core.Safety;
using Core.Services;
using Core.Tasks;
using Core.UserControls;
using Core.UserControls.DisclaimerDialogServices;
using Core.UserControls.MessageWindowServices;
using Core.UserControls.NotificationBoxServices;
using Core.UserControls.PasswordDialogServices;
using Core.UserControls.SelectItemWindowServices;
using Core.UserControls.Shell.HelpArea.ViewModel;
using Core.UserControls.WindowServices;
using Core.Utils;
using Core.Utils.Interfaces;
using Core.Utils.SettingsProviders;
using Core.Utils.UsageAnalytics;
using Core.Bluetooth;
using Core.Emailing;
using Core.Fb14Reporting;
using Core.Fb14Reporting.Interfaces;
using Core.Interfaces;
using Core.Lib.SerialPorts;
using Core.Lib.Constants;
using Constants = Core.Lib.Constants.Constants;

namespace Core
{
  /// <summary>
  /// A container extension: when Unity adds it to a container, Initialize runs against that
  /// container through the inherited Container property.
  /// </summary>
  public class CoreBootstrapperExtension : UnityBootstrapperExtension
  {
    #region Overrides of UnityBootstrapperExtension

    /// <summary>
    /// Registers every mapping in one pass. A mapping with a ContainerControlledLifetimeManager
    /// yields one shared instance per container. A mapping without a lifetime manager uses Unity's
    /// default transient lifetime, so each Resolve builds a new object. If the same type and name
    /// are registered again later, Unity replaces the earlier mapping, so order matters when
    /// extensions add overlapping registrations.
    /// </summary>
    protected override void Initialize()
    {
      // Transient: each consumer that resolves IEmailService gets its own EmailService instance.
      this.Container.RegisterType<IEmailService, EmailService>();
      this.Container.RegisterType<IEmailBuilder, GenericEmailBuilder>();
      // One WindowService per container, so every consumer shares the same window bookkeeping.
      this.Container.RegisterType<IWindowService, WindowService>(new ContainerControlledLifetimeManager());

      // Registering Dictionnaries for ViewModels so that they can be loaded lazily
      this.Container.RegisterInstance(Constants.COMMON_DATAGRIDDICTIONNAIRY,
          this.LoadDictionaryFromStringPath(
              Constants.COMMON_DATAGRIDDICTIONNAIRY) as ResourceDictionary);
      // The constant is used twice, as the registration name and as the relative resource path. A
      // consumer therefore resolves the dictionary by passing the same constant as the name.
      this.Container.RegisterInstance(Constants.COLOR_SCHEMEDICTIONNAIRY_PATH,
          this.LoadDictionaryFromStringPath(
              Constants.COLOR_SCHEMEDICTIONNAIRY_PATH) as ResourceDictionary);

      this.Container.RegisterType<IDibPrintRequester, DibPrintRequester>();
      this.Container.RegisterType<IDriveFileSystem, DriveFileSystem>();
      this.Container.RegisterType<IClipboardManager, ClipboardManager>();
      // Binds the System.IO.Abstractions interface to its FileSystem class, which passes calls
      // through to the real disk.
      this.Container.RegisterType<IFileSystem, FileSystem>();
      // The active-drive, drive and Fb14 drive services are singletons, so any state they hold is
      // seen by every consumer.
      this.Container.RegisterType<IActiveDriveService, ActiveDriveService>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<IDriveService, DriveService>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<IFb14DriveService, Fb14DriveService>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<IDriveAccessibilityService, DriveAccessibilityService>();
      this.Container.RegisterType<IVirtualScreenProperties, VirtualScreenProperties>();
      this.Container.RegisterType<IBackupRestore, BackupRestore>();
      this.Container.RegisterType<IActionWithProgressProvider, ActionWithProgressProvider>();

      this.Container.RegisterType<IEventedRequestHandler, EventedRequestHandler>();
      this.Container.RegisterType<IEventedRequest, EventedRequest>();
      this.Container.RegisterType<IFirmwareLogsReader, FirmwareLogsReader>();
      this.Container.RegisterType<IPsl2LoggerReader, Psl2LoggerReader>();
      this.Container.RegisterType<ISupportPackageCreator, SupportPackageCreator>(new ContainerControlledLifetimeManager());
      this.Container.RegisterType<IDriveFinalizer, DriveFinalizer>(new ContainerControlledLifetimeManager());

      // Shared catalog: all resolvers see the same module instance list.
      this.Container.RegisterType<IModuleInstanceCatalog, ModuleInstanceCatalog>(new ContainerControlledLifetimeManager());

      this.Container.RegisterType<ILicenseProvider, LicenseProvider>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<ICertificateManager, CertificateManager>();
      this.Container.RegisterType<ILicenseManager, LicenseManager>(
          new ContainerControlledLifetimeManager());

      // This mapping is named, and so is the FirmwareUpdateOfflineReportSender mapping below, so
      // both IStartupSender implementations coexist. Unity's ResolveAll returns named
      // registrations, while a Resolve without a name finds neither of them.
      this.Container.RegisterType<IStartupSender, OfflineEmailSender>(nameof(OfflineEmailSender));

      // This is named only. There is no unnamed IGarrotroServer registration here, so a Resolve
      // without this name cannot use this mapping.
      this.Container.RegisterType<IGarrotroServer, VDGarrotroServer>(nameof(VDGarrotroServer));
      // A single LocalizationProvider is built here and published to two static holders as well as
      // to the container. Code reading the statics and code resolving from the container therefore
      // use the same object.
      var loc = new LocalizationProvider();
      InstanceContainer.Localization = loc;
      Core.Lib.Utils.FactoryInstanceContainer.Localization = loc;
      // Registered twice, once under its concrete type and once under ILocalizationProvider, so
      // resolving either one returns this instance rather than a new one.
      this.Container.RegisterInstance(loc);
      this.Container.RegisterInstance<ILocalizationProvider>(loc);

      this.Container.RegisterType<IOpcAccessor, OpcAccessor>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<IGroupManager, GroupManager>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<IStartupSender, FirmwareUpdateOfflineReportSender>(
          nameof(FirmwareUpdateOfflineReportSender));
      this.Container.RegisterType<IBackupCreator, BackupCreator>();
      // Registers the existing static ParameterFileContainer.Instance, so the container returns
      // that object and never constructs its own.
      this.Container.RegisterInstance<IParameterFileContainer>(
          ParameterFileContainer.Instance);
      this.Container.RegisterType<IParameterFileWriter, ParameterFileWriter>();
      this.Container.RegisterType<IBackupDataConverter, BackupDataConverter>();
      this.Container.RegisterType<IBackupFileItemsReader, BackupFileItemsReader>();
      this.Container.RegisterType<IBackupFileItemFactory, BackupFileItemFactory>();
      this.Container.RegisterType<IBackupFileItemNamesProvider,
          BackupFileItemNamesProvider>();
      this.Container.RegisterType<IDIBUserProvider,
          CurrentUserProvider>();
      // The shared-communication provider and the privilege and notification resolvers below are
      // singletons, so the decisions and state they keep stay consistent across the application.
      this.Container.RegisterType<ISharedCommunicationProvider,
          SharedCommunicationProvider>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<IPumpMessage, PumpMessage>();

      this.Container.RegisterType<IRegisteredCheck, RegisteredCheck>();

      this.Container.RegisterType<IAuthenticationCredentialStore,
          AuthenticationCredentialStore>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<ILogOnOffPrivilegeResolver,
          LogOnOffPrivilegeResolver>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<ISupportPackageCreationPrivilegeResolver,
          SupportPackageCreationPrivilegeResolver>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<ISharedConnectionNotificationResolver,
          SharedConnectionNotificationResolver>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<ISharedConnectionDisabler,
          SharedConnectionDisabler>();
      this.Container.RegisterType<IIconService, IconService>(new ContainerControlledLifetimeManager());
      this.Container.RegisterType<IIconContainer, IconContainer>(new ContainerControlledLifetimeManager());

      this.Container.RegisterType<IServiceEventFaultFactory, ServiceEventFaultFactory>();
      this.Container.RegisterType<IServiceEventServiceProviderFactory, ServiceEventServiceProviderFactory>();
      this.Container.RegisterType<IServiceEventWarrantyFactory, ServiceEventWarrantyFactory>();
      this.Container.RegisterType<IServiceEventEndCustomerFactory, ServiceEventEndCustomerFactory>();
      this.Container.RegisterType<IServiceEventFieldServiceEngineerFactory, ServiceEventFieldServiceEngineerFactory>();
      this.Container.RegisterType<IServiceEventReplacedPartFactory, ServiceEventReplacedPartFactory>();
      this.Container.RegisterType<IDriveComposerServiceEventFactory, DriveComposerServiceEventFactory>();
      this.Container.RegisterType<ICommissioningFactory, CommissioningFactory>();
      this.Container.RegisterType<IFaultFactory, FaultFactory>();
      this.Container.RegisterType<IAttachmentFactory, AttachmentFactory>();
      this.Container.RegisterType<IFirmwareUpdateReportFactory, FirmwareUpdateReportFactory>();

      #region DrivesInstalledBase

      this.Container.RegisterType<IDibRestConnector, DibRestConnector>();
      // This is the unnamed IRestClientFactory mapping, so any plain Resolve of IRestClientFactory
      // yields DibRestClientFactory. The Fb14 factory further down is reachable only by its name.
      this.Container.RegisterType<IRestClientFactory, DibRestClientFactory>();
      this.Container.RegisterType<IDibRestRequestFactory, DibRestRequestFactory>();
      this.Container.RegisterType<IRestResponseFactory, RestResponseFactory>();

      this.Container.RegisterType<IServiceEventDibSender,
          ServiceEventDibSender>();
      this.Container.RegisterType<IOnsiteActivitiesFactory, OnSiteActivitiesFactory>();
      this.Container.RegisterType<IMaintainedComponentFactory, MaintainedComponentFactory>();
      this.Container.RegisterType<IOfflineSecurity, OfflineSecurity>();
      this.Container.RegisterType<IMaterialCodeInstalledFactory, MaterialCodeInstalledFactory>();
      this.Container.RegisterType<IOfflineReportsProvider,
          OfflineReportsProvider>();
      this.Container.RegisterType<IOfflineTemplatesProvider,
          OfflineTemplatesProvider>();
      this.Container.RegisterType<IDibAuthenticationProvider,
          DibAuthenticationProvider>();
      this.Container.RegisterType<IDibDriveStructureProvider,
          DibDriveStructureProvider>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<IAttachmentsManager, AttachmentsManager>();
      this.Container.RegisterType<IManageFileChooserFilesProvider,
          ManageFileChooserFilesProvider>();
      this.Container.RegisterType<IDIBDriveDataSourceProvider, DIBDriveDataSourceProvider>();
      this.Container.RegisterType<IServiceEventSiteFactory, ServiceEventSiteFactory>();
      this.Container.RegisterType<IPackageDetailsFactory, PackageDetailsFactory>();

      #endregion

      #region PreSendingWizard

      // PreSendingWindowProvider is mapped for two interfaces without a lifetime manager.
      // Resolving IPreSendingViewModel and IPreSendingWindowProvider therefore gives two separate
      // instances, not one shared object.
      this.Container.RegisterType<IPreSendingViewModel, PreSendingWindowProvider>();
      this.Container.RegisterType<IPreSendingWindowProvider, PreSendingWindowProvider>();
      this.Container.RegisterType<IAuthenticationViewModel, AuthenticationViewModel>();
      this.Container.RegisterType<IRegionSelectorViewModel, RegionSelectorViewModel>();
      this.Container.RegisterType<IGdprViewModel, GdprViewModel>();

      #endregion

      #region FB14Reporting

      this.Container.RegisterType<IFirmwareUpdateSender, FirmwareUpdateSender>();
      // Named after its class. A consumer that needs this factory must ask for that name, because
      // an unnamed resolve returns the DIB factory.
      this.Container.RegisterType<IRestClientFactory, Fb14ReportingRestClientFactory>(nameof(Fb14ReportingRestClientFactory));
      this.Container.RegisterType<IFb14ReportingRestConnector, Fb14ReportingRestConnector>();
      this.Container.RegisterType<IFb14ReportingRestRequestFactory, Fb14ReportingRestRequestFactory>();

      #endregion

      #region ApplicationParameter

      // A single dialog factory is shared by every consumer.
      this.Container.RegisterType<IAppParameterSelectionDialogFactory, AppParameterSelectionDialogFactory>(
          new ContainerControlledLifetimeManager());

      #endregion

      #region Wizard
      this.Container.RegisterType<IWizardDataSourceProvider, DefaultDataSourceProvider>();
      this.Container.RegisterType<IWizardStylesProvider, WizardStylesProvider>();
      this.Container.RegisterType<IWizardConfigurationProvider, WizardConfigurationProvider>();
      this.Container.RegisterType<IWizardPageFactory, WizardPageFactory>();
      this.Container.RegisterType<IWizardComponentProvider, WizardComponentProvider>();
      this.Container.RegisterType<IWizardConfigurationTraverser, WizardConfigurationTraverser>();
      this.Container.RegisterType<IWizardComponentValueProvider, WizardComponentValueProvider>();
      this.Container.RegisterType<IWizardConfigurationValidator, WizardConfigurationValidator>();
      this.Container.RegisterType<IWizardDriveDataSourceProvider,
          DriveDataSourceProvider>();
      this.Container.RegisterType<IWizardPrintableFactory, WizardPrintableFactory>();
      this.Container.RegisterType<IWizardPageViewModelUpdater, WizardPageViewModelUpdater>();

      this.Container.RegisterType<ICustomWizardWindowProvider, CustomWizardWindowProvider>();
      this.Container.RegisterType<IFirmwareUpdateWizardConfigurationProvider,
          FirmwareUpdateWizardConfigurationProvider>();

      #endregion

      #region DrivesInstalledBase

      this.Container.RegisterType<IUpdateChecker, UpdateChecker>();
      this.Container.RegisterType<IDriveComposerMetaDataReader, DriveComposerMetaDataReader>();
      this.Container.RegisterType<IUpdateHandler, UpdateHandler>();
      this.Container.RegisterType<IHttpClientFactory, HttpClientFactory>();
      this.Container.RegisterType<IHttpReader, HttpReader>();
      // A singleton, so every consumer reads the same DIB settings object.
      this.Container.RegisterType<IDibSettingsProvider,
          DibSettingsProvider>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<IWizardConfigurationReader, WizardConfigurationReader>();

      #endregion

      #region OpcServer

      this.Container.RegisterType<IOpcItemsRegister, OpcItemsRegister>();
      this.Container.RegisterType<IOPCBrowseServerAddressSpaceNavigator,
          OPCBrowseServerAddressSpaceNavigator>();
      this.Container.RegisterType<IOpcItemsRegisterFactory, OpcItemsRegisterFactory>();
      this.Container.RegisterType<IDrivePropertiesCreatorACSX80, DrivePropertiesCreatorACSX80>();
      this.Container.RegisterType<IOpcComInteropProxy, OpcComInteropProxy>();
      // One CommonGroupContainer per container, so all OPC consumers work with the same group set.
      this.Container.RegisterType<ICommonGroupContainer, CommonGroupContainer>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<IStructToPointerManager, StructToPointerManager>();
      this.Container.RegisterType<IItemAttributeReader, ItemAttributeReader>();
      this.Container.RegisterType<IOpcDriveFactory, OpcDriveFactory>();

      #endregion

      #region AdvertisingDialog

      this.Container.RegisterType<IAdvertisingDialog, AdvertisingDialog>();

      #endregion

      #region UserAuthentication

      this.Container.RegisterType<IUserAuthenticationServerConfigurationReader,
          UserAuthenticationServerConfigurationReader>(
          new ContainerControlledLifetimeManager());

      this.Container.RegisterType<IUserAuthenticationLogOnUIProcess, UserAuthenticationLogOnUIProcess>();

      #endregion

      #region NoDriveFoundProvider
      this.Container.RegisterType<INoDriveFoundDialogProvider,
          NoDriveFoundDialogProvider>();
      #endregion

      #region UsageAnalytics
      // The usage collector and its properties factory are singletons. The collector resolved near
      // the end of this method for the Logger is the same instance that later consumers receive.
      this.Container.RegisterType<IUsageAnalyticsCollector,
          ApplicationInsightAnalyticsCollector>(
          new ContainerControlledLifetimeManager());
      this.Container.RegisterType<IUsageAnyalicstPropertiesFactory,
          ApplicationInsightPropertiesFactory>(
          new ContainerControlledLifetimeManager());
      #endregion

      #region Dialogs

      this.Container.RegisterType<ISaveFileDialogProxy, SaveFileDialogProxy>();
      this.Container.RegisterType<IOpenFileDialogService, OpenFileDialogService>();
      this.Container.RegisterType<IFolderBrowserDialogService, FolderBrowserDialogService>();
      #endregion

      #region TLSVersionCheck

      this.Container.RegisterType<ITLSVersionCheck, TLSVersionChecker>();

      #endregion


      #region UserLockStateManager

      this.Container.RegisterType<IUserLockStateManager, UserLockStateManager>();

      #endregion
      this.Container.RegisterType<IApplicationRestartUtility, ApplicationRestartUtility>();

      // Registers the existing default settings object as ICoreSettings, so consumers read and
      // write that object rather than a copy built by the container.
      this.Container.RegisterInstance<ICoreSettings>(
          Core.Properties.Settings.Default);

      // Registered as a singleton before the immediate Resolve below. That order is required:
      // resolving first would fail or build without this mapping. It also makes the static holder
      // and later resolves share one WindowHelper.
      this.Container.RegisterType<IWindowMetadataCollector, WindowHelper>(
          new ContainerControlledLifetimeManager());
      // Resolving here builds the WindowHelper now, so everything its constructor needs must
      // already be registered at this point.
      FactoryInstanceContainer.WindowHelper =
          this.Container.Resolve<IWindowMetadataCollector>();

      // The default settings object is also exposed as the provider of the serial COM port
      // address.
      this.Container.RegisterInstance<ISerialComPortAddressProvider>(Settings.Default);

      this.Container.RegisterType<IUserPreferencesManager, UserPreferencesManager>();

      #region DCProtectedConfigurationProvider

      this.Container.RegisterType<IDCProtectedConfigurationProvider, DCProtectedConfigurationProvider>();

      #endregion

      #region SecuredSectionSettingsProvider

      // Settings from the secured section come from one shared provider instance.
      this.Container.RegisterType<IConfigurationSettingsProvider, SecuredSectionSettingsProvider>(
          new ContainerControlledLifetimeManager());

      #endregion

      #region Bluetooth

      // A single Bluetooth connection object is shared, so every consumer sees the same connection
      // state.
      this.Container.RegisterType<IBluetoothConnection, BluetoothConnection>(new ContainerControlledLifetimeManager());
      #endregion

      #region Monitor

      // The monitor view resolves its MonitorControl, which takes its presenter, model and configuration provider.
      this.Container.RegisterType<MonCtrlLib.IMonitorControlPresenter, MonCtrlLib.MonitorControlPresenter>();
      this.Container.RegisterType<MonCtrlLib.IMonitorControlModel, MonCtrlLib.MonitorControlModel>();
      this.Container.RegisterType<MonCtrlLib.IMonitorControlConfigurationProvider, MonCtrlLib.MonitorControlConfigurationProvider>();
      #endregion

      #region MessageWindowViewModel

      this.Container.RegisterType<IMessageWindowViewModel, MessageWindowViewModel>();
      this.Container.RegisterType<IDialogTypeDeducer, DialogTypeDeducer>();
      this.Container.RegisterType<IMessageWindowProvider, MessageWindowProvider>();
      this.Container.RegisterType<IMessageWindowService, MessageWindowService>();
      #endregion

      #region SerialNumberWindow

      this.Container.RegisterType<ISerialNumberWindowsProvider, SerialNumberWindowsProvider>();

      #endregion

      #region IConnectionDialog

      // A singleton view model: each connection dialog that resolves it gets the same instance,
      // including any values left from an earlier use.
      this.Container.RegisterType<IConnectionDialogViewModel, ConnectionDialogViewModel>(
          new ContainerControlledLifetimeManager());
      #endregion

      #region IConnectionSelectionDialog

      this.Container.RegisterType<IConnectionSelectionDialog, ConnectionSelectionDialog>();
      this.Container.RegisterType<IFirstTimeDialog, FirstTimeDialog>();
      #endregion

      #region DisclaimerDialog
      this.Container.RegisterType<IDisclaimerDialogViewModel, DisclaimerDialogViewModel>();
      this.Container.RegisterType<IDisclaimerDialogService, DisclaimerDialogService>();

      #endregion

      #region PasswordDialog
      this.Container.RegisterType<IPasswordDialogViewModel, PasswordDialogViewModel>();
      this.Container.RegisterType<IPasswordDialogService, PasswordDialogService>();

      #endregion

      #region PasswordWindowService
      this.Container.RegisterType<IPasswordWindowProvider, PasswordWindowProvider>();

      #endregion

      #region ChangePasswordWindowService
      this.Container.RegisterType<IChangePasswordWindowProvider, ChangePasswordWindowProvider>();

      #endregion

      #region ProgressWindow

      this.Container.RegisterType<IProgressWindow, ProgressDialogHelper>();

      #endregion

      #region SelectItemWindowService
      this.Container.RegisterType<ISelectItemViewModel, SelectItemViewModel>();
      this.Container.RegisterType<ISelectItemWindowService, SelectItemWindowService>();

      #endregion

      #region NotificationboxService

      // The notification timer and its view model are singletons, so every notification box works
      // against the same timer and view-model state.
      this.Container.RegisterType<INotificationBoxTimer, NotificationBoxTimer>(
          new ContainerControlledLifetimeManager());

      this.Container.RegisterType<INotificationBoxViewModel, NotificationBoxViewModel>(
          new ContainerControlledLifetimeManager());

      #endregion

      #region CheckDriveSerialWindow

      this.Container.RegisterType<ISelectDriveWindowProvider, SelectDriveWindowProvider>();

      #endregion


      #region HelpArea

      this.Container.RegisterType<IHelpAreaViewModel, HelpAreaViewModel>();

      #endregion


      #region RadiusLocalLogOn

      // The hashing utility, the configuration authorization and the offline credential encoder
      // are each shared as one instance per container.
      this.Container.RegisterType<IHashUtility,
              HashUtility>(new ContainerControlledLifetimeManager());

      this.Container.RegisterType<IRadiusConfigurationAuthorization,
              RadiusConfigurationAuthorization>(
              new ContainerControlledLifetimeManager());

      this.Container.RegisterType<IOfflineUserCredentialDefinitionEncoder,
              OfflineUserCredentialDefinitionEncoder>(
              new ContainerControlledLifetimeManager());

      this.Container.RegisterType<IRadiusLogOnViewModel, RadiusLogOnViewModel>();
      #endregion

      // Resolving here builds the singleton collector now and hands it to the Logger. This must
      // stay after the registration above it, and after every mapping the collector's constructor
      // needs.
      Logger.Instance.UsageCollector =
          this.Container.Resolve<IUsageAnalyticsCollector>();

      // Adds the safety and parameter-browser extensions after this extension's own mappings. Any
      // type they register again with the same name replaces the mapping made above.
      this.Container.AddNewExtension<CoreSafetyBootstrapperExtension>();
      this.Container.AddNewExtension<ParameterBrowserBootstrapperExtension>();

      // The base initialization runs last, after every mapping and extension in this method is in
      // place.
      base.Initialize();
    }

    /// <summary>
    /// Loads a compiled XAML resource from the application and returns it as a ResourceDictionary.
    /// It returns null when the loaded root is some other type.
    /// </summary>
    private ResourceDictionary LoadDictionaryFromStringPath(string path)
    {
      // The path must be relative, because Application.LoadComponent accepts only relative URIs.
      // An absolute string makes this constructor throw UriFormatException.
      var uri = new Uri(path, UriKind.Relative);
      // LoadComponent parses the resource on every call, so each call returns a new dictionary
      // object. Registering the result as an instance is what lets consumers share one copy.
      return Application.LoadComponent(uri) as ResourceDictionary;
    }

    #endregion
  }
}
