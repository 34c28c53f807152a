namespace DRAVEVIO.DriveStartup.Versioning.Exceptions
{
	/// <summary>
	/// Thrown when a package needs a newer wizard core than the one installed.
	/// </summary>
	public class WizardCoreIncompatibilityException : VersioningException
	{
		public WizardCoreIncompatibilityException(Version actualVersion, Version requiredVersion)
			: base(string.Format("The package needs wizard core {0}; the installed one is {1}.", requiredVersion, actualVersion))
		{
			ActualVersion = actualVersion;
			RequiredVersion = requiredVersion;
		}

		public Version ActualVersion { get; }

		public Version RequiredVersion { get; }
	}
}
