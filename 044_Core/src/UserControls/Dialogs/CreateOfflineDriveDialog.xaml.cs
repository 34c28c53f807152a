/*
 * Modal dialog that lets the user pick an offline drive description from a list and choose a file
 * path to create through a save-file dialog. The OK button turns on only after both a list
 * selection and a file location exist, in either order. Each event handler sets its own flag and
 * then checks the other handler's flag. Callers read the results through GetFileLocation and
 * GetSelection. PopulateOfflineDriveList fills the list from OfflineDriveSelector.
 */
using System.Windows;
using Core.Lib.Localization;
using Core.Modules.OfflineModules.OfflineDriveContainer;
using Core.Utils;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

namespace Core.UserControls.Dialogs
{
    public partial class CreateOfflineDriveDialog : ModalDialogControl
    {
        /// <summary>
        /// These two flags gate the OK button, and once set they are never cleared.
        /// </summary>
        private bool _selectionMade;
        private string _fileNameToCreate;
        private bool _fileSelected;

        public CreateOfflineDriveDialog()
        {
            InitializeComponent();
        }

        public string GetFileLocation()
        {
            // Null until the save dialog has been confirmed at least once.
            return _fileNameToCreate;
        }

        public OfflineDriveItemRef GetSelection()
        {
            // Null if nothing is selected or if the selected item is not an OfflineDriveItemRef.
            return lstOfflineDrives.SelectedItem as OfflineDriveItemRef;
        }

        private void BtnSelectFileLocation_OnClick(object sender, RoutedEventArgs e)
        {
            // The lookup key is this class's namespace joined with the PDT filter key, so moving
            // the class to another namespace changes which translation is found.
            string filter =
                (string) InstanceContainer.Localization.GetTranslation(string.Concat(GetType().Namespace,
                    TranslationKeys.FileDialogPdtFilter));

            var saveFileDialog = new SaveFileDialog
            {
                CheckFileExists = false,
                OverwritePrompt = true,
                Filter = filter, 
                DefaultExt = @".pdt"
            };

            var showDialog = saveFileDialog.ShowDialog();
            string fileName = saveFileDialog.FileName;
            // ShowDialog returns bool?, and both null and false mean the dialog was cancelled,
            // which leaves any earlier choice unchanged.
            if (showDialog != null && (bool) showDialog)
            {
                lblFileName.Content = fileName;
                lblFileName.Foreground = Brushes.Black;

                _fileNameToCreate = fileName;
                _fileSelected = true;

                // If a drive is already selected, OK is enabled here; otherwise the selection
                // handler enables it later.
                if (_selectionMade)
                {
                    IsOkButtonEnabled = true;
                }
            }
        }

        private void LstOfflineDrives_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            _selectionMade = true;

            if (_fileSelected)
            {
                IsOkButtonEnabled = true;
            }
        }

        private void PopulateOfflineDriveList()
        {
            var availableOfflineDrives = OfflineDriveSelector.Instance.ListAvailableDescriptions();

            // A null result leaves the list empty.
            if (availableOfflineDrives != null)
            {

                foreach (var offlineDriveItem in availableOfflineDrives)
                {
                    lstOfflineDrives.Items.Add(offlineDriveItem);
                }
            }
        }
    }
}
