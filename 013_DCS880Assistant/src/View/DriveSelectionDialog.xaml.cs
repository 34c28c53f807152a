/*
 * Loads the connected drives from the drive service, publishes that list as a resource that the
 * dialog's markup can use, then builds the UI and sets the localized instruction text.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Core.Lib.Interface;
using Core.Lib.Utils;

namespace DCS880_Assistant.View
{
    public partial class DriveSelectionDialog : Core.UserControls.ModalDialogControl
    {
        private List<IUiDrive> Drives;

        public DriveSelectionDialog(IDriveService driveService)
        {
            Drives = driveService.GetAllConnectedDrives();
            // The list is stored before InitializeComponent so that markup looking up this key
            // while loading can find it.
            Resources[Constants.Resources.Drives] = Drives;
            InitializeComponent();
            UpdateLanguage();
        }

        /// <summary>
        /// Returns null when nothing is selected.
        /// </summary>
        public IUiDrive SelectedDrive => (IUiDrive)Dropdown.SelectedItem;

        public void UpdateLanguage()
        {
            Label.Text = FactoryInstanceContainer.Localization.Translate(Constants.Resources.SelectDeviceInstructions);
        }
    }
}
