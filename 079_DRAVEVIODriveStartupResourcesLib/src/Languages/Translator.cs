using System.Globalization;
using System.Threading;

namespace DRAVEVIO.DriveStartup.ResourcesLib.Languages
{
    public static class Translator
    {
        public static string Translate(this string key)
        {
            return Translate(key, null);
        }

        public static string ToDefaultLanguage(this string key)
        {
            return Translate(key, CultureInfo.GetCultureInfo("en-US"));
        }

        public static CultureInfo CurrentCultureInfo { get; set; }

        public static string Translate(this string key, CultureInfo cultureInfo)
        {
            try
            {
                // Precedence is the explicit culture, then CurrentCultureInfo, then the thread UI
                // culture.
                string translation = Global.ResourceManager.GetString(key, cultureInfo ?? CurrentCultureInfo ?? Thread.CurrentThread.CurrentUICulture);

                // A missing key returns the key itself, so the label still shows text.
                if (translation == null)
                    return key;

                return translation;
            }
            catch
            {
                return key;
            }
        }
    }
}
