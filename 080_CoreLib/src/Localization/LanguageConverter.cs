/*
 * Turns a language or culture name into a language code by checking a fixed case-insensitive table
 * first and then .NET culture data, with empty or unknown input falling back to what the table
 * gives for "nl-NL".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Core.Lib.Interface;

namespace Core.Lib.Localization
{
    public class LanguageConverter : ILanguageConverter
    {
        public LanguageConverter()
        {
            _twoLettersLanguageCodeDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "nl-NL", "nl-BE" },
                { "fr-BE", "fr-FR" },
                { "de-BE", "de-DE" },
                { "pl-PL", "pl-PL" },
                { "de-XX", "de-AT" },
                { "cs-XX", "cs-CZ" },
                { "es-XX", "es-ES" },
                { "fr-XX", "fr-FR" }
            };
        }

        public string GetDefaultTwoLettersLanguageCode()
        {
            // This resolves through the table, so it returns "nl-BE" rather than a two-letter
            // code.
            return GetTwoLettersLanguageCode("nl-NL");
        }

        public string GetTwoLettersLanguageCode(string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                return GetDefaultTwoLettersLanguageCode();
            }

            // A table hit returns the mapped culture name unchanged, e.g. "fr-be" gives "fr-FR".
            if (_twoLettersLanguageCodeDictionary.ContainsKey(language))
            {
                return _twoLettersLanguageCodeDictionary[language];
            }

            try
            {
                // Underscore forms are normalised first, e.g. "en_GB" becomes "en-GB" and yields
                // "en".
                return CultureInfo.GetCultureInfo(language.Replace('_', '-')).TwoLetterISOLanguageName;
            }
            catch
            {
                // Any failure to resolve the name ends in the default.
                return GetDefaultTwoLettersLanguageCode();
            }
        }
        
        private Dictionary<string, string> _twoLettersLanguageCodeDictionary;
    }
}
