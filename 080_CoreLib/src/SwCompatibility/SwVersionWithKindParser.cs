/*
 * Parses software version strings that may start with a kind token. The string is split on spaces
 * and underscores. When there are at least three tokens, the first is taken as the kind and
 * dropped, and the rest are rejoined and passed to the injected ISwVersionParser for type and
 * version. For example, "Kind_Type_1.2.3" gives the kind "Kind" and passes on "Type_1.2.3", while
 * "Type 1.2" has no kind and becomes "Type_1.2".
 */
namespace Core.Lib.SwCompatibility
{
    using System;
    using System.Linq;
    using Core.Lib.SwCompatibility.Interfaces;

    internal class SwVersionWithKindParser : ISwVersionWithKindParser, ISwVersionParser
    {

        private static readonly char[] CompatibilitySplitCharacters =
        {
            ' ',
            '_',
        };

        private readonly ISwVersionParser versionParser;

        public SwVersionWithKindParser(ISwVersionParser versionParser)
        {
            this.versionParser = versionParser;
        }

        public string ParseKind(string swVersion)
        {
            var splittedVersion = SplitFrameworkVersion(swVersion);
            if (splittedVersion == null)
            {
                return null;
            }

            // With fewer than three tokens there is no kind token, so "Type_1.2" gives null.
            if (splittedVersion.Count < 3)
            {
                return null;
            }

            return splittedVersion.ElementAt(0);
        }

        public string ParseType(string swVersion)
        {
            var splittedVersion = SplitFrameworkVersion(swVersion);
            if (splittedVersion == null)
            {
                return null;
            }

            var withoutKind = ConvertVectorToRepresentation(splittedVersion);
            var type = this.versionParser.ParseType(withoutKind);

            return type;
        }

        public Version ParseVersion(string swVersion)
        {
            var splittedVersion = SplitFrameworkVersion(swVersion);
            if (splittedVersion == null)
            {
                return null;
            }

            var withoutKind = ConvertVectorToRepresentation(splittedVersion);
            var version = this.versionParser.ParseVersion(withoutKind);

            return version;
        }

        private static System.Collections.Generic.List<string> SplitFrameworkVersion(string swVersion)
        {
            string trimmedVersion = swVersion?.Trim();

            if (string.IsNullOrEmpty(trimmedVersion))
            {
                return null;
            }

            // Repeated separators leave empty pieces, which are dropped, so "A__B" and "A _ B"
            // both give [A, B].
            var splittedVersion = trimmedVersion.Split(CompatibilitySplitCharacters).Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToList();
            return splittedVersion;
        }

        private static string ConvertVectorToRepresentation(System.Collections.Generic.List<string> splittedVersion)
        {
            // This changes the caller's list, which is safe because SplitFrameworkVersion builds a
            // new one for each call.
            if (splittedVersion.Count >= 3)
            {
                splittedVersion.RemoveAt(0);
            }

            if (splittedVersion.Count <= 2)
            {
                return string.Join("_", splittedVersion);
            }

            // With four or more tokens, only the first joins with "_" and the rest join with
            // spaces, so "K T 1.2 beta" becomes "T_1.2 beta".
            return splittedVersion.ElementAt(0) + "_" + string.Join(" ", splittedVersion.Skip(1));
        }
    }
}
