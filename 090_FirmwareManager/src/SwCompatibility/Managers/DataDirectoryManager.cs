/*
 * Resolves the |DataDirectory| placeholder in connection strings to a fixed DB folder under the
 * machine-wide common application data folder. Initialize registers that folder in the current
 * AppDomain only when no DataDirectory value exists yet.
 */
using System;
using System.IO;
using FirmwareManager.SwCompatibility.Interfaces;

namespace FirmwareManager.SwCompatibility.Managers
{
    internal class DataDirectoryManager : IDataDirectoryManager
    {
        private const string dataDirectoryKeyword = "DataDirectory";

        private static string DataDirectoryPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "DriveWare", "Composer", "DB");

        public void Initialize()
        {
            if (!string.IsNullOrEmpty(AppDomain.CurrentDomain.GetData(dataDirectoryKeyword) as string))
            {
                return;
            }

            AppDomain.CurrentDomain.SetData(dataDirectoryKeyword, DataDirectoryPath);
        }

        public string Update(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                return connectionString;
            }

            // Update does not read the AppDomain value, so it uses this fixed folder even when
            // Initialize kept an existing one. The replacement is case-sensitive and replaces
            // every occurrence.
            return connectionString.Replace("|DataDirectory|", DataDirectoryPath);
        }
    }
}
