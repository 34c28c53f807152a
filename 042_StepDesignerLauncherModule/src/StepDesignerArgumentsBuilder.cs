using System.Collections.Generic;

namespace StepDesignerLauncherModule
{
    /// <summary>
    /// This class is used to build the arguments that are passed to the Step Designer.
    /// </summary>
    public class StepDesignerArgumentsBuilder
    {
        // Constant for the standard step designer launch mode argument.
        private const string LaunchModeArgument = "Launch Mode";
        // Constant for the standard step designer package to load argument.
        private const string PackageToLoadArgument = "Package Path";
        // Constant for the standard step designer project to open argument.
        private const string ProjectPathArgument = "Project Path";
        // Constant for the standard step designer step to open argument.
        private const string StepToOpenArgument = "Step To Open";

        // The list of arguments that will be passed to the Step Designer.
        private readonly List<string> _args;

        /// <summary>
        /// Constructor.
        /// </summary>
        public StepDesignerArgumentsBuilder()
        {
            // Arguments appear in the order the setters are called.
            _args = new List<string>();
        }

        /// <summary>
        /// Builds and returns the argument list.
        /// </summary>
        /// <returns>The arguments to pass to Step Designer.</returns>
        public string[] Build()
        {
            // ToArray returns a copy, so setters called after Build do not change an array already
            // handed out. For example, SetMode("A").SetStepToOpen("B") builds { "Launch Mode",
            // "A", "Step To Open", "B" }.
            return _args.ToArray();
        }

        /// <summary>
        /// Adds the 'Launch Mode' argument to the Step Designer.
        /// </summary>
        /// <param name="mode">The launch mode to set.</param>
        /// <returns>This.</returns>
        public StepDesignerArgumentsBuilder SetMode(string mode)
        {
            // Each option is stored as two entries, the switch name followed by its value, so the
            // array alternates name and value.
            _args.Add(LaunchModeArgument);
            // The value is added as given, including null or empty. Calling a setter twice adds a
            // second pair rather than replacing the first.
            _args.Add(mode);
            return this;
        }

        /// <summary>
        /// Adds the 'Package to Load' argument to the Step Designer.
        /// </summary>
        /// <param name="packageToLoad">The step package to load. If the option is used this should be the full path to the package.</param>
        /// <returns>This.</returns>
        public StepDesignerArgumentsBuilder SetPackageToLoad(string packageToLoad)
        {
            _args.Add(PackageToLoadArgument);
            _args.Add(packageToLoad);

            return this;
        }

        /// <summary>
        /// Sets the 'Project Path' argument for Step Designer.
        /// </summary>
        /// <param name="newProjectPath">The project path to open. This should be the full path to the project file.</param>
        /// <returns>This.</returns>
        public StepDesignerArgumentsBuilder SetProjectToOpen(string newProjectPath)
        {
            _args.Add(ProjectPathArgument);
            _args.Add(newProjectPath);

            return this;
        }

        /// <summary>
        /// Sets the starting step to open for Step Designer.
        /// </summary>
        /// <param name="stepToOpen">The step name to open.</param>
        /// <returns>This.</returns>
        public StepDesignerArgumentsBuilder SetStepToOpen(string stepToOpen)
        {
            _args.Add(StepToOpenArgument);
            _args.Add(stepToOpen);

            return this;
        }
    }
}
