/*
 * Pairs a drive name with a callback that takes a string and two ints.
 */
using System;

namespace Core.Modules.DriveNavigation
{
  public interface IDriveAction
  {
    Action<string, int, int> Callback { get; set; }

    string DriveName { get; set; }
  }
}
