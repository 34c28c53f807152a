/*
 * Sets up a Prism/Unity WPF application: it registers shared services in the Unity container,
 * builds and shows the shell window, and then loads modules, but only if the shell came up.
 * Derived bootstrappers supply the title, deploy type, display format, polling interval, release
 * version and Adobe Reader path through abstract properties. Prism calls ConfigureContainer first,
 * then CreateShell, which fills the static InstanceContainer and Helpers state before resolving
 * IShell, then InitializeShell and finally InitializeModules. InitializeShell and
 * InitializeModules share the ManualLayoutSetup flag. LoadExternalModules lets a subclass merge
 * modules found in a directory into its own catalog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Core.Common;
using Core.Events;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Services;
using Core.UserControls;
using Core.UserControls.Dialogs;
using Core.Utils.Modularity;
using log4net;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Unity.Lifetime;
using Unity.Injection;
using PdfControlLibrary;

namespace Core.Utils.Modularity
{
    public abstract class BaseBootstrapper : UnityBootstrapper
    {
        /// <summary>
        /// One instance serves as Prism's logger, the Core.Lib static logger and the registered
        /// ICustomLogger, so all three write through the same log4net wrapper.
        /// </summary>
        protected CustomLoggerLog4Net logger = new CustomLoggerLog4Net();

        /// <summary>
        /// Stays false until InitializeShell has finished every step; InitializeModules reads it to
        /// decide whether modules load at all.
        /// </summary>
        private bool ManualLayoutSetup;

        protected abstract string AdobeReaderInstallPath { get; }
        protected abstract string AppTitle { get; }
        protected abstract Helpers.ApplicationDeployType DeployType { get; }
        protected abstract Helpers.ApplicationDeployTypeDisplayFormat DisplayFormat { get; }
        protected abstract int PollingInterval { get; }
        protected abstract string RCVersion { get; }

        /// <summary>
        /// In this class the value only prefixes log messages; it is never used as a directory.
        /// </summary>
        protected static string ModulesPath
        {
            get
            {
                return "Modules";
            }
        }

        #region ParsingError

        /// <summary>
        /// Publishes the normal skin with an empty payload and the small font size; with a null
        /// aggregator nothing is published.
        /// </summary>
        protected static void SetDefaultSkin(IEventAggregator eventAggregator)
        {
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<WindowSkinNormal>().Publish(string.Empty);

                eventAggregator.GetEvent<FontSizeChangingEventArgs>().Publish(FontSizeEnum.Small);
            }
        }

        /// <summary>
        /// Shows the parsing error.
        /// </summary>
        /// <param name="message">The message.</param>
        protected static void ShowParsingError(string message)
        {
            // Null or empty messages produce no dialog.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            TorvimexMessageBox torvimexMessageBox = new TorvimexMessageBox();

            double X = 0;
            double Y = 0;

            // The dialog is sized to the measured text, and the cast to int truncates fractions,
            // e.g. 412.7 by 96.3 becomes 412 by 96.
            torvimexMessageBox.GetStringDrawingSize(message, out X, out Y);
            torvimexMessageBox.DialogHeight = (int)Y;
            torvimexMessageBox.DialogWidth = (int)X;
            torvimexMessageBox.MessageText = message;
            torvimexMessageBox.ShowButtons = DialogEnums.ButtonShowType.Ok;
            torvimexMessageBox.CreateCustomWindow(null, true, true);
        }

        #endregion ParsingError

        #region Bootstrapper

        protected override void ConfigureContainer()
        {
            // Set before any registration, so code that runs during container setup already logs
            // through this instance.
            Core.Lib.BaseClass.Logger.Instance = logger;

            // Registered before base.ConfigureContainer, which only adds Prism's defaults for
            // types not yet registered, so this initializer replaces the default one.
            this.Container.RegisterType<IModuleInitializer, CustomModuleInitializer>(new ContainerControlledLifetimeManager());

            this.Container.RegisterInstance<IGlobalInfo>(GlobalInfo.Info);
            this.Container.RegisterInstance<ICustomLogger>(logger);

            this.Container.RegisterType<IPdfManual, PDFManual>();

            this.Container.RegisterType<PdfControlLibrary.IPdfLaunchManager, PdfControlLibrary.PdfLaunchManager>();

            this.Container.RegisterType<IShell, ShellLayout>(new ContainerControlledLifetimeManager());

            // PerResolve gives one PdfViewer per resolve call, shared only among objects built in
            // that same call.
            this.Container.RegisterType<IPdfViewer, PdfViewer>(new PerResolveLifetimeManager());

            // The concrete type gets a container-controlled lifetime and explicit constructor
            // arguments: the logger resolved at this point, the container itself and the
            // subclass's Adobe Reader path.
            this.Container.RegisterType<PdfControlLibrary.PdfLaunchManager>(new ContainerControlledLifetimeManager(), new InjectionConstructor(this.Container.Resolve<Core.Lib.Interface.ICustomLogger>(), this.Container, this.AdobeReaderInstallPath));

            this.Container.RegisterType<ILogFilesProvider, LogFilesProvider>();

            this.Container.RegisterType<IDriveLanguages, DriveLanguages>(new ContainerControlledLifetimeManager());
            this.Container.RegisterType<IProgressWindow, ProgressDialogHelper>(new ContainerControlledLifetimeManager());

            // Both extensions are added after the registrations above and before the base
            // registrations.
            this.Container.AddNewExtension<CoreLibBootstrapperExtension>();
            this.Container.AddNewExtension<CoreBootstrapperExtension>();

            base.ConfigureContainer();
        }

        protected override ILoggerFacade CreateLogger()
        {
            return this.logger;
        }

        /// <summary>
        /// The static state must be filled before the shell is resolved, so
        /// StartShellInitialization runs first.
        /// </summary>
        protected override DependencyObject CreateShell()
        {
            this.StartShellInitialization();

            // Get the view for the application
            return Container.Resolve<IShell>() as DependencyObject;
        }

        /// <summary>
        /// If InitializeShell returned early, because the shell is not an IShell or ShowView
        /// returned false, no module is initialized.
        /// </summary>
        protected override void InitializeModules()
        {
            if (!this.ManualLayoutSetup)
            {
                return;
            }

            base.InitializeModules();
        }

        /// <summary>
        /// Initialize shell
        /// </summary>
        protected override void InitializeShell()
        {
            // Reset first, so the flag only turns true when every step below succeeds.
            this.ManualLayoutSetup = false;

            base.InitializeShell();

            IShell shell = this.Shell as IShell;

            if (shell == null)
            {
                return;
            }

            string message;

            // Parser für die Startup Parameter aufrufen
            this.Container.Resolve<StartupArgsParser>().Parse(GlobalInfo.Args, out message);

            // A parse error is only shown; startup still goes on with the shell.
            if (!string.IsNullOrWhiteSpace(message))
            {
                ShowParsingError(message);
            }

            // These statics are filled in before the view is shown.
            Helpers.MainWindow = shell as Window;
            Helpers.VersionInformation = GlobalInfo.Info.AppVersion;
            ThreadUtil.UiDispatcher = shell.Dispatcher;
            shell.Title = Helpers.ApplicationTitleWithVersion(this.DisplayFormat, this.RCVersion);

            this.logger.Info(shell.Title);

            // When the view refuses to show, the shell is closed and the flag stays false, which
            // stops module initialization.
            if (!shell.ShowView())
            {
                shell.ForceCloseView();

                return;
            }

            shell.SetPollingInterval(this.PollingInterval);

            // Queued on the UI dispatcher at Normal priority; it uses the aggregator that
            // StartShellInitialization stored.
            ThreadUtil.ExecuteInUiThread(new Action(() => SetDefaultSkin(InstanceContainer.EventAggregator)), DispatcherPriority.Normal);

            // Set last, so it is true only when the shell was shown and configured.
            this.ManualLayoutSetup = true;
        }

        #endregion Bootstrapper

        #region ExternalModules

        /// <summary>
        /// Loads the external modules, if found
        /// </summary>
        /// <param name="catalog">modulecatalog of the application</param>
        /// <param name="modules">list of modules that are already added</param>
        /// <param name="path">path where to look for modules</param>
        protected void LoadExternalModules(ref ModuleCatalog catalog, ref List<string> modules, string path, params string[] excludedModuleTypes)
        {
            // A null catalog, a null module list, an empty path or a missing directory all return
            // without loading anything or logging.
            if (catalog == null)
            {
                return;
            }

            if (modules == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            try
            {
                if (!new DirectoryInfo(path).Exists)
                {
                    return;
                }

                DirectoryModuleCatalog directoryModuleCatalog = new DirectoryModuleCatalog();
                directoryModuleCatalog.ModulePath = path;

                this.logger.Info($"{ModulesPath} from path:{path}");

                directoryModuleCatalog.Load();

                foreach (IModuleCatalogItem item in directoryModuleCatalog.Items)
                {
                    ModuleInfo moduleInfo = item as ModuleInfo;

                    // Items that are not ModuleInfo are ignored, and a module is excluded when its
                    // type string starts with any excluded prefix, ignoring case; e.g. the prefix
                    // "demo.tools" skips "Demo.Tools.MainModule, Demo.Tools".
                    if (moduleInfo != null && !excludedModuleTypes.Any(x => moduleInfo.ModuleType.StartsWith(x, StringComparison.OrdinalIgnoreCase)))
                    {
                        try
                        {
                            string moduleName = moduleInfo.ModuleName;

                            // Names already in the list are skipped, so when several paths are
                            // loaded one after another, the first path that holds a module name
                            // wins.
                            if (modules.Contains(moduleName))
                            {
                                continue;
                            }

                            modules.Add(moduleName);
                            catalog.Items.Add(moduleInfo);

                            this.logger.Info($"Added module: {moduleName}");
                        }
                        catch (System.Exception e)
                        {
                            // A failure on one module is logged at Info level and the loop goes on
                            // with the next item.
                            this.logger.Info(string.Format("LoadExternalModules Exception: '{0}', '{1}'", e.GetType().ToString(), moduleInfo.ModuleName));
                        }
                    }
                }

                this.logger.Info($"End {ModulesPath} from path:{path}");
            }
            catch (System.Exception ex)
            {
                // Any other failure, such as one during directory scanning, is logged as an error;
                // modules added before it stay in the catalog.
                this.logger.Error($"{ModulesPath} generic exception: {ex.Message} ");
            }
        }

        #endregion ExternalModules

        #region ShellBaseCall

        /// <summary>
        /// Fills the static helpers and instance containers that other code reads once the shell
        /// exists; it runs from CreateShell, after the container is configured.
        /// </summary>
        private void StartShellInitialization()
        {
            // Applikationstitel
            Helpers.ApplicationTitle = this.AppTitle;

            // Packaging Type
            Helpers.ApplDeployType = this.DeployType;

            // Factory Container EventAggregator
            InstanceContainer.UnityContainer = this.Container;
            // The aggregator resolved here is also handed to Core.Lib's FactoryInstanceContainer,
            // so both static holders share one event bus.
            InstanceContainer.EventAggregator = this.Container.Resolve<IEventAggregator>();

            // Init
            InstanceContainer.DriveLanguages = this.Container.Resolve<IDriveLanguages>();
            // Resolved as a concrete type.
            InstanceContainer.ParameterUpdater = this.Container.Resolve<ParameterUpdater>();

            // The toolbar starts out enabled.
            InstanceContainer.DisableToolBar = false;

            Core.Lib.Utils.FactoryInstanceContainer.EventAggregator = InstanceContainer.EventAggregator;

            Core.Lib.Utils.FactoryInstanceContainer.ProgressDialog = this.Container.Resolve<IProgressWindow>();
        }

        #endregion ShellBaseCall
    }
}
