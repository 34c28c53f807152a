using System.Collections.Generic;

using SafetySetting2.View;

using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;

namespace SafetySetting2.ViewModel.Printing
{
    /// <summary>
    /// Each selector built here shares the one analytics collector and localization provider that
    /// were injected into this factory.
    /// </summary>
    public class SafetyPrintWizardSelectorFactory: ISafetyPrintWizardSelectorFactory
    {
        private readonly ICustomLogger mLogger;
        private readonly IUsageAnalyticsCollector mUsageAnalyticsCollector;
        private readonly ILocalizationProvider mLocalizationProvider;
        
        public SafetyPrintWizardSelectorFactory(
            ICustomLogger logger, 
            IUsageAnalyticsCollector usageAnalyticsCollector,
            ILocalizationProvider localizationProvider) 
        {
            mUsageAnalyticsCollector = usageAnalyticsCollector;
            mLogger = logger;
            mLocalizationProvider = localizationProvider;
        }

        /// <summary>
        /// The template names are handed to the selector as given, so the order of the list is the
        /// order the selector receives; it offers the file selection when printing offline or asked to.
        /// </summary>
        public ISafetyPrintWizardSelector Create(List<string> templateNames, bool printOffline, bool fileSelect = false)
        {
            return new SafetyPrintWizardSelector(templateNames, mUsageAnalyticsCollector, mLocalizationProvider, printOffline || fileSelect);
        }
    }
}
