/*
 * A named drive item action that holds a general callback and per-drive registrations made through
 * RegisterToDrive.
 */
using System;

namespace Core.Modules.DriveNavigation
{
  public interface IRegisteredDriveAction
  {
    string DriveItemId { get; set; }

    string DriveItemName { get; set; }

    Action<string, int, int>? GeneralCallback { get; set; }

    bool IsRegisteredToAllDrives { get; }

    void RegisterToDrive(string driveName, Action<string, int, int> callback);
  }
}
