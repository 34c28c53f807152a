namespace Core.Lib.UsageAnalytics
{
    using System;

    /// <summary>
    /// Marks a user action whose use is counted as the named analytics event.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class UseAnalyticsAttribute : Attribute
    {
        public UseAnalyticsAttribute(string eventName)
        {
            EventName = eventName;
        }

        /// <summary>The analytics event name.</summary>
        public string EventName { get; }
    }
}
