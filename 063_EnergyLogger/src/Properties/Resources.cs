namespace EnergyLogger.Properties
{
    /// <summary>
    /// Default references ("x.group.index") of the parameters that describe the amplitude loggers. Their values
    /// are not in the tree: they stay empty, and the drive's own adapter entries supply the references.
    /// </summary>
    internal static class Resources
    {
        public const string CultureEnUS = "";
        public const string CultureDeDE = "";
    }
}
