namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
    /// <summary>
    /// Translation keys of the offline drive menu entry: its text and its automation id.
    /// </summary>
    internal static class ResourceKeys
    {
        internal static class ResourceKey
        {
            public const string VIEW = "OfflineDrive_View";
            public const string PARAMETER_COMPARISON = "OfflineDrive_ParameterComparison";
        }
    }
}
