/*
 * Maps between the configuration package language enum and language ids or cultures, covering
 * English, Chinese and Polish; other values fall back to a default culture or to NotSelected.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge
{
    public static class ConfigpkgLanguageMapper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CultureInfo ToCultureInfo(this ConfigpkgLanguageEnum language, bool returnDefaultCulture)
        {
            switch (language)
            {
                // English always resolves to the en_GB culture.
                case ConfigpkgLanguageEnum.English:
                    return LanguageHelper.GetCultureInfoById(Languages.en_GB);
                case ConfigpkgLanguageEnum.Chinese:
                    return LanguageHelper.GetCultureInfoById(Languages.zh_CN);
                case ConfigpkgLanguageEnum.Polish:
                    return LanguageHelper.GetCultureInfoById(Languages.pl_PL);
            }

            // Reached for any unmatched value, such as NotSelected; the flag decides between the
            // default culture and null.
            return returnDefaultCulture ? LanguageHelper.GetDefaultCultureInfo() : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ConfigpkgLanguageEnum ToEnum(this string languageId)
        {
            // Both en_US and en_GB give English, so en_US does not round-trip: ToCultureInfo
            // returns it as en_GB.
            if (string.Equals(languageId, Languages.en_US) || string.Equals(languageId, Languages.en_GB))
            {
                return ConfigpkgLanguageEnum.English;
            }
            if (string.Equals(languageId, Languages.zh_CN))
            {
                return ConfigpkgLanguageEnum.Chinese;
            }
            if (string.Equals(languageId, Languages.pl_PL))
            {
                return ConfigpkgLanguageEnum.Polish;
            }

            return ConfigpkgLanguageEnum.NotSelected;
        }
    }
}
