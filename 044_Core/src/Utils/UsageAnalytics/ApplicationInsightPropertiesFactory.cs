/*
 * Builds small string dictionaries that are attached as custom properties to usage-analytics
 * events, each keyed by a constant. They hold an error message, a count, a name, or a font size
 * together with the screen resolution. The resolution comes from the screen that holds the main
 * window, formatted from its pixel width and height.
 */
namespace Core.Utils.UsageAnalytics {
    using Core.Lib.UsageAnalytics;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Interop;
    using Core.Lib.Utils;
    using System.Windows.Forms;


    /// <summary>
    /// Application insight Custom Properties Factory
    /// </summary>
    public class ApplicationInsightPropertiesFactory : IUsageAnyalicstPropertiesFactory
    {
        public IDictionary<string, string> GetErrorLogProperty(string errorMessage)
        {
            return new Dictionary<string, string> { { Constants.ErrorMessage, errorMessage } };
        }

        public IDictionary<string, string> GetCountProperty(string propertyName)
        {
            return new Dictionary<string, string> { { Constants.Count, propertyName } };
        }

        public IDictionary<string, string> GetFontAndScreenResolution(string fonsize)
        {
            return new Dictionary<string, string>
            {
                { Constants.FontSize, fonsize },
                    { Constants.ScreenResolution, GetScreenResolution() }
            };
        }

        public IDictionary<string, string> GetNameProperty(string propertyName)
        {
            return new Dictionary<string, string> { { UsageAnalyticsConstants.Name, propertyName } };
        }

        #region PrivateMethods

        private static string GetScreenResolution()
        {
            var mainScreen = Screen.FromHandle(new WindowInteropHelper(Helpers.MainWindow).Handle);
            // Constants.ScreenResolution is used here as the format string, with width and height
            // as its two arguments. The same constant is also the dictionary key above.
            return string.Format(Constants.ScreenResolution, mainScreen.Bounds.Width, mainScreen.Bounds.Height);
        }

        #endregion
    }
}
