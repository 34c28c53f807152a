/*
 * Creates print wizard windows. The factory keeps the logger, usage analytics collector and
 * localization provider it was built with. On each call it passes them, with that call's
 * parameters, device-info function and optional print action, to a new SafetyPrintWizard owned by
 * the given window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using SafetySetting2.Models;

namespace SafetySetting2.View.Printing
{
    /// <summary>Builds the print wizard window for the given parameters, owned by the given window.</summary>
    public class SafetyPrintWizardFactory : ISafetyPrintWizardFactory
    {
        private readonly ICustomLogger mLogger;
        private readonly IUsageAnalyticsCollector mUsageAnalyticsCollector;
        private readonly ILocalizationProvider mLocalizationProvider;

        public SafetyPrintWizardFactory(ICustomLogger logger, IUsageAnalyticsCollector usageAnalyticsCollector, ILocalizationProvider localizationProvider)
        {
            mLogger = logger;
            mUsageAnalyticsCollector = usageAnalyticsCollector;
            mLocalizationProvider = localizationProvider;
        }

        public ISafetyPrintWizard Create(Window owner, List<SafetyParameter> parameters, Func<int, string> devInfo, Action printFunc = null)
        {
            // The wizard takes the localization provider before the analytics collector, the
            // reverse of this factory's constructor; each call returns a new window.
            return new SafetyPrintWizard(mLogger, mLocalizationProvider, mUsageAnalyticsCollector, parameters, devInfo, printFunc) { Owner = owner };
        }
    }
}
