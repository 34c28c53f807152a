/*
 * Holds a WPF routed command for changing the active drive, created once and shared through a
 * static read-only property.
 */
using System.Windows.Input;

namespace Core.Modules.DriveControlPanel.Commands {
  public class DriveControlPanelCommands {
    // Constructors
    static DriveControlPanelCommands() {
      // The static constructor runs before the property is first read, so every reader gets this
      // same instance.
      ChangeActiveDriveCommand = new RoutedCommand("cc", typeof (DriveControlPanelCommands));
    }
    public DriveControlPanelCommands() {
    }


    // Properties
    public static RoutedCommand ChangeActiveDriveCommand { get; }
  }
}
