using System.Collections.Generic;
using System.Linq;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Picks the drive whose safety module firmware is to be updated: of the drives given, only those reached over a
    /// valid COM port count; a single one is taken as it is, several are offered in the drive selection window.
    /// </summary>
    internal class FsoUpdateDriveSelector : IFsoUpdateDriveSelector
    {
        private ISelectDriveWindowProvider selectDriveWindowProvider;

        public FsoUpdateDriveSelector(ISelectDriveWindowProvider selectDriveWindowProvider)
        {
            this.selectDriveWindowProvider = selectDriveWindowProvider;
        }

        public IUiDrive SelectDrive(List<IUiDrive> drives)
        {
            var validDrives = drives?.Where(FirmwareManagerModule.IsConnectionToDriveValid).ToList() ?? new List<IUiDrive>();
            if (validDrives.Count <= 1)
            {
                return validDrives.FirstOrDefault();
            }

            selectDriveWindowProvider.SetDrives(validDrives);
            return selectDriveWindowProvider.ShowDialog() ? selectDriveWindowProvider.Selected : null;
        }

        public void Dispose()
        {
            selectDriveWindowProvider?.Dispose();
            selectDriveWindowProvider = null;
        }
    }
}
