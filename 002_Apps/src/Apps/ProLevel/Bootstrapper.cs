/*
 * Sets up application startup through bootstrapper hooks. ConfigureContainer registers three
 * shared services and an API extension, then hands over to the base configuration. Read-only
 * properties supply the title, deploy type, display format, polling interval and reader path.
 * CreateModuleCatalog builds the Prism module catalog: each module is paired with the names it
 * depends on, more modules are pulled in from a folder beside the assembly and from
 * registry-listed paths, and a workspace loader comes last, depending on every name gathered so
 * that it initializes after them.
 */
using Core;
using Core.Lib.Interface;
using static Core.Lib.Utils.Helpers;
using Core.Modules.ApplicationParameter;
using Core.Modules.CustomParameterBrowser;
using Core.Modules.DriveControlPanel;
using Core.Modules.DriveControlToolbar;
using Core.Modules.FaultLogger;
using Core.Modules.HelpAbout;
using Core.Modules.Menubar;
using Core.Modules.Monitor;
using Core.Modules.OfflineModules;
using Core.Modules.OpcServer;
using Core.Modules.ParameterBrowser;
using Core.Modules.PSL2Logger;
using Core.Modules.Repository;
using Core.Modules.StartupSenderService;
using Core.Modules.StatusWindow;
using Core.Modules.WindowManager;
using Core.Modules.WorkSpace;
using Core.Services;
using Core.Utils;
using Core.Utils.Modularity;
using CorePro.Modules.BackupRestore;
using CorePro.Modules.DriveNavigation;
using CorePro.Modules.WorkSpace;
using ExternalApi;
using Unity;
using Unity.Lifetime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;


namespace Apps.ProLevel
{
    class Bootstrapper : BaseBootstrapper
    {
        protected override void ConfigureContainer()
        {
            // Assigned before the try block, so it is in place even when a registration below
            // throws.
            GlobalInfo.Info = new ProGlobalInfo();

            try
            {
                // ContainerControlledLifetimeManager gives one instance per container for each of
                // these three, so every resolve of the interface returns the same object.
                Container.RegisterType<IMacroRun, MacroRun>(new ContainerControlledLifetimeManager());
                Container.RegisterType<IConnectionTypeSelector, ConnectionTypeSelector>(new ContainerControlledLifetimeManager());
                Container.RegisterType<IMacroCompiler, MacroCompiler>(new ContainerControlledLifetimeManager());

                Container.AddNewExtension<ExternalApiBootstrapperExtension>();
            }
            catch (Exception ex)
            {
                // A failing registration is only logged and not rethrown. Registrations after the
                // failing one in this block are skipped, but base.ConfigureContainer still runs,
                // so startup goes on with whatever was registered before the failure.
                logger.Error(ex.Message + "\n" + ex.ToString());
            }
            base.ConfigureContainer();
        }

        protected override string AdobeReaderInstallPath
        {
            get
            {
                return Properties.Settings.Default.AdobeReaderInstallPath;
            }
        }

        protected override string AppTitle
        {
            get
            {
                return "Drive Composer pro";
            }
        }

        protected override ApplicationDeployType DeployType
        {
            get
            {
                return ApplicationDeployType.Release;
            }
        }

        protected override ApplicationDeployTypeDisplayFormat DisplayFormat
        {
            get
            {
                return ApplicationDeployTypeDisplayFormat.ApplicationTitle;
            }
        }

        protected override string RCVersion
        {
            get
            {
                return string.Empty;
            }
        }

        protected override int PollingInterval
        {
            get
            {
                // Read from the application settings on each access rather than cached here.
                return global::Apps.ProLevel.Properties.Settings.Default.PollingIntervall;
            }
        }

