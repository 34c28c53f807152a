using DRAVEVIO.DriveStartup.Commands;
using Autofac;
using GuiLabs.Undo;

namespace DRAVEVIO.ParameterComparer
{
    /// <summary>
    /// Container for all major elements of the application's functionality, that should be available to all classes of Parameter Comparer.
    /// </summary>
    public class Workspace
    {
        public Workspace(ILifetimeScope container)
        {
            Container = container;
        }

        /// <summary>
        /// Each access resolves from the container, so whether callers share one instance depends
        /// on its registration.
        /// </summary>
        public ActionManager ActionManager
        {
            get => Container.Resolve<ActionManager>();
        }

        public ICommandRepository Commands
        {
            get => Container.Resolve<ICommandRepository>();
        }

        public ILifetimeScope Container { get; private set; }


        public ParameterComparerShell Shell
        {
            get => Container.Resolve<ParameterComparerShell>();
        }
    }
}
