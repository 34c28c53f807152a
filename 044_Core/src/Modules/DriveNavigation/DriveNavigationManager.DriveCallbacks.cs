/*
 * Builds the navigation drive list from the registered drives and keeps the callbacks that modules
 * register against drive entries. LoadAndCreateAllDrives rebuilds Drives, giving each drive its
 * position and one item per data group. Three registration methods add or update
 * RegisteredDriveAction entries: button and general callbacks go into RegisteredDriveActions, and
 * item callbacks go into RegisteredFileDriveActions. RemoveFileDrive drops a file drive by name.
 * All of these methods read or change the shared lists on the manager.
 */
#pragma warning disable IDE0060

namespace Core.Modules.DriveNavigation;

using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Services;
using Core.UserControls.Dialogs;
using Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Core.Lib.BaseClass;

/// <summary>
/// This class handles all drive navigation based logic.
/// </summary>
public partial class DriveNavigationManager : NotifyPropertyBase, IDriveNavigationRegisterCallback, IDriveNavigationManager
{
    #region Private Methods

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadAndCreateAllDrives(List<IUiDrive> registeredDrives)
    {
        // A null or empty list returns before Drives.Clear, so the drives from any earlier load
        // stay in place.
        if (registeredDrives == null || registeredDrives.Count <= 0)
        {
            logger.Warn("No registered I/O Device found in DriveService!",
                typeof(DriveNavigationManager), FUNCTION_SHORT_NAME_IO_DRIVE_NAVIGATION);
            return;
        }

        // Clearing first lets a repeated load rebuild the list instead of appending duplicates.
        Drives.Clear();
        foreach (var usedDrive in registeredDrives)
        {
            // The data groups are loaded here because DriveDataGroups is read just below.
            usedDrive.LoadDriveDataGroups();
            // Drives.Count is read before this drive is added, so drives are numbered by their
            // order in the list. For example, the third registered drive gets index 2.
            var newDrive = new DriveNavigationDrive(Drives.Count, usedDrive, iconService, dispatcherProxy);

            // When DriveDataGroups is null, the drive is still added, but with no items.
            if (usedDrive.DriveDataGroups is { })
            {
                foreach (var dataGroup in usedDrive.DriveDataGroups)
                {
                    // Icon and ConnectionTypeIcon come from the same lookup by group name, so both
                    // hold the same icon.
                    newDrive.Items.Add(new DriveNavigationDriveItem
                                       {
                                           Name = dataGroup.Name,
                                           Parent = newDrive,
                                           Icon = iconService.GetDriveItemIconByName(dataGroup.Name),
                                           ConnectionTypeIcon = iconService.GetDriveItemIconByName(dataGroup.Name),
                                           Position = iconService.GetModulePosition(dataGroup.Name)
                                       });
                }
            }

            Drives.Add(newDrive);
            logger.Debug($"DriveNavigation is initialized with Drive [{newDrive.Name}] containing following modules:", typeof(DriveNavigationManager),
                FUNCTION_SHORT_NAME_IO_DRIVE_NAVIGATION);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RegisterToDriveButtonCallback(string driveId, string driveItemName, Action<string, int, int> callback)
    {
        if (string.IsNullOrEmpty(driveId) || string.IsNullOrEmpty(driveItemName) || callback == null)
        {
            return;
        }

        logger.Info($"register callback for module [{driveItemName}] to DriveNav! ({driveId})");
        // The match is by DriveItemName, not by id. An entry created by RegisterToDriveCallback is
        // found here only if its name equals driveItemName.
        var actionToBeExecute = RegisteredDriveActions.FirstOrDefault(e => e.DriveItemName == driveItemName);
        if (actionToBeExecute is { })
        {
            // The existing entry is kept, and only the callback for this driveId is registered on
            // it. The warning is logged after that registration.
            actionToBeExecute.RegisterToDrive(driveId, callback);
            logger.Warn($"Override existing registered callback for Module [{driveItemName}]!");
        }
        else
        {
            // The item name is also used as the id. A later RegisterToDriveCallback with that same
            // id therefore updates this entry.
            var newRegisterAction = new RegisteredDriveAction { DriveItemId = driveItemName, DriveItemName = driveItemName };
            newRegisterAction.RegisterToDrive(driveId, callback);
            RegisteredDriveActions.Add(newRegisterAction);
            logger.Info($"Add new callback for module [{driveItemName}]! ({driveId})");
        } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RegisterToDriveCallback(string driveItemId, string driveItemName, Action<string, int, int> callback)
    {
        if (string.IsNullOrEmpty(driveItemId) || string.IsNullOrEmpty(driveItemName) || callback == null)
        {
            return;
        }

        // The match is by id. When an entry exists, only its GeneralCallback is replaced, and its
        // DriveItemName is left unchanged.
        var actionToBeExecute = RegisteredDriveActions.FirstOrDefault(e => e.DriveItemId == driveItemId);

        if (actionToBeExecute is { })
        {
            logger.Warn($"Override existing registered callback for Module [{driveItemId}]!");
            actionToBeExecute.GeneralCallback = callback;
        }
        else
        {
            RegisteredDriveActions.Add(new RegisteredDriveAction { DriveItemId = driveItemId, DriveItemName = driveItemName, GeneralCallback = callback });
            logger.Info($"Add new callback for module [{driveItemId}]!");
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RegisterToDriveItemCallback(string driveItemId, string driveItemName, Action<string, int, int> callback)
    {
        if (string.IsNullOrEmpty(driveItemId) || string.IsNullOrEmpty(driveItemName) || callback == null)
        {
            return;
        }

        // Item callbacks live in their own list, so an id here never collides with one in
        // RegisteredDriveActions.
        var actionToBeExecute = RegisteredFileDriveActions.FirstOrDefault(e => e.DriveItemId == driveItemId);

        if (actionToBeExecute is { })
        {
            logger.Warn($"Override existing registered callback for Module [{driveItemId}]!");
            actionToBeExecute.GeneralCallback = callback;
        }
        else
        {
            RegisteredFileDriveActions.Add(new RegisteredDriveAction { DriveItemId = driveItemId, DriveItemName = driveItemName, GeneralCallback = callback });
            logger.Info($"Add new callback for module [{driveItemId}]!");
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RemoveFileDrive(string filePath, int channel, int driveNode)
    {
        // Only the first file drive whose Name equals filePath is removed. If none matches,
        // nothing happens.
        var drive = FileDrives.FirstOrDefault(fileDrive => fileDrive.Name == filePath);
        if (drive != null)
        {
            FileDrives.Remove(drive);
        }
    }
    #endregion
}