        protected override Microsoft.Practices.Prism.Modularity.IModuleCatalog CreateModuleCatalog()
        {
            Microsoft.Practices.Prism.Modularity.ModuleCatalog catalog = default(Microsoft.Practices.Prism.Modularity.ModuleCatalog);
            List<string> deployedModules = default(List<string>);
            catalog = new Microsoft.Practices.Prism.Modularity.ModuleCatalog();
            deployedModules = new List<string>();
            // Prism names a module added by type after its type name, so every dependency string
            // below must match a class name exactly. Add order does not matter, because Prism
            // orders initialization by these dependencies. That is why DriveNavigationProModule
            // can name WorkSpaceModule and RepositoryModule before either is added.
            catalog.AddModule(typeof(Core.Modules.OpcServer.OpcServerModule));
            // The name list is built alongside the catalog and only feeds the dependencies of the
            // workspace loader: after each module, the name of the module just added. An entry
            // here adds no module by itself.
            deployedModules.Add("OpcServerModule");
            catalog.AddModule(typeof(CorePro.Modules.DriveNavigation.DriveNavigationProModule), "WorkSpaceModule", "MenubarModule", "RepositoryModule");
            deployedModules.Add("DriveNavigationProModule");
            catalog.AddModule(typeof(Core.Modules.Menubar.MenubarModule), "OpcServerModule");
            deployedModules.Add("MenubarModule");
            catalog.AddModule(typeof(Core.Modules.DriveControlPanel.DriveControlPanelModule));
            deployedModules.Add("DriveControlPanelModule");
            catalog.AddModule(typeof(Core.Modules.DriveControlToolbar.DriveControlToolbarModule), "DriveControlPanelModule");
            deployedModules.Add("DriveControlToolbarModule");
            catalog.AddModule(typeof(WindowManagerModule), "MenubarModule");
            deployedModules.Add("WindowManagerModule");
            // No name is recorded for this module, so the final loader does not list it directly.
            // It still initializes before the loader, because DriveNavigationProModule depends on
            // WorkSpaceModule.
            catalog.AddModule(typeof(Core.Modules.WorkSpace.WorkSpaceModule), "WindowManagerModule", "MenubarModule");
            catalog.AddModule(typeof(Core.Modules.StatusWindow.DriveStatusModule), "DriveNavigationProModule");
            deployedModules.Add("DriveStatusModule");
            catalog.AddModule(typeof(Core.Modules.CustomParameterBrowser.CustomParameterBrowserModule));
            deployedModules.Add("CustomParameterBrowserModule");
            catalog.AddModule(typeof(Core.Modules.Monitor.MonitorModule), "OpcServerModule", "WorkSpaceModule", "MenubarModule");
            deployedModules.Add("MonitorModule");
            catalog.AddModule(typeof(Core.Modules.HelpAbout.HelpAboutModule));
            deployedModules.Add("HelpAboutModule");
            catalog.AddModule(typeof(Core.Modules.FaultLogger.FaultLoggerModule), "MenubarModule", "WindowManagerModule", "DriveNavigationProModule");
            deployedModules.Add("FaultLoggerModule");
            catalog.AddModule(typeof(Core.Modules.Repository.RepositoryModule), "OpcServerModule");
            deployedModules.Add("RepositoryModule");
            // The recorded name keeps the V2 suffix because it must equal the type name to resolve
            // as a dependency.
            catalog.AddModule(typeof(Core.Modules.ParameterBrowser.ParameterBrowserModuleV2), "DriveNavigationProModule");
            deployedModules.Add("ParameterBrowserModuleV2");
            catalog.AddModule(typeof(CorePro.Modules.BackupRestore.BackupRestoreModule), "DriveNavigationProModule");
            deployedModules.Add("BackupRestoreModule");
            catalog.AddModule(typeof(Core.Modules.ApplicationParameter.ApplicationParameterModule), "MonitorModule");
            deployedModules.Add("ApplicationParameterModule");
            catalog.AddModule(typeof(Core.Modules.PSL2Logger.PSL2LoggerModule), "MenubarModule");
            deployedModules.Add("PSL2LoggerModule");
            catalog.AddModule(typeof(Core.Modules.OfflineModules.SupportPackageModule));
            deployedModules.Add("SupportPackageModule");
            catalog.AddModule(typeof(Core.Modules.OfflineModules.OfflineDriveContainer.OfflineDriveContainerModule));
            deployedModules.Add("OfflineDriveContainerModule");
            catalog.AddModule(typeof(Core.Modules.DrivesInstalledBase.DrivesInstalledBaseModule), "DriveNavigationProModule", "WindowManagerModule", "MenubarModule");
            deployedModules.Add("DrivesInstalledBaseModule");
            catalog.AddModule(typeof(Core.Modules.DriveDisconnection.DriveDisconnectionModule), "DriveNavigationProModule");
            deployedModules.Add("DriveDisconnectionModule");
            catalog.AddModule(typeof(Core.Modules.StartupSenderService.StartupSenderServiceModule));
            deployedModules.Add("StartupSenderServiceModule");
            // The module folder is found relative to this assembly's file rather than the working
            // directory, so it does not depend on where the process was started.
            FileInfo dllFileInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
            // Both the catalog and the name list are passed by ref, so modules loaded here can
            // join the catalog and, through the list, become dependencies of the final loader.
            base.LoadExternalModules(ref catalog, ref deployedModules, Path.Combine(dllFileInfo.Directory.FullName, ModulesPath), "driveControlPanel");
            // Each registry-listed path is loaded the same way, after the folder beside the
            // assembly.
            foreach (string moduleFile in Core.Lib.Utils.RegistryUtils.GetModulesPaths())
            {
                base.LoadExternalModules(ref catalog, ref deployedModules, moduleFile, "driveControlPanel");
            }
            // Added last so that the array captures every name gathered so far; a name added to
            // the list after this call would not become a dependency. For example, if the external
            // loads add no names, the loader depends on the 21 built-in names recorded above.
            catalog.AddModule(typeof(CorePro.Modules.WorkSpace.WorkSpaceLoaderModulePro), deployedModules.ToArray());
            return catalog;
        }

        public Bootstrapper()
        {
        }
    }
}
