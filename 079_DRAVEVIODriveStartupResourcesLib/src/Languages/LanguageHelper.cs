/*
 * Finds which cultures have a resource set of their own in the shared resource manager, and looks
 * up cultures by name or LCID with en-US as the fallback. Name and LCID lookups search every
 * system culture, not only those with resources, and fall back through GetDefaultCultureInfo.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Linq;

namespace DRAVEVIO.DriveStartup.ResourcesLib.Languages
{
    public static class LanguageHelper
    {
        /// <summary>
        /// GetDefaultCultureInfo returns this culture even when no resource set was found for it.
        /// </summary>
        public const string DefaultLanguageId = "en-US";

        public const string ChinaId = Languages.zh_CN;
        public const string USAId = Languages.en_US;
        public const string PolandId = Languages.pl_PL;

        public static List<CultureInfo> GetAvailableCultureInfos()
        {
            List<CultureInfo> availableLanguages = new List<CultureInfo>();
            List<ResourceSet> source = new List<ResourceSet>();
            foreach (CultureInfo c in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                try
                {
                    // The invariant culture is skipped, so it never appears in the list.
                    if (c.LCID == CultureInfo.InvariantCulture.LCID)
                    {
                        continue;
                    }

                    // With tryParents false, a culture counts only if it has its own set. Contains
                    // compares set objects, so a set already seen for an earlier culture adds
                    // nothing.
                    ResourceSet resourceSet = Global.ResourceManager.GetResourceSet(c, createIfNotExists: true, tryParents: false);
                    if (resourceSet != null && !source.Contains(resourceSet))
                    {
                        source.Add(resourceSet);
                        availableLanguages.Add(c);
                    }
                }
                catch (CultureNotFoundException)
                {
                }
            }

            return availableLanguages;
        }

        public static CultureInfo GetDefaultCultureInfo()
        {
            List<CultureInfo> availableCultureInfos = GetAvailableCultureInfos();

            if (availableCultureInfos == null)
                return CultureInfo.GetCultureInfo(DefaultLanguageId);

            return availableCultureInfos.FirstOrDefault(c => c.Name == DefaultLanguageId) ?? CultureInfo.GetCultureInfo(DefaultLanguageId);
        }

        public static CultureInfo GetCultureInfoById(string languageId)
        {
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);

            if (cultures == null)
                return GetDefaultCultureInfo();

            // The name match is exact and case-sensitive, so "en-us" matches nothing and yields
            // the default culture.
            return cultures.FirstOrDefault(c => c.Name == languageId) ?? GetDefaultCultureInfo();
        }

        public static CultureInfo GetCultureInfoByLcid(int lcid)
        {
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);

            if (cultures == null)
                return GetDefaultCultureInfo();

            // Several cultures can share an LCID, so the first one enumerated wins.
            return cultures.FirstOrDefault(c => c.LCID == lcid) ?? GetDefaultCultureInfo();
        }

    }
}
