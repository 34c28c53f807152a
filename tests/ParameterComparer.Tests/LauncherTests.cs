/*
 * Builds the launcher module on a Unity container that holds only the services registered before
 * modules are built. It then checks what the module registers and that shutdown disposes it.
 * NoAnalytics satisfies the analytics dependency with members that do nothing.
 */
using System;
using System.Collections.Generic;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Core.Services;
using DRAVEVIO.ParameterComparer;
using Unity;
using Xunit;

namespace ParameterComparer.Tests
{
    public class LauncherTests
    {
        [Fact]
        public void The_launcher_module_hands_on_the_launcher_of_the_hosted_comparer()
        {
            var container = new UnityContainer();
            // What the Pro shell's core registers before the modules are built.
            container.RegisterInstance<IModuleInstanceCatalog>(new ModuleInstanceCatalog());
            container.RegisterInstance<IUsageAnalyticsCollector>(new NoAnalytics());
            var module = new ParameterComparerLauncherModule.ParameterComparerLauncherModule(container);

            // Initialize registers the launcher and the comparer in the container, so they can
            // only be resolved after this call.
            module.Initialize();
            var launcher = container.Resolve<IParameterComparerLauncher>();
            var comparer = container.Resolve<IParameterComparerModule>();
            // A freshly initialized launcher must not be disposed yet, so the later checks show
            // that ShutDown did the disposing.
            Assert.False(launcher.IsDisposed);

            // Shutting the module down shuts the launcher and the comparer it hosts.
            module.ShutDown();
            Assert.True(launcher.IsDisposed);
            Assert.True(comparer.IsDisposed);
        }

        // The shell's usage analytics, which the launcher reports to.
        private sealed class NoAnalytics : IUsageAnalyticsCollector
        {
            /// <summary>
            /// Settable but unused by this test; every publish method below discards its data.
            /// </summary>
            public IUsageAnyalicstPropertiesFactory PropertiesFactory { get; set; }
            public bool IsInvalidAnalyticsKey { get; set; }
            public void GetUserConsentForAppInsight() { }
            public void OpenTelemetryDataUsageDocument() { }
            public void PublishApplicationInfo() { }
            public void PublishEventData(string eventName, IDictionary<string, string> properties = null, IDictionary<string, double> metrices = null) { }
            public void PublishException(Exception exception) { }
            public void PublishFormData(string formName, IDictionary<string, string> properties = null) { }
            public void PublishTrackTrace(string message) { }
        }
    }
}
