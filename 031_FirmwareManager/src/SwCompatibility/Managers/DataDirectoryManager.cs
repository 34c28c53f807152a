using System;
using FirmwareManager.SwCompatibility.Interfaces;

namespace FirmwareManager.SwCompatibility.Managers
{
    /// <summary>
    /// Class DataDirectoryManager.
    /// </summary>
    /// <seealso cref="FirmwareManager.SwCompatibility.Interfaces.IDataDirectoryManager" />
    internal class DataDirectoryManager : IDataDirectoryManager
    {
        /// <summary>
        /// Gets the common data directory.
        /// </summary>
        private static string DataDirectory
        {
            get
            {
                // Resolved on every call rather than cached, so it always reflects the
                // machine-wide application-data folder and ignores any value stored in the
                // AppDomain under "DataDirectoryCommon".
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                       "/EVRARIA/FirmwareManager";
            }
        }

        /// <summary>
        /// Initializes the data directory for multiple databases.
        /// </summary>
        public void Initialize()
        {
            // Get the data directory

            var dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectoryCommon") as string;
            // Only fills the slot when it is unset or empty; a value placed earlier by the host is
            // kept, so calling this more than once changes nothing.
            if (string.IsNullOrEmpty(dataDirectory))
            {
                dataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                                        "/EVRARIA/FirmwareManager";
                // Save the data directory
                AppDomain.CurrentDomain.SetData("DataDirectoryCommon", dataDirectory);
            }
        }

        public string Update(string connectionString)
        {
            // Null or empty input comes back unchanged, so the caller, not this method, decides
            // how a missing configured path fails. Only the literal token "|DataDirectoryCommon|"
            // is replaced; every occurrence of it is substituted.
            return string.IsNullOrEmpty(connectionString)
                ? connectionString
                : connectionString.Replace("|DataDirectoryCommon|", DataDirectory);
        }
    }
}
