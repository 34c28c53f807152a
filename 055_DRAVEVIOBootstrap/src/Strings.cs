namespace DRAVEVIO.Bootstrap
{
    /// <summary>Texts of the bootstrap's log lines.</summary>
    internal static class Strings
    {
        /// <summary>Logged before each startup task runs; {0} is the task's full type name.</summary>
        internal const string PerformanceAnalysys_DotNet_core = "Startup task {0} executing";
    }
}
