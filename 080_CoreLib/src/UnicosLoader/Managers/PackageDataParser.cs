/*
 * Pulls drive names, a firmware name, firmware text and a firmware version out of free text such
 * as a package description. ParseForFirmwareText takes the first match of
 * SwVersionParser.VersionRegex and cleans it. ParseForFirmwareVersion hands that result, or the
 * raw text when it is empty, to the injected ISwVersionParser, and falls back to Version.TryParse.
 * ParseForFirmwareName removes that version from the cleaned text and keeps the first word.
 */
using Core.Lib.SwCompatibility.Interfaces;
using Core.Lib.SwCompatibility.Managers;
using Core.Lib.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Core.Lib.UnicosLoader.Managers
{
    public interface IPackageDataParser
    {
        List<string> ParseForDriveNames(string value);
        string ParseForFirmwareName(string text);
        string ParseForFirmwareText(string text);

        /// <summary>
        /// Try to parse SW version number
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        Version ParseForFirmwareVersion(string text);
    }

    public class PackageDataParser : IPackageDataParser
    {
        private readonly IDriveAdapterContainer _driveAdapterContainer;
        private readonly ISwVersionParser _swVersionParser;

        public PackageDataParser(ISwVersionParser swVersionParser, IDriveAdapterContainer driveAdapterContainer)
        {
            _driveAdapterContainer = driveAdapterContainer;
            _swVersionParser = swVersionParser;
        }

        public List<string> ParseForDriveNames(string value)
        {
            // Blank input gives null, not an empty list; otherwise every supported device name
            // found anywhere in value, ignoring case, is kept, so overlapping names can all match.
            if (string.IsNullOrWhiteSpace(value)) return null;
            return _driveAdapterContainer.GetAllSupportedDeviceNames().Where(n => value.IndexOf(n, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        public string ParseForFirmwareName(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;

            string firmwareText = ParseForFirmwareText(text);
            if (string.IsNullOrEmpty(firmwareText))
                firmwareText = text;

            if (string.IsNullOrWhiteSpace(firmwareText)) return null;

            // The version comes from the original text, not firmwareText; if its ToString form is
            // not found in firmwareText, nothing is removed and the first word is returned
            // unchanged.
            var version = ParseForFirmwareVersion(text);
            if (version == null) return null;
            return firmwareText.Replace(version.ToString(), string.Empty).Trim().Split(' ')[0];
        }

        /// <summary>
        /// parses the text for the final firmware text
        /// returns null if not able to parse
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string ParseForFirmwareText(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;

            var versionMatch = new Regex(SwVersionParser.VersionRegex).Match(text);
            if (string.IsNullOrWhiteSpace(versionMatch.Value)) return null;

            var versionText = versionMatch.Value;
            var newText = versionText;
            // The leading non-digit is part of each match, so for " 12345.67" the space is removed
            // along with the number.
            var matches = new Regex(@"[^\d](\d{4,5}[.]\d{2,4})").Matches(versionText);
            foreach (var match in matches)
            {
                newText = newText.Replace(match.ToString(), string.Empty);
            }

            var builder = new StringBuilder();
            foreach (var c in newText)
            {
                // Dots are kept so version separators survive, while other punctuation such as '-'
                // is dropped; whitespace is kept and trimmed at the end.
                if (char.IsPunctuation(c) && c != '.') continue;
                builder.Append(c);
            }
            return builder.ToString().Trim();
        }

        public Version ParseForFirmwareVersion(string text)
        {

            string match = ParseForFirmwareText(text);

            // An empty result means the regex found no version, so the parser gets the whole text
            // instead.
            Version rver = string.IsNullOrEmpty(match)
                ? _swVersionParser.ParseVersion(text)
                : _swVersionParser.ParseVersion(match);
            if (rver == null)
            {
                rver = Version_TryParse(text);
            }
            return rver;
        }

        private static Version Version_TryParse(object value)
        {
            // The object argument is cast to string, so a non-string value would throw rather than
            // return null.
            if (string.IsNullOrWhiteSpace((string)value)) return null;

            var match = new Regex(SwVersionParser.VersionRegex).Match((string)value);
            Version version;
            // Version.TryParse only accepts two to four numeric components, so any other match
            // gives null.
            if (Version.TryParse(match.Value, out version) == false) return null;
            return version;
        }
    }
}
