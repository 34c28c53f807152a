/*
 * Keeps process-wide application state (deploy type, title, main window, version) in static fields
 * and builds a display title from it, next to separate utilities: MD5 checksums of a file or
 * stream, byte-by-byte checksum comparison, a pattern test on a string's tail, the innermost
 * exception message, a boxed-value copy for a few primitive types, and reading the entry
 * assembly's informational version. The static constructor puts the class in development mode with
 * an empty release-candidate label before any member runs. ApplicationTitleWithVersion reads
 * ApplicationTitle and VersionInformation, so VersionInformation must be set before it is called.
 * The arrays returned by CalculateCheckSum can be passed to IsCheckSumsSame.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Lib.Utils
{
    public static class Helpers
    {
        /// <summary>
        /// Release-candidate label that ApplicationTitleWithVersion appends. It lasts across calls:
        /// a non-blank argument overwrites it, and a blank one keeps the last value.
        /// </summary>
        internal static string i_AppRelCandVersion;

        public enum ApplicationDeployType
        {
            DevelopmentRelease = 0,

            ReleaseCandidate,

            Release
        }

        /// <summary>
        /// Starts as DevelopmentRelease through the static constructor, so IsDevelopmentMode is
        /// true until a caller sets ApplDeployType.
        /// </summary>
        private static ApplicationDeployType m_applDeployType;

        public enum ApplicationDeployTypeDisplayFormat
        {
            ApplicationTitle = 0,

            AboutBox
        }

        public static ApplicationDeployType ApplDeployType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_applDeployType; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_applDeployType = value; }
        }

        private static string m_applicationTitle;

        public static string ApplicationTitle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_applicationTitle; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_applicationTitle = value; }
        }

        public static bool IsDevelopmentMode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ApplDeployType == ApplicationDeployType.DevelopmentRelease;
            }
        }

        private static Window m_mainWindow;

        public static Window MainWindow
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_mainWindow; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_mainWindow = value; }
        }

        private static Version m_versionInformation;

        public static Version VersionInformation
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_versionInformation; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_versionInformation = value; }
        }

        /// <summary>
        /// Runs once before the class is first used and gives the label and deploy type their
        /// starting values.
        /// </summary>
        static Helpers()
        {
            i_AppRelCandVersion = string.Empty;
            m_applDeployType = ApplicationDeployType.DevelopmentRelease;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ApplicationTitleWithVersion(Helpers.ApplicationDeployTypeDisplayFormat displayFormat, string setRelCandVersion)
        {
            string appTitleWithVersion;

            // A null, empty or whitespace argument leaves the stored label as it is, so a label
            // set once is reused on later calls.
            if (!String.IsNullOrWhiteSpace(setRelCandVersion))
                i_AppRelCandVersion = setRelCandVersion;

            ApplicationDeployType applDeployType = ApplDeployType;
            string releaseCandidateVersion = i_AppRelCandVersion;
            Version versionInformation = VersionInformation;

            if (displayFormat == ApplicationDeployTypeDisplayFormat.ApplicationTitle) {
                appTitleWithVersion = String.Format("{0} Version: {1}.{2}", ApplicationTitle, versionInformation.Major, versionInformation.Minor);

                if (applDeployType == ApplicationDeployType.DevelopmentRelease)
                    appTitleWithVersion = String.Concat(appTitleWithVersion, ".", versionInformation.Build.ToString(), ".", versionInformation.Revision.ToString());
                else if (versionInformation.Build != 0)
                    appTitleWithVersion = String.Concat(appTitleWithVersion, ".", versionInformation.Build.ToString());
            }
            else {
                appTitleWithVersion = String.Concat(ApplicationTitle, ", Version: ", versionInformation.ToString());
            }

            // This suffix step applies to both display formats. Any deploy value other than
            // ReleaseCandidate or Release, including DevelopmentRelease, gets " (Development)".
            if (applDeployType == ApplicationDeployType.ReleaseCandidate)
                appTitleWithVersion = String.Concat(appTitleWithVersion, ", Release Candidate: ", releaseCandidateVersion);
            else if (applDeployType != ApplicationDeployType.Release)
                appTitleWithVersion = String.Concat(appTitleWithVersion, " (Development)");

            return appTitleWithVersion;
        }

        /// <param name="filename"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] CalculateCheckSum(string filename)
        {
            // Opens the file read-only and hashes its whole content into a 16-byte MD5 digest. A
            // missing file makes File.OpenRead throw, and both objects are disposed on exit.
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(filename))
                return md5.ComputeHash(stream);
        }

        /// <summary>
        /// Returns true only when the string contains a colon, is longer than 10 characters, and
        /// every character from index 10 onward is an ASCII letter. For example, "ab:defghijKLM"
        /// gives the tail "KLM", so the result is true. Because a colon in the tail fails the
        /// pattern, the colon must fall within the first ten characters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool OfflineDriveRegexMatch(string channelAddress)
        {
            if (channelAddress == null)
                return false;

            if (!channelAddress.Contains(":"))
                return false;

            if (channelAddress.Length <= 10)
                return false;

            string cA = channelAddress.Substring(10);
            // The regex is built again on every call.
            return new Regex("^[a-zA-Z]+$").IsMatch(cA);
        }

        /// <param name="stream"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] CalculateCheckSum(Stream stream)
        {
            // A null stream gives null, and IsCheckSumsSame treats null as a mismatch. Hashing
            // reads from the stream's current position to its end and does not dispose the stream,
            // so the caller still owns it.
            if (stream == null)
                return null;

            using (var md5 = MD5.Create())
                return md5.ComputeHash(stream);
        }

        /// <summary>The message of the innermost exception.</summary>
        public static string GetInnerException(Exception exception)
        {
            // Follows InnerException down to the deepest exception and returns its message. A null
            // argument throws NullReferenceException here.
            while (exception.InnerException != null)
                exception = exception.InnerException;
            return exception.Message;
        }

        /// <param name="src"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object GetCopy(object src)
        {
            object value;

            if (src == null)
                return null;

            value = null;

            var t = src.GetType();
            try {

                // The listed types are value types or immutable strings, so Convert hands back an
                // equal value of the same type. Any other type returns the same reference as src,
                // so the caller shares that object.
                if (t == typeof(short)) {
                    value = Convert.ToInt16(src, NumberFormatInfo.InvariantInfo);
                }
                else if (t == typeof(int)) {
                    value = Convert.ToInt32(src, NumberFormatInfo.InvariantInfo);
                }
                else if (t == typeof(ushort)) {
                    value = Convert.ToUInt16(src, NumberFormatInfo.InvariantInfo);
                }
                else if (t == typeof(uint)) {
                    value = Convert.ToUInt32(src, NumberFormatInfo.InvariantInfo);
                }
                else if (t == typeof(float)) {
                    value = Convert.ToSingle(src, NumberFormatInfo.InvariantInfo);
                }
                else if (t == typeof(double)) {
                    value = Convert.ToDouble(src, NumberFormatInfo.InvariantInfo);
                }
                else if (t == typeof(string)) {
                    value = Convert.ToString(src);
                }
                else {
                    Logger.Instance.Debug("Type is not defined using native copy methods, and instead using the generic object copy technique! errors may flag");
                    value = src;
                }
            }
            catch (Exception e) {
                Logger.Instance.Error("Error: May not have copied unexpected results as the object encountered an exception: Exception: {" + e.Message + "}");
                throw;
            }
            return value;
        }

        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetInformationalText()
        {
            // Returns null when the entry assembly has no AssemblyInformationalVersionAttribute.
            var fileVersionAttribute = Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyInformationalVersionAttribute)) as AssemblyInformationalVersionAttribute;
            if (fileVersionAttribute == null)
                return null;

            return fileVersionAttribute.InformationalVersion;
        }

        /// <param name="byteset1"></param>
        /// <param name="byteset2"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsCheckSumsSame(byte[] byteset1, byte[] byteset2)
        {
            // A null on either side returns false, so two null checksums never compare as equal.
            if (byteset1 == null)
                return false;

            if (byteset2 == null)
                return false;

            // Lengths are compared first so the loop below cannot index past the shorter array.
            // The loop then returns false at the first differing byte.
            if (byteset1.Count() != byteset2.Count())
                return false;

            for (Int32 x = 0; x < byteset1.Count(); x++)
                if (byteset1[x] != byteset2[x])
                    return false;

            return true;
        }
    }
}
