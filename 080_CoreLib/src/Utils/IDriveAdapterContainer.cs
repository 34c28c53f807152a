namespace Core.Lib.Utils
{
    using Core.Lib.BaseClass;
    using System.Collections.Generic;

    /// <summary>
    /// Provides drive designation adapter information based on the drive ID.
    /// </summary>
    public interface IDriveAdapterContainer
    {
        /// <summary>
        /// Find adapter from the container using production family, system software release version and loading package version.
        /// If only the release version is given the loading package will be the latest for the given SW release version.
        /// If neither is given it will find the latest both for SW release version and Loading package for the given production family.
        /// </summary>
        /// <param name="prodFamily">The drive's production family</param>
        /// <param name="systemSW">Drive's system software version</param>
        /// <param name="loadingPackage">Drive's loading package version</param>
        /// <param name="version">The designation of the drive device type</param>
        /// <param name="itemType">Drive device item type</param>
        /// <returns>Designation adapter for the drive</returns>
        string FindItem(string prodFamily, string systemSW, string loadingPackage, uint? version, string itemType);

        /// <summary>
        /// Find adapter from the container using drive's production family, system software release version.
        /// If the system software version is not given, then it will find the latest SW release version for the given production family.
        /// </summary>
        /// <param name="driveProp"><see cref="DriveProperties"/>object</param>
        /// <param name="version">The designation of the drive device type</param>
        /// <param name="itemType">Drive device item type</param>
        /// <returns>Designation adapter for the drive</returns>
        string FindItem(DriveProperties driveProp, uint? version, string itemType);

        /// <summary>
        /// Returns all supported dive device names.
        /// </summary>
        public IList<string> GetAllSupportedDeviceNames();

        /// <summary>
        /// Checks support by drive family name alone.
        /// </summary>
        bool IsDriveSupported(string driveFamily);

        /// <summary>
        /// Uses the same lookup inputs as FindItem, telling whether a match exists without
        /// returning the adapter.
        /// </summary>
        bool ItemExist(DriveProperties driveProp, uint? version, string itemType);
    }
}
