/*
 * Starts, restarts and shuts down a parameter comparer module. Each public Launch overload turns
 * its parameters into an argument array through ParameterComparerArgumentsBuilder and passes it to
 * one private Launch. That method logs the arguments and starts the module on the first launch; on
 * later launches it shows the module's relaunch warning and, if that is confirmed, stops and
 * restarts the module. It then records usage. The m_dialogLaunched flag is set by each launch and
 * cleared by the module's closed event, and Shutdown unhooks that event and stops and disposes the
 * module once.
 */
using System;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.ParameterComparer;
using Core.Lib.UsageAnalytics;

namespace ParameterComparerLauncherModule
{
    public class ParameterComparerLauncher : IParameterComparerLauncher, IDisposable
    {
        protected readonly IDSLoggerManager m_loggerManager;
        private bool m_isDisposed;

        /// <summary>
        /// True from a Launch call until the module raises its closed event; decides between a
        /// plain start and the relaunch prompt.
        /// </summary>
        private bool m_dialogLaunched;
        private IParameterComparerModule m_module;
        private readonly IUsageAnalyticsCollector m_usageAnalyticsCollector;

        /// <summary>
        /// A null module is accepted; in that case no logger is taken and no closed handler is
        /// attached.
        /// </summary>
        public ParameterComparerLauncher(IParameterComparerModule module, IUsageAnalyticsCollector usageAnalyticsCollector)
        {
            m_module = module;
            if (m_module != null)
            {
                m_loggerManager = m_module.LoggerManager;
                m_module.ParameterComparerClosed += OnParameterComparerClosed;
            }
            m_usageAnalyticsCollector = usageAnalyticsCollector;
        }

        public bool IsDisposed { get => m_isDisposed; }

        /// <summary>
        /// Delegates to Shutdown, so disposing and shutting down share one guarded path and can be
        /// repeated.
        /// </summary>
        public void Dispose()
        {
            Shutdown();
        }

        /// <summary>
        /// Launch Parameter Comparer
        /// </summary>
        public void Launch()
        {
            // An empty array makes the private Launch log the no-step-definition message instead
            // of listing arguments.
            string[] launchArgument = new string[] { };
            Launch(launchArgument);
        }

        public void Launch(string stepDefinitionFileValidation)
        {
            // For example, Launch("v") builds the two-entry array [validation flag, "v"], which
            // the private Launch logs joined by a space.
            var arg = new ParameterComparerArgumentsBuilder().SetStepDefinitionFileValidation(stepDefinitionFileValidation);
            var launchArgument = arg.Build();
            Launch(launchArgument);
        }

        public void Launch(string stepDefinitionFileValidation, bool noSplashScreen)
        {
            var arg = new ParameterComparerArgumentsBuilder().SetStepDefinitionFileValidation(stepDefinitionFileValidation);
            arg?.SetNoSplashScreen(noSplashScreen);
            var launchArgument = arg.Build();
            Launch(launchArgument);
        }

        public void Launch(string stepDefinitionFileValidation, string filter)
        {
            var arg = new ParameterComparerArgumentsBuilder().SetStepDefinitionFileValidation(stepDefinitionFileValidation);
            arg.SetFilter(filter);
            var launchArgument = arg.Build();
            Launch(launchArgument);
        }

        public void Launch(string stepDefinitionFileValidation, string filter, bool noSplashScreen)
        {
            var arg = new ParameterComparerArgumentsBuilder().SetStepDefinitionFileValidation(stepDefinitionFileValidation);
            arg.SetFilter(filter).SetNoSplashScreen(noSplashScreen);
            var launchArgument = arg.Build();
            Launch(launchArgument);
        }

        public void Launch(string stepDefinitionFileValidation, string filter, string sourceDataSource, string sourceDataSourceType, string targetDataSource, string targetDataSourceType)
        {
            var arg = new ParameterComparerArgumentsBuilder().SetStepDefinitionFileValidation(stepDefinitionFileValidation);
            arg.SetFilter(filter)
                .SetSourceDataSource(sourceDataSource, sourceDataSourceType)
                .SetTargetDataSource(targetDataSource, targetDataSourceType);
            var launchArgument = arg.Build();
            Launch(launchArgument);
        }

        public void Launch(string stepDefinitionFileValidation, string filter, string sourceDataSource, string sourceDataSourceType, string targetDataSource, string targetDataSourceType, bool noSplashScreen)
        {
            var arg = new ParameterComparerArgumentsBuilder().SetStepDefinitionFileValidation(stepDefinitionFileValidation);
            arg.SetFilter(filter)
                .SetSourceDataSource(sourceDataSource, sourceDataSourceType)
                .SetTargetDataSource(targetDataSource, targetDataSourceType)
                .SetNoSplashScreen(noSplashScreen);
            var launchArgument = arg.Build();
            Launch(launchArgument);
        }

        /// <summary>
        /// Method that shutdown Parameter Comparer.
        /// </summary>
        public void Shutdown()
        {
            if (!m_isDisposed)
            {
                if (m_module != null)
                {
                    // Unsubscribes first, so a closed event raised while stopping the module no
                    // longer reaches this launcher.
                    m_module.ParameterComparerClosed -= OnParameterComparerClosed;

                    // Only a module that is not yet disposed is stopped and disposed; one that is
                    // already disposed is just released.
                    if (!m_module.IsDisposed)
                    {
                        m_module.Stop();
                        m_module.Dispose();
                    }

                    m_module = null;
                }

                // Set even when no module was given, so later calls to Shutdown or Dispose do
                // nothing.
                m_isDisposed = true;
            }
        }

        private void Launch(string[] launchArguments)
        {
            if (launchArguments.Length == 0)
            {
                m_loggerManager.LogInformation(string.Format(LauncherMessageResource.LauncherNoStepDefinitionStarting));
            }
            else
            {
                m_loggerManager.LogInformation(string.Format(LauncherMessageResource.LauncherStepDefinitionInputStarting, string.Join(" ", launchArguments)));
            }

            // On the first launch, or after the module has reported closing, the module starts
            // directly. Otherwise it is restarted with the new arguments only if
            // DisplayReLaunchWarning returns true.
            if (!m_dialogLaunched)
            {
                m_module.Start(launchArguments);
            }
            else if (m_module.DisplayReLaunchWarning())
            {
                m_module.Stop();
                m_module.Start(launchArguments);
            }

            // Set whichever branch ran, including when the relaunch warning was declined.
            m_dialogLaunched = true;

            // Recorded on every call to Launch, whether or not the module was started.
            m_usageAnalyticsCollector.PublishFormData("Parameter Comparer", null);
        }

        private void OnParameterComparerClosed(object sender, EventArgs e)
        {
            // Cleared so the next Launch starts the module without showing the relaunch warning.
            m_dialogLaunched = false;
        }
    }
}
