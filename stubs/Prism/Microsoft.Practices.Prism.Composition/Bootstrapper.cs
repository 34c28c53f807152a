// Stand-in for Prism 5 (Microsoft.Practices.Prism.Composition, Bootstrapper): written from the suite's callers.
using System.Diagnostics;
using System.Windows;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;

namespace Microsoft.Practices.Prism
{
    /// <summary>The start-up sequence; a container-specific subclass runs the steps in order.</summary>
    public abstract class Bootstrapper
    {
        protected ILoggerFacade Logger { get; set; }

        protected IModuleCatalog ModuleCatalog { get; set; }

        protected DependencyObject Shell { get; set; }

        public void Run() => Run(true);

        public abstract void Run(bool runWithDefaultConfiguration);

        /// <summary>A logger writing to the trace listeners.</summary>
        protected virtual ILoggerFacade CreateLogger() => new TraceLogger();

        protected virtual IModuleCatalog CreateModuleCatalog() => new ModuleCatalog();

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected abstract void ConfigureServiceLocator();

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        protected abstract void InitializeModules();

        private sealed class TraceLogger : ILoggerFacade
        {
            public void Log(string message, Category category, Priority priority)
                => Trace.WriteLine(string.Format("{0} ({1}): {2}", category, priority, message));
        }
    }
}
