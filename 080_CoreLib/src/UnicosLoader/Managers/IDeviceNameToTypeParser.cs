using Core.Lib.UnicosLoader.Models;
using System.Collections.Generic;

namespace Core.Lib.UnicosLoader.Managers {
    /// <summary>
    /// Both parse methods return DeviceType.Unknown for null, empty or unmatched names instead of
    /// throwing.
    /// </summary>
    public interface IDeviceNameToTypeParser {
        List<string> GetAllSupportedDeviceNames();
        /// <summary>
        /// Parse string to Knowning types, exact match
        /// </summary>
        DeviceType TryExactParse(string deviceName);
        /// <summary>
        /// Parse string to Knowning types
        /// </summary>
        DeviceType TryParse(string deviceName);
    }
}
