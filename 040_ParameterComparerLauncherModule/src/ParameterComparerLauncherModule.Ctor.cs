using Unity;

namespace ParameterComparerLauncherModule
{
    public partial class ParameterComparerLauncherModule
    {
        // The launcher (IParameterComparerLauncher), created in Initialize.
        private object launcher;

        public ParameterComparerLauncherModule(IUnityContainer container)
            : base(container, "ParameterComparerLauncherModule")
        {
        }
    }

    /// <summary>
    /// The launcher's log texts.
    /// </summary>
    internal static class LauncherMessageResource
    {
        internal const string LauncherNoStepDefinitionStarting = "Starting the parameter comparer.";
        // The arguments, joined by spaces.
        internal const string LauncherStepDefinitionInputStarting = "Starting the parameter comparer with arguments: {0}";
    }
}
