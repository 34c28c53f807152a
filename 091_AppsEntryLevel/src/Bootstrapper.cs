/*
 * Sets up the entry-level application's startup by overriding the hooks of BaseBootstrapper.
 * ConfigureContainer fills in the global info and registers the connection type selector before
 * the base configuration runs. CreateModuleCatalog builds the Prism module catalog with
 * dependencies between modules, then adds any external modules, then adds WorkSpaceLoaderModule
 * last so that it depends on everything collected along the way. The property overrides give the
 * base class its title, deploy type, display format, polling interval and reader path, some from
 * settings and some fixed.
 */
using Apps.EntryLevel.Properties;
using Core;
using static Core.Lib.Utils.Helpers;
using Core.Services;
using Core.Utils.Modularity;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using Unity.Injection;
using static Bootstrap.Initialization.Initializer;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Apps.EntryLevel
{
    internal partial class Bootstrapper : BaseBootstrapper
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void ConfigureContainer()
        {
            // The global info and the selector are set up before base.ConfigureContainer, so both
            // are already in place when the base configuration runs.
            GlobalInfo.Info = new EntryGlobalInfo();
            // ContainerControlledLifetimeManager makes the container return the same selector
            // instance on every resolve.
            this.Container.RegisterType<IConnectionTypeSelector, Apps.EntryLevel.ConnectionTypeSelector>(new ContainerControlledLifetimeManager(), new InjectionMember[0]);
            base.ConfigureContainer();
        }

        /// <summary>
        /// The strings passed to each AddModule call are dependency names, so Prism initialises
        /// those modules first. Every entry in stringList becomes a dependency of the loader module
        /// added at the end.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override IModuleCatalog CreateModuleCatalog()
        {
            ModuleCatalog moduleCatalog = new ModuleCatalog();
            List<string> stringList = new List<string>();

            // Modules given an empty array have no dependencies and can be initialised in any
            // order relative to the others.
            moduleCatalog.AddModule(typeof(Core.Modules.OpcServer.OpcServerModule), new string[0]);
            stringList.Add(GetString(1068));
            moduleCatalog.AddModule(typeof(Core.Modules.DriveNavigation.DriveNavigationModule), GetString(1102), GetString(1136));
            stringList.Add(GetString(1166));
            moduleCatalog.AddModule(typeof(Core.Modules.Menubar.MenubarModule), GetString(1068));
            stringList.Add(GetString(1136));
            moduleCatalog.AddModule(typeof(Core.Modules.DriveControlPanel.DriveControlPanelModule), GetString(1068));
            stringList.Add(GetString(1212));
            moduleCatalog.AddModule(typeof(Core.Modules.DriveControlToolbar.DriveControlToolbarModule), GetString(1068));
            stringList.Add(GetString(1262));
            moduleCatalog.AddModule(typeof(Core.Modules.WindowManager.WindowManagerModule), GetString(1136));
            stringList.Add(GetString(1316));
            moduleCatalog.AddModule(typeof(Core.Modules.WorkSpace.WorkSpaceModule), GetString(1316), GetString(1136));
            stringList.Add(GetString(1102));
            moduleCatalog.AddModule(typeof(Core.Modules.StatusWindow.DriveStatusModule), new string[0]);
            stringList.Add(GetString(1358));
            moduleCatalog.AddModule(typeof(Core.Modules.CustomParameterBrowser.CustomParameterBrowserModule), new string[0]);
            stringList.Add(GetString(1396));
            moduleCatalog.AddModule(typeof(Core.Modules.Monitor.MonitorModule), GetString(1068), GetString(1102), GetString(1136));
            stringList.Add(GetString(1456));
            moduleCatalog.AddModule(typeof(Core.Modules.HelpAbout.HelpAboutModule), new string[0]);
            stringList.Add(GetString(1486));
            moduleCatalog.AddModule(typeof(Core.Modules.FaultLogger.FaultLoggerModule), GetString(1136), GetString(1316));
            stringList.Add(GetString(1520));
            moduleCatalog.AddModule(typeof(Core.Modules.ParameterBrowser.ParameterBrowserModuleV2), GetString(1166), GetString(1558));
            stringList.Add(GetString(1594));
            moduleCatalog.AddModule(typeof(Core.Modules.Repository.RepositoryModule), GetString(1068));
            stringList.Add(GetString(1558));
            moduleCatalog.AddModule(typeof(Core.Modules.BackupRestore.BackupRestoreEntryModule), GetString(1166));
            stringList.Add(GetString(1646));
            moduleCatalog.AddModule(typeof(Core.Modules.DrivesInstalledBase.DrivesInstalledBaseModule), GetString(1316), GetString(1136));
            stringList.Add(GetString(1698));
            moduleCatalog.AddModule(typeof(Core.Modules.StartupSenderService.StartupSenderServiceModule), new string[0]);
            stringList.Add(GetString(1752));
            // The only dependency and list entry written as literals rather than fetched through
            // GetString.
            moduleCatalog.AddModule(typeof(Core.Modules.DriveDisconnection.DriveDisconnectionModule), "DriveNavigationModule");
            stringList.Add("DriveDisconnectionModule");

            // The modules folder is found from the executing assembly's directory, not the working
            // directory, so it resolves the same wherever the process is started from.
            FileInfo assemblyFile = new FileInfo(Assembly.GetExecutingAssembly().Location);
            // The catalog and the list are passed by reference, so any names LoadExternalModules
            // adds to stringList also become dependencies of the loader module.
            base.LoadExternalModules(ref moduleCatalog, ref stringList, Path.Combine(assemblyFile.Directory.FullName, ModulesPath), new string[0]);

            // Added after everything else because its dependency array is the complete stringList,
            // which is only final once the external modules have been loaded.
            moduleCatalog.AddModule(typeof(Core.Modules.WorkSpace.WorkSpaceLoaderModule), stringList.ToArray());
            return moduleCatalog;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Bootstrapper()
        {
            Bootstrap.Initialization.Initializer.Prepare();
            KeRedwYDW5lnYvNo4Gm(this);
        }

        protected override string AdobeReaderInstallPath
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
            {
                return Settings.Default.AdobeReaderInstallPath;
            }
        }

        /// <summary>
        /// The title is fetched by integer key through GetString, not from Settings.
        /// </summary>
        protected override string AppTitle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
            {
                return GetString(1024);
            }
        }

        /// <summary>
        /// Fixed at Release, paired with the ApplicationTitle display format below, rather than
        /// read from settings.
        /// </summary>
        protected override ApplicationDeployType DeployType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
            {
                return ApplicationDeployType.Release;
            }
        }

        protected override ApplicationDeployTypeDisplayFormat DisplayFormat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
            {
                return ApplicationDeployTypeDisplayFormat.ApplicationTitle;
            }
        }

        protected override string RCVersion
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Read from the PollingIntervall setting, so changing the interval needs no code change.
        /// </summary>
        protected override int PollingInterval
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
            {
                return Settings.Default.PollingIntervall;
            }
        }

        /// <summary>
        /// Casts the lookup's result to string. A null result passes through as null, and a result
        /// of any other type throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GetString(int e) => (string)Resources2.SettingKeys.ol99ukmDA(e);
    }
}
