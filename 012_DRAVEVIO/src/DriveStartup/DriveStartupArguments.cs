/*
 * Gives typed access to the named command-line arguments of drive startup: presence flags, raw
 * string values, a nullable boolean for step-definition validation, and the startup mode.
 */
using DRAVEVIO.Model;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup
{
	public class DriveStartupArguments : Arguments

	{
		public bool IsNewProjectPathSpecified => ArgIsDefined(Constants.ArgumentNames.NewProjectPath);
		public bool IsPackageSpecified => ArgIsDefined(Constants.ArgumentNames.PackagePath);
		public bool IsProjectFileSpecified => ArgIsDefined(Constants.ArgumentNames.ProjectFile);
		public bool IsProjectStepToOpenSpecified => ArgIsDefined(Constants.ArgumentNames.ProjectStepToOpen);
		public bool IsStepDefinitionFileValidationSupplied => ArgIsDefined(Constants.ArgumentNames.StepDefinitionFileValidation);
		public bool IsUserModeSupplied => ArgIsDefined(Constants.ArgumentNames.UserMode);

		public string NewProjectPath => this[Constants.ArgumentNames.NewProjectPath];
		public string Package => this[Constants.ArgumentNames.PackagePath];
		public string ProjectFile => this[Constants.ArgumentNames.ProjectFile];
		public string ProjectStepToOpen => this[Constants.ArgumentNames.ProjectStepToOpen];
		public bool? StepDefinitionFileValidation
		{
			get
			{
				if (!ArgIsDefined(Constants.ArgumentNames.StepDefinitionFileValidation))
				{
					return null;
				}

				// Null means the argument was absent; a present value must parse with bool.Parse,
				// which takes "true" or "false" in any case, or a FormatException is thrown.
				return bool.Parse(this[Constants.ArgumentNames.StepDefinitionFileValidation]);
			}
		}

		public DriveStartupMode UserMode
		{
			get
			{
				string modeArg = this[Constants.ArgumentNames.UserMode];

				// Only the Production constant selects production mode; every other value,
				// including the Commissioning constant and a null, falls through to Commissioning.
				switch (modeArg)
				{
					case Constants.DriveStartupModes.Production:
						return DriveStartupMode.Production;
					case Constants.DriveStartupModes.Commissioning:
						return DriveStartupMode.Commissioning;
					default:
						return DriveStartupMode.Commissioning;
				}
			}
		}
	}
}
