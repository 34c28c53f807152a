namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// Formats, keys and names the controls build their texts and messages from.
    /// </summary>
    internal static class Strings
    {
        // Value and unit.
        public const string EnumerationBuildFormat = "{0} {1}";
        // Board and the name of its channel.
        public const string DrivePVMFormat = "{0} ({1})";
        public const string ViewParser_GetData_Failed_create_configuration_item = "Failed to create a configuration item.";
        public const string FormattedValueParameterName = "value";
        public const string ChartCursor = "ChartCursor";
    }

    /// <summary>
    /// Texts of the Unicos value decoder.
    /// </summary>
    internal static class UnicosTextResource
    {
        // The name of the missing argument.
        public const string Format_ArgumentNull = "{0}";
    }
}
