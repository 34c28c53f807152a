/*
 * Pairs a drive name with the callback to run for that drive, as plain get/set properties with no
 * checks.
 */
using System;

namespace Core.Modules.DriveNavigation
{
    public class DriveAction : IDriveAction
    {
        #region Fields

        private Action<string, int, int> _callback;
        private string _driveName;

        #endregion Fields

        #region Properties

        public Action<string, int, int> Callback { get => _callback; set => _callback = value; }
        public string DriveName { get => _driveName; set => _driveName = value; }

        #endregion Properties
    }
}
