/*
 * Lets add-ins add items to the drive navigation and bind actions to them by forwarding every call
 * to the core registration object given to the constructor. Most methods pass their arguments
 * through unchanged and in the same order. AddItemToFileDrive is the exception and fills in extra
 * core arguments itself. The callback delegates are the add-in's own instances, not wrapped
 * copies.
 */
using System;
using ExternalApi.Interfaces;

namespace ExternalApi.Proxies.External
{
    internal class ExternalDriveNavigationRegisterCallbackProxy : IDriveNavigationRegisterCallback
    {
        // Fields
        private Core.Lib.Interface.IDriveNavigationRegisterCallback m_InternalCallback;

        // Constructor
        public ExternalDriveNavigationRegisterCallbackProxy(Core.Lib.Interface.IDriveNavigationRegisterCallback callback)
        {
            m_InternalCallback = callback;
        }

        public void AddItemAndRegisterActionByDriveType(string driveType, string driveItemName, Action<string, int, int> callback)
        {
            // The drive type comes before the item name here, unlike AddItemToDriveType below.
            m_InternalCallback.AddItemAndRegisterActionByDriveType(driveType, driveItemName, callback);
        }

        public void AddItemAndRegisterActionToAllDrives(string driveItemName, Action<string, int, int> callback)
        {
            m_InternalCallback.AddItemAndRegisterActionToAllDrives(driveItemName, callback);
        }

        /// <summary>
        /// Differs from the overload above only by the leading item id, which is forwarded as is.
        /// </summary>
        public void AddItemAndRegisterActionToAllDrives(string driveItemId, string driveItemName, Action<string, int, int> callback)
        {
            m_InternalCallback.AddItemAndRegisterActionToAllDrives(driveItemId, driveItemName, callback);
        }

        public void AddItemToAllDrives(string driveItemName)
        {
            m_InternalCallback.AddItemToAllDrives(driveItemName);
        }

        /// <summary>
        /// The name comes first and the drive type second, and the core method takes the same
        /// order, so swapping them here would silently misroute the item.
        /// </summary>
        public void AddItemToDriveType(string driveItemName, string driveType)
        {
            m_InternalCallback.AddItemToDriveType(driveItemName, driveType);
        }

        /// <summary>
        /// The core call takes two more arguments than the external one: the file path stands as
        /// the source file too, and the remove callback is always passed as null here, so add-ins
        /// cannot set it.
        /// </summary>
        public void AddItemToFileDrive(string filePath, Action<string, int, int> callback, string module, string serializedState)
        {
            m_InternalCallback.AddItemToFileDrive(filePath, filePath, callback, null, module, serializedState);
        }

        /// <summary>
        /// Both strings go to the core unchanged; this proxy does no lookup or validation of the
        /// item or name.
        /// </summary>
        public void ChangeLanguage(string driveItem, string name)
        {
            m_InternalCallback.ChangeLanguage(driveItem, name);
        }
    }
}
