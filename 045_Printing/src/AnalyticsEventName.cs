namespace Printing
{
    /// <summary>Names of the usage-analytics events the module publishes.</summary>
    internal static class AnalyticsEventName
    {
        public const string Print = "Print";
    }
}
