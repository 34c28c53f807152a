namespace DRAVEVIO.DriveStartup.StepDesigner
{
    internal static class DravevioDriveStartupConstants
    {
        /// <summary>The software types file in the config folder (the registry of drive software types), as the comparer reads it.</summary>
        public const string RegistryPath = "SoftwareTypes.xml";
    }
}
