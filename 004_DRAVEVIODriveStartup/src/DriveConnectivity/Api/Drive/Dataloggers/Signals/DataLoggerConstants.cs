namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals
{
    /// <summary>
    /// How a parameter signal is written: "Par." group "." index.
    /// </summary>
    internal static class DataLoggerConstants
    {
        /// <summary>Regex text that starts a parameter signal.</summary>
        public const string Parameter = @"Par\.";

        /// <summary>Group, index.</summary>
        public const string ParameterValue = "Par.{0}.{1}";
    }

    public partial class VariableSignalDefinition
    {
        /// <summary>Name of the regex group holding the variable's address.</summary>
        private const string SignalIdentificator = "signal";

        /// <summary>The variable's address as shown and sent.</summary>
        private const string ValueFormat = "{0}";
    }
}
