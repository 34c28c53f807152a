using System;
using System.Collections.Generic;

namespace DriveStartupLauncherModule
{
    /// <summary>
    /// Accumulates name/value pairs in call order; each setter appends, so calling a setter twice
    /// yields the argument twice.
    /// </summary>
    public class DriveStartupArgumentsBuilder
    {
        private const int _indexNotFound = -1;

        /// <summary>
        /// Argument names come from a lookup by index at type initialization; the indexes here are
        /// only keys into that lookup.
        /// </summary>
        private static readonly string _mode = GetArgumentName(0);
        private static readonly string _CommissioningMode = GetArgumentName(14);
        private static readonly string _projectToOpen = GetArgumentName(26);
        private static readonly string _packageToOpen = GetArgumentName(60);
        private static readonly string _stepToOpen = GetArgumentName(92);
        private static readonly string _disableStepDefinitionValidation = GetArgumentName(118);
        private static readonly string _activeValue = GetArgumentName(180);
        private static readonly string _FileToOpen = GetArgumentName(194);

        private readonly List<string> _arguments;

        public DriveStartupArgumentsBuilder()
        {
            _arguments = new List<string>();
        }

        /// <summary>
        /// Order matters: the file argument is always first, then mode, then any project, package,
        /// step and validation values copied from the incoming list.
        /// </summary>
        public DriveStartupArgumentsBuilder(string projectFile, List<string> arguments)
        {
            _arguments = new List<string>();
            SetFileToOpen(projectFile);
            // ParseValue returns false when the mode name is absent or has no value after it, so a
            // fallback mode is always present.
            if (!ParseValue(arguments, _mode, SetMode))
            {
                // If no mode paramter is recieved - set commissioning mode as the default
                SetMode(_CommissioningMode);
            }
            // Arguments missing from the input are skipped rather than added with an empty value.
            ParseValue(arguments, _projectToOpen, SetProjectToOpen);
            ParseValue(arguments, _packageToOpen, SetPackageToLoad);
            ParseValue(arguments, _stepToOpen, SetStepToOpen);
            ParseValue(arguments, _disableStepDefinitionValidation, SetStepDefinitionValidation);
        }

        /// <summary>
        /// Returns a fresh array each call; later setter calls do not change arrays already built.
        /// </summary>
        public string[] Build()
        {
            return _arguments.ToArray();
        }

        /// <summary>
        /// Allows to set an arbitrary file to be opened upon startup
        /// </summary>
        /// <param name="file">the file, that should be opened</param> 
        /// <returns>An instance of the <see cref="DriveStartupArgumentsBuilder"/>Drive Start argument builder</returns>
        public DriveStartupArgumentsBuilder SetFileToOpen(string file)
        {
            return AddArgument(_FileToOpen, file);
        }

        /// <summary>
        /// Sets commissioning or debug mode, according to the given string
        /// </summary>
        /// <param name="mode">indicates the name of the mode that should be requested</param>
        /// <returns>An instance of the <see cref="DriveStartupArgumentsBuilder"/>Drive Start argument builder</returns>
        public DriveStartupArgumentsBuilder SetMode(string mode)
        {
            return AddArgument(_mode, mode);
        }

        /// <summary>
        /// Sets the package to open
        /// </summary>
        /// <param name="packageToLoad">Path to the D2D package</param>
        /// <returns>An instance of the <see cref="DriveStartupArgumentsBuilder"/>Drive Start argument builder</returns>
        public DriveStartupArgumentsBuilder SetPackageToLoad(string packageToLoad)
        {
            return AddArgument(_packageToOpen, packageToLoad);
        }

        /// <summary>
        /// Sets the project to open
        /// </summary>
        /// <param name="newProjectPath">Path to the D2D project</param>
        /// <returns>An instance of the <see cref="DriveStartupArgumentsBuilder"/>Drive Start argument builder</returns>
        public DriveStartupArgumentsBuilder SetProjectToOpen(string newProjectPath)
        {
            return AddArgument(_projectToOpen, newProjectPath);
        }

        public DriveStartupArgumentsBuilder SetStepDefinitionValidation(string value)
        {
            return AddArgument(_disableStepDefinitionValidation, value);
        }

        /// <summary>
        /// Passes the fixed active value as the value of the validation switch.
        /// </summary>
        public DriveStartupArgumentsBuilder DisableStepDefinitionValidation()
        {
            return SetStepDefinitionValidation(_activeValue);
        }

        /// <summary>
        /// Sets the step to open
        /// </summary>
        /// <param name="stepToOpen">Path to the D2D project step</param>
        /// <returns>An instance of the <see cref="DriveStartupArgumentsBuilder"/>Drive Start argument builder</returns>
        public DriveStartupArgumentsBuilder SetStepToOpen(string stepToOpen)
        {
            return AddArgument(_stepToOpen, stepToOpen);
        }


        /// <summary>
        /// Checks if argument name is present in parameters
        /// </summary>
        /// <param name="parameters">array of drive start parameters</param>
        /// <param name="argument">name of the argument to check</param>
        /// <param name="mutator">if <paramref name="argument"/> is found in the <paramref name="parameters"/> use <paramref name="mutator"/> for further actions</param>
        /// <returns>Boolean value</returns>
        private static bool ParseValue(List<string> parameters, object argument, Func<string, DriveStartupArgumentsBuilder> mutator)
        {

            if (parameters == null || argument == null || mutator == null)
            {
                return false;
            }

            // Matching is exact and case-sensitive, and only the first occurrence of the name is
            // used.
            int index = parameters.IndexOf((string)argument);
            // The value is the element right after the name, so a name in the last position or
            // followed by null counts as absent.
            if (index == _indexNotFound || index >= (parameters.Count - 1) || parameters[index + 1] == null) return false;

            mutator(parameters[index + 1]);
            return true;
        }

        /// <summary>
        /// Values are added as given, including null.
        /// </summary>
        private DriveStartupArgumentsBuilder AddArgument(string argumentName, string value)
        {
            _arguments.Add(argumentName);
            _arguments.Add(value);
            return this;
        }

        private static string GetArgumentName(int index)
        {
            return xk1WctK3HMhsbjcVhZ.xhXDFQlu3sju6LyqWN.A5FPnPbaF(index);
        }
    }
}
