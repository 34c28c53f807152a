/*
 * Sets up the application's dependency-injection container and builds the module catalog for a
 * bootstrapper that reports itself as an online, pro-level deployment. The container step
 * publishes a global info provider, registers the macro services as container singletons and adds
 * the external API extension, then hands over to the base configuration. The catalog step adds the
 * built-in modules, each with any modules it depends on, and collects module names in a list. It
 * then scans the executable's modules folder and every registry-listed folder for more modules.
 * Finally it adds a workspace loader module that depends on every collected name, so Prism starts
 * it after all of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Lib.Utils.Helpers;
using Core.Modules.ApplicationParameter;
using Core.Modules.CustomParameterBrowser;
using Core.Modules.DriveControlPanel;
using Core.Modules.DriveControlToolbar;
using Core.Modules.DrivesInstalledBase;
using Core.Modules.FaultLogger;
using Core.Modules.HelpAbout;
using Core.Modules.Menubar;
using Core.Modules.Monitor;
using Core.Modules.OfflineModules;
using Core.Modules.OfflineModules.OfflineDriveContainer;
using Core.Modules.OpcServer;
using Core.Modules.ParameterBrowser;
using Core.Modules.PSL2Logger;
using Core.Modules.Repository;
using Core.Modules.StartupSenderService;
using Core.Modules.StatusWindow;
using Core.Modules.WindowManager;
using Core.Modules.WorkSpace;
using Core.Services;
using Core.Utils.Modularity;
using CorePro.Modules.BackupRestore;
using CorePro.Modules.DriveNavigation;
using CorePro.Modules.WorkSpace;
using ExternalApi;

namespace Bootstrap
{
    internal partial class AppBootstrapper : BaseBootstrapper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ConfigureContainer()
        {
            // The global info provider is assigned before anything is registered, so it is in
            // place even if the registrations below throw.
            GlobalInfo.Info = new GlobalInfoProvider();
            try
            {
                // A container-controlled lifetime makes the container hand out one shared instance
                // of each macro service for its whole lifetime.
                Container.RegisterType<IMacroRun, MacroRun>(new ContainerControlledLifetimeManager());
                Container.RegisterType<IMacroCompiler, MacroCompiler>(new ContainerControlledLifetimeManager());
                Container.AddNewExtension<ExternalApiBootstrapperExtension>();
            }
            catch (Exception ex)
            {
                // A failed registration is only logged; startup goes on, and the base
                // configuration below still runs.
                logger.Error(ex.Message + GetResourceString(826) + ex.ToString());
            }
            // The base configuration runs last, after this class's own registrations are in the
            // container.
            base.ConfigureContainer();
        }

        protected override string AdobeReaderInstallPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Read from the application's settings, so it can change without rebuilding.
                return Apps.ProLevel.Properties.Settings.Default.AdobeReaderInstallPath;
            }
        }

        protected override string AppTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetResourceString(832);
            }
        }

        protected override ApplicationDeployType DeployType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A fixed value: this bootstrapper always reports an online deployment.
                return ApplicationDeployType.Online;
            }
        }

        protected override ApplicationDeployTypeDisplayFormat DisplayFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ApplicationDeployTypeDisplayFormat.NameTypeInBrackets;
            }
        }

        protected override string RCVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return string.Empty;
            }
        }

        protected override int PollingInterval
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Taken from application settings, not computed.
                return Apps.ProLevel.Properties.Settings.Default.PollingIntervall;
            }
        }

        protected override bool IsProVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Always true for this bootstrapper.
                return true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override IModuleCatalog CreateModuleCatalog()
        {
            ModuleCatalog moduleCatalog = new ModuleCatalog();
            // Collects the module names that the final workspace loader module will depend on;
            // each built-in module registration is followed by an add to this list.
            List<string> list = new List<string>();

            // In Prism, any strings after the type in AddModule name the modules this module
            // depends on, so it is initialized only after those modules.
            moduleCatalog.AddModule(typeof(OpcServerModule));
            list.Add(GetResourceString(872));
            moduleCatalog.AddModule(typeof(DriveNavigationProModule), GetResourceString(906), GetResourceString(940), GetResourceString(970));
            list.Add(GetResourceString(1006));
            moduleCatalog.AddModule(typeof(MenubarModule), GetResourceString(872));
            list.Add(GetResourceString(940));
            moduleCatalog.AddModule(typeof(DriveControlPanelModule));
            list.Add(GetResourceString(1058));
            moduleCatalog.AddModule(typeof(DriveControlToolbarModule), GetResourceString(1058));
            list.Add(GetResourceString(1108));
            moduleCatalog.AddModule(typeof(WindowManagerModule), GetResourceString(940));
            list.Add(GetResourceString(1162));
            moduleCatalog.AddModule(typeof(WorkSpaceModule), GetResourceString(1162), GetResourceString(940));
            moduleCatalog.AddModule(typeof(DriveStatusModule), GetResourceString(1006));
            list.Add(GetResourceString(1204));
            moduleCatalog.AddModule(typeof(CustomParameterBrowserModule));
            list.Add(GetResourceString(1242));
            moduleCatalog.AddModule(typeof(MonitorModule), GetResourceString(872), GetResourceString(906), GetResourceString(940));
            list.Add(GetResourceString(1302));
            moduleCatalog.AddModule(typeof(HelpAboutModule));
            list.Add(GetResourceString(1332));
            moduleCatalog.AddModule(typeof(FaultLoggerModule), GetResourceString(940), GetResourceString(1162), GetResourceString(1006));
            list.Add(GetResourceString(1366));
            moduleCatalog.AddModule(typeof(RepositoryModule), GetResourceString(872));
            list.Add(GetResourceString(970));
            moduleCatalog.AddModule(typeof(ParameterBrowserModuleV2), GetResourceString(1006));
            list.Add(GetResourceString(1404));
            moduleCatalog.AddModule(typeof(BackupRestoreModule), GetResourceString(1006));
            list.Add(GetResourceString(1456));
            moduleCatalog.AddModule(typeof(ApplicationParameterModule), GetResourceString(1302));
            list.Add(GetResourceString(1498));
            moduleCatalog.AddModule(typeof(PSL2LoggerModule));
            list.Add(GetResourceString(1554));
            moduleCatalog.AddModule(typeof(SupportPackageModule));
            list.Add(GetResourceString(1590));
            moduleCatalog.AddModule(typeof(OfflineDriveContainerModule));
            list.Add(GetResourceString(1634));
            moduleCatalog.AddModule(typeof(DrivesInstalledBaseModule), GetResourceString(1006), GetResourceString(1162), GetResourceString(940));
            list.Add(GetResourceString(1692));
            moduleCatalog.AddModule(typeof(StartupSenderServiceModule));
            list.Add(GetResourceString(1746));

            FileInfo fileInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
            // External modules are looked for first in the modules folder next to the running
            // executable. The catalog and the name list are passed by reference, so the callee can
            // add to them or replace them.
            LoadExternalModules(ref moduleCatalog, ref list, Path.Combine(fileInfo.Directory.FullName, ModulesPath), new[] { GetResourceString(1802) });

            // Then every folder returned from the registry is scanned the same way, in the order
            // given; if none is returned, only the local folder is used.
            foreach (string modulesPath in RegistryUtils.GetModulesPaths())
            {
                LoadExternalModules(ref moduleCatalog, ref list, modulesPath, new[] { GetResourceString(1802) });
            }

            // Added last, after the external scan, so its dependency list holds every name
            // collected above, built-in and external alike.
            moduleCatalog.AddModule(typeof(WorkSpaceLoaderModulePro), list.ToArray());
            return moduleCatalog;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppBootstrapper()
        {
            // The library is initialized before the base bootstrapper receives this instance.
            LibraryInitializer.Initialize();
            InitializeBootstrapper(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetResourceString(int id)
        {
            // All titles and module names in this class are looked up by numeric id through this
            // single helper.
            return ResourceStrings.GetString(id);
        }
    }
}
