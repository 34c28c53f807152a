/*
 * Defines two routed commands, created once in the static constructor and exposed as static
 * properties, so bindings can raise or handle an item click and a drive load.
 */
using System.Windows.Input;

namespace Core.Modules.DriveNavigation.Commands
{
    public class DriveItemCommands
    {
        #region Constructors

        /// <summary>
        /// Prepares the commands
        /// </summary>
        static DriveItemCommands()
        {
            // The owner type and name identify each command to WPF.
            ItemClickCommand = new RoutedCommand("ItemClickCommand", typeof(DriveItemCommands));
            LoadDrivesCommand = new RoutedCommand("LoadDrivesCommand", typeof(DriveItemCommands));
        }

        #endregion Constructors

        #region Properties

        public static RoutedCommand ItemClickCommand { get; private set; }
        public static RoutedCommand LoadDrivesCommand { get; private set; }

        #endregion Properties
    }
}
