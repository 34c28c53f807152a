/*
 * Holds the comparer's command-line option names, each with a leading dash, and the literals true
 * and false, so every parser and caller shares one spelling.
 */
namespace DRAVEVIO.ParameterComparer
{
    /// <summary>
    /// The comparer's command-line options and values, as ComparerArguments reads them.
    /// </summary>
    public static class ArgumentValues
    {
        public const string CommandLineArgumentFilter = "-Filter";
        public const string CommandLineArgumentNoSplashScreen = "-noSplashScreen";
        /// <summary>
        /// The source and target options come in pairs: a data source and that source's type.
        /// </summary>
        public const string CommandLineArgusSourceDataSource = "-SourceDataSource";
        public const string CommandLineArgusSourceDataSourceType = "-SourceDataSourceType";
        public const string CommandLineArgusTargetDataSource = "-TargetDataSource";
        public const string CommandLineArgusTargetDataSourceType = "-TargetDataSourceType";
        public const string CommandLineArgusStepDefinitionFileValidation = "-stepDefinitionFileValidation";
        public const string CommandLineArgusValueTrue = "true";
        public const string CommandLineArgusValueFalse = "false";
    }
}
