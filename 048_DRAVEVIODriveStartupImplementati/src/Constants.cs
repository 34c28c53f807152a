namespace DRAVEVIO.DriveStartup.Implementation
{
    /// <summary>
    /// The names under which the evaluator hands the wizard's Python APIs to the scripts.
    /// </summary>
    internal static class Constants
    {
        public const string ConfigurationApiId = "DsConfig";
        public const string PackageApiId = "DsPackage";
        public const string ScopeApiId = "DsSteps";
        public const string WizardStepApiId = "DsStep";
        public const string ComponentScopeApiId = "DsComponents";
    }
}
