/*
 * Queries the software compatibility database. It tells whether a firmware type is registered,
 * finds the first exact or the first matching-or-similar firmware, and lists compatibilities
 * filtered by drive, equipment, hardware revision and firmware, optionally including subtypes.
 */
using System;
using System.Collections.Generic;
using FirmwareManager.SwCompatibility.DbModels;

namespace FirmwareManager.SwCompatibility.Interfaces
{
    public interface ISwCompatibilityDBReader : IDisposable
    {
        bool IsFirmwareTypeRegistered(string type);

        Firmware FindFirstMatchingOrSimilarFirmware(string type, Version version);

        Firmware FindFirstFirmware(string type, Version version);

        /// <summary>
        /// Unlike the Version-based firmware lookups above, this method takes every filter value,
        /// including the firmware version, as a string.
        /// </summary>
        List<Compatibility> GetCompatibles(
            string driveType,
            EquipmentGroup equipmentType,
            string equipmentName,
            string hardwareRevision,
            string firmwareType,
            string firmwareVersion,
            bool includeSubtypes);
    }
}
