/*
 * Splits a whitespace-separated SolidWorks version string into a type word and a numeric Version.
 * ParseType and ParseVersionPart both split on whitespace and treat a token starting with 'v' or a
 * digit (IsVersionSymbol) as the version. With one token, CleanTypePart and CleanVersionPart take
 * the pieces before and after the separator. ParseVersion then keeps only the digit-and-dot run
 * and hands it to Version.TryParse. Null, blank or unparsable input gives null rather than an
 * exception.
 */
namespace Core.Lib.SwCompatibility.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Core.Lib.SwCompatibility.Interfaces;

    /// <summary>
    /// Класс парсинга версии SolidWorks
    /// </summary>
    internal class SwVersionParser : ISwVersionParser
    {
        /// <summary>A version of two to four dot-separated numbers, as Version parses it.</summary>
        internal const string VersionRegex = @"\d+(\.\d+){1,3}";

        /// <summary>
        /// Разборка версии на тип SWx64 или TESTx64
        /// </summary>
        /// <param name="swVersion">Версия SolidWorks</param>
        /// <returns>Тип SW</returns>
        public string ParseType(string swVersion)
        {
            List<string> versionSplittedList;

            if (swVersion is null)
            {
                return null;
            }

            string swVersionTrimed = swVersion.Trim();

            if (string.IsNullOrEmpty(swVersionTrimed))
            {
                return null;
            }

            // Split(null) splits on any whitespace, so runs of spaces or tabs collapse once empty
            // tokens are dropped.
            versionSplittedList = swVersionTrimed
                .Split(null)
                .Select(x => x.Trim())
                .Where(x => !string.IsNullOrEmpty(x))
                .ToList();

            // With two tokens the type may come first or second, e.g. "SWx64 v2021" gives "SWx64"
            // and "2021 SWx64" also gives "SWx64".
            if (versionSplittedList.Count == 2)
            {
                string swTypeString = versionSplittedList.LastOrDefault();
                // If both tokens start with 'v' or a digit, the first token is returned as the
                // type.
                if (!string.IsNullOrEmpty(swTypeString) && !IsVersionSymbol(swTypeString[0]))
                {
                    return swTypeString;
                }

                return versionSplittedList.FirstOrDefault();
            }

            // One token, or three or more, falls back to the first token cut at '_', e.g.
            // "SWx64_2021" gives "SWx64".
            return CleanTypePart(versionSplittedList.FirstOrDefault());
        }

        /// <summary>
        /// Разборка версии на составляющие
        /// </summary>
        /// <param name="swVersion">Версия SW</param>
        /// <returns>Версия SW</returns>
        public Version ParseVersion(string swVersion)
        {
            char[] bufferVersion;
            List<char> versionList;

            string swVersionOriginalPart = ParseVersionPart(swVersion);
            if (string.IsNullOrEmpty(swVersionOriginalPart))
            {
                return null;
            }

            // Leading letters such as 'v' are dropped, and reading stops at the first character
            // that is neither digit nor dot.
            bufferVersion = swVersionOriginalPart
                .SkipWhile(x => !char.IsDigit(x))
                .TakeWhile(x => char.IsDigit(x) || x == '.')
                .ToArray();

            // A dotless number gets dots before its second and fourth digits, e.g. "2021" becomes
            // "2.02.1", which TryParse reads as 2.2.1.
            if (!bufferVersion.Contains('.'))
            {
                versionList = new List<char>();

                for (int i = 0; i < bufferVersion.Length; i++)
                {
                    // A single digit gets no dot, so TryParse rejects it and null is returned.
                    if (i == 1 || i == 3)
                    {
                        versionList.Add('.');
                    }

                    versionList.Add(bufferVersion[i]);
                }

                bufferVersion = versionList.ToArray();
            }

            if (bufferVersion.Length == 0)
            {
                return null;
            }

            // TryParse needs two to four dot-separated numbers; anything else yields null.
            if (Version.TryParse(new string(bufferVersion), out Version parsedVersion))
            {
                return parsedVersion;
            }

            return null;
        }

        private static string ParseVersionPart(string commonType)
        {
            string commonTypeTrimed = commonType?.Trim();
            if (string.IsNullOrEmpty(commonTypeTrimed))
            {
                return null;
            }

            var versionSplittedList = commonTypeTrimed
                .Split(null)
                .Select(x => x.Trim())
                .Where(x => !string.IsNullOrEmpty(x))
                .ToList();

            // Only the second token is checked; tokens after it are ignored.
            if (versionSplittedList.Count > 1)
            {
                string versionString = versionSplittedList[1];
                if (!string.IsNullOrEmpty(versionString) && IsVersionSymbol(versionString[0]))
                {
                    return CleanVersionPart(versionString);
                }

                // The first token is returned uncleaned; ParseVersion's own digit filtering
                // handles its leading letters.
                return versionSplittedList.FirstOrDefault();
            }

            // A lone token such as "SWx64_v2021.3" is cut down to its version tail "2021.3".
            return CleanVersionPart(versionSplittedList.FirstOrDefault());
        }

        private static string CleanVersionPart(string versionPart)
        {
            if (string.IsNullOrEmpty(versionPart))
            {
                return null;
            }

            IEnumerable<char> versionChars = versionPart;

            // For a token starting with a non-digit, everything before the first 'v' is skipped;
            // with no 'v' the result is empty.
            if (!char.IsDigit(versionPart[0]))
            {
                versionChars = versionChars.SkipWhile(x => x != 'v');
            }

            // This strips the 'v' and any further non-digits or leading dots, leaving the string
            // from the first digit onward.
            versionChars = versionChars.SkipWhile(x => !char.IsDigit(x) || x == '.');

            return new string(versionChars.ToArray());
        }

        private static string CleanTypePart(string typePart)
        {
            if (string.IsNullOrEmpty(typePart))
            {
                return null;
            }

            // A part with no '_' is returned whole.
            return new string(typePart
                .TakeWhile(x => x != '_')
                .ToArray());
        }

        private static bool IsVersionSymbol(char symbol)
        {
            // Only lowercase 'v' counts; char.IsDigit also accepts non-ASCII decimal digits.
            return symbol == 'v' || char.IsDigit(symbol);
        }
    }
}
