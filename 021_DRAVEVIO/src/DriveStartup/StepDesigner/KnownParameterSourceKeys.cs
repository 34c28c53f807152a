namespace DRAVEVIO.DriveStartup.StepDesigner
{
    /// <summary>Keys of the parameter sources registered in the parameters source factory.</summary>
    internal static class KnownParameterSourceKeys
    {
        /// <summary>The source the user loads from a file (the shell registers it under this key).</summary>
        public const string CustomParameters = "ParameterSource";
    }
}
