/*
 * Starts and tears down the Drive Start-Up window, building its dependency container anew on each
 * launch. Start logs runtime details, parses the arguments (and stops if that fails), shows a
 * splash screen, wraps the Unity container in a base bootstrapper and then a mode-specific one,
 * applies the language setting, and shows the shell resolved from that container. Once the shell
 * is shown, InitProject loads a package or opens a project file and can move to a named step. When
 * the shell closes, recent-project data is saved, DriveStartupClosed is raised, and the shell and
 * container are disposed so Start can run again.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Modes.Commissioning;
using DRAVEVIO.DriveStartup.Modes.Production;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.ProjectManager;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.Model;
using Autofac;
using Unity;
using DRAVEVIO.DriveStartup.Properties;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Packaging;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup
{
    public class DriveStartupModule : IDriveStartupModule, IDisposable
    {
        /// <summary>
        /// Decides which bootstrapper CreateContainer builds. It is readonly and set here, so it
        /// stays Commissioning for the module's whole lifetime.
        /// </summary>
        private readonly DriveStartupMode startupMode = DriveStartupMode.Commissioning;

        /// <summary>
        /// Created in Start and disposed either when the shell closes or in Dispose, so it is null
        /// between runs.
        /// </summary>
        private Bootstraper _container;

        private bool _isDisposed;

        /// <summary>
        /// Built in the constructor from application settings, because Start and GetArguments log
        /// before any container exists.
        /// </summary>
        private IDSLoggerManager _logger;

        /// <summary>
        /// A non-null shell that is not disposed is the only test IsRunning and
        /// DisplayReLaunchWarning use for a live session.
        /// </summary>
        private DriveStartupShellBase _shell;

        private IUnityContainer _unity;

        /// <summary>
        /// Kept from Start because InitProject reads it later, when the shell's Shown event fires.
        /// </summary>
        private DriveStartupArguments _driveStartupArguments;

        public DriveStartupModule(IUnityContainer unity)
        {
            _unity = unity;
            _logger = new DSLoggerManager(Settings.Default.LogDirectory, Settings.Default.LogFilePattern, new FileSystem());
        }

        public event EventHandler DriveStartupClosed;

        public bool IsDisposed => _isDisposed;

        /// <summary>
        /// Returns true without asking when no live shell exists. Otherwise it asks the user over
        /// the current shell and returns true only for an OK or Yes answer.
        /// </summary>
        public bool DisplayReLaunchWarning()
        {
            if (_shell == null ||
                _shell.IsDisposed)
            {
                return true;
            }

            var result = MessageBox.Show(_shell, "You are trying to launch Drive Start-Up while it's already running. Would you like to relaunch Drive Start-up?".Translate(), "Relaunch Drive Start-up".Translate(), MessageBoxButtons.OKCancel);
            if (result == DialogResult.OK ||
                result == DialogResult.Yes)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The flag makes repeated calls do nothing. The shell goes first, and its handlers are
        /// removed before it is disposed, so ShellClosed does not run during teardown and touch the
        /// container.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            DisposeShellSpecifics();

            DisposeContainer();

            _logger = null;

            _unity = null;

            _driveStartupArguments = null;

            _isDisposed = true;
        }

        public bool IsRunning()
        {
            return _shell != null && !_shell.IsDisposed;
        }

        /// <summary>
        /// The order matters: the container must exist before InitModeSpecifics resolves the
        /// language service from it. The culture is set before the shell is resolved, and the
        /// handlers are attached before Show so the Shown and FormClosed events are caught.
        /// </summary>
        public void Start(string[] args)
        {
            LogRuntimeInfo();
            _driveStartupArguments = GetArguments(args);

            // Null means parsing threw; the error is already logged, and nothing is started, not
            // even the splash screen.
            if (_driveStartupArguments == null)
            {
                return;
            }

            ShowSplashScreen();

            // Step definition file validation defaults to true when the arguments give no value;
            // otherwise the given value is passed through.
            var baseBootstraper = new DriveStartupBootstraperBase(_unity,
                                        _logger,
                                        _driveStartupArguments?.StepDefinitionFileValidation == null ? true : _driveStartupArguments.StepDefinitionFileValidation.GetValueOrDefault());

            _container = CreateContainer(baseBootstraper.Container);

            InitModeSpecifics();

            _shell = _container.Resolve<DriveStartupShellBase>();

            var appStarter = _container.Resolve<IAppStarter>();
            appStarter.Start();

            // Removing before adding keeps each handler attached once, even if the same shell
            // instance was subscribed before.
            _shell.Shown -= ShellVisible;
            _shell.Shown += ShellVisible;

            _shell.FormClosed -= ShellClosed;
            _shell.FormClosed += ShellClosed;

            // Registered for the shell's lifetime and unregistered first thing in ShellClosed.
            MessageBoxManager.Register();

            _shell.Show();
        }

        /// <summary>
        /// Closing the shell raises FormClosed, so the cleanup in ShellClosed runs. When no live
        /// shell exists this does nothing.
        /// </summary>
        public void Stop()
        {
            if (_shell != null &&
                !_shell.IsDisposed)
            {
                _shell.Close();
            }
        }

        private void DisposeContainer()
        {
            if (_container != null)
            {
                _container.Dispose();

                _container = null;
            }
        }

        private void DisposeShellSpecifics()
        {
            if (_shell != null)
            {
                _shell.FormClosed -= ShellClosed;
                _shell.Shown -= ShellVisible;

                _shell.Dispose();

                _shell = null;
            }
        }

        /// <summary>
        /// Loading the project is deferred until the main window is on screen, so its work and any
        /// error box come after the shell appears.
        /// </summary>
        private void ShellVisible(object sender, EventArgs e)
        {
            InitProject();
        }

        /// <summary>
        /// SaveRecentlyUsedInfo must run before DisposeContainer because it resolves its service
        /// from the container. Subscribers are told the session ended before the shell and
        /// container are released.
        /// </summary>
        private void ShellClosed(object sender, FormClosedEventArgs e)
        {
            MessageBoxManager.Unregister();

            SaveRecentlyUsedInfo();

            LogRuntimeInfo();

            if (DriveStartupClosed != null)
            {
                DriveStartupClosed(sender, new EventArgs());
            }

            DisposeShellSpecifics();

            DisposeContainer();
        }

        /// <summary>
        /// Any exception, including a null args array failing on Length, is logged and turned into
        /// a null result, which makes Start stop.
        /// </summary>
        private DriveStartupArguments GetArguments(string[] args)
        {
            DriveStartupArguments driveStartupArguments;
            try
            {
                if (args.Length == 0)
                {
                    _logger.LogInformation("No arguments passed.");
                }
                else
                {
                    _logger.LogInformation("Arguments passed: " + string.Join(" ", args));
                }

                driveStartupArguments = new DriveStartupArguments(args);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex);

                return null;
            }

            return driveStartupArguments;
        }

        /// <summary>
        /// A package argument takes precedence over a project file; with neither, only step
        /// navigation can happen. For a package, installed packages are cleared and the given one
        /// installed. When a new project path is also given, the package whose Mode equals UserMode
        /// becomes the primary package of a new project. Any failure is logged, shown to the user,
        /// and ends the application.
        /// </summary>
        private void InitProject()
        {
            IPackage imageOfSelectedPackage = null;

            try
            {
                if (!string.IsNullOrEmpty(_driveStartupArguments.Package))
                {
                    _container.Resolve<IPackageManagementService>().RemoveAllPackages();

                    _container.Resolve<PackageManagerCommand>().Execute(_driveStartupArguments.Package);

                    if (_driveStartupArguments.IsNewProjectPathSpecified)
                    {
                        var packages = _container.Resolve<IDriveStartupPackageReader>().TryRead(_driveStartupArguments.Package);
                        if (!packages.Any())
                        {
                            // The package path is passed as the exception's parameter name, so it
                            // shows up beside the message.
                            throw new ArgumentException("No Valid Package Found On", _driveStartupArguments.Package);
                        }

                        imageOfSelectedPackage = packages.FirstOrDefault(p => p.Mode.Equals(_driveStartupArguments.UserMode));
                        if (imageOfSelectedPackage == null)
                        {
                            throw new InvalidOperationException("No package found for the selected user mode.");
                        }

                        // Path.GetTempFileName creates an empty file in the temp folder and
                        // returns its path, which serves as the new project's location.
                        string projectLocation = Path.GetTempFileName();

                        var startSettings = new DriveStartupProjectInfo
                        {
                            Location = projectLocation,
                            Name = imageOfSelectedPackage.Version,
                            PackagesInformations =
                            {
                                new PackageInformation
                                {
                                    PackageVersion = imageOfSelectedPackage.Version,
                                    StepsDefinitionVersion = null,
                                    Package = imageOfSelectedPackage,
                                    IsPrimary = true,
                                    Identyfier = "__DRIVE_STARTUP_COMMISSIONING__"
                                }
                            }
                        };

                        _container.Resolve<CreateNewProjectCommand>().Execute(startSettings);
                    }
                }
                else if (_driveStartupArguments.IsProjectFileSpecified)
                {
                    _container.Resolve<ICommandRepository>().GetCommand<OpenExistingProjectCommand>().Execute(_driveStartupArguments.ProjectFile);
                }

                // Searches the root steps and their SubSteps through Descendants for the first
                // step whose DisplayName matches exactly. When nothing matches, navigation is left
                // unchanged.
                if (_driveStartupArguments.IsProjectStepToOpenSpecified)
                {
                    var navigationService = _container.Resolve<INavigationService>();
                    var idm = navigationService.RootSteps.Descendants(x => x.SubSteps).FirstOrDefault(x => x.DisplayName == _driveStartupArguments.ProjectStepToOpen);

                    if (idm != null)
                    {
                        navigationService.MoveTo(idm);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex);
                MessageBox.Show($"{"Unknown Error Occurs While Start-up driver , could not start other package".Translate()} {Environment.NewLine}{ex.Message}", "Error".Translate(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
        }

        /// <summary>
        /// The UI culture is forced to "en" for internal resources, and only the Translator culture
        /// follows the stored default language. Any failure is logged and swallowed, so startup
        /// continues with the culture as it was left.
        /// </summary>
        private void InitModeSpecifics()
        {
            // set current language for internal resources
            try
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en");

                var languageService = _container.Resolve<IApplicationLanguageService>();
                if (languageService == null)
                {
                    return;
                }

                languageService.LoadApplicationLanguageSetting();
                var langDefault = languageService.GetDefaultApplicationLanguage();

                if (langDefault != null &&
                    langDefault.CultureInfo != null)
                {
                    Translator.CurrentCultureInfo = langDefault.CultureInfo;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex);
                return;
            }
        }

        /// <summary>
        /// Shows the Splash resource image with an empty subtitle.
        /// </summary>
        private void ShowSplashScreen()
        {
            SplashScreen.VisualProperties START_SCREEN_SETTINGS = new SplashScreen.VisualProperties();

            START_SCREEN_SETTINGS.SubTitle = string.Empty;
            START_SCREEN_SETTINGS.BackGroundImage = Properties.Resources.Splash;

            SplashScreen.ShowSplashScreen(START_SCREEN_SETTINGS);
        }

        /// <summary>
        /// The null check covers a container that was already released, and TryResolve skips saving
        /// when no recently-used service is registered.
        /// </summary>
        private void SaveRecentlyUsedInfo()
        {
            IRecentlyUsedService<ProjectInfo> recentlyUsedInfo = null;
            if (_container != null && _container.TryResolve(out recentlyUsedInfo))
            {
                recentlyUsedInfo.Save();
            }
        }

        /// <summary>
        /// Wraps the base Autofac container in the bootstrapper for the current mode. A value
        /// outside the two handled modes throws InvalidEnumArgumentException.
        /// </summary>
        private Bootstraper CreateContainer(Autofac.IContainer childContainer)
        {
            switch (startupMode)
            {
                case DriveStartupMode.Production:
                    return new ProductionDriveStartupBootstraper(childContainer);
                case DriveStartupMode.Commissioning:
                    return new CommissioningDriveStartupBootstraper(childContainer);
                default:
                    throw new InvalidEnumArgumentException($"Not supported mode {startupMode}", (int)startupMode, typeof(DriveStartupMode));
            }
        }

        /// <summary>
        /// Called at both start and close. Each screen is logged with a zero-based index from the
        /// post-increment, for example "0#Screen resolution: {X=0,Y=0,Width=1920,Height=1080}" and
        /// then "1#…" for a second monitor.
        /// </summary>
        private void LogRuntimeInfo()
        {
            var screensCount = 0;

            _logger.LogRuntimeInfo();

            var screens = Screen.AllScreens;
            foreach (var screen in screens)
            {
                var DisplayEnviromentInfo = screensCount++ + "#Screen resolution: " + screen.Bounds.ToString();
                _logger.LogInformation(DisplayEnviromentInfo);
            }
        }
    }
}
