#region using directives

using System;

using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.Model;
#endregion

namespace DRAVEVIO.DriveStartup
{
    /// <summary>
    /// Defines all the valid arguments for the Drive Startup
    /// </summary>
    public partial class DriveStartupArguments : Arguments
    {
        // Argument names (given as "-name value"; a first value without a name is the project file)
        // and the two user modes.
        private const string NEW_PROJECT_PATH = "newProject";
        private const string PACKAGE = "package";
        private const string PROJECT_FILE = "project";
        private const string PROJECT_STEP_TO_OPEN = "step";
        private const string STEP_DEFINITION_FILE_VALIDATION = "stepDefinitionValidation";
        private const string USERMODE = "mode";
        private const string COMMISSIONING = "Commissioning";
        private const string PRODUCTION = "Production";

        /// <summary>
        /// Parses the start arguments; an unknown mode counts as commissioning (see UserMode).
        /// </summary>
        public DriveStartupArguments(string[] args)
            : base(args, PROJECT_FILE)
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance is new project path specified.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is new project path specified; otherwise, <c>false</c>.
        /// </value>
        public bool IsNewProjectPathSpecified { get { return ArgIsDefined(NEW_PROJECT_PATH); } }
     
        /// <summary>
        /// Gets a value indicating whether this instance is package specified.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is package specified; otherwise, <c>false</c>.
        /// </value>
        public bool IsPackageSpecified { get { return ArgIsDefined(PACKAGE); } }

        /// <summary>
        /// Gets a value indicating whether this instance is project file specified.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is project file specified; otherwise, <c>false</c>.
        /// </value>
        public bool IsProjectFileSpecified { get { return ArgIsDefined(PROJECT_FILE); } }

        /// <summary>
        /// Gets a value indicating whether this instance is project step to open specified.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is project step to open specified; otherwise, <c>false</c>.
        /// </value>
        public bool IsProjectStepToOpenSpecified { get { return ArgIsDefined(PROJECT_STEP_TO_OPEN); } }

        /// <summary>
        /// Gets a value indicating whether this instance is step definition file validation supplied.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is step definition file validation supplied; otherwise, <c>false</c>.
        /// </value>
        public bool IsStepDefinitionFileValidationSupplied { get { return ArgIsDefined(STEP_DEFINITION_FILE_VALIDATION); } }

        /// <summary>
        /// Gets a value indicating whether this instance is user mode supplied.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is user mode supplied; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserModeSupplied { get { return ArgIsDefined(USERMODE); } }
     
        /// <summary>
        /// Gets the new project path.
        /// </summary>
        /// <value>
        /// The new project path.
        /// </value>
        public string NewProjectPath { get { return this[NEW_PROJECT_PATH]; } }

        /// <summary>
        /// Gets the package.
        /// </summary>
        /// <value>
        /// The package.
        /// </value>
        public string Package { get { return this[PACKAGE]; } }

        /// <summary>
        /// Gets the project file.
        /// </summary>
        /// <value>
        /// The project path.
        /// </value>
        public string ProjectFile { get { return this[PROJECT_FILE]; } }

        /// <summary>
        /// Gets the project step to open.
        /// </summary>
        /// <value>
        /// The project step to open.
        /// </value>
        public string ProjectStepToOpen { get { return this[PROJECT_STEP_TO_OPEN]; } }

        /// <summary>
        /// Gets a value indicating whether [step definition file validation].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [step definition file validation]; otherwise, <c>false</c>.
        /// </value>
        public bool? StepDefinitionFileValidation
        {
            get
            {
                // Returning null keeps "not supplied" distinct from an explicit false, so callers
                // can fall back to their own default.
                if (!ArgIsDefined(STEP_DEFINITION_FILE_VALIDATION)) return null;
                // bool.Parse accepts only "true" or "false" in any letter case, with surrounding
                // whitespace allowed; any other text throws FormatException rather than yielding
                // false.
                return bool.Parse(this[STEP_DEFINITION_FILE_VALIDATION]);
            }
        }

        /// <summary>
        /// Gets the user mode.
        /// </summary>
        /// <value>
        /// The user mode.
        /// </value>
        /// <remarks>
        /// Defaults to commissioning if the argument is not found.
        /// </remarks>
        public DriveStartupMode UserMode { get { return GetUserMode(this[USERMODE]); } }

        /// <summary>
        /// Maps the raw user mode text to a mode. Matching is exact and case-sensitive, so a
        /// differently cased value falls through to the default.
        /// </summary>
        private DriveStartupMode GetUserMode(String value)
        {
            // String equality here is ordinal, so "Production" only matches when it equals the
            // PRODUCTION constant character for character.
            if (value == COMMISSIONING)
            {
                return DriveStartupMode.Commissioning;
            }
            else if (value == PRODUCTION)
            {
                return DriveStartupMode.Production;
            }

            // A missing, empty or unrecognised value lands here, so commissioning is the default
            // mode and a typo never selects production.
            return DriveStartupMode.Commissioning;
        }
    }
}
