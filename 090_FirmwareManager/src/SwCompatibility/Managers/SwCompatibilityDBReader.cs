/*
 * Reads firmware and compatibility records, opening a fresh context for each call through the
 * context factory and disposing it before returning. The injected initializer factory is the one
 * registered under the CreateIfNotExists name, so the first access may create and seed the
 * database. Firmware lookups compare type and version text ignoring case. If a lookup misses, it
 * retries with a zero-padded version and then with a common type that ends in X. Compatibility
 * queries filter on drive, equipment and active firmware, and drop the hardware filter when no
 * revision is given.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using FirmwareManager.SwCompatibility.DbModels;
using FirmwareManager.SwCompatibility.Interfaces;
using FirmwareManager.SwCompatibility.Managers.Initializers;
using Unity;
using Firmware = FirmwareManager.SwCompatibility.DbModels.Firmware;

namespace FirmwareManager.SwCompatibility.Managers
{
    internal class SwCompatibilityDBReader : Interfaces.ISwCompatibilityDBReader, IDisposable
    {
        /// <summary>
        /// Final character that marks a common firmware type. GetCommonType writes it and
        /// IsCommonType tests for it, ignoring case.
        /// </summary>
        private const string firmwareTypeCommonLastCharacter = "X";
        private Interfaces.ISwCompatibilityDbContextFactory dbContextFactory;
        private readonly IDatabaseInitializerFactory<SwCompatibilityDbContext> initializerFactory;
        private bool disposedValue;

        /// <summary>
        /// Unity resolves the factory registered under the name CreateIfNotExists, so contexts
        /// created here only create the database when it is missing.
        /// </summary>
        public SwCompatibilityDBReader(Interfaces.ISwCompatibilityDbContextFactory dbContextFactory,
            [Dependency(nameof(DatabaseInitializationStrategy.CreateIfNotExists))] IDatabaseInitializerFactory<SwCompatibilityDbContext> initializerFactory)
        {
            this.dbContextFactory = dbContextFactory;
            this.initializerFactory = initializerFactory;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public Firmware FindFirstFirmware(string type, Version version)
        {
            if (string.IsNullOrEmpty(type) || version == null)
            {
                return Firmware.Empty;
            }

            var versionStr = version.ToString();

            using (var context = dbContextFactory.Create(initializerFactory))
            {
                var entity = context.Firmwares
                    .Where(x => string.Equals(x.Type.ToLower(), type.ToLower())
                    && string.Equals(x.Version.ToLower(), versionStr.ToLower()))
                    .FirstOrDefault();
                return entity ?? Firmware.Empty;
            }
        }

        /// <summary>
        /// Tries an exact match first, then a zero-padded version, then repeats the whole search
        /// under the common type.
        /// </summary>
        public Firmware FindFirstMatchingOrSimilarFirmware(string type, Version version)
        {
            if (string.IsNullOrEmpty(type) || version == null)
            {
                return Firmware.Empty;
            }

            Firmware entity = FindFirstFirmware(type, version);
            if (entity != Firmware.Empty)
            {
                return entity;
            }
            else
            {
                System.Version sub_version=null;
                if (version.Build == -1)
                {
                    sub_version = new System.Version(version.Major, version.Minor, 0, 0);
                }
                else if (version.Revision == -1)
                {
                    sub_version = new System.Version(version.Major, version.Minor, version.Build, 0);
                }
                if (sub_version != null)
                {
                    entity = FindFirstFirmware(type, sub_version);
                    if (entity != Firmware.Empty)
                    {
                        return entity;
                    }   
                }


                // This check ends the recursion. For example, "ABC" misses, recurses once as
                // "ABX", and that call stops here because "ABX" already ends in X.
                if (IsCommonType(type))
                {
                    return Firmware.Empty;
                }

                string commonType = GetCommonType(type);
                return FindFirstMatchingOrSimilarFirmware(commonType, version);
            }
        }

        /// <summary>
        /// When a hardware revision is given, Equipment.Hardware must also match ignoring case.
        /// Without a revision, the call delegates to the overload that has no hardware filter.
        /// </summary>
        public List<Compatibility> GetCompatibles(string driveType, EquipmentGroup equipmentType, string equipmentName, string hardwareRevision,
            string firmwareType, string firmwareVersion, bool includeSubtypes)
        {
            // Special case when hardware revision is not provided
            if (string.IsNullOrEmpty(hardwareRevision))
            {
                return GetCompatibles(driveType, equipmentType, equipmentName, firmwareType, firmwareVersion, includeSubtypes);
            }

            using (var context = dbContextFactory.Create(initializerFactory))
            {
                var queryable = (IQueryable<Compatibility>)context.Compatibilities;
                // Eager loading matters because the context is disposed at the end of this block.
                // Otherwise navigation properties would rely on lazy loading through a context
                // that no longer exists.
                if (includeSubtypes)
                {
                    queryable = IncludeNavigationProperties(queryable);
                }

                // ToLower on both sides makes each text comparison case-insensitive. Only
                // compatibility rows whose firmware has IsActive set are returned.
                queryable = queryable
                    .Where(x => string.Equals(x.DriveType.Name.ToLower(), driveType.ToLower())
                    && x.Equipment.EquipmentType.Group == equipmentType
                    && string.Equals(x.Equipment.EquipmentType.Name.ToLower(), equipmentName.ToLower())
                    && string.Equals(x.Equipment.Hardware.ToLower(), hardwareRevision.ToLower())
                    && x.Firmware.IsActive == true
                    && string.Equals(x.Firmware.Type.ToLower(), firmwareType.ToLower())
                    && string.Equals(x.Firmware.Version.ToLower(), firmwareVersion.ToLower()));

                // ToList runs the query while the context is still open.
                return queryable.ToList();
            }
        }

        /// <summary>
        /// Returns true when firmware exists with this type or with its common form. For example,
        /// "ABC" counts as registered when only "ABX" is stored.
        /// </summary>
        public bool IsFirmwareTypeRegistered(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                return false;
            }

            using (var context = dbContextFactory.Create(initializerFactory))
            {
                string commonType = GetCommonType(type);
                List<Firmware> commonTypeFirmwares 
                                = context.Firmwares.Where(x => string.Equals(x.Type.ToLower(), commonType.ToLower())).ToList();
                return context.Firmwares.Where(x => string.Equals(x.Type.ToLower(), type.ToLower())).ToList().Count > 0 
                       || commonTypeFirmwares.Count > 0;
            }
        }

        /// <summary>
        /// Runs the same filter as the public overload but without the hardware revision match.
        /// </summary>
        protected internal List<Compatibility> GetCompatibles(string driveType, EquipmentGroup equipmentType, string equipmentName, string firmwareType, string firmwareVersion, bool includeSubtypes)
        {
            using (var context = dbContextFactory.Create(initializerFactory))
            {
                var queryable = (IQueryable<Compatibility>)context.Compatibilities;
                if (includeSubtypes)
                {
                    queryable = IncludeNavigationProperties(queryable);
                }

                queryable = queryable
                    .Where(x => string.Equals(x.DriveType.Name.ToLower(), driveType.ToLower())
                    && x.Equipment.EquipmentType.Group == equipmentType
                    && string.Equals(x.Equipment.EquipmentType.Name.ToLower(), equipmentName.ToLower())
                    && x.Firmware.IsActive == true
                    && string.Equals(x.Firmware.Type.ToLower(), firmwareType.ToLower())
                    && string.Equals(x.Firmware.Version.ToLower(), firmwareVersion.ToLower()));

                return queryable.ToList();
            }
        }

        /// <summary>
        /// Only drops the factory reference. No context stays open between calls, because each
        /// query method disposes its own.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    dbContextFactory = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Swaps the last character for X, so "ABC" becomes "ABX". Callers must pass a non-empty
        /// type, because Substring needs at least one character.
        /// </summary>
        private static string GetCommonType(string type)
        {
            return type.Substring(0, type.Length - 1) + firmwareTypeCommonLastCharacter;
        }

        /// <summary>
        /// Eager-loads the drive type, the firmware with its control program, and the equipment
        /// with its equipment type.
        /// </summary>
        private static IQueryable<Compatibility> IncludeNavigationProperties(IQueryable<Compatibility> queryable)
        {
            return queryable
                .Include(x => x.DriveType)
                .Include(x => x.Firmware)
                .Include(x => x.Firmware.ControlProgram)
                .Include(x => x.Equipment)
                .Include(x => x.Equipment.EquipmentType);
        }

        /// <summary>
        /// Looks only at the last character, ignoring case, so "abx" also counts as a common type.
        /// </summary>
        private static bool IsCommonType(string type)
        {
            return string.Equals(firmwareTypeCommonLastCharacter, type.Last().ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
