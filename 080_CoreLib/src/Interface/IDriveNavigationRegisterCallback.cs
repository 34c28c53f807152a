/*
 * Registers entries in the drive navigation, either for all drives, for one drive type, or for
 * file, Bluetooth or offline virtual drives, each optionally paired with a callback. Callbacks
 * take a string and two ints, and the Bluetooth variant adds a bool. File entries carry both an
 * activate and a remove callback, together with a module name and serialized state.
 */
namespace Core.Lib.Interface {
    using System;

    public interface IDriveNavigationRegisterCallback {
        #region Public Methods and Operators

        void AddItemAndRegisterActionByDriveType(string driveType, string driveItemName, Action<string, int, int> callback);

        void AddItemAndRegisterActionToAllDrives(string driveItemName, Action<string, int, int> callback);

        void AddItemAndRegisterActionToAllDrives(string driveItemId, string driveItemName, Action<string, int, int> callback);

        void AddItemToAllDrives(string driveItemName);

        void AddItemToDriveType(string driveItemName, string driveType);

        void AddItemToFileDrive(string sourceFile, string filePath, Action<string, int, int> activateCallback, Action<string, int, int> removeCallback, string moduleName, string serializedState);

        void AddItemToBluetoothDrive(string driveItemId, string driveItemName, Action<string, int, int, bool> callback);

        void AddItemToOfflineVirtualDrive(string driveItemId, string driveItemName, Action<string, int, int> callback);

        void ChangeLanguage(string driveItem, string name);

        #endregion Public Methods and Operators
    }
}
