/*
 * A Prism module that registers a drive start-up launcher in the Unity container and adds a
 * licence-gated Tools menu entry that launches it. On Initialize it also launches the launcher
 * with the first start-up project file given on the command line. The constructor fills the
 * launcher and command fields that Initialize, the menu command and Dispose rely on. The licence
 * provider is shared state: its licence flag gates both launch paths, and its display name is
 * rewritten on Initialize and on each language change. ShutDown and Dispose both release the
 * launcher, checking IsDisposed first and nulling the field, so a later call leaves it alone.
 */
using System;
using System.Linq;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Events;
using Core.Services;
using Core.Utils.Interfaces;
using DRAVEVIO.DriveStartup.Languages;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using DRAVEVIO.DS.DriveStartup.Core.Constants;
using System.Reflection;
using DRAVEVIO.DriveStartup;
using log4net;
using Unity;
using Unity.Lifetime;

namespace DriveStartupLauncherModule
{
    [Module(ModuleName = "DriveStartupLauncherModule")]
    [ModuleDependency(nameof(ModuleNames.MenubarModule))]
    [ModuleDependency(nameof(ModuleNames.WindowManagerModule))]
    [ModuleDependency(nameof(ModuleNames.OpcServerModule))]
    public partial class DriveStartupLauncherModule : ModuleBase, IDisposable
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(DriveStartupLauncherModule));
        private readonly ILicenseProvider _licenseProvider;
        private ILocalizationProvider _languageProvider;
        private IDriveStartupLauncher _driveStartupLauncher;
        private DelegateCommand<object> _launchCommand;
        private string _menuItem;

        /// <summary>
        /// The launcher is made over the wizard's module (one per shell) and handed to the shell's
        /// container, where the step designer takes it; the Tools menu gets the launch entry.
        /// </summary>
        public DriveStartupLauncherModule(IUnityContainer container, IMenuBar menuBar, ILicenseProvider licenseProvider, ILocalizationProvider languageProvider)
            : base(container, "DriveStartupLauncherModule")
        {
            _licenseProvider = licenseProvider;
            _languageProvider = languageProvider;
            _languageProvider.LanguageChanging += LanguageProvider_LanguageChanged;

            // The container-controlled lifetime makes every resolve of IDriveStartupModule return
            // one shared instance. This registration comes before the launcher is resolved, so the
            // launcher gets that shared instance if it asks for the interface.
            container.RegisterType<IDriveStartupModule, DriveStartupModule>(new ContainerControlledLifetimeManager());
            _driveStartupLauncher = container.Resolve<DriveStartupLauncher>();
            // Registering the already resolved object means later resolves of
            // IDriveStartupLauncher get the same launcher that this module disposes.
            container.RegisterInstance<IDriveStartupLauncher>(_driveStartupLauncher);

            // Without a control start-up licence the entry stays disabled and inactive.
            _launchCommand = new DelegateCommand<object>(AddDriveStartupToMenu, o => _licenseProvider.IsControlStartupLicensed) { IsActive = _licenseProvider.IsControlStartupLicensed };
            // The menu text is a localization key built from the module name, for example
            // "/Localization/DriveStartupLauncherModule/LaunchDriveStartup".
            _menuItem = "/Localization/" + ModuleName + "/LaunchDriveStartup";
            // With a null menu bar no entry is added, but the command is still built and held.
            menuBar?.Add(ModuleName, _menuItem, _launchCommand, null, MenubarCategory.Tools, null);
        }

        /// <summary>
        /// The module persists no state, so its serialized form is always empty.
        /// </summary>
        public override string SerializedState => string.Empty;

        /// <inheritdoc />
        public override bool CanClose() => true;

        /// <summary>
        /// Disposes the module.
        /// </summary>
        public void Dispose()
        {
            _logger.Info($"Attempting to dispose {ModuleName}");

            if (_driveStartupLauncher != null)
            {
                _logger.Info($"Attempting to dispose {nameof(_driveStartupLauncher)}");

                if (!_driveStartupLauncher.IsDisposed)
                {
                    _driveStartupLauncher.Dispose();
                }

                _driveStartupLauncher = null;
            }

            if (_languageProvider != null)
            {
                _logger.Info($"Attempting to unregister change language event from module {ModuleName}");

                // Unsubscribing stops the provider from calling back into this module, so the
                // licence name is no longer rewritten after disposal.
                _languageProvider.LanguageChanging -= LanguageProvider_LanguageChanged;
                _languageProvider = null;
            }

            _launchCommand = null;
            _menuItem = null;

            _logger.Info($"{ModuleName} was successfully disposed");
        }

        /// <inheritdoc />
        public override void Initialize()
        {
            _logger.Info($"Attempting to initialize {ModuleName}.");

            // The name is refreshed before the licence check, so an unlicensed install still gets
            // its name cleared to empty.
            UpdateLauncharName();

            if (!_licenseProvider.IsControlStartupLicensed)
            {
                return;
            }

            // Only the first start-up project (.pddz, or the older .pdd) on the command line is
            // launched; any further matching files are ignored, and with none the tool is not started at start-up.
            var fileToOpen = GlobalInfo.Args?.FilesToOpen?.FirstOrDefault(x => x.AssociatedFile == AssociatedFiles.DriveStartupProjectFile || x.AssociatedFile == AssociatedFiles.OldDriveStartupProjectFile);
            if (fileToOpen is null)
            {
                return;
            }

            // When the command-line argument list is null, the builder receives null instead of a
            // list.
            var startupArgsBuilder = new DriveStartupArgumentsBuilder(fileToOpen.FilePath, GlobalInfo.Args?.Args?.ToList());

            _driveStartupLauncher.Launch(startupArgsBuilder.Build());

            // Reached only when a launch happened; the two early returns skip this log line.
            _logger.Info($"{ModuleName} was successfully initialized.");
        }

        /// <inheritdoc />
        public override void ShutDown()
        {
            _logger.Info($"Attempting to shut down {ModuleName}.");

            if (_driveStartupLauncher is not null)
            {
                if (!_driveStartupLauncher.IsDisposed)
                {
                    _driveStartupLauncher.Dispose();
                }

                _driveStartupLauncher = null;
            }

            _logger.Info($"{ModuleName} shut down successfully!");
        }

        private string GetControlStartupName()
        {
            var applicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(4);
            return _languageProvider.GetTranslation(Strings.ControlStartupName) + Strings.ControlStartupNameAppend + applicationVersion;
        }

        /// <summary>
        /// Attached to LanguageChanging in the constructor, so the licence name is rebuilt through
        /// GetTranslation on each language switch.
        /// </summary>
        private void LanguageProvider_LanguageChanged(object sender, LanguageChangedEventArgs e) => UpdateLauncharName();

        private void UpdateLauncharName()
        {
            if (_licenseProvider.IsControlStartupLicensed)
            {
                _licenseProvider.ControlStartupName = GetControlStartupName();
            }
            else
            {
                _licenseProvider.ControlStartupName = string.Empty;
            }
        }

        /// <summary>
        /// The menu command ignores its parameter and launches without start-up arguments, unlike
        /// the command-line path in Initialize.
        /// </summary>
        private void AddDriveStartupToMenu(object obj) => _driveStartupLauncher.Launch();
    }
}
