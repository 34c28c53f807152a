namespace Core.Lib.UsageAnalytics
{
    using System.Collections.Generic;
    using System;

    /// <summary>
    /// Notifies user and listens for consent
    /// </summary>
    public enum UserConsent
    {
        /// <summary>
        /// Default value until the user accepts or declines.
        /// </summary>
        NotSet,

        Accepted,

        Declined
    }

    /// <summary>
    /// Provides interface for collecting analytics/usage data.
    /// </summary>
    public interface IUsageAnalyticsCollector
    {
        /// <summary>
        /// Initializer for properties factory object.
        /// </summary>
        IUsageAnyalicstPropertiesFactory PropertiesFactory { get; set; }

        /// <summary>
        /// Property getter and setter for the invalid telemetry key
        /// </summary>
        bool IsInvalidAnalyticsKey { get; set; }

        /// <summary>
        /// Asks the user whether usage data may be sent and records the answer.
        /// </summary>
        void GetUserConsentForAppInsight();
        
        /// <summary>
        /// Opens the document describing what telemetry data is collected.
        /// </summary>
        void OpenTelemetryDataUsageDocument();

        /// <summary>
        /// Sends app type (Dev, Prod etc.) and app version(Ammount of sent data will vary
        /// depending on app type) as a custom event.
        /// </summary>
        void PublishApplicationInfo();

        /// <summary>
        /// Sends event data.
        /// </summary>
        void PublishEventData(string eventName, IDictionary<string, string> properties = null, IDictionary<string, double> metrices = null);

        /// <summary>
        /// Sends exception data.
        /// </summary>
        void PublishException(Exception exception);

        /// <summary>
        /// Sends form name and property (if any) as a custom event.
        /// </summary>
        void PublishFormData(string formName, IDictionary<string, string> properties = null);

        /// <summary>
        /// Sends trace data.
        /// </summary>
        void PublishTrackTrace(string message);
    }

    /// <summary>
    /// Provides analytics/usage properties.
    /// </summary>
    public interface IUsageAnyalicstPropertiesFactory
    {
        /// <summary>
        /// Initializer for error log property.
        /// </summary>
        IDictionary<string, string> GetErrorLogProperty(string errorMessage);

        /// <summary>
        /// Initializer for count property.
        /// </summary>
        IDictionary<string, string> GetCountProperty(string propertyName);

        /// <summary>
        /// Initializer for font and screen resolution property.
        /// </summary>
        IDictionary<string, string> GetFontAndScreenResolution(string fonsize);

        /// <summary>
        /// Initializer for name property.
        /// </summary>
        IDictionary<string, string> GetNameProperty(string propertyName);
    }
}
