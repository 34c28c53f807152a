/*
 * Wraps registry access: a list of module paths and single named strings under current-user keys,
 * plus raw value reads under the local machine hive. Every method swallows exceptions, so callers
 * get an empty or partial list, null, or no write instead of an error. Callers cannot tell a
 * failure from a missing value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace Core.Lib.Utils
{
    public static class RegistryUtils
    {
        /// <summary>Registry value naming the safety settings' working folder, and that folder's own name.</summary>
        public const string AnalogScriptingPath = "AnalogScriptingPath";
        public const string FirmwareSpsCompose = "FirmwareSpsCompose";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetModulesPaths()
        {
	        var arraylist = new List<string>();
            // An exception partway through returns the paths gathered so far.
            try
            {
                using (var registryKey = Registry.CurrentUser.OpenSubKey(GetString(13894)))
                {
                    var valueNames = registryKey?.GetValueNames();
                    if (valueNames == null) return arraylist;
                    foreach (string name in valueNames)
                    {
                        // Each value is converted to text and trimmed. Null, empty and
                        // whitespace-only values are skipped, so the list can be shorter than the
                        // number of values.
                        var value = registryKey.GetValue(name)?.ToString()?.Trim();
                        if (!string.IsNullOrEmpty(value)) arraylist.Add(value);
                    }
                }
            }
            catch { }
            return arraylist;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReadFromRegister(string name)
        {
            try
            {
                // This uses the same subkey id as WriteToRegister, so values written there are
                // read back here.
                using (var registryKey = Registry.CurrentUser.OpenSubKey(GetString(13976)))
                {
                    object value = registryKey != null ? registryKey.GetValue(name) : null;
                    // A missing key or value becomes an empty string. A stored value that is not a
                    // string, such as a DWORD, gives null through the as cast, and so does any
                    // exception.
                    if (value == null) value = string.Empty;
                    return value as string;
                }
            }
            catch
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object ReadLocalMachineKeyValue(string path, string key)
        {
            try
            {
                // Returns the raw stored object, for example an int for a DWORD, or null for a
                // missing key or value.
                using (var registryKey = Registry.LocalMachine.OpenSubKey(path))
                    return registryKey != null ? registryKey.GetValue(key) : null;
            }
            catch
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteToRegister(string name, string value)
        {
            try
            {
                // CreateSubKey opens the key or creates it if absent, so the first write needs no
                // prior setup.
                using (var registryKey = Registry.CurrentUser.CreateSubKey(GetString(13976)))
                {
                    registryKey.SetValue(name, value);
                }
            }
            catch (Exception) { }
        }

        private static string GetString(int id)
        {
            return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }
    }
}
