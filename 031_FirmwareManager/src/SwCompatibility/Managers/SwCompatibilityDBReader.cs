using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using FirmwareManager.SwCompatibility.DbModels;
using FirmwareManager.SwCompatibility.Interfaces;

namespace FirmwareManager.SwCompatibility.Managers
{
    /// <summary>
    /// Contains methods for reading data from the software compatibility
    /// database.
    /// </summary>
    internal class SwCompatibilityDBReader : ISwCompatibilityDBReader, IDisposable
    {
        private ISwCompatibilityDbContextFactory _dbContextFactory;
        private bool _disposed;

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="dbContextFactory">(Required) The ISwCompatibilityDbContextFactory object. (Dependency Injection)</param>
        public SwCompatibilityDBReader(ISwCompatibilityDbContextFactory dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        /// <summary>
        /// Dispose-function (IDisposable).
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Gets the first Firmware entity / row from the Firmwares table
        /// which matches with the given input parameters.
        /// </summary>
        /// <remarks>
        /// If the specific version is not found, an empty Firmware object will
        /// be returned.
        /// </remarks>
        /// <param name="type"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public Firmware FindFirstFirmware(string type, Version version)
        {
            if (string.IsNullOrEmpty(type) || version == null)
                return Firmware.Empty;

            string typeStr = type;
            string versionStr = version.ToString();

            // Each call creates and disposes its own context, so returned entities are detached.
            // Related data on them is available only if it was loaded before the context closed.
            using (var db = _dbContextFactory.Create())
            {
                var retVal = db.Firmwares
                    .Where(x => x.Type.ToLower().Equals(typeStr.ToLower()))
                    .Where(x => x.Version.ToLower().Equals(versionStr.ToLower()))
                    .FirstOrDefault();

                return retVal ?? Firmware.Empty;
            }
        }

        /// <summary>
        /// Gets the first Firmware entity / row from the Firmwares table
        /// which matches with the given input parameters.
        /// </summary>
        /// <remarks>
        /// If the firmware type and version are straight up not found,
        /// empty Firmware object will be returned.
        /// </remarks>
        /// <param name="type">Firmware type (ie. "sw".</param>
        /// <param name="version">Firmware version.</param>
        /// <returns>Matching Firmware object.</returns>
        public Firmware FindFirstMatchingOrSimilarFirmware(string type, Version version)
        {
            if (string.IsNullOrEmpty(type) || version == null)
                return Firmware.Empty;

            var retVal = this.FindFirstFirmware(type, version);

            // Firmware.Empty acts as the "not found" marker. This comparison only works if
            // FindFirstFirmware returns that same instance.
            if (retVal != Firmware.Empty)
                return retVal;

            // Version given without a build number --> try the release
            // version with the same MAJOR and MINOR versions (1.2.0.0).
            if (version.Build == -1)
            {
                Version olderVersion = new Version(version.Major, version.Minor, 0, 0);
                retVal = FindFirstFirmware(type, olderVersion);

                if (retVal != Firmware.Empty)
                    return retVal;
            }

            // The type is already the general one --> no more "levels" to go.
            if (LastVersionStrEquals2(type))
                return Firmware.Empty;

            // --> Try the general firmware.
            string commonType = this.GetCommonFirmwareType(type);

            return FindFirstMatchingOrSimilarFirmware(commonType, version);
        }

        /// <summary>
        /// Composes a List of compatible Compatibility entities by searching the
        /// CompatibilityDb by the given parameters.
        /// </summary>
        /// <remarks>
        /// If no hardware revision is given, the hardware is not used in the search.
        /// </remarks>
        /// <param name="driveType">Drive type name.</param>
        /// <param name="equipmentType">Equipment group.</param>
        /// <param name="equipmentName">Equipment name.</param>
        /// <param name="hardwareRevision">Equipment hardware revision.</param>
        /// <param name="firmwareType">Firmware type.</param>
        /// <param name="firmwareVersion">Firmware version.</param>
        /// <returns>List of matching Compatibility dbModels.</returns>
        public List<Compatibility> GetCompatibles(string driveType, EquipmentGroup equipmentType, string equipmentName, string hardwareRevision, string firmwareType, string firmwareVersion, bool includeSubtypes)
        {
            // A null or empty hardware revision leaves Equipment.Hardware out of the filter.
            if (string.IsNullOrEmpty(hardwareRevision))
            {
                return this.GetCompatibles(driveType, equipmentType, equipmentName, firmwareType, firmwareVersion, includeSubtypes);
            }

            using (var db = _dbContextFactory.Create())
            {
                // The cast lets the Include and Where calls below be reassigned to the same
                // variable.
                var query = db.Compatibilities as IQueryable<Compatibility>;

                // Get the subtypes if included
                if (includeSubtypes)
                    query = this.IncludeBySubTypes(query);

                // driveType, equipmentName, firmwareType and firmwareVersion are not checked for
                // null here. Only records whose firmware is active are returned. The equipment
                // group is matched by its integer value.
                query = query.Where(x => x.DriveType.Name.ToLower().Equals(driveType.ToLower()) &&
                                         (int)x.Equipment.EquipmentType.Group == (int)equipmentType &&
                                         x.Equipment.EquipmentType.Name.ToLower().Equals(equipmentName.ToLower()) &&
                                         x.Equipment.Hardware.ToLower().Equals(hardwareRevision.ToLower()) &&
                                         x.Firmware.IsActive == true &&
                                         x.Firmware.Type.ToLower().Equals(firmwareType.ToLower()) &&
                                         x.Firmware.Version.ToLower().Equals(firmwareVersion.ToLower()));

                return query.ToList();
            }
        }

        /// <summary>
        /// Method checks if the given firmware type, or its general type, is
        /// registered in the Firmwares table.
        /// </summary>
        /// <param name="type">Firmware type.</param>
        /// <returns>True if the given firmware type is registered.</returns>
        public bool IsFirmwareTypeRegistered(string type)
        {
            if (string.IsNullOrEmpty(type))
                return false;

            using (var db = _dbContextFactory.Create())
            {
                // This assumes type is not empty, which is checked at 161.
                string commonType = this.GetCommonFirmwareType(type);

                var commonFirmwares = db.Firmwares.Where(x => x.Type.ToLower().Equals(commonType.ToLower())).ToList();

                // The exact type is checked first. The common-type rows at 168 are already loaded,
                // so the result is true if either query finds a row.
                if (db.Firmwares.Where(x => x.Type.ToLower().Equals(type.ToLower())).ToList().Count > 0)
                    return true;

                return commonFirmwares.Count > 0;
            }
        }

        /// <summary>
        /// Composes a List of compatible Compatibility entities by searching the
        /// CompatibilityDb by the given parameters.
        /// </summary>
        /// <param name="driveType">Drive type name.</param>
        /// <param name="equipmentType">Equipment group.</param>
        /// <param name="equipmentName">Equipment name.</param>
        /// <param name="firmwareType">Firmware type.</param>
        /// <param name="firmwareVersion">Firmware version.</param>
        /// <returns>List of matching Compatibility dbModels.</returns>
        protected internal List<Compatibility> GetCompatibles(string driveType, EquipmentGroup equipmentType, string equipmentName, string firmwareType, string firmwareVersion, bool includeSubtypes)
        {
            using (var db = _dbContextFactory.Create())
            {
                var query = db.Compatibilities as IQueryable<Compatibility>;

                // Get the subtypes if included
                if (includeSubtypes)
                    query = this.IncludeBySubTypes(query);

                query = query.Where(x => x.DriveType.Name.ToLower().Equals(driveType.ToLower()) &&
                                         (int)x.Equipment.EquipmentType.Group == (int)equipmentType &&
                                         x.Equipment.EquipmentType.Name.ToLower().Equals(equipmentName.ToLower()) &&
                                         x.Firmware.IsActive == true &&
                                         x.Firmware.Type.ToLower().Equals(firmwareType.ToLower()) &&
                                         x.Firmware.Version.ToLower().Equals(firmwareVersion.ToLower()));

                return query.ToList();
            }
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing">True if managed resources are being disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Guards against disposing more than once. Only managed state is released.
            if (this._disposed == false)
            {
                if (disposing)
                {
                    // Dropping the factory means any call after Dispose fails on
                    // _dbContextFactory.
                    this._dbContextFactory = null;
                }

                this._disposed = true;
            }
        }

        private string GetCommonFirmwareType(string type)
        {
            // Replaces only the last character with "2", so "swX" becomes "sw2". A type of length
            // 1 becomes just "2". The callers have already rejected null and empty input.
            string commonType = type.Substring(0, type.Length - 1) + "2";

            return commonType;
        }

        /// <summary>
        /// Includes the linked tables of the entities targeted by the given
        /// IQueryable.Include table links of Drive, Firmware and Equipment.
        /// </summary>
        /// <param name="e">Existing IQueryable.</param>
        /// <returns>New IQueryable with the parents attached.</returns>
        private IQueryable<Compatibility> IncludeBySubTypes(IQueryable<Compatibility> e)
        {
            IQueryable<Compatibility> query;
            query = e.Include(x => x.DriveType);
            query = query.Include(x => x.Firmware);
            query = query.Include(x => x.Firmware.ControlProgram);
            query = query.Include(x => x.Equipment);
            query = query.Include(x => x.Equipment.EquipmentType);

            return query;
        }

        private static bool LastVersionStrEquals2(string p)
        {
            // Compares only the final character. Any type ending in "2" counts as the general
            // type, even when it was passed in that way.
            return "2".Equals(p.Last().ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
