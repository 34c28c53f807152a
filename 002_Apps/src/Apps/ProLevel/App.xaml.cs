namespace Apps.ProLevel
{
    using System;
    using System.IO.Abstractions;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;
    using Core.Lib.Utils;
    using Core.Services;
    using Core.Utils;
    using Unity;
    using Microsoft.Practices.Prism.UnityExtensions;
    using Core.Common;
    using Core.Lib.Emailing;
    using Core.Lib.Threading;
    using Core.Lib.UsageAnalytics;
    using Core.Properties;
    using Core.Lib.BaseClass;

    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public class App : Application
    {
        /// <summary>
        ///     The bootstrapper
        /// </summary>
        private Bootstrapper _bootstrapper;

        private ExceptionHandler _exceptionHandler;

        /// <summary>
        /// Ensures <see cref="InitializeComponent"/> is only executed once.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// Initializes a new instance of the <see cref="App"/> class.
        /// </summary>
        public App()
        {
            // Register handlers for exceptions that escape the dispatcher thread
            // (e.g. background, timer-driven, or Task.Run continuations).
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            // Register handlers for exceptions raised inside Task continuations that
            // were never observed (e.g. fire-and-forget async). Without this, those
            // exceptions are swallowed by the runtime and produce no log entry.
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Application.Startup" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.StartupEventArgs" /> that contains the event data.</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            _exceptionHandler = new ExceptionHandler(DriveUserVersion.Pro, new FileSystem(), new ErrorDialogProvider(new DispatcherProxy()), new EmailSender(new FileSystem()));

            // Parse command line arguments
            if (e.Args.Length == 0)
            {
                GlobalInfo.Args = new DriveComposerArguments(new FileSystem());
            }
            else
            {
                GlobalInfo.Args = new DriveComposerArguments(e.Args, new FileSystem());
            }

            base.OnStartup(e);

            try
            {
                _bootstrapper = new Bootstrapper();
                _bootstrapper.Run();

                try
                {
                    // Record the current initialization state
                    var coreSettings = _bootstrapper.Container.Resolve<ICoreSettings>();
                    coreSettings.FirstTime = false;
                    coreSettings.Save();
                }
                catch (Exception settingsException)
                {
                    Logger.Instance.Error(settingsException.ToString());
                }
            }
            catch (Exception exp)
            {
                try
                {
                    Logger.Instance.Error("" + exp.Message);
                }
                catch (Exception)
                {
                }

                Shutdown();
                return;
            }

            try
            {
                if (InstanceContainer.IsClosing)
                {
                    var monitorModuleInstance = InstanceContainer.MonitorModuleInstance;
                    if (monitorModuleInstance != null)
                    {
                        monitorModuleInstance.ShutDown();
                    }
                }
                else
                {
                    Helpers.MainWindow.Visibility = Visibility.Visible;

                    CheckForUpdate();

                    // Initialize the monitor module instance
                    InstanceContainer.MonitorModuleInstance.InitialiseMonitor();
                }
            }
            catch (Exception exp)
            {
                Logger.Instance.Error("" + exp.Message);
            }
        }

        private void CheckForUpdate()
        {
            // Trigger the analytics post-start
            if (_bootstrapper.Container.IsRegistered(typeof(IUsageAnalyticsCollector)))
            {
                var usageAnalyticsCollector = _bootstrapper.Container.Resolve<IUsageAnalyticsCollector>();
                usageAnalyticsCollector.GetUserConsentForAppInsight();
                usageAnalyticsCollector.PublishApplicationInfo();
            }
            else
            {
                Logger.Instance.Error("");
            }
        }

        /// <summary>
        /// Forwards an exception to both the usage analytics collector and the
        /// <see cref="ExceptionHandler"/>. Each step is independently guarded so
        /// a failure in one path never prevents the other from executing.
        /// </summary>
        /// <param name="ex">The exception to report. May be <c>null</c>.</param>
        /// <param name="stopProgram">
        /// Passed through to <see cref="ExceptionHandler.HandleException"/> to indicate
        /// whether the application should terminate after the dialog closes.
        /// </param>
        private void SendException(Exception ex, bool stopProgram)
        {
            if (ex == null)
            {
                return;
            }

            try
            {
                var usageAnalyticsCollector = _bootstrapper.Container.Resolve<IUsageAnalyticsCollector>();

                if (usageAnalyticsCollector == null)
                {
                }
                else
                {
                    usageAnalyticsCollector.PublishException(ex);
                }
            }
            catch
            {
            }

            try
            {
                _exceptionHandler.HandleException(ex, stopProgram);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Catches exceptions that are not handled on any thread of the application domain
        /// and reports them without stopping the program.
        /// </summary>
        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                SendException(e?.ExceptionObject as Exception, false);
            }
            catch
            {
                // Guard against a failure inside the handler itself
            }
        }

        private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                SendException(e?.Exception, false);
            }
            catch
            {
                // Guard against a failure inside the handler itself
            }
        }

        /// <summary>Catch method for unhandled exceptions</summary>
        /// <param name="sender">Object which raised the event</param>
        /// <param name="e">Event Arguments</param>
        /// <see href="https://msdn.microsoft.com/en-us/library/system.windows.application.dispatcherunhandledexception.aspx">
        /// Application.DispatcherUnhandledException Event
        /// </see>
        protected void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                SendException(e?.Exception, true);
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                // Stop the application from crashing out
                if (e != null)
                {
                    e.Handled = true;
                }

                try
                {
                    if (InstanceContainer.MonitorModuleInstance != null)
                    {
                        InstanceContainer.MonitorModuleInstance.ShutDown();
                    }
                }
                catch
                {
                }

                Shutdown();
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;

            DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            System.Uri resourceLocater = new System.Uri("/Apps.ProLevel;component/app.xaml", System.UriKind.Relative);
            LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.STAThreadAttribute()]
        public static void Main() {
            // Start splash screen
            SplashScreen splashScreen = new SplashScreen(Core.Resources.Resources.app_drivecomposer_icon);
            splashScreen.Show(true);

            // Start application
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
