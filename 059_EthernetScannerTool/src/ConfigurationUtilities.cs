/*
 * Static helpers for a scanner configuration kept in an ini file: they validate and normalise COM
 * port names and numeric text, and manage a numbered list of URL entries. Each URL entry n
 * consists of the keys URLn, ChannelNrn, NoCheckn and UseAnywayn. RemoveUrlList reads all entries
 * and deletes their keys, and WriteUrlParams writes a list back numbered from zero, so used
 * together the pair closes gaps in the numbering.
 */
using Core.Lib.IniParsing;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace EthernetScannerTool
{
    internal class ConfigurationUtilities
    {
        /// <summary>
        /// Returned by GetURLParamIndex for invalid names, and compared against the not-found
        /// result of LastIndexOf.
        /// </summary>
        internal const int ErrorCode = -1;
        protected internal const string comPrefix = "COM";
        protected internal const int maxPortNumber = 99;
        protected internal const int minPortNumber = 0;
        private const int MaxUrlsNumber = 1000;
        private const StringComparison stringComparison = System.StringComparison.Ordinal;

        #region Public Methods

        /// <summary>
        /// Accepts "COM" followed by an integer from 0 to 99, with a case-sensitive prefix.
        /// Example: "COM7" passes, while "com7", "COM" and "COM100" fail. int.TryParse allows
        /// surrounding whitespace and a sign, so "COM 5" also passes.
        /// </summary>
        public static bool CheckComPortValidity(string comPort)
        {
            if (string.IsNullOrWhiteSpace(comPort))
            {
                return false;
            }

            if (!comPort.StartsWith(comPrefix, System.StringComparison.Ordinal))
            {
                return false;
            }

            int number;
            if (!int.TryParse(comPort.Remove(0, comPrefix.Length), out number))
            {
                return false;
            }

            return number >= 0 && number <= maxPortNumber;
        }

        /// <summary>
        ///     Checks whether given value is in range and return min/max value if exceeds.
        /// </summary>
        /// <param name="text">String of characters, value.</param>
        /// <param name="min">Min value of range.</param>
        /// <param name="max">Max value of range.</param>
        public static string CheckRanges(string text, uint min, uint max)
        {
            string temp_value = string.Empty;
            long value = 0;
            try
            {
                // Null text converts to 0; non-numeric text throws FormatException, which the
                // empty catch swallows, leaving value at 0.
                value = Convert.ToInt64(text);
            }
            catch (OverflowException)
            {
                // Numbers too long for a long are pinned to the extreme that matches their sign,
                // so they clamp to min or max below.
                value = text.TrimStart().StartsWith("-", StringComparison.Ordinal) ? long.MinValue : long.MaxValue;
            }
            catch
            {
            }

            // The long value is compared with the uint limits, so "-5" with
            // min 0 is caught and becomes "0".
            if (value < min || value > max)
            {
                MessageBox.Show("Possible values are from " + min + " to " + max, "Please enter proper value", MessageBoxButton.OK, MessageBoxImage.Hand);
                // Example: with min 1 and max 65535, "70000" shows the message and becomes
                // "65535".
                if (value < min)
                {
                    temp_value = min.ToString();
                }
                else
                {
                    temp_value = max.ToString();
                }
            }
            else if (value == 0)
            {
                // A zero value returns the original text unchanged, and this includes non-numeric
                // input when min is 0; with min 1 such input is clamped to "1" above.
                temp_value = text;
            }
            else
            {
                // Returns the number in normal form, so "007" becomes "7".
                temp_value = value.ToString();
            }

            return temp_value;
        }

        /// <summary>
        ///     Converts a to COM port name format from full COM port name.
        /// </summary>
        /// <param name="fullname">Full name of COM port.</param>
        public static string convertToCOMFormat(string fullname)
        {
            // Uses the last "COM" in the name, so a name that contains it twice takes the later
            // one.
            int idx = fullname.LastIndexOf(comPrefix, stringComparison);
            if (idx == ErrorCode)
            {
                MessageBox.Show("COM port " + fullname + " does not contain COM port number in correct format! It will not be available in the tool.", "COM Port Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return null;
            }

            string COMNr;
            // A name of 4 or 5 characters is taken as already being in short form, whatever it
            // contains.
            if (fullname.Length == 4 || fullname.Length == 5)
            {
                COMNr = fullname;
            }
            else if (fullname.Substring(idx + 4, 1) == ")")
            {
                COMNr = fullname.Substring(idx, 4);
            }
            else
            {
                COMNr = fullname.Substring(idx, 5);
            }

            return COMNr;
        }
        #endregion

        #region Methods
        /// <summary>
        ///     Gets next URL name. Finds any name not already used.
        /// </summary>
        /// <param name="iniFileHandler">Ini file handler</param>
        /// <param name="section">Section name</param>
        public static string GetNextURLParam(IIniFileHandler iniFileHandler, string section)
        {
            // The key list is read again on each attempt, and the first unused name from URL0 to
            // URL999 is returned, so gaps are reused. Example: keys URL0 and URL2 give "URL1";
            // when all 1000 are taken the fixed "URLxxx" is returned.
            for (int i = 0; i < MaxUrlsNumber; i++)
            {
                string nextName = "URL" + i;
                if (!iniFileHandler.GetKeys(section).Contains(nextName))
                    return nextName;
            }

            return "URLxxx";
        }

        /// <summary>
        /// Get the URL address list to ping.
        /// </summary>
        /// <param name="iniFileHandler">Ini file handler.</param>
        /// <param name="section">Section name</param>
        /// <returns>List of URL addresses</returns>
        public static IList<string> GetUrlList(IIniFileHandler iniFileHandler, string section)
        {
            var params_list = iniFileHandler.GetKeys(section);
            var result_list = new List<string>();

            // Values follow the order of GetKeys; any key starting with "URL" is included, not
            // only numbered ones.
            foreach (var param in params_list)
            {
                if (param.StartsWith("URL", StringComparison.Ordinal))
                    result_list.Add(iniFileHandler.Get(section, param));
            }
            return result_list;
        }

        /// <summary>
        ///     Checks whether given value is a valid URL param and if it is then returns its index.
        /// </summary>
        /// <param name="param">String of characters that starts with URL</param>
        public static int GetURLParamIndex(string param)
        {
            // Example: "URL12" gives 12, while "URL", "URLx" and "url1" give ErrorCode; "URL-1"
            // parses to -1, which is the same value as ErrorCode.
            if (string.IsNullOrEmpty(param))
            {
                return ErrorCode;
            }

            if (param.Length <= 3)
            {
                return ErrorCode;
            }

            if (!"URL".Equals(param.Substring(0, 3)))
            {
                return ErrorCode;
            }

            int result;
            if (int.TryParse(param.Remove(0, 3), out result))
            {
                return result;
            }

            return ErrorCode;
        }

        /// <summary>
        /// Remove the URL address list from the ini file
        /// </summary>
        /// <param name="iniFileHandler">Ini file handler</param>
        /// <param name="section">section name</param>
        /// <returns>URL list</returns>
        public static List<URL> RemoveUrlList(IIniFileHandler iniFileHandler, string section)
        {
            List<URL> url_list = new List<URL>();
            // Walks indices 0 to 999. Missing ChannelNr, NoCheck or UseAnyway keys keep the URL
            // constructor defaults, and an index without a URL key adds no entry.
            for (int URLNr = 0; URLNr < MaxUrlsNumber; URLNr++)
            {
                URL url = new URL();
                var params_list = iniFileHandler.GetKeys(section);
                foreach (var param in params_list)
                {
                    if (string.Equals($"URL{URLNr}", param))
                        url.Ip = iniFileHandler.Get(section, param);
                    if (string.Equals($"ChannelNr{URLNr}", param))
                        url.ChannelNr = iniFileHandler.Get(section, param);
                    if (string.Equals($"NoCheck{URLNr}", param))
                        url.NoCheck = iniFileHandler.Get(section, param);
                    if (string.Equals($"UseAnyway{URLNr}", param))
                        url.UseAnyway = iniFileHandler.Get(section, param);
                }

                if (url.Ip != null)
                    url_list.Add(url);
            }
            // Keys are collected first and removed after the loop, so the section is not changed
            // while its keys are being enumerated.
            var url_params = new List<string>();
            foreach (var param in iniFileHandler.GetKeys(section))
            {
                if (param.Length > 2 && param.StartsWith("URL", StringComparison.Ordinal))
                    url_params.Add(param);
                if (param.Length > 8 && param.StartsWith("ChannelNr", StringComparison.Ordinal))
                    url_params.Add(param);
                if (param.Length > 7 && param.StartsWith("NoCheck", StringComparison.Ordinal))
                    url_params.Add(param);
                if (param.Length > 8 && param.StartsWith("UseAnyway", StringComparison.Ordinal))
                    url_params.Add(param);
            }

            foreach (var url in url_params)
                iniFileHandler.Remove(section, url);

            return url_list;
        }

        public static void SaveBlockedPorts(IIniFileHandler iniFileHandler, ItemCollection blockedPorts, string section)
        {
            string values = "";
            // Keeps only the port digits: "COM3" gives "3" and other names give their last two
            // characters, so "COM12" gives "12"; the results are joined with commas, as in "3,12".
            foreach (string tempValue in blockedPorts)
            {
                if (tempValue.Length == 4)
                {
                    values += tempValue.Substring(tempValue.Length - 1, 1);
                }
                else
                {
                    values += tempValue.Substring(tempValue.Length - 2, 2);
                }

                values += ",";
            }

            // An empty collection stores an empty DisableComPorts value; otherwise the trailing
            // comma is cut off.
            if (string.IsNullOrEmpty(values))
                iniFileHandler.Update(section, "DisableComPorts", string.Empty, true);
            else
                iniFileHandler.Update(section, "DisableComPorts", values.Substring(0, values.Length - 1), true);

        }

        /// <summary>
        /// Save the URL address list to the ini file.
        /// </summary>
        /// <param name="iniFileHandler">Ini file handler</param>
        /// <param name="urlList">Collection of URL</param>
        /// <param name="section">Section name</param>
        public static void WriteUrlParams(IIniFileHandler iniFileHandler, List<URL> urlList, string section)
        {
            // Numbers entries from 0 in list order, so an entry that was read as URL3 may be
            // written as URL1.
            int urlNr = 0;
            foreach (URL url in urlList)
            {
                iniFileHandler.Add(section, $"URL{urlNr}", url.Ip, true);
                iniFileHandler.Add(section, $"ChannelNr{urlNr}", url.ChannelNr, true);
                iniFileHandler.Add(section, $"NoCheck{urlNr}", url.NoCheck, true);
                iniFileHandler.Add(section, $"UseAnyway{urlNr}", url.UseAnyway, true);
                urlNr++;
            }
        }

        #endregion
    }
}
