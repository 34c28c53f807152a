/*
 * Maps free-text drive names to DeviceType values using one fixed dictionary built in the
 * constructor. TryExactParse accepts only a case-insensitive whole-name match. TryParse tries that
 * first and then falls back to a substring search in both directions. Null or empty input always
 * yields Unknown, and so does any name that matches nothing.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Core.Lib.UnicosLoader.Models;
using System;
using System.Linq;
using System.IO.Abstractions;
using IniParser;

namespace Core.Lib.UnicosLoader.Managers {
    internal class DeviceNameToTypeParser : IDeviceNameToTypeParser {
        /// <summary>
        /// The dictionary uses the default case-sensitive comparer, so callers scan the keys
        /// case-insensitively and then index with the key they found.
        /// </summary>
        private Dictionary<string, DeviceType> TypeToModelMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetAllSupportedDeviceNames() {
            return this.TypeToModelMap.Keys.ToList();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeviceType TryExactParse(string deviceName) {
            if(string.IsNullOrEmpty(deviceName)) {
                return DeviceType.Unknown;
            }

            // The matched key keeps its stored casing, which is what makes the case-sensitive
            // indexer below succeed. For example, "acs880" finds "ACS880".
            var searchStr = this.TypeToModelMap.Keys.FirstOrDefault(x=>x.Equals(deviceName, StringComparison.OrdinalIgnoreCase));
            if(string.IsNullOrEmpty(searchStr)) {
                return DeviceType.Unknown;
            }
            return this.TypeToModelMap[searchStr];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeviceType TryParse(string deviceName) {

            if(string.IsNullOrEmpty(deviceName)) {
                return DeviceType.Unknown;
            }

            // An exact match takes priority over the looser substring search.
            var type = TryExactParse(deviceName);
            if(type != DeviceType.Unknown) {
                return type;
            }

            // Matches when either string contains the other. "ACS880-04" contains "ACS880", while
            // "ACS58" is contained in both "ACS580MV" and "ACS580". With several candidates, the
            // first key the dictionary enumerates wins.
            var searchStr = this.TypeToModelMap.Keys.FirstOrDefault(x=> deviceName.Equals(x, StringComparison.OrdinalIgnoreCase) || 
                                                                        deviceName.IndexOf(x, StringComparison.OrdinalIgnoreCase) >= 0 || 
                                                                        x.IndexOf(deviceName, StringComparison.OrdinalIgnoreCase) >= 0);
            if(string.IsNullOrEmpty(searchStr)) {
                return DeviceType.Unknown;
            }

            return this.TypeToModelMap[searchStr];
        }

        public DeviceNameToTypeParser() {
            TypeToModelMap = new Dictionary<string, DeviceType>() {
                {"ACS380", DeviceType.ACS380},
                {"ACS880", DeviceType.ACS880},
                {"PRO 33", DeviceType.PRO_33},
                {"HES880", DeviceType.HES880},
                {"ACS580MV", DeviceType.ACS580MV},
                {"ACS580", DeviceType.ACS580},
                {"ACH580", DeviceType.ACH580},
                {"ACS530", DeviceType.ACS530},
                {"ACS860", DeviceType.ACS860},
                {"ACS-AP", DeviceType.ACS_AP},
                {"ACQ580",DeviceType.ACQ580},
                {"Unknown", DeviceType.Unknown}
            };
        }
    }
}
