using System.Collections.Generic;

namespace MonCtrlLib
{
    /// <summary>
    /// Reads and writes the monitor configurations. Its translations are shared by all monitor
    /// controls.
    /// </summary>
    public partial class MonitorControlConfigurationProvider
    {
        private static Dictionary<string, string> translations;

        public static void ChangeTranslations(Dictionary<string, string> translations)
        {
            MonitorControlConfigurationProvider.translations = translations;
        }
    }
}
