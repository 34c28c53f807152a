using Core.Lib.Events;
using Core.Lib.Interface;
using Core.UserControls.Dialogs;
using System.Windows;

namespace Core.Modules.DriveControlToolbar.ViewModel
{
    /// <summary>
    /// Represents the ViewModel for the Drive Control Toolbar, providing UI logic and data binding for drive control operations.
    /// </summary>
    public partial class DriveControlToolbarViewModel
    {
        private static IDeviceDrive GetActiveDrive()
        {
            var activeDrive = ServiceContainer.DriveCommandService.ActiveDrive;
            // This is a direct cast, so an active drive that is not an IDeviceDrive throws
            // InvalidCastException. A null drive is returned as null.
            return (IDeviceDrive)activeDrive;
        }
    }
}
