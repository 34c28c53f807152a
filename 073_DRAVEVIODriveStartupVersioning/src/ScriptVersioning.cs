/*
 * Reads the version of a legacy .gdl script as text, taking the first substring of any line that
 * matches the numbered-version pattern; file paths and streams are scanned the same way, and empty
 * input of either kind yields an empty string.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace DRAVEVIO.DriveStartup.Versioning
{
    public class ScriptVersioning : IVersioning
    {
        public bool Readonly => true;

        public IEnumerable<string> SupportedExtensions => new List<string> { ".gdl" };

        public string VersioningType => "Legacy";

        public string GetVersion(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }

            using (var sr = new StreamReader(fileName))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // The pattern is not anchored, so a line like "version 4.5.*" yields "4.5.*",
                    // and the first matching line wins even if later lines match too.
                    var matcher = Regex.Match(line, NumberedVersion.Pattern);

                    if (matcher.Success)
                    {
                        return matcher.Value;
                    }
                }
            }

            return string.Empty;
        }

        public string GetVersion(Stream script)
        {
            StreamReader sr = null;
            try
            {
                if ((null == script) || (Stream.Null == script))
                {
                    return string.Empty;
                }
                // Rewinds so the whole script is scanned regardless of earlier reads, which means
                // the stream must be seekable.
                script.Seek(0, SeekOrigin.Begin);
                sr = new StreamReader(script);

                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    var matcher = Regex.Match(line, NumberedVersion.Pattern);

                    if (matcher.Success)
                    {
                        return matcher.Value;
                    }
                }
            }
            finally
            {
                sr?.Dispose();
            }

            return string.Empty;
        }
    }
}
