/*
 * Disposable reader over the software compatibility database. It finds firmware by type and
 * version, either an exact match or one that is matching or similar. It checks whether a firmware
 * type is registered, and lists compatibility rows filtered by drive type, equipment, hardware
 * revision, firmware and a subtype flag.
 */
using FirmwareManager.SwCompatibility.DbModels;
using System;
using System.Collections.Generic;

namespace FirmwareManager.SwCompatibility.Interfaces
{
    public interface ISwCompatibilityDBReader : IDisposable
    {
        Firmware FindFirstFirmware(string type, Version version);

        Firmware FindFirstMatchingOrSimilarFirmware(string type, Version version);

        List<Compatibility> GetCompatibles(
            string driveType, EquipmentGroup equipmentType, string equipmentName,
            string hardwareRevision, string firmwareType, string firmwareVersion, bool includeSubtypes);

        bool IsFirmwareTypeRegistered(string type);
    }
}
