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

        /// <summary>
        /// A text the protector keeps encrypted under a number; its table is not in the tree, so
        /// there is no text.
        /// </summary>
        public static string Translate(int id) => string.Empty;

        /// <summary>
        /// The same encrypted text in the default language: no text here either.
        /// </summary>
        public static string ToDefaultLanguage(int id) => string.Empty;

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
