namespace Core.Utils.Interfaces
{
    /// <summary>
    /// Interface container for finding items in the drive adapter library.
    /// </summary>
    public interface IDriveAdapterContainer
    {
        /// <summary>
        /// Finds the item.
        /// </summary>
        /// <param name="driveProp">The drive property.</param>
        /// <param name="version">The version.</param>
        /// <param name="itemType">Type of the item.</param>
        /// <returns>return json file name; <value>empty</value> if not found.</returns>
        string FindItem(Core.Lib.BaseClass.DriveProperties driveProp, uint? version, string itemType);

        /// <summary>
        /// Finds the item.
        /// </summary>
        /// <param name="prodFamily">The product family.</param>
        /// <param name="systemSW">The system software.</param>
        /// <param name="loadingPackage">The loading package.</param>
        /// <param name="version">The version.</param>
        /// <param name="itemType">Type of the item.</param>
        /// <returns>return json file name; <value>empty</value> if not found.</returns>
        string FindItem(string prodFamily, string systemSW, string loadingPackage, uint? version, string itemType);

        /// <summary>
        /// check if the item exist in the drive adapter library.
        /// </summary>
        /// <param name="driveProp">The drive property.</param>
        /// <param name="version">The version.</param>
        /// <param name="itemType">Type of the item.</param>
        /// <returns><value>true</value> if the item exist.</returns>
        bool ItemExist(Core.Lib.BaseClass.DriveProperties driveProp, uint? version, string itemType);
    }
}
