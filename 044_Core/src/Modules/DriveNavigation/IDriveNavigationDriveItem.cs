using System;

namespace Core.Modules.DriveNavigation
{
  // The IDriveNavigationDriveItem interface is used to define the properties of a drive item in the drive navigation module
  public interface IDriveNavigationDriveItem
  {
    string? ActionParameter1 { get; set; }

    string? ActionParameter2 { get; set; }

    Action<string, int, int>? Callback { get; set; }

    /// <summary>
    /// Bluetooth items use this callback, whose extra flag the plain one lacks.
    /// </summary>
    Action<string, int, int, bool>? BluetoothCallback { get; set; }

    /// <summary>
    /// Selects which of the two callbacks applies.
    /// </summary>
    int CallbackType { get; set; }

    object? Icon { get; set; }

    string Name { get; set; }

    /// <summary>
    /// Null for a top node.
    /// </summary>
    IDriveNavigationDriveItem? Parent { get; set; }

    int Position { get; set; }

    string? Tooltip { get; set; }
  }
}
