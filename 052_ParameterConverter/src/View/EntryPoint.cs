/*
 * Opens the parameter converter window once per application, after recording usage and switching
 * logging to a verbose file log.
 */
using System.Windows;
using Core.Lib.UsageAnalytics;

namespace ParameterConverter.View
{
    public class EntryPoint
    {
        public EntryPoint(IUsageAnalyticsCollector usageAnalyticsCollector)
        {
            // Usage is published before the singleton check, so every call is recorded even when
            // the window is already open and nothing else happens.
            if (usageAnalyticsCollector != null)
            {
                usageAnalyticsCollector.PublishFormData("ParameterConverter", null);
            }

            #region Singleton Instance
            if (MainWindow.IsOpen)
            {
                return;
            }
            #endregion Singleton Instance

            // Setting Verbose overrides FileLogger's default of false, so LogDebug messages also
            // reach the log file.
            ParameterConverter.Common.Logger.DefaultLogger.SetLog(new Common.Logger.FileLogger());
            ParameterConverter.Common.Logger.FileLogger.Enabled = true;
            ParameterConverter.Common.Logger.FileLogger.Verbose = true;

            MainWindow parameterConverterScreen = new MainWindow { WindowStartupLocation = WindowStartupLocation.CenterScreen };
            parameterConverterScreen.Show();
        }
    }
}
