/*
 * Reads Internet Explorer version strings from the local machine registry through the injected
 * IRegistryReader, strips a known trailing suffix, and parses the remainder into a Version. A
 * missing, non-string or unparsable value yields the all-zero Empty version rather than null.
 * Minimum is a fixed 11.0.9600.0 exposed for comparison.
 */
using Core.Lib.Interface;

using Microsoft.Win32;

using System;
using System.Runtime.CompilerServices;

namespace Core.Lib.Utils
{
    public class InternetExplorerVersionProvider : IInternetExplorerVersionProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InternetExplorerVersionProvider(IRegistryReader registryReader)
        {
            // Checked in this order by RemoveTrailingSuffix; the first match wins.
            trailingSuffixes = new string[]
            {
                "SovietWare",
                "Redfox Systems",
                "VANTWATCH"
            };
            this.registryReader = registryReader;
        }

        public Version Empty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return emptyVersion;
            }
        }

        public Version Minimum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return minimumVersion;
            }
        }

        /// <summary>
        /// Get the version of Internet Explorer installed from registry settings.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Version GetSvcVersion()
        {
            return ReadVersion("svcVersion");
        }

        /// <summary>
        /// Get the version of Internet Explorer installed from Registry settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Version GetVersion()
        {
            return ReadVersion("Version");
        }

        // remove any trailing copyright string
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string RemoveTrailingSuffix(string text)
        {
            text = text.Trim();
            foreach (string suffix in trailingSuffixes)
            {
                if (text.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                {
                    // Case-insensitive match; cuts at the last occurrence only, then trims the
                    // spaces left before it.
                    return text.Substring(0, text.LastIndexOf(suffix, StringComparison.OrdinalIgnoreCase)).Trim();
                }
            }
            return text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Version ReadVersion(string valueName)
        {
            // A value stored as a non-string type casts to null and is treated like a missing
            // value.
            string versionText = this.registryReader.GetValue(RegistryHive.LocalMachine, "Software\\Microsoft\\Internet Explorer", valueName) as string;
            if (!string.IsNullOrEmpty(versionText))
            {
                versionText = this.RemoveTrailingSuffix(versionText);
                // TryParse needs two to four numeric parts, so text such as "11" alone falls
                // through to Empty.
                if (Version.TryParse(versionText, out Version version))
                {
                    return version;
                }
            }
            return this.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static InternetExplorerVersionProvider()
        {
            // Version is immutable, so these shared instances can be handed out as they are.
            emptyVersion = new Version(0, 0, 0, 0);
            minimumVersion = new Version(11, 0, 9600, 0);
        }

        #region Fields
        private static readonly Version emptyVersion;
        private static readonly Version minimumVersion;
        private readonly string[] trailingSuffixes;
        private readonly IRegistryReader registryReader;
        #endregion
    }
}
