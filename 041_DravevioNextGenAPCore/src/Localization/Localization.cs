using Dravevio.Tools.Common.Localization;

namespace Dravevio.NextGenAP.Localization
{
    /// <summary>
    /// Text of a localization key in the current language.
    /// </summary>
    public static class Localization
    {
        public static string GetString(string key)
        {
            return LocalizationManager.Instance[key];
        }
    }
}
