/*
 * Maps drives and names to icon objects and decides, for each drive, whether a module is visible,
 * using registered positions and optional validator functions. Icons are registered by identifier
 * and type, and a position can be checked with IsPositionTaken before it is registered.
 */
namespace Core.Lib.Interface {
    using System;

    public interface IIconService {
        #region Public Methods

        object GetDriveConnectionTypeIcon(IUiDrive drive, string automationIdPrefix);
        object GetDriveItemIconByName(string name);

        object GetIconToActiveDrive(IUiDrive drive, string automationIdPrefix);

        object GetIconToDrive(IUiDrive drive, string automationIdPrefix);

        int GetModulePosition(string name);

        bool IsModuleVisible(IUiDrive drive, string name);

        bool IsPositionTaken(int position);

        void RegisterIcon(string identifier, Type iconType);

        bool RegisterModuleVisibility(string identifier, int position, Func<IUiDrive, bool> validator = null);

        void RegisterModuleVisiblityValidator(string name, Func<IUiDrive, bool> validator);

        #endregion Public Methods
    }
}
