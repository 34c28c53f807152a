using System;

using Core.Lib.Interface;

using Microsoft.Win32;

namespace Core.Lib.Utils
{
    /// <summary>
    /// Implements <see cref="IRegistryReader"/> with fallback to DefaultView access.
    /// </summary>
    public class RegistryReader : IRegistryReader
    {
        /// <summary>
        /// Gets a registry value from a specified hive and path.
        /// Reads from the registry view matching the operating system's bitness and falls back to the DefaultView registry if no value is found there.
        /// </summary>
        /// <param name="hive">The registry hive to read from.</param>
        /// <param name="registryPath">The path to the registry key.</param>
        /// <param name="name">The name of the value to retrieve.</param>
        /// <returns>The registry value if found, otherwise null.</returns>
        public object? GetValue(RegistryHive hive, string registryPath, string name)
        {
            var value = ReadRegistryValue(OpenRegistryKey(hive), registryPath, name);
            // Null here covers a missing key, a missing value, a non-string value or a failed
            // read.
            if (value != null)
            {
                return value;
            }

            // Try DefaultView registry if no value was found in the specified view
            return ReadRegistryValue(RegistryKey.OpenBaseKey(hive, RegistryView.Default), registryPath, name);
        }

        private static string? ReadRegistryValue(RegistryKey? baseKey, string registryPath, string name)
        {
            try
            {
                using var key = baseKey?.OpenSubKey(registryPath);
                // Only string values count: DWORD, binary or multi-string values come back null
                // and trigger the fallback to the default view.
                return key?.GetValue(name) as string;
            }
            catch
            {
                // Any exception, such as denied access, is treated as no value.
                return null;
            }
        }

        private static RegistryKey? OpenRegistryKey(RegistryHive hive)
        {
            try
            {
                // A 64-bit OS always gets the 64-bit view, even when this process runs as 32-bit.
                return Environment.Is64BitOperatingSystem
                    ? RegistryKey.OpenBaseKey(hive, RegistryView.Registry64)
                    : RegistryKey.OpenBaseKey(hive, RegistryView.Registry32);
            }
            catch
            {
                // If opening the bitness-specific view throws, the default view is used instead.
                return RegistryKey.OpenBaseKey(hive, RegistryView.Default);
            }
        }
    }
}
