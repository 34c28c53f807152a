using System;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Adds entries to the drive navigation tree and optionally binds callbacks to them. Every
    /// callback has the same Action&lt;string, int, int&gt; shape, so one handler can serve items
    /// added by drive type, for all drives, or for a file drive. The drive type string is matched
    /// against the drive ProductFamily. The overload with driveItemId gives the item a unique
    /// identifier in addition to its display name. AddItemToFileDrive needs a file path. Pass an
    /// empty module string to omit the module.
    /// </summary>
    public interface IDriveNavigationRegisterCallback
    {
        /// <summary>
        /// Adds the drive item and register action the drives with the specific drive ProductFamily.
        /// This method is for the Drive Navigation.
        /// </summary>
        /// <param name="driveType">The product Name.</param>
        /// <param name="driveItemName">The drive item identifier.</param>
        /// <param name="callback">The call back function.</param>
        void AddItemAndRegisterActionByDriveType(string driveType, string driveItemName, Action<string, int, int> callback);

        /// <summary>
        /// Adds the drive item and register action the all drives.
        /// This method is for the Drive Navigation.
        /// </summary>
        /// <param name="driveItemName">The drive item identifier.</param>
        /// <param name="callback">The call back function.</param>
        void AddItemAndRegisterActionToAllDrives(string driveItemName, Action<string, int, int> callback);

        /// <summary>
        /// Adds the drive item and register action the all drives.
        /// This method is for the Drive Navigation.
        /// </summary>
        /// <param name="driveItemId">Unique drive item identifier, for example, 'Diagnostics.SupportPackage'.</param>
        /// <param name="driveItemName">The drive item identifier.</param>
        /// <param name="callback">The call back function.</param>
        void AddItemAndRegisterActionToAllDrives(string driveItemId, string driveItemName, Action<string, int, int> callback);

        /// <summary>
        /// Adds an item to all drive
        /// This method is for the Drive Navigation.
        /// </summary>
        /// <param name="driveItemName">The drive item identifier.</param>
        void AddItemToAllDrives(string driveItemName);

        /// <summary>
        /// Adds an item to the drive with the specific drive ProductFamily.
        /// This method is for the Drive Navigation.
        /// </summary>
        /// <param name="driveItemName">The drive item identifier.</param>
        /// <param name="driveType">The product Name.</param>
        void AddItemToDriveType(string driveItemName, string driveType);

        /// <summary>
        /// Adds the item to file drive with specific product family name
        /// and specified drive item to the drive with the specific drive ProductFamily.
        /// This method is for the Drive Navigation.
        /// </summary>
        /// <param name="filePath">Path of the file must be provided</param>
        /// <param name="callback">The call back function</param>
        /// <param name="module">Module of the drive item, just like module name. Use string.empty to omit</param>
        /// <param name="serializedState">The serialized state</param>
        void AddItemToFileDrive(string filePath, Action<string, int, int> callback, string module, string serializedState);

        /// <summary>
        /// Notify layout manager to change the language
        /// This method is for the Drive Navigation.
        /// </summary>
        /// <param name="driveItem">reference of drive navigation item</param>
        /// <param name="name">language</param>
        void ChangeLanguage(string driveItem, string name);
    }

}
