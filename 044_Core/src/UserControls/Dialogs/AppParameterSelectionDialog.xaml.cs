/*
 * Shows a dialog for picking a drive and lists its application parameters with their current
 * server values. Choosing a drive reads the drive's zipped AppVars.xml from the OPC server and
 * extracts it to a temporary file. It writes that file's path to a per-drive server value, parses
 * the file into variables, reads each variable's value from the server and binds the results to
 * the grid. The edit button re-reads one row's value and refreshes the grid, so it relies on a
 * drive having been loaded first.
 */
using Core.Lib.Interface;
using Core.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.IO;
using Ionic.Zip;
using Core.Lib;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for AppParameterSelectionDialog.xaml
    /// </summary>
    public partial class AppParameterSelectionDialog
    {
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ICustomLogger _logger;
        private List<IUiDrive> _drives;

        /// <summary>
        /// Drives to select from
        /// </summary>
        public List<IUiDrive> Drives
        {
            get => _drives;
            set
            {
                _drives = value;
                // The list is shown directly, so later changes to the same list object are not
                // tracked by the combo box.
                DriveList.ItemsSource = _drives;
                DriveList.DisplayMemberPath = "PathName";

                // A non-empty list starts with its first drive selected, and an empty one leaves
                // nothing selected.
                if (_drives.Count > 0)
                {
                    DriveList.SelectedIndex = 0;
                }   
            }
        }

        /// <summary>
        /// OPC server to write values to
        /// </summary>
        public IOpcServer Server { get; set; }

        /// <summary>
        /// The dependencies are stored before InitializeComponent, so they are already set if the
        /// XAML raises events while it loads.
        /// </summary>
        public AppParameterSelectionDialog(ILocalizationProvider localizationProvider, ICustomLogger logger)
        {
            _localizationProvider = localizationProvider;
            _logger = logger;

            InitializeComponent();
        }

        private ObservableCollection<AppParamameterDataGridItem> dgAppItemsSource
        {
            get;
            set;
        }

        private void OnDriveSelected(object sender, SelectionChangedEventArgs e)
        {
            // The grid is cleared first, so a failed or skipped load leaves it empty instead of
            // showing the previous drive's parameters.
            dgAppItems.ItemsSource = null;

            // Without a server or any drives there is nothing to read, and the grid stays empty.
            if (Server == null || Drives.Count <= 0) return;

            try
            {
                var Channel = Drives[DriveList.SelectedIndex].Channel;
                var Node = Drives[DriveList.SelectedIndex].DriveNode;

                byte[] buffer;
                // The returned buffer is read as a zip archive that must contain an entry named
                // AppVars.xml.
                Server.ReadFile(Channel, Node, "", "AppVars.xml", out buffer);

                using (var ms = new MemoryStream(buffer))
                {
                    // create temporary file to pass to server to write
                    var file = Path.GetTempFileName();
                    // FileMode.Create overwrites the empty temporary file that GetTempFileName has
                    // just created.
                    using (var fileStream = new FileStream(file, FileMode.Create))
                    using (var zip = Ionic.Zip.ZipFile.Read(ms))
                    {
                        zip["AppVars.xml"].Extract(fileStream);
                    }

                    // For example, channel 2 and node 5 give "Simulator/2/5". The invariant
                    // culture keeps this path the same on every system locale.
                    var path = string.Format(CultureInfo.InvariantCulture, "Simulator/{0}/{1}", Channel, Node);
                    Server.WriteValueOnly(path, file);

                    //get apparsams from file
                    var appXml = new AppXmlData();
                    appXml.populate(Channel, Node, file);
                    // The temporary file is deleted once populate has read it.
                    File.Delete(file);

                    //put in ObservableCollection
                    var parameterList = new List<AppParamameterDataGridItem>();
                    AppParamameterDataGridItem currentItem;
                    foreach (var variable in appXml.getAppVars())
                    {
                        // This makes one server read for each variable, so long parameter lists
                        // mean many round trips.
                        variable.Value = Server.ReadValue(variable.OpcAddress);
                        currentItem = new AppParamameterDataGridItem(variable, this._logger);
                        parameterList.Add(currentItem);
                    }

                    // The collection is kept in a field so that OnEditButtonClicked can bind it
                    // again later.
                    dgAppItemsSource = new ObservableCollection<AppParamameterDataGridItem>(parameterList);
                    dgAppItems.ItemsSource = dgAppItemsSource;
                }
            }
            catch { }
        }

        // re-read value of the current row from the server
        private void OnEditButtonClicked(object sender, RoutedEventArgs e)
        {
            //find row based on current cell
            var cell = dgAppItems.CurrentCell;
            // The cast gives null when no cell is current or the row is not a parameter item, and
            // in that case nothing happens.
            var dgrItem = cell.Item as AppParamameterDataGridItem;

            if (dgrItem != null)
            {
                dgrItem.AppParameterDto.Value = Server.ReadValue(dgrItem.AppParameterDto.OpcAddress);
                // Setting the source to null and then back to the same collection makes the grid
                // rebuild its rows, which shows the updated value.
                dgAppItems.ItemsSource = null;
                dgAppItems.ItemsSource = dgAppItemsSource;
            }
        }

        /// <summary>
        /// Looks up each header and button text by its translation key through the localization
        /// provider.
        /// </summary>
        private void SetLocalizedStrings()
        {
            DataGridTextColumnName.Header = _localizationProvider.GetTranslation("Name");
            DriveComboBoxTitleText.Text = _localizationProvider.GetTranslation("ComboBoxTitleText");
            DataGridTextColumnValue.Header = _localizationProvider.GetTranslation("Value");
            DialogCancelButtonText = _localizationProvider.GetTranslation("ButtonCancelText");
            DataGridTextColumnType.Header = _localizationProvider.GetTranslation("ValueType");
            DialogOkButtonText = _localizationProvider.GetTranslation("ButtonOkText");
        }
    }
}
