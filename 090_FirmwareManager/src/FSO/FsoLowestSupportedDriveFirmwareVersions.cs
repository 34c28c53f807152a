using System;
using System.Collections.Generic;
using System.Linq;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// The lowest drive firmware version that takes an update of each safety module type (the table 031's
    /// FsoUpdateCompatibilityProvider holds).
    /// </summary>
    internal class FsoLowestSupportedDriveFirmwareVersions : IFsoLowestSupportedDriveFirmwareVersions
    {
        private static readonly Dictionary<FsoModuleType, Version> versions = new Dictionary<FsoModuleType, Version>
        {
            [FsoModuleType.Fso12] = new Version(1, 80),
            [FsoModuleType.Fso21] = new Version(2, 21),
        };

        public Version GetHighestDefined() => versions.Values.Max();

        public Version GetLowestDefined() => versions.Values.Min();

        /// <summary>Null for a module type without an entry.</summary>
        public Version GetVersion(FsoModuleType type) => versions.TryGetValue(type, out var version) ? version : null;
    }
}
