/*
 * On exit, fetches the local drives and, unless the first drive refuses local requests or looks
 * offline or the Bluetooth setting is on, lets the user pick drives to remove from local control.
 * If saving on exit is enabled and the user did not cancel, it then asks whether to save and
 * stores the workspace. The returned flag reflects only the disconnect dialog, not the save
 * prompt.
 */
using System.Collections.Generic;
using Core.Lib.Interface;
using Core.UserControls.Dialogs;
using Core.Lib.Utils;
using Core.Modules.WorkSpace;
using Core.Properties;
using Core.Utils;

namespace Core.Services
{
    /// <summary>
    /// responsible to finalize all local drives in workspace.
    /// </summary>
    public class DriveFinalizer : IDriveFinalizer
    {
        private readonly IWorkSpaceManager WorkSpaceManager;
        private IDriveService DriveService;
        /// <summary>
        /// Reloaded from the drive service on every Finalize call.
        /// </summary>
        private List<IUiDrive> LocalDrives;

        public DriveFinalizer(IDriveService driveService, IWorkSpaceManager workSpaceManager)
        {
            WorkSpaceManager = workSpaceManager;
            DriveService = driveService;
        }


        /// <summary>
        /// Removes the disconnectable drives from local control and optionally stores the workspace.
        /// </summary>
        /// <returns>false if the user cancelled the disconnect dialog, otherwise true.</returns>
        public bool Finalize()
        {
            var result = true;
            // Set true when the drives need no disconnection, which suppresses the dialog.
            var localConnectionApplied = false;

            LocalDrives = DriveService.GetAllLocalDrives();
            if (LocalDrives.Count > 0)
            {
                // Drives that refuse local requests or are offline need no disconnection.
                try
                {
                    // Only the first drive is checked and its result decides for the whole list;
                    // if it is offline, no dialog appears for any drive.
                    if (LocalDrives[0].IsLocalRequestDisabled ||
                        Helpers.OfflineDriveRegexMatch(LocalDrives[0].DriveProperties?.ChannelAddress))
                        localConnectionApplied = true;
                }
                catch
                {
                    // Any exception during the check counts as not applied, so the dialog is still
                    // shown.
                    localConnectionApplied = false;
                }

                if (!localConnectionApplied && !Settings.Default.BluetoothConnection)
                {
                    var disconnectAllLocalDrivesDialog = new DisconnectAllLocalDrivesDialog
                    {
                        LocalDrives = LocalDrives
                    };
                    // A cancel yields false, which also skips the save prompt below.
                    result = disconnectAllLocalDrivesDialog.ShowDialog();

                    if (result)
                    {
                        var disconnectableDrives = disconnectAllLocalDrivesDialog.GetDisconnectableDrives();
                        if (disconnectableDrives.Count > 0)
                            disconnectableDrives.ForEach(x =>
                                (x as IActiveDrive).RemoveFromLocalControl()
                            );
                    }
                }
            }

            // Runs even with no local drives, since result starts as true.
            if (Settings.Default.SaveWorkSpaceOnExiting && result)
            {
                var torvimexMessageBox = new TorvimexMessageBox();
                torvimexMessageBox.DialogCancelButtonText =
                    InstanceContainer.Localization.GetTranslation(LocalizationKey.Cancel);
                torvimexMessageBox.DialogOkButtonText =
                    InstanceContainer.Localization.GetTranslation(LocalizationKey.Close);

                torvimexMessageBox.MessageText =
                    InstanceContainer.Localization.GetTranslation(LocalizationKey.SaveChangesQuestion);

                // Declining only skips storing; Finalize still returns result.
                if (torvimexMessageBox.ShowDialog())
                {
                    // Storing happens only when the manager is a WorkSpaceViewModel.
                    var workSpaceViewModel = WorkSpaceManager as WorkSpaceViewModel;
                    workSpaceViewModel?.Store();
                }
            }

            return result;
        }
    }
}
