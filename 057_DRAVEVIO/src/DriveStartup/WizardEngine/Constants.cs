namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// Names the project manager gives to configuration items and projects.
    /// </summary>
    public static class Constants
    {
        /// <summary>The configuration item that carries a step's action; it is not saved with the package.</summary>
        public const string Action = "Action";

        /// <summary>The name of a project that has none.</summary>
        public const string Unnamed = "Unnamed";
    }
}
