/*
 * Sends usage telemetry to Application Insights, but only after the user has agreed to it. The
 * constructor builds a telemetry configuration and client from a connection string in the
 * configuration settings. It flags the collector as invalid when that string is missing or when
 * setup throws. GetUserConsentForAppInsight asks the user once through a dialog and stores the
 * answer in core settings. Each Publish method checks both the invalid flag and that stored
 * consent before sending anything. PublishApplicationInfo first puts hashed user and machine
 * identifiers on the client context, then records a start-screen page view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using Core.Interfaces;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Properties;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.Extensibility.Implementation;
using Microsoft.ApplicationInsights.Extensibility.PerfCounterCollector.QuickPulse;
using PdfControlLibrary;

namespace Core.Utils.UsageAnalytics
{
    public class ApplicationInsightAnalyticsCollector : IUsageAnalyticsCollector, IDisposable
    {
        #region Private Fields
        private readonly ICoreSettings _coreSettings;
        private readonly IFileSystem _fileSystem;
        private readonly IGlobalInfo _globalInfo;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ICustomLogger _logger;
        private readonly IMessageWindowService _messageWindowService;
        private readonly IPdfLaunchManager _pdfLaunchManager;

        /// <summary>
        /// Created only by PublishOverAllHealthData, so it stays null until that runs; Dispose
        /// releases it if present.
        /// </summary>
        private QuickPulseTelemetryModule? _quickPulseTelemetryModule;
        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The dependencies are assigned before the connection-string check so that logging,
        /// dialogs and settings still work when analytics is unusable. In that case TelemetClient
        /// and TelemetConfiguration stay null, and the Publish methods avoid them by returning
        /// early on IsInvalidAnalyticsKey.
        /// </summary>
        public ApplicationInsightAnalyticsCollector(IConfigurationSettingsProvider settingsProvider, ICoreSettings coreSettings, IMessageWindowService messageWindowService, ILocalizationProvider localizationProvider, IPdfLaunchManager pdfLaunchManager, ICustomLogger logger, IUsageAnyalicstPropertiesFactory analyticsPropertiesFactory, IFileSystem fileSystem, IGlobalInfo globalInfo)
        {
            try
            {
                _coreSettings = coreSettings;
                _messageWindowService = messageWindowService;
                _localizationProvider = localizationProvider;
                _pdfLaunchManager = pdfLaunchManager;
                _logger = logger;
                _fileSystem = fileSystem;
                _globalInfo = globalInfo;
                PropertiesFactory = analyticsPropertiesFactory;

                // A null provider or a blank or whitespace connection string marks the collector
                // invalid and skips creating the client.
                if (settingsProvider is null || string.IsNullOrWhiteSpace(settingsProvider[ConfigFileConfigurationSettings.AppInsightsConnString]))
                {
                    IsInvalidAnalyticsKey = true;
                    return;
                }

                TelemetConfiguration = new TelemetryConfiguration(settingsProvider[ConfigFileConfigurationSettings.AppInsightsConnString]);
                TelemetClient = new TelemetryClient(TelemetConfiguration);

                // Each collector instance gets a fresh random session id, so telemetry from
                // separate instances is reported under separate sessions.
                TelemetClient.Context.Session.Id = Guid.NewGuid().ToString();
            }
            catch (Exception)
            {
                // Any exception during setup, such as a malformed connection string, also marks
                // the collector invalid; fields assigned before the throw keep their values.
                IsInvalidAnalyticsKey = true;
            }
        }

        #endregion Public Constructors

        #region Public Properties

        public bool IsInvalidAnalyticsKey { get; set; }

        public IUsageAnyalicstPropertiesFactory PropertiesFactory { get; set; }

        public TelemetryClient TelemetClient { get; protected internal set; }

        public TelemetryConfiguration TelemetConfiguration { get; protected internal set; }

        #endregion Public Properties

        #region Public Methods
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void GetUserConsentForAppInsight()
        {
            // Only a NotSet consent leads to the prompt; once Accepted or Declined has been saved,
            // the user is never asked again.
            if (_coreSettings.AppInsightUserConsent != UserConsent.NotSet)
            {
                return;
            }

            // With an invalid key the user is not asked, so consent stays NotSet.
            if (IsInvalidAnalyticsKey)
            {
                _logger.Error(Constants.ErrorInvalidAppInsightKey);
                return;
            }

            var buttonContents = new Dictionary<MessageBoxResult, string>
            {
                { MessageBoxResult.Yes, Constants.Accept },
                { MessageBoxResult.No, Constants.Decline }
            };

            var title = (string)_localizationProvider.GetTranslation(Constants.OpenTelemetryDashboardDisclosureCaption);
            var message = new StringBuilder(Environment.NewLine);
            var messageFormat = _localizationProvider.GetTranslation(Constants.OpenTelemetryDashboardDisclosureText) as string;
            // The localized format string receives Environment.NewLine as its {0} argument, and
            // the message already begins with a newline from the builder.
            message.AppendLine(string.Format(messageFormat, Environment.NewLine));
            var description = (string)_localizationProvider.GetTranslation(Constants.OpenTelemetryDashboardDisclosureDescription);
            var caption = (string)_localizationProvider.GetTranslation(Constants.OpenTelemetryDashboardDisclosureDialogCaption);

            // Removing the handler before adding it keeps exactly one subscription, even when this
            // method runs more than once on the same service.
            _messageWindowService.HyperLinkClicked -= OpenTelemetryDataUsageDocument;
            _messageWindowService.HyperLinkClicked += OpenTelemetryDataUsageDocument;

            // ShowDialog is modal here, and the outcome is read afterwards from the service's
            // Result property.
            _messageWindowService.ShowDialog(DialogType.GeneralInfo, new DialogConfiguration(message.ToString(), title, new Guid(Constants.AcceptAndDeclineCaption), MessageBoxButton.YesNo, buttonContents, caption, ContentDisplayMethod.ScrollableMessage, description, null, null), tasks: null, parent: null);

            // Any result other than Yes, including closing the dialog, is stored as Declined.
            if (_messageWindowService.Result is MessageBoxResult.Yes)
            {
                AcceptUserConsent();
            }
            else
            {
                DeclineUserConsent();
            }
        }

        public void OpenTelemetryDataUsageDocument()
        {
            try
            {
                // Opens the document at page 2. If the path lookup failed, an empty path is passed
                // on, and any exception from the launch is logged rather than thrown.
                _pdfLaunchManager.OpenFileInAcrobatReaderAtPage(GetOpenTelemetryPdfDocument(), 2);
            }
            catch
            {
                _logger.Error(Constants.ErrorOpenTelemtryDataCollectionDoc);
            }
        }

        public void PublishApplicationInfo()
        {
            if (IsInvalidAnalyticsKey || _coreSettings.AppInsightUserConsent != UserConsent.Accepted)
            {
                return;
            }

            // Despite its name, this holds the directory of the executing assembly, not a version
            // string.
            string dllVersionInfo = (new FileInfo(Assembly.GetExecutingAssembly().Location)).DirectoryName;

            var dic = new Dictionary<string, string>() { { Constants.ApplicationInfo, dllVersionInfo} };
            // User and device identifiers are set on the client context before the page view is
            // sent, so that view carries them.
            PublishUserData();
            // The page name depends on the program type: TNT gets its own start-screen name and
            // every other type gets the TRI one.
            PublishFormData(_globalInfo.Program == ProgramType.TNT ? Constants.TNTStartScreenAgreed : Constants.TRIStartScreenAgreed, dic);
        }

        public void PublishEventData(string eventName, IDictionary<string, string>? properties = null, IDictionary<string, double>? metrices = null)
        {
            if (IsInvalidAnalyticsKey || _coreSettings.AppInsightUserConsent != UserConsent.Accepted)
            {
                return;
            }

            TelemetClient.TrackEvent(eventName, properties, metrices);
        }

        public void PublishException(Exception exception)
        {
            if (IsInvalidAnalyticsKey || _coreSettings.AppInsightUserConsent != UserConsent.Accepted)
            {
                return;
            }
            TelemetClient.TrackException(exception);
        }

        public void PublishFormData(string formName, IDictionary<string, string>? properties = null)
        {
            if (IsInvalidAnalyticsKey || _coreSettings.AppInsightUserConsent != UserConsent.Accepted)
            {
                return;
            }

            // Without properties, only the page name is sent.
            if (properties is null)
            {
                TelemetClient.TrackPageView(formName);
                return;
            }

            // Sequence takes the ApplicationInfo entry when present, otherwise an empty string.
            // The loop below then copies every entry, so that value is also sent as a property.
            // For example, {ApplicationInfo: "C:\App"} yields Sequence "C:\App" and
            // Properties["ApplicationInfo"] = "C:\App".
            var pageViewTelemetry = new PageViewTelemetry()
            {
                Name = formName,
                Sequence = properties.TryGetValue(Constants.ApplicationInfo, out string dllVersion) ? dllVersion : string.Empty
            };

            foreach (var property in properties)
            {
                pageViewTelemetry.Properties[property.Key] = property.Value;
            }

            TelemetClient.TrackPageView(pageViewTelemetry);
        }

        public void PublishTrackTrace(string message)
        {
            if (IsInvalidAnalyticsKey || _coreSettings.AppInsightUserConsent != UserConsent.Accepted)
            {
                return;
            }
            TelemetClient.TrackTrace(message);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Adds a QuickPulse processor to the configuration's processor chain and builds the chain,
        /// which runs the lambda and captures the processor. The module is then initialized and
        /// given that processor, so registration must come after Build, or the variable would still
        /// be null.
        /// </summary>
        protected internal void PublishOverAllHealthData()
        {
            QuickPulseTelemetryProcessor? quickPulseProcessor = null;
            TelemetConfiguration.TelemetryProcessorChainBuilder.Use(next =>
            {
                quickPulseProcessor = new QuickPulseTelemetryProcessor(next);
                return quickPulseProcessor;
            }).Build();

            _quickPulseTelemetryModule = new QuickPulseTelemetryModule();

            _quickPulseTelemetryModule.Initialize(TelemetConfiguration);

            _quickPulseTelemetryModule.RegisterTelemetryProcessor(quickPulseProcessor);
        }

        protected internal void PublishUserData()
        {
            // The hasher is disposed in the finally block, even if hashing throws.
            SHA256? hasher = null;
            try
            {
                hasher = SHA256.Create();

                // The user name is SHA-256 hashed and Base64 encoded, so the 32-byte digest is
                // sent as a 44-character string instead of the raw name.
                TelemetClient.Context.User.Id = Convert.ToBase64String(hasher.ComputeHash(Encoding.UTF8.GetBytes(Environment.UserName)));
                TelemetClient.Context.Device.Id = Convert.ToBase64String(hasher.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName)));
                // The role instance gets the same machine-name hash as the device id.
                TelemetClient.Context.Cloud.RoleInstance = Convert.ToBase64String(hasher.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName)));
            }
            finally
            {
                hasher?.Dispose();
            }

            // The OS version is set only after all three hashes succeeded.
            TelemetClient.Context.Device.OperatingSystem = Environment.OSVersion.ToString();
        }

        /// <summary>
        /// Resources are released only when disposing is true. Setting the configuration to null
        /// makes a repeated call skip it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!(TelemetConfiguration is null))
                {
                    TelemetConfiguration.Dispose();
                    TelemetConfiguration = null;
                }

                _quickPulseTelemetryModule?.Dispose();
            }
        }
        #endregion Protected Methods

        #region Private Methods

        private void AcceptUserConsent()
        {
            UpdateUserConsent(UserConsent.Accepted);
        }

        private void DeclineUserConsent()
        {
            UpdateUserConsent(UserConsent.Declined);
        }

        /// <summary>
        /// The value is assigned before Save, so if Save throws, the settings object still holds
        /// the new consent; the failure is logged rather than passed to the caller.
        /// </summary>
        private void UpdateUserConsent(UserConsent value)
        {
            try
            {
                _coreSettings.AppInsightUserConsent = value;
                _coreSettings.Save();
            }
            catch (Exception exception)
            {
                _logger.Error(exception.ToString());
            }
        }

        /// <summary>
        /// Combines the running executable's folder with a fixed file name; any failure is logged
        /// and yields an empty string.
        /// </summary>
        private string GetOpenTelemetryPdfDocument()
        {
            string otDoc;
            try
            {
                var filename = _fileSystem.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
                otDoc = _fileSystem.Path.Combine(filename, @"OT_DataCollectionPrivacy_ProductDashboard.pdf");
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return string.Empty;
            }

            _logger.Debug(Constants.OpenTelemetryDataCollectionDocPath + otDoc);
            return otDoc;
        }

        /// <summary>
        /// Adapts the dialog's HyperLinkClicked event to the public parameterless method.
        /// </summary>
        private void OpenTelemetryDataUsageDocument(object sender, EventArgs e)
        {
            _logger.Debug("Launching the OpenTelemetry Data collection document health check");
            OpenTelemetryDataUsageDocument();
        }
        #endregion Private Methods
    }
}
