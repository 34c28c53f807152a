/*
 * Keeps a de-duplicated list of language codes and a default language stored in persisted
 * application settings. The default getter checks the stored value as a culture name and falls
 * back to the locale for LCID 1033. The setter saves the new value and raises
 * DefaultLanguageChanged only when the value differs.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Core.Utils
{
    public class DriveLanguages : IDriveLanguages
    {
        public event EventHandler<DriveDefaultLanguageChangeEventArgs> DefaultLanguageChanged;
        public string DefaultLanguage
        {
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(Properties.Settings.Default.DriveDefaultLanguage))
                    {
                        // Throwing sends an empty setting into the same fallback path as an
                        // invalid culture name.
                        throw new CultureNotFoundException();
                    }
                    // The result is discarded, so this line only checks that the name is valid,
                    // since an unknown name throws.
                    CultureInfo.GetCultureInfo(Properties.Settings.Default.DriveDefaultLanguage);
                    return Properties.Settings.Default.DriveDefaultLanguage;
                }
                catch
                {
                    // The fallback is written back to the settings but not saved here, so it lasts
                    // only until the next Save.
                    Properties.Settings.Default.DriveDefaultLanguage = SystemDefaultLanguageLocale.ToString();
                    return SystemDefaultLanguageLocale.ToString();
                }
            }
            set
            {
                // The comparison uses the raw stored string, so setting the current value does not
                // raise the event.
                if (Properties.Settings.Default.DriveDefaultLanguage == value)
                {
                    return;
                }

                Properties.Settings.Default.DriveDefaultLanguage = value;

                Properties.Settings.Default.Save();

                DefaultLanguageChanged?.Invoke(this, new DriveDefaultLanguageChangeEventArgs(Properties.Settings.Default.DriveDefaultLanguage));
            }
        }

        public List<string> LanguageCodes => m_LanguageCodes;

        public string SystemDefaultLanguageLocale => CultureInfo.GetCultureInfo(SystemDefaultLanguage).Name;

        public const int SystemDefaultLanguage = 1033;

        public static string ParseLanguageLocale(string driveLanguageName)
        {
            if (string.IsNullOrEmpty(driveLanguageName))
            {
                return string.Empty;
            }

            int closingIndex = driveLanguageName.LastIndexOf(')');
            if (closingIndex <= 1)
            {
                return string.Empty;
            }

            // For example, "English (en-US)" has ')' at 14 and '(' at 8, so Substring(9, 5)
            // returns "en-US".
            int openingIndex = driveLanguageName.LastIndexOf('(', closingIndex - 1);
            if (openingIndex <= 1)
            {
                return string.Empty;
            }

            return driveLanguageName.Substring(openingIndex + 1, closingIndex - openingIndex - 1);
        }

        private readonly List<string> m_LanguageCodes;

        public void Add(string languageCode)
        {
            // Contains uses case-sensitive string equality, so "en-US" and "EN-US" are both kept.
            if (string.IsNullOrEmpty(languageCode) || m_LanguageCodes.Contains(languageCode))
            {
                return;
            }
            m_LanguageCodes.Add(languageCode);
        }

        /// <summary>
        /// 清空所有语言对象
        /// </summary>
        public void Clear()
        {
            m_LanguageCodes.Clear();
        }

        public DriveLanguages()
        {
            m_LanguageCodes = new List<string>();
        }
    }
}
