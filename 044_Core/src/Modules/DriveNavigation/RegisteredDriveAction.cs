/*
 * Holds the click callbacks for one drive item, as a per-drive list of name and callback pairs
 * plus an optional general callback. RegisterToDrive adds or replaces an entry by drive name, and
 * IsRegisteredToAllDrives is true while the per-drive list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Modules.DriveNavigation
{
    public class RegisteredDriveAction : IRegisteredDriveAction
    {
        #region Fields

        private string _driveItemId;
        private string _driveItemName;
        private List<IDriveAction> _drivesToRegister;
        private Action<string, int, int> _generalCallback;

        #endregion Fields

        #region Constructors

        public RegisteredDriveAction() : base()
        {
            // The list starts empty, so a new instance counts as registered to all drives until
            // RegisterToDrive is called.
            DrivesToRegister = new List<IDriveAction>();
        }

        #endregion Constructors

        #region Properties

        public string DriveItemId { get => _driveItemId; set => _driveItemId = value; }
        public string DriveItemName { get => _driveItemName; set => _driveItemName = value; }
        public List<IDriveAction> DrivesToRegister { get => _drivesToRegister; private set => _drivesToRegister = value; }
        public Action<string, int, int> GeneralCallback { get => _generalCallback; set => _generalCallback = value; }
        public bool IsRegisteredToAllDrives
        {
            get
            {
                if (DrivesToRegister.Count == 0)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion Properties

        #region Public Methods

        public void RegisterToDrive(string driveName, Action<string, int, int> callback)
        {
            // Matching takes the first entry with an equal name, so registering the same name
            // again replaces that entry's callback instead of adding a duplicate.
            IDriveAction drive = DrivesToRegister.FirstOrDefault(x => x.DriveName.Equals(driveName));
            if (drive == null)
            {
                DrivesToRegister.Add(new DriveAction() { DriveName = driveName, Callback = callback });
            }
            else
            {
                drive.Callback = callback;
            }

        }
        #endregion Public Methods
    }
}
