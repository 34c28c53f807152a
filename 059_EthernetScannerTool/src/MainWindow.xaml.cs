/*
 * Runs a WPF window that edits the connection settings kept in dac_ETH.ini. The window also loads
 * two companion ini files, hosts an OPC server tab and shows the raw text of dac_ETH.ini in an
 * editor. Each ini file is loaded once into an IIniFileHandler. Fixed IP addresses and blocked COM
 * ports are edited in bound lists, and only the save methods copy those lists into the dac_ETH
 * handler; WriteIniFile then regenerates the file from the handler and loadDocumentToEditor
 * reloads the editor. The CurrentConfig key of the default section chooses between the local
 * segment section (auto mode) and the fixed URL section, and originalSection records the last
 * loaded or saved choice. The constructor must run its steps in order: file check, ini load,
 * section check, then state load before the editor snapshot that Restore replays.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;
using COMportFinder;
using Core.Lib;
using Core.Lib.Extensions;
using Core.Lib.IniParsing;
using Core.Lib.Interface;
using DA_COMMLib;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Win32;

namespace EthernetScannerTool
{
    public sealed partial class MainWindow : Window, IDisposable
    {
        private bool diagnostics;
        /// <summary>
        /// Section whose DisableComPorts key populateBlockingList reads. LoadCurrentConfig sets it
        /// to the section named by CurrentConfig before the blocked list is first filled.
        /// </summary>
        private string currentSegment;
        /// <summary>
        /// Entries shown in SerialPortsListBox: port descriptions from COMportData plus bare COM
        /// device names that no description mentions. FindCOMPortsButton_Click replaces it with a
        /// new list on each search and rebinds the list box to it.
        /// </summary>
        private List<string> COMports = new List<string>();
        /// <summary>
        /// Blocked ports in COMn form, bound to BlockedPortsListBox. Adds and removals stay only
        /// here until SaveComPorts writes them into the handler, so cancelling can rebuild the list
        /// from the handler.
        /// </summary>
        BindingList<string> COMportsBlocked = new BindingList<string>();
        /// <summary>
        /// All three ini paths sit under the machine-wide common documents folder, so every user of
        /// the machine reads and writes the same files.
        /// </summary>
        private string dacEthSecureiniPathWin =
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) +
            "\\DriveWare\\dac_ETH_Secure.ini";
        private string driveDaIniFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) + "\\DriveWare\\DriveDA.ini";

        private IEventAggregator eventAggregator;
        /// <summary>
        /// In-memory copy of dac_ETH.ini that every save path changes first; WriteIniFile then
        /// writes the whole handler back to iniPathWin.
        /// </summary>
        private IIniFileHandler iniFileHandlerDacEth;
        private IIniFileHandler iniFileHandlerDacEthSecure;
        private IIniFileHandler iniFileHandlerDriveDa;
        /// <summary>
        /// Main file of this window: the editor tab shows and saves its raw text, and WriteIniFile
        /// regenerates it from iniFileHandlerDacEth.
        /// </summary>
        private string iniPathWin = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) +
                                    "\\DriveWare\\dac_ETH.ini";
        /// <summary>
        /// Backing field of IpMode. The PreviewTextInput handlers read it directly; the rest of the
        /// code goes through the property so the radio buttons and fields stay in step.
        /// </summary>
        private IPMode ipmode;
        internal const int MAX_HEARTBEAT = 200;
        internal const int MAX_TIMEOUT = 99999;
        internal const int MIN_HEARTBEAT = 0;
        internal const int MIN_TIMEOUT = 1;
        private OpcServerConfigurationViewModel opcServerConfigurationViewModel;
        /// <summary>
        /// CurrentConfig value as last loaded or saved, either the local segment or the fixed URL
        /// section. HandleAutoMode compares the checkbox with it to decide whether a mode switch
        /// counts as an unsaved change.
        /// </summary>
        private string originalSection = string.Empty;
        /// <summary>
        /// Fixed IP entries shown in FixedIpListBox. The list is only written into the handler by
        /// SaveIps, and cancelling refills it from the handler's fixed URL section.
        /// </summary>
        private BindingList<string> FixedIpList = new BindingList<string>();
        /// <summary>
        /// Plain-text snapshot of the editor taken once by initRestoreFunction and replayed by
        /// RestoreButton_Click; Dispose and Window_Closing close it.
        /// </summary>
        private MemoryStream restoreFileMemoryStream;
        /// <summary>
        /// Enabled state of BtnSaveIps when auto mode was switched on. It is given back when the
        /// user returns to fixed mode while the fixed URL configuration is the stored one.
        /// </summary>
        private bool saveWasEnabled;
        /// <summary>
        /// Scanner whose Devices collection feeds FoundIPListView after each ScanLocalSegment run.
        /// </summary>
        private EthScan scan;
        private IValueValidatorMessage validatorMessage;
        /// <summary>
        /// Makes initRestoreFunction take its snapshot only once. It is cleared after a successful
        /// snapshot, and RestoreButton_Click sets it back to true to force a new snapshot when
        /// replay fails.
        /// </summary>
        private bool firstLoad = true;

        public MainWindow()
        {
            InitializeComponent();

            // Each setup step shows its own message before it fails, so the constructor only
            // closes the window and stops. Later steps rely on the handlers that ReadIniFile
            // creates.
            if (!initApp())
            {
                Close();
                return;
            }

            if (!ReadIniFile())
            {
                Close();
                return;
            }

            // Checked after loading because the code below reads and writes the default, local
            // segment and fixed URL sections directly.
            if (!AreSegmentsProperlyFilled())
            {
                Close();
                return;
            }

            scan = new EthScan();
            // LoadCurrentConfig may rewrite the file through HandleAutoMode, so it runs before the
            // editor is filled and snapshotted. The restore point therefore matches the file as it
            // stands after start-up.
            LoadCurrentConfig();
            loadDocumentToEditor();
            initRestoreFunction();
            // Checking the radio button raises RadioSingleIp_Checked, which sets IpMode and hides
            // the range and neta fields. The neta number and first octet are then prefilled with
            // 1.
            RadioSingleIp.IsChecked = true;
            FixedIpListBox.DataContext = FixedIpList;
            NetaPort.Text = "1";
            IpText1.Text = "1";
            // Pasting into any of the four octet boxes goes through PasteIp, so a whole address
            // pasted into one box is spread across all four fields.
            DataObject.AddPastingHandler(IpText1, PasteEventIpFieldHandler);
            DataObject.AddPastingHandler(IpText2, PasteEventIpFieldHandler);
            DataObject.AddPastingHandler(IpText3, PasteEventIpFieldHandler);
            DataObject.AddPastingHandler(IpText4, PasteEventIpFieldHandler);
            // Created last in the constructor but first used by
            // InitializeOpcServerConfigurationTab from Window_Loaded, which runs after
            // construction.
            eventAggregator = new EventAggregator();
        }
        /// <summary>
        /// Switching mode keeps the three radio buttons mutually exclusive and shows only the
        /// fields that mode needs. A single address needs no extra field; neta shows IpPort after a
        /// ':' plus the neta number; a range shows IpPort after a '-' as the end value.
        /// </summary>
        private IPMode IpMode
        {
            get => ipmode;
            set
            {
                ipmode = value;
                if (ipmode == IPMode.SingleIp)
                {
                    IpPort.Visibility = Visibility.Hidden;
                    IpPortSeparator.Visibility = Visibility.Hidden;
                    NetaPort.Visibility = Visibility.Hidden;
                    NetaPortSeparator.Visibility = Visibility.Hidden;
                    // The guard skips setting IsChecked when the change came from the radio button
                    // itself. When the setter is called from code, setting IsChecked raises the
                    // Checked handler, which assigns IpMode once more; that second pass finds the
                    // button already checked and stops.
                    if (RadioSingleIp.IsChecked == false)
                    {
                        RadioSingleIp.IsChecked = true;
                    }

                    RadioIpRange.IsChecked = false;
                    RadioNeta.IsChecked = false;
                }
                else if (ipmode == IPMode.Neta)
                {
                    if (RadioNeta.IsChecked == false)
                    {
                        RadioNeta.IsChecked = true;
                    }

                    RadioSingleIp.IsChecked = false;
                    RadioIpRange.IsChecked = false;
                    IpPort.Visibility = Visibility.Visible;
                    IpPortSeparator.Visibility = Visibility.Visible;
                    NetaPort.Visibility = Visibility.Visible;
                    NetaPortSeparator.Visibility = Visibility.Visible;
                    IpPortSeparator.Content = ":";
                }
                else if (ipmode == IPMode.Range)
                {
                    if (RadioIpRange.IsChecked == false)
                    {
                        RadioIpRange.IsChecked = true;
                    }

                    RadioSingleIp.IsChecked = false;
                    RadioNeta.IsChecked = false;
                    IpPort.Visibility = Visibility.Visible;
                    IpPortSeparator.Visibility = Visibility.Visible;
                    IpPortSeparator.Content = "-";
                    NetaPort.Visibility = Visibility.Hidden;
                    NetaPortSeparator.Visibility = Visibility.Hidden;
                    // IpPort is shared with neta mode, where it may hold up to 65535, so a range
                    // end above 255 is cut to 255. Text that does not convert leaves number at 0
                    // and the field untouched.
                    var number = 0;
                    try
                    {
                        number = Convert.ToInt32(IpPort.Text);
                    }
                    catch
                    {
                    }

                    if (number > 255)
                    {
                        IpPort.Text = "255";
                    }
                }
            }
        }

        /// <summary>
        /// XML form of the fixed IP list, blocked ports and auto mode flag, used for export and
        /// import. The getter writes one root element holding an Automode element with 1 or 0, then
        /// one IpAddress element per fixed entry and one BlockedPort element per blocked port.
        /// </summary>
        private string EthernetConfiguration
        {
            get
            {
                var strBuilder = new StringBuilder("");
                try
                {
                    var ws = new XmlWriterSettings();
                    ws.Indent = true;
                    ws.IndentChars = "    ";

                    // Output is indented by four spaces per level. The addresses are read from
                    // FixedIpListBox.Items, which shows FixedIpList.
                    using (var writer = XmlWriter.Create(strBuilder, ws))
                    {
                        writer.WriteStartElement("ComposerEthernetSettings");
                        writer.WriteElementString("Automode", CheckBoxAutoMode.IsChecked == true ? "1" : "0");

                        foreach (string ipAdress in FixedIpListBox.Items)
                        {
                            writer.WriteElementString("IpAddress", ipAdress);
                        }

                        foreach (var portName in COMportsBlocked)
                        {
                            writer.WriteElementString("BlockedPort", portName);
                        }

                        writer.WriteEndElement();
                        writer.Flush();
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                return strBuilder.ToString();
            }
            set
            {
                try
                {
                    // The setter remembers the text of the current element and acts on it at the
                    // matching end tag. The new values are collected in local lists and copied
                    // into the bound collections only after the whole document has been read, so a
                    // parse exception leaves the window unchanged.
                    var reader = XmlReader.Create(new StringReader(value));
                    var elementValue = string.Empty;
                    reader.MoveToContent();
                    // A document with any other root element is rejected with a message, and
                    // nothing is changed.
                    if (reader.Name != "ComposerEthernetSettings")
                    {
                        MessageBox.Show("Illegal configuration file", "", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    var newIpList = new List<string>();
                    var newPortList = new List<string>();
                    var automodeState = false;

                    while (reader.Read())
                    {
                        // Text is kept until its end tag arrives, where the switch below decides
                        // what it belongs to.
                        if (reader.NodeType == XmlNodeType.Text)
                        {
                            elementValue = reader.Value;
                            continue;
                        }

                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                        }
                        else
                        {
                            // Any other node, such as a start tag or whitespace, clears the kept
                            // text, so an empty element cannot pick up the previous element's
                            // value.
                            elementValue = string.Empty;
                            continue;
                        }

                        switch (reader.Name)
                        {
                            case "IpAddress":
                                // Empty or whitespace-only addresses are dropped. A self-closing
                                // element produces no end tag and is never seen here.
                                if (!string.IsNullOrWhiteSpace(elementValue))
                                {
                                    newIpList.Add(elementValue);
                                    elementValue = string.Empty;
                                }

                                break;
                            case "Automode":
                                // Only the exact text 1 turns auto mode on; a missing Automode
                                // element leaves it off.
                                automodeState = elementValue == "1";
                                break;
                            case "BlockedPort":
                                if (!string.IsNullOrWhiteSpace(elementValue))
                                {
                                    newPortList.Add(elementValue);
                                    elementValue = string.Empty;
                                }

                                break;
                        }
                    }

                    reader.Close();
                    // Clearing and refilling keeps the same BindingList instances that the list
                    // boxes are bound to.
                    FixedIpList.Clear();
                    foreach (var ipAddress in newIpList) FixedIpList.Add(ipAddress);
                    COMportsBlocked.Clear();
                    foreach (var port in newPortList) COMportsBlocked.Add(port);
                    // A change of the checkbox raises Checked or Unchecked, which runs
                    // HandleAutoMode and rewrites the ini file.
                    CheckBoxAutoMode.IsChecked = automodeState;
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Releases the editor snapshot and the OPC view model. The view model field is set to
        /// null, so a second call does not dispose it again.
        /// </summary>
        public void Dispose()

        {
            if (restoreFileMemoryStream != null)
            {
                restoreFileMemoryStream.Close();
            }

            if (opcServerConfigurationViewModel != null)
            {
                opcServerConfigurationViewModel.Dispose();
                opcServerConfigurationViewModel = null;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Any enabled save button means there are unsaved edits. Answering yes saves the IPs,
            // the COM ports and the OPC settings in that order before the base class completes the
            // close.
            if (BtnSaveIps.IsEnabled || BtnSaveComPorts.IsEnabled || opcServerConfiguration.ButtonSaveServerConfig.IsEnabled)
            {
                if (MessageBoxResult.Yes ==
                    MessageBox.Show("Save before exit?", "Changes not saved!", MessageBoxButton.YesNo,
                        MessageBoxImage.Question))
                {
                    SaveIps();
                    SaveComPorts();
                    opcServerConfiguration.SaveOPCConfig();
                }
            }

            base.OnClosed(e);
        }

        /// <summary>
        /// Native call that lists DOS device names; the wrapper below uses it to find serial port
        /// names.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint QueryDosDevice(string lpDeviceName, IntPtr lpTargetPath, uint ucchMax);

        /// <summary>
        /// With a null device name, the API fills the buffer with every device name, NUL-separated,
        /// and returns the characters written, or 0 on failure. The buffer starts at 100 bytes and
        /// grows tenfold (100, 1000, 10000, ...) while the error is insufficient buffer; any other
        /// error becomes an exception. Each buffer is freed in the finally block before the next
        /// attempt.
        /// </summary>
        private static string[] QueryDosDevice()
        {
            var count = 0u;
            var max = 100u;
            IntPtr ptr;
            string[] result = null;
            while (count == 0)
            {
                ptr = Marshal.AllocHGlobal((int) max);
                if (ptr != IntPtr.Zero)
                {
                    try
                    {
                        count = QueryDosDevice(null, ptr, max);
                        if (count != 0)
                        {
                            // The count includes the trailing NUL characters, so the split ends
                            // with empty strings. EnumPorts drops these because they are shorter
                            // than the port prefix.
                            result = Marshal.PtrToStringAnsi(ptr, (int) count).Split('\0');
                            break;
                        }
                        if (Marshal.GetLastWin32Error() == 122) //ERROR_INSUFFICIENT_BUFFER
                        {
                            max *= 10;
                            continue;
                        }

                        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(ptr);
                    }
                }
                else
                {
                    throw new OutOfMemoryException();
                }
            }

            return result;
        }

        /// <summary>
        /// Names are upper-cased before the check, so com3 and COM3 are the same entry. A valid new
        /// name is added and enables save and cancel. Focus returns to the text box either way,
        /// ready for the next entry.
        /// </summary>
        private void AddCOMPortButton_Click(object sender, RoutedEventArgs e)
        {
            var portName = AddCOMPortTextBox.Text.ToUpper();
            if (ConfigurationUtilities.CheckComPortValidity(portName))
            {
                if (COMportsBlocked.Contains(portName))
                {
                    MessageBox.Show("Duplicates not allowed!", "COM Port Information", MessageBoxButton.OK,
                        MessageBoxImage.Information);
                }
                else
                {
                    COMportsBlocked.Add(portName);
                    AddCOMPortTextBox.Text = "";
                    BtnCancelComPorts.IsEnabled = true;
                    BtnSaveComPorts.IsEnabled = true;
                }
            }
            else
            {
                MessageBox.Show(
                    "Please input COM port number in format 'COM3' where COM port number can be any number between 0-99",
                    "COM Port Notification", MessageBoxButton.OK, MessageBoxImage.Information);
            }

            AddCOMPortTextBox.Focus();
        }

        /// <summary>
        /// Adds each address not already in FixedIpList, comparing exact strings; each duplicate
        /// gets its own error and is skipped. Accepted addresses go into the list at once, so a
        /// repeat later in the same batch is caught too. Afterwards the last octet is cleared and
        /// focus returns to the first field, ready for the next address or range.
        /// </summary>
        private void AddIpList(List<string> addressList)
        {
            foreach (var ip in addressList)
            {
                var checkIp = ip;
                foreach (var ipAddress in FixedIpList)
                {
                    if (ip == ipAddress)
                    {
                        MessageBox.Show("IP already exists", ip, MessageBoxButton.OK, MessageBoxImage.Error);
                        checkIp = string.Empty;
                        break;
                    }
                }

                if (!string.IsNullOrWhiteSpace(checkIp))
                {
                    FixedIpList.Add(checkIp);
                    BtnSaveIps.IsEnabled = true;
                    BtnCancelIps.IsEnabled = true;
                }
            }

            IpText4.Text = string.Empty;
            IpText1.Focus();
        }

        /// <summary>
        /// The constructor closes the window when this returns false, so later reads of these three
        /// sections can assume they exist.
        /// </summary>
        private bool AreSegmentsProperlyFilled()
        {
            var sections = new List<string>();
            sections.Add(Constants.str_Default);
            sections.Add(Constants.str_LocalSegment);
            sections.Add(Constants.str_FixedURL);
            foreach (var section in sections)
            {
                if (!iniFileHandlerDacEth.ContainsSection(section))
                {
                    MessageBox.Show("Configuration file dac_ETH.ini contains corrupted data.\n" + "Remove file '" + iniPathWin + "' and reinstall application.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Blocks every listed serial port. Entries may be full port descriptions, so each is
        /// converted to COMn form before the duplicate check, and each port already blocked raises
        /// its own message.
        /// </summary>
        private void BlockAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (string comPort in SerialPortsListBox.Items)
            {
                if (!COMportsBlocked.Contains(ConfigurationUtilities.convertToCOMFormat(comPort)))
                {
                    COMportsBlocked.Add(ConfigurationUtilities.convertToCOMFormat(comPort));
                }
                else
                {
                    MessageBox.Show("Port already blocked", ConfigurationUtilities.convertToCOMFormat(comPort),
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            BlockedPortsListBox.DataContext = COMportsBlocked;
            BtnCancelComPorts.IsEnabled = true;
            BtnSaveComPorts.IsEnabled = true;
        }

        /// <summary>
        /// Pressing Delete removes the selected ports.
        /// </summary>
        private void BlockedPortsListBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                RemoveSelectedPorts();
            }
        }

        /// <summary>
        /// Marking right-button presses handled stops them from changing the selection, so the
        /// context menu acts on the items already selected.
        /// </summary>
        private void BlockedPortsListBox_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Selecting in one port list clears the other, so only one of the two lists has a
        /// selection at any time.
        /// </summary>
        private void BlockedPortsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SerialPortsListBox.UnselectAll();
        }

        /// <summary>
        /// Same as BlockAll_Click but only for the selected serial ports.
        /// </summary>
        private void BlockSelected_Click(object sender, RoutedEventArgs e)
        {
            foreach (string comPort in SerialPortsListBox.SelectedItems)
            {
                if (!COMportsBlocked.Contains(ConfigurationUtilities.convertToCOMFormat(comPort)))
                {
                    COMportsBlocked.Add(ConfigurationUtilities.convertToCOMFormat(comPort));
                }
                else
                {
                    MessageBox.Show("Port already blocked", ConfigurationUtilities.convertToCOMFormat(comPort),
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            BtnCancelComPorts.IsEnabled = true;
            BtnSaveComPorts.IsEnabled = true;
        }

        private void BtnAddIp_Click(object sender, RoutedEventArgs e)
        {
            var addressList = GetIpAddresses();
            AddIpList(addressList);
        }

        /// <summary>
        /// Rebuilds the blocked list from the handler's DisableComPorts value for currentSegment,
        /// dropping unsaved additions and removals.
        /// </summary>
        private void BtnCancelComPorts_Click(object sender, RoutedEventArgs e)
        {
            populateBlockingList();
            BtnSaveComPorts.IsEnabled = false;
            BtnCancelComPorts.IsEnabled = false;
        }

        /// <summary>
        /// Reloads the fixed list, the blocked list and the auto mode state from the in-memory
        /// handler. The handler only changes on a save, so unsaved IP edits are discarded.
        /// </summary>
        private void BtnCancelIps_Click(object sender, RoutedEventArgs e)
        {
            LoadCurrentConfig();
        }

        private void BtnSaveComPorts_Click(object sender, RoutedEventArgs e)
        {
            SaveComPorts();
        }

        private void BtnSaveIps_Click(object sender, RoutedEventArgs e)
        {
            SaveIps();
        }

        private void Button_ExportEthernetSettings_Click(object sender, RoutedEventArgs e)
        {
            // Pending IP or port edits are saved first so the exported file matches what is
            // stored; declining cancels the export.
            if (BtnSaveIps.IsEnabled || BtnSaveComPorts.IsEnabled)
            {
                if (MessageBoxResult.OK ==
                    MessageBox.Show("Configuration will be saved before exporting", "Exporting ethernet settings",
                        MessageBoxButton.OKCancel, MessageBoxImage.Question))
                {
                    SaveIps();
                    SaveComPorts();
                }
                else
                {
                    return;
                }
            }

            // An open-file dialog with CheckFileExists off serves as the save picker, which is why
            // overwriting an existing file is confirmed by hand below.
            var fileDialog = new OpenFileDialog
            {
                CheckFileExists = false,
                Filter = "Drive Composer ethernet configuration file (*.dcethconf)|*.dcethconf"
            };
            if (fileDialog.ShowDialog() == true)
            {
                if (File.Exists(fileDialog.FileName))
                {
                    if (MessageBoxResult.Yes !=
                        MessageBox.Show("Overwrite it?", "File " + fileDialog.FileName + " already exists",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question))
                    {
                        return;
                    }
                }

                try
                {
                    using (var sw = new StreamWriter(fileDialog.FileName))
                    {
                        // Reading the property builds the XML from the current lists and checkbox
                        // at this moment.
                        sw.Write(EthernetConfiguration);
                    }

                    MessageBox.Show("Export ready", "Ethernet configuration", MessageBoxButton.OK,
                        MessageBoxImage.Information);
                }
                catch (Exception ex)
                {
                    // Any write failure is reported with the file name, and the export stops.
                    MessageBox.Show("Original error: " + ex.Message, "Unable to save configuration " + fileDialog.FileName, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Assigning EthernetConfiguration replaces the lists and the auto mode flag. Both saves
        /// then run at once, so an import reaches the ini file without a separate save step.
        /// </summary>
        private void Button_ImportEthernetSettings_Click(object sender, RoutedEventArgs e)
        {
            var fileDialog = new OpenFileDialog
            {
                CheckFileExists = true,
                Filter = "Drive Composer ethernet configuration file (*.dcethconf)|*.dcethconf"
            };
            if (fileDialog.ShowDialog() == true)
            {
                try
                {
                    using (var sr = new StreamReader(fileDialog.FileName))
                    {
                        EthernetConfiguration = sr.ReadToEnd();
                    }

                    SaveIps();
                    SaveComPorts();
                    MessageBox.Show("Import ready", "Ethernet configuration import", MessageBoxButton.OK,
                        MessageBoxImage.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Original error: " + ex.Message, "Unable to read file " + fileDialog.FileName, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void CheckBoxAutoMode_Checked(object sender, RoutedEventArgs e)
        {
            HandleAutoMode(true);
        }

        private void CheckBoxAutoMode_Unchecked(object sender, RoutedEventArgs e)
        {
            HandleAutoMode(false);
        }
        private void ContextMenu_Loaded(object sender, RoutedEventArgs e)
        {
            var parsing = Clipboard.GetText().Split('.');
            Paste.IsEnabled = parsing.Length == 4;
            Paste1.IsEnabled = Paste.IsEnabled;
            Paste2.IsEnabled = Paste.IsEnabled;
            Paste3.IsEnabled = Paste.IsEnabled;
            Paste4.IsEnabled = Paste.IsEnabled;
        }

        private void ContextMenuSerialPortsListBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Block Selected needs a selection; Block All needs at least one listed port.
            BlockSelected.IsEnabled = SerialPortsListBox.SelectedItems.Count > 0;
            BlockAll.IsEnabled = SerialPortsListBox.Items.Count > 0;
        }

        /// <summary>
        /// Copies every found device's address into the fixed list. Items that are not IEthDevice
        /// are skipped. An address already present is not added, and it shows one message per
        /// matching entry.
        /// </summary>
        private void CopyAll_Click(object sender, RoutedEventArgs e)
        {
            for (var index = 0; index < FoundIPListView.Items.Count; index++)
            {
                if (FoundIPListView.Items[index] is IEthDevice ethDevice)
                {
                    var ip = ethDevice.IPAsString;
                    var duplicate = false;
                    foreach (var ipAddress in FixedIpList)
                    {
                        if (ip == ipAddress)
                        {
                            MessageBox.Show("IP already exists", ip, MessageBoxButton.OK, MessageBoxImage.Error);
                            duplicate = true;
                        }
                    }

                    if (duplicate == false)
                    {
                        FixedIpList.Add(ip);
                        BtnSaveIps.IsEnabled = true;
                        BtnCancelIps.IsEnabled = true;
                    }
                }
            }
        }

        private void CopyIpAddress_Click(object sender, RoutedEventArgs e)
        {
            var addressList = GetIpAddresses();
            var ips = new StringBuilder();

            ips.Append("IpAddressList");
            ips.Append("?");
            for (var index = 0; index < addressList.Count; index++)
            {
                ips.Append(addressList[index]);
                if (index + 1 < addressList.Count)
                {
                    ips.Append("?");
                }
            }

            Clipboard.SetText(ips.ToString());
        }

        /// <summary>
        /// Copies only the selected found devices into the fixed list, with the same duplicate
        /// handling as CopyAll_Click.
        /// </summary>
        private void CopySelected_Click(object sender, RoutedEventArgs e)
        {
            for (var index = 0; index < FoundIPListView.SelectedItems.Count; index++)
            {
                if (FoundIPListView.SelectedItems[index] is IEthDevice ethDevice)
                {
                    var ip = ethDevice.IPAsString;
                    var duplicate = false;
                    foreach (var ipAddress in FixedIpList)
                    {
                        if (ip == ipAddress)
                        {
                            MessageBox.Show("IP already exists", ip, MessageBoxButton.OK, MessageBoxImage.Error);
                            duplicate = true;
                        }
                    }

                    if (duplicate == false)
                    {
                        FixedIpList.Add(ip);
                        BtnSaveIps.IsEnabled = true;
                        BtnCancelIps.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Button form of CopySelected_Click: same selection, same duplicate check, same enabling
        /// of save and cancel.
        /// </summary>
        private void CopyToFixed_Click(object sender, RoutedEventArgs e)
        {
            for (var index = 0; index < FoundIPListView.SelectedItems.Count; index++)
            {
                if (FoundIPListView.SelectedItems[index] is IEthDevice ethDevice)
                {
                    var ip = ethDevice.IPAsString;
                    var duplicate = false;
                    foreach (var ipAddress in FixedIpList)
                    {
                        if (ip == ipAddress)
                        {
                            MessageBox.Show("IP already exists", ip, MessageBoxButton.OK, MessageBoxImage.Error);
                            duplicate = true;
                        }
                    }

                    if (duplicate == false)
                    {
                        FixedIpList.Add(ip);
                        BtnSaveIps.IsEnabled = true;
                        BtnCancelIps.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Button form of BlockSelected_Click. It also rebinds the blocked list box, as
        /// BlockAll_Click does.
        /// </summary>
        private void DisableCOMPortScanButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (string comPort in SerialPortsListBox.SelectedItems)
            {
                if (!COMportsBlocked.Contains(ConfigurationUtilities.convertToCOMFormat(comPort)))
                {
                    COMportsBlocked.Add(ConfigurationUtilities.convertToCOMFormat(comPort));
                }
                else
                {
                    MessageBox.Show("Port already blocked", ConfigurationUtilities.convertToCOMFormat(comPort),
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            BlockedPortsListBox.DataContext = COMportsBlocked;
            BtnCancelComPorts.IsEnabled = true;
            BtnSaveComPorts.IsEnabled = true;
        }

        /// <summary>
        /// Fills PortNames with every DOS device name. On failure, the exception text is shown and
        /// the list stays empty, because the names are only added after the native call has
        /// returned them all.
        /// </summary>
        private void EnumAllPorts(List<string> PortNames)
        {
            PortNames.Clear();
            try
            {
                var ports = QueryDosDevice();
                if (ports != null)
                    foreach (var port in ports)
                        PortNames.Add(port);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Keeps names that start with PortType, ignoring case, and are longer than it. With
        /// Numbered set, n walks back from the end over digits, and a name is kept only if the
        /// digits reach back to the prefix. COM12 stops at n = 3, the prefix length, and is kept;
        /// COMX1 stops at n = 4 and is dropped.
        /// </summary>
        private void EnumPorts(string PortType, List<string> PortNames, bool Sorted, bool Numbered)
        {
            var AllPorts = new List<string>();
            PortNames.Clear();
            EnumAllPorts(AllPorts);
            foreach (var PortName in AllPorts)
            {
                if (PortName.Length > PortType.Length
                    && string.Compare(PortName.Substring(0, PortType.Length), PortType, true) == 0)
                {
                    var n = PortName.Length;
                    if (Numbered)
                        for (; n > PortType.Length; n--)
                            if (PortName[n - 1] < '0' || PortName[n - 1] > '9')
                                break;
                    if (!Numbered || n == PortType.Length && n < PortName.Length)
                    {
                        // FindCOMPortsButton_Click passes Sorted as false, so names keep the order
                        // in which QueryDosDevice returned them.
                        if (Sorted && PortNames.Count > 0)
                        {
                            var Inserted = false;
                            var j = 0;
                            for (j = 0; j < PortNames.Count; j++)
                                if (string.Compare(PortName, AllPorts[j]) < 0)
                                {
                                    Inserted = true;
                                    break;
                                }

                            if (Inserted)
                                PortNames.Insert(j, PortName);
                            else
                                PortNames.Add(PortName);
                        }
                        else
                        {
                            PortNames.Add(PortName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the serial port list from the port descriptions first. It then adds each COMn
        /// device name that no description contains, so a port with a description appears under
        /// that description.
        /// </summary>
        private void FindCOMPortsButton_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;
            COMports = new List<string>();

            foreach (var port in COMportData.GetCOMPortsData())
                COMports.Add(string.Format("{0}", port.Description));

            var COMPortNames = new List<string>();
            EnumPorts("COM", COMPortNames, false, true);
            foreach (var PortName in COMPortNames)
            {
                var found = false;
                foreach (var comports in COMports)
                    if (comports.Contains(PortName))
                    {
                        found = true;
                        break;
                    }

                if (!found)
                    COMports.Add(PortName);
            }

            SerialPortsListBox.DataContext = COMports;
            FindCOMPortsButton.IsEnabled = true;

            // Holds the UI thread for half a second with the wait cursor still showing before the
            // cursor is reset.
            Thread.Sleep(500);

            Cursor = Cursors.Arrow;
        }

        private void FixedIpListBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Delete removes the selected fixed addresses, the same as the remove button.
                RemoveSelectedIps();
            }
        }

        private void FoundIPListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copy to fixed is disabled in auto mode, where the fixed list is hidden, and
            // otherwise needs at least one selected device.
            if (CheckBoxAutoMode.IsChecked == true)
            {
                Button_CopyToFixed.IsEnabled = false;
            }
            else
            {
                if (FoundIPListView.SelectedItems.Count > 0)
                {
                    Button_CopyToFixed.IsEnabled = true;
                }
                else
                {
                    Button_CopyToFixed.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Switches the layout between auto mode and fixed mode. In auto mode the found-device list
        /// widens over the hidden fixed list and entry panels. Save and cancel light up when the
        /// chosen mode differs from originalSection, since that switch is not stored yet. When it
        /// matches, auto mode disables them and fixed mode gives back saveWasEnabled. Finally the
        /// file is rewritten from the handler and the editor reloaded.
        /// </summary>
        private void HandleAutoMode(bool isAuto)
        {
            if (isAuto)
            {
                Grid.SetRowSpan(FoundIPListView, 2);
                Grid.SetColumnSpan(FoundIPListView, 6);
                FixedLabel.Visibility = Visibility.Hidden;
                FixedIpListBox.Visibility = Visibility.Hidden;
                // Remembers whether fixed IP edits were pending, so they can be offered again when
                // switching back.
                saveWasEnabled = BtnSaveIps.IsEnabled;
                if (originalSection != Constants.str_LocalSegment)
                {
                    BtnSaveIps.IsEnabled = true;
                    BtnCancelIps.IsEnabled = true;
                }
                else
                {
                    BtnSaveIps.IsEnabled = false;
                    BtnCancelIps.IsEnabled = false;
                }

                BtnSaveIps.Content = "Save auto mode";
                Button_CopyToFixed.Visibility = Visibility.Hidden;
                IpPanel.Visibility = Visibility.Hidden;
                IpRadioPanel.Visibility = Visibility.Hidden;
            }
            else
            {
                Grid.SetRowSpan(FoundIPListView, 1);
                Grid.SetColumnSpan(FoundIPListView, 2);
                FixedLabel.Visibility = Visibility.Visible;
                FixedIpListBox.Visibility = Visibility.Visible;
                if (originalSection != Constants.str_FixedURL)
                {
                    BtnSaveIps.IsEnabled = true;
                    BtnCancelIps.IsEnabled = true;
                }
                else
                {
                    BtnSaveIps.IsEnabled = saveWasEnabled;
                    BtnCancelIps.IsEnabled = saveWasEnabled;
                }
                BtnSaveIps.Content = "Save fixed IPs";
                Button_CopyToFixed.Visibility = Visibility.Visible;
                IpPanel.Visibility = Visibility.Visible;
                IpRadioPanel.Visibility = Visibility.Visible;
                // Copy to fixed becomes usable again only if devices are still selected in the
                // found list.
                if (FoundIPListView.SelectedItems.Count > 0)
                {
                    Button_CopyToFixed.IsEnabled =true;
                }
                else
                {
                    Button_CopyToFixed.IsEnabled = false;
                }
            }
            // The handler's CurrentConfig is not changed here; it moves only when SaveIps runs, so
            // this writes the stored mode unchanged.
            WriteIniFile();
            loadDocumentToEditor();
        }

        private bool initApp()
        {
            // Setup continues only when dac_ETH.ini exists. Either answer to the prompt ends with
            // an explanatory message and false, and any other result also returns false.
            if (File.Exists(iniPathWin))
            {
                return true;
            }

            // document ini file might not be found, installation is assumed to be done by running Drive Composer
            var userChoice = MessageBox.Show("Could not find configuration file location! " +
                                             "Is Drive Composer pro installed?", "Drive Ethernet Configurator Tool",
                                             MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (userChoice == MessageBoxResult.Yes)
            {
                MessageBox.Show("Drive Ethernet Configurator Tool is not supported for current installation of Drive Composer pro. Please configure dac_ETH.ini file by hand.", "Drive Ethernet Configurator Tool", MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }
            else if (userChoice == MessageBoxResult.No)
            {
                MessageBox.Show("Drive Composer pro is required to run this software. Please install Drive Composer pro and try again.", "Drive Ethernet Configurator Tool", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Runs from Window_Loaded, after the constructor has created the ini handlers and the
        /// event aggregator. The view model receives both dac_ETH handlers, and the control
        /// receives the dac_ETH and DriveDA handlers.
        /// </summary>
        private void InitializeOpcServerConfigurationTab()
        {
            validatorMessage = new ValueValidatorMessage();
            opcServerConfigurationViewModel =
                new OpcServerConfigurationViewModel(iniFileHandlerDacEth, iniFileHandlerDacEthSecure, eventAggregator,
                    validatorMessage);
            opcServerConfiguration.DataContext = opcServerConfigurationViewModel;
            opcServerConfiguration.Initialize(iniFileHandlerDacEth, iniFileHandlerDriveDa, new CharChecker());
        }

        /// <summary>
        /// Saves the editor's plain text into a memory stream once per session. firstLoad is
        /// cleared only on success, so a failed snapshot is tried again on the next call.
        /// </summary>
        private void initRestoreFunction()
        {
            if (firstLoad == true)
            {
                restoreFileMemoryStream = new MemoryStream();
                try
                {
                    var range = new TextRange(Editor.Document.ContentStart, Editor.Document.ContentEnd);
                    range.Save(restoreFileMemoryStream, System.Windows.DataFormats.Text);
                    firstLoad = false;
                }
                catch (Exception)
                {
                    MessageBox.Show("Session start data for editor could not be saved!",
                        "Session Start Data Missing Information",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        private void IpPort_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Arrow keys at the edge of a field move to the neighbouring field. The order is
            // 1-2-3-4 for a single address, 1-2-3-4-end for a range and 1-2-3-4-port-neta for
            // neta, wrapping at both ends. Right at the end of the range end value goes back to
            // the first octet.
            if (e.Key == Key.Right && IpPort.CaretIndex >= IpPort.Text.Length)
            {
                e.Handled = true;
                if (IpMode == IPMode.Range)
                {
                    IpText1.Focus();
                    IpText1.CaretIndex = 0;
                }
                else
                {
                    NetaPort.Focus();
                    NetaPort.CaretIndex = 0;
                }
            }
            else if (e.Key == Key.Left && IpPort.CaretIndex == 0)
            {
                // Left at the start of IpPort always goes back to the end of the last octet.
                e.Handled = true;
                IpText4.Focus();
                IpText4.CaretIndex = IpText4.Text.Length;
            }
        }

        private void IpText1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Right && IpText1.CaretIndex >= IpText1.Text.Length)
            {
                e.Handled = true;
                IpText2.Focus();
                IpText2.CaretIndex = 0;
            }
            else if (e.Key == Key.Left && IpText1.CaretIndex == 0)
            {
                // Left at the start of the first octet wraps to the end of the last field of the
                // current mode.
                e.Handled = true;
                if (IpMode == IPMode.Neta)
                {
                    NetaPort.Focus();
                    NetaPort.CaretIndex = NetaPort.Text.Length;
                }
                else if (IpMode == IPMode.Range)
                {
                    IpPort.Focus();
                    IpPort.CaretIndex = IpPort.Text.Length;
                }
                else
                {
                    IpText4.Focus();
                    IpText4.CaretIndex = IpText4.Text.Length;
                }
            }
        }

        private void IpText2_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Right at the end of the second octet moves to the start of the third; Left at its
            // start moves to the end of the first.
            if (e.Key == Key.Right && IpText2.CaretIndex >= IpText2.Text.Length)
            {
                e.Handled = true;
                IpText3.Focus();
                IpText3.CaretIndex = 0;
            }
            else if (e.Key == Key.Left && IpText2.CaretIndex == 0)
            {
                e.Handled = true;
                IpText1.Focus();
                IpText1.CaretIndex = IpText1.Text.Length;
            }
        }

        private void IpText3_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Same arrow handling one field further: the third octet links the second and the
            // fourth.
            if (e.Key == Key.Right && IpText3.CaretIndex >= IpText3.Text.Length)
            {
                e.Handled = true;
                IpText4.Focus();
                IpText4.CaretIndex = 0;
            }
            else if (e.Key == Key.Left && IpText3.CaretIndex == 0)
            {
                e.Handled = true;
                IpText2.Focus();
                IpText2.CaretIndex = IpText2.Text.Length;
            }
        }

        private void IpText4_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Right && IpText4.CaretIndex >= IpText4.Text.Length)
            {
                e.Handled = true;
                // Right at the end of the last octet goes to IpPort in range and neta modes, and
                // wraps to the first octet for a single address.
                if (IpMode == IPMode.Neta || IpMode == IPMode.Range)
                {
                    IpPort.Focus();
                    IpPort.CaretIndex = 0;
                }
                else
                {
                    IpText1.Focus();
                    IpText1.CaretIndex = 0;
                }
            }
            else if (e.Key == Key.Left && IpText4.CaretIndex == 0)
            {
                e.Handled = true;
                IpText3.Focus();
                IpText3.CaretIndex = IpText3.Text.Length;
            }
        }

        private void IpViewCopy_Click(object sender, RoutedEventArgs e)
        {
            // Same clipboard format as CopyIpAddress_Click, built from the selected found devices.
            var ips = new StringBuilder();
            ips.Append("IpAddressList");
            ips.Append("?");
            for (int index = 0; index < FoundIPListView.SelectedItems.Count; index++)
            {
                if (FoundIPListView.SelectedItems[index] is IEthDevice ethDevice)
                {
                    var ip = ethDevice.IPAsString;
                    ips.Append(ip);
                    if (index + 1 < FoundIPListView.SelectedItems.Count)
                    {
                        ips.Append("?");
                    }
                }
            }

            Clipboard.SetText(ips.ToString());
        }

        private bool IsIpAddressValid()
        {
            // Add is enabled only when every field the mode needs holds text: all four octets,
            // plus IpPort for range and neta, plus NetaPort for neta. Only presence is checked;
            // the KeyUp and LostFocus handlers keep the values in range.
            var valid = IpText1.Text.Length > 0 && IpText2.Text.Length > 0 && IpText3.Text.Length > 0 &&
                        IpText4.Text.Length > 0;

            if (IpMode != IPMode.SingleIp && string.IsNullOrWhiteSpace(IpPort.Text))
            {
                valid = false;
            }

            if (IpMode != IPMode.Neta)
            {
                return valid;
            }

            if (string.IsNullOrWhiteSpace(IpPort.Text))
            {
                valid = false;
            }

            if (string.IsNullOrWhiteSpace(NetaPort.Text))
            {
                valid = false;
            }
            return valid;
        }

        private void ListViewContextMenu_Loaded(object sender, RoutedEventArgs e)
        {
            // Copy Selected needs a selected device; Copy All needs at least one found device.
            CopySelected.IsEnabled = FoundIPListView.SelectedItems.Count > 0;
            CopyAll.IsEnabled = FoundIPListView.Items.Count > 0;
        }

        private void LoadCurrentConfig()
        {
            // Any CurrentConfig value other than the local segment or fixed URL section is treated
            // as the local segment. The choice is written back into the handler so later reads
            // agree with what is shown.
            originalSection = iniFileHandlerDacEth.Get(Constants.str_Default, Constants.str_CurrentConfig);
            if (originalSection != Constants.str_LocalSegment && originalSection != Constants.str_FixedURL)
            {
                originalSection = Constants.str_LocalSegment;
            }

            iniFileHandlerDacEth.Update(Constants.str_Default, Constants.str_CurrentConfig, originalSection);

            {
                // Setting IsChecked to the value it already has raises no Checked or Unchecked
                // event, so HandleAutoMode is then called directly to reset the panels and
                // buttons. It passes the current checkbox state in that case.
                var tmpFlag = CheckBoxAutoMode.IsChecked;
                if (originalSection == Constants.str_LocalSegment)
                {
                    CheckBoxAutoMode.IsChecked = true;
                }
                else
                {
                    CheckBoxAutoMode.IsChecked = false;
                }

                if (tmpFlag == CheckBoxAutoMode.IsChecked)
                {
                    HandleAutoMode(CheckBoxAutoMode.IsChecked == true);
                }
            }
            // currentSegment must be set before populateBlockingList, which reads the blocked
            // ports from that section.
            currentSegment = originalSection;

            populateBlockingList();
            FixedIpList.Clear();

                // The fixed list always comes from the fixed URL section, whichever mode is
                // current.
                var addresses = ConfigurationUtilities.GetUrlList(iniFileHandlerDacEth, Constants.str_FixedURL);
                foreach (var address in addresses)
                    FixedIpList.Add(address);
        }

        /// <summary>
        /// Replaces the editor content with the raw text of dac_ETH.ini. A load error is ignored
        /// and leaves whatever the range then holds; the file stream is closed in every case.
        /// </summary>
        private void loadDocumentToEditor()
        {
            if (!File.Exists(iniPathWin))
            {
                // document ini file might not be found, this not an error
                // a new file will be created when the contents of live document is saved
                MessageBox.Show("Configuration file dac_ETH.ini not found in its original location!",
                    "File Load Information",
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            var file = new FileStream(iniPathWin, FileMode.Open);
            try
            {
                var range = new TextRange(Editor.Document.ContentStart, Editor.Document.ContentEnd);
                range.Load(file, System.Windows.DataFormats.Text);
            }
            catch (Exception)
            {
                // a non-standard configuration file could crash loading and display
            }
            finally
            {
                file.Close();
            }
        }

        private void NetaPort_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Right at the end of the neta number wraps to the first octet; Left at its start goes
            // back to the end of IpPort.
            if (e.Key == Key.Right && NetaPort.CaretIndex >= NetaPort.Text.Length)
            {
                e.Handled = true;
                IpText1.Focus();
                IpText1.CaretIndex = 0;
            }
            else if (e.Key == Key.Left && NetaPort.CaretIndex == 0)
            {
                e.Handled = true;
                IpPort.Focus();
                IpPort.CaretIndex = IpPort.Text.Length;
            }
        }

        private void PasteEventIpFieldHandler(object sender, DataObjectPastingEventArgs e)
        {
            // The default paste is cancelled, so the clipboard text is not also inserted whole
            // into the focused octet box.
            PasteIp();
            e.Handled = true;
            e.CancelCommand();
        }

        private void PasteIp()
        {
            var pasteText = Clipboard.GetText();
            if (!string.IsNullOrEmpty(pasteText))
            {
                var splitter = new[] {'.' ,':', '/'};
                var strArray = pasteText.Split(splitter);
                if (strArray.Length > 3)
                {
                    for (var i = 0; i < strArray.Length; i++)
                    {
                        if (uint.TryParse(strArray[i], out var octet))
                        {
                            switch (i)
                            {
                                case 0: IpText1.Text = octet.ToString(); break;
                                case 1: IpText2.Text = octet.ToString(); break;
                                case 2: IpText3.Text = octet.ToString(); break;
                                case 3: IpText4.Text = octet.ToString(); break;
                            }
                        }
                    }
                }
            }
        }

        private void PasteIpAddress_Click(object sender, RoutedEventArgs e)
        {
            PasteIp();
        }

        /// <summary>
        /// Parses the DisableComPorts value of currentSegment as comma-separated numbers of one or
        /// two digits and rebuilds COMportsBlocked as COMn names. An empty value or the
        /// not-available marker just clears the list.
        /// </summary>
        private void populateBlockingList()
        {
            var blockedPorts = new List<int>();
            var disablePortsProtocol = iniFileHandlerDacEth.Get(currentSegment, "DisableComPorts");

            if ("".Equals(disablePortsProtocol) || Constants.str_NotAvailable.Equals(disablePortsProtocol))
            {
                COMportsBlocked.Clear();
                BlockedPortsListBox.DataContext = COMportsBlocked;
                return;
            }
            // The index steps past each number and its comma. For 3,12,5 it reads 3 at position 0
            // and finds a digit after the 1 at position 2, so it reads 12. At position 5, the last
            // character, it reads 5 and stops, giving COM3, COM12 and COM5.
            for (var i = 0; i < disablePortsProtocol.Length; i++)
            {
                var isDoubleDigitNumber = false;
                if (i + 1 == disablePortsProtocol.Length)
                {
                    if (int.TryParse(disablePortsProtocol.Substring(i, 1), out var port))
                    {
                        blockedPorts.Add(port);
                        break;
                    }

                    MessageBox.Show("Blocking List File Parsing Failed! " +
                                    "There might be a problem with configuration file contents.",
                        "COM Ports Blocking List Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    // Returning here leaves COMportsBlocked as it was, since the list is only
                    // replaced after the loop has finished.
                    return;
                }

                if (disablePortsProtocol[i + 1] != ',')
                {
                    isDoubleDigitNumber = true;
                    if (int.TryParse(disablePortsProtocol.Substring(i, 2), out var intValue))
                    {
                        blockedPorts.Add(intValue);
                    }
                    else
                    {
                        MessageBox.Show("Blocking List File Parsing Failed! " +
                                        "There might be a problem with configuration file contents.",
                            "COM Ports Blocking List Information", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                }
                else
                {
                    if (int.TryParse(disablePortsProtocol.Substring(i, 1), out var port))
                    {
                        blockedPorts.Add(port);
                    }
                    else
                    {
                        MessageBox.Show("Blocking List File Parsing Failed! " +
                                        "There might be a problem with configuration file contents.",
                            "COM Ports Blocking List Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }

                if (isDoubleDigitNumber)
                {
                    i += 2;
                }
                else
                {
                    i += 1;
                }
            }

            // Clearing and refilling keeps the bound BindingList instance, and the rebinding below
            // covers the case where it was never bound.
            COMportsBlocked.Clear();

            for (var x = 0; x < blockedPorts.Count; x++)
            {
                COMportsBlocked.Add("COM" + blockedPorts.ElementAt(x));
            }

            BlockedPortsListBox.DataContext = COMportsBlocked;
        }

        private bool ReadIniFile()
        {
            // All three loads run, and each failure is reported before the results are combined,
            // so the user sees every unreadable file at once. The secure file is read with Unicode
            // encoding; the other two use the plain Load.
            iniFileHandlerDacEth = new IniFileHandler(new System.IO.Abstractions.FileSystem(), null);
            iniFileHandlerDriveDa = new IniFileHandler(new System.IO.Abstractions.FileSystem(), null);
            iniFileHandlerDacEthSecure = new IniFileHandler(new System.IO.Abstractions.FileSystem(), null);
            var result1 = iniFileHandlerDacEth.Load(iniPathWin);
            var result2 = iniFileHandlerDriveDa.Load(driveDaIniFilePath);
            var result3 = iniFileHandlerDacEthSecure.LoadFileWithUnicodeEncoding(dacEthSecureiniPathWin);

            if (!result1)
            {
                MessageBox.Show("", "Unable to read file " + iniPathWin, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            if (!result2)
            {
                MessageBox.Show("", "Unable to read file " + driveDaIniFilePath, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            if (!result3)
            {
                MessageBox.Show("", "Unable to read file " + dacEthSecureiniPathWin, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return result1 & result2 & result3;
        }

        private void RemoveaLLComPorts_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the blocked list counts as an unsaved change until save or cancel.
            COMportsBlocked.Clear();
            BtnCancelComPorts.IsEnabled = true;
            BtnSaveComPorts.IsEnabled = true;
        }

        private void RemoveAllIpAddressas_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the fixed list counts as an unsaved change; cancel refills it from the
            // handler.
            FixedIpList.Clear();
            BtnSaveIps.IsEnabled = true;
            BtnCancelIps.IsEnabled = true;
        }

        private void RemoveComPorts_Click(object sender, RoutedEventArgs e)
        {
            RemoveSelectedPorts();
        }

        private void RemoveIpAddress_Click(object sender, RoutedEventArgs e)
        {
            RemoveSelectedIps();
        }

        private void RemoveSelectedIps()
        {
            // The selection is copied first, because removing items from the bound list changes
            // SelectedItems while it is being enumerated. Each string removes its first match in
            // FixedIpList.
            var indexList = new List<string>();
            foreach (string ipAddress in FixedIpListBox.SelectedItems)
            {
                indexList.Add(ipAddress);
            }

            foreach (var ip in indexList)
            {
                FixedIpList.Remove(ip);
            }

            BtnSaveIps.IsEnabled = true;
            BtnCancelIps.IsEnabled = true;
        }

        private void RemoveSelectedPorts()
        {
            // Same two-step removal as RemoveSelectedIps, for the blocked ports.
            var indexList = new List<string>();
            foreach (string portName in BlockedPortsListBox.SelectedItems)
            {
                indexList.Add(portName);
            }

            for (var i = 0; i < indexList.Count; i++)
            {
                COMportsBlocked.Remove(indexList.ElementAt(i));
            }

            BtnCancelComPorts.IsEnabled = true;
            BtnSaveComPorts.IsEnabled = true;
        }

        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            // After confirmation, replaces the editor with the session-start snapshot. If loading
            // fails, a new snapshot of the editor as it stands is taken instead and the user is
            // told nothing was restored. On success the user may write the text straight to the
            // file.
            var result = MessageBox.Show("Editor will restore to session start. Would you like to continue?",
                "Restore Information",
                MessageBoxButton.YesNo, MessageBoxImage.Information);
            switch (result)
            {
                case MessageBoxResult.No: return;
                case MessageBoxResult.Yes:
                {
                    Editor.Document.Blocks.Clear();
                    var range = new TextRange(Editor.Document.ContentStart, Editor.Document.ContentEnd);
                    try
                    {
                        // The stream is rewound because writing or an earlier restore left its
                        // position at the end.
                        restoreFileMemoryStream.Position = 0;
                        range.Load(restoreFileMemoryStream, System.Windows.DataFormats.Text);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(
                            "Restore stream was not found! New session restore point will be created to this point.",
                            "Restore Failure", MessageBoxButton.OK, MessageBoxImage.Error);
                        firstLoad = true;
                        initRestoreFunction();
                        MessageBox.Show("Note! Editor was not restore", "Drive Ethernet Configurator Tool",
                            MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    var dialog = MessageBox.Show("Editor was restored! Would you like to save?", "Restore Information",
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);
                    if (dialog == MessageBoxResult.Yes)
                    {
                        saveDocument();
                    }
                    break;
                }
            }
        }

        private void SaveComPorts()
        {
            // The blocked list is written to both the fixed URL and the local segment sections, so
            // it applies in whichever mode is active. populateBlockingList then rebuilds the list
            // from the stored value before the file is rewritten and the editor reloaded.
            ConfigurationUtilities.SaveBlockedPorts(iniFileHandlerDacEth, this.BlockedPortsListBox.Items, Constants.str_FixedURL);
            ConfigurationUtilities.SaveBlockedPorts(iniFileHandlerDacEth, this.BlockedPortsListBox.Items, Constants.str_LocalSegment);
            populateBlockingList();
            WriteIniFile();
            loadDocumentToEditor();
            BtnSaveComPorts.IsEnabled = false;
            BtnCancelComPorts.IsEnabled = false;
        }

        /// <summary>
        /// Overwrites dac_ETH.ini with the editor's text. It then refills the blocked and fixed
        /// lists from the in-memory handler and clears the IP save and cancel buttons.
        /// </summary>
        private void saveDocument()
        {
            var range = new TextRange(Editor.Document.ContentStart, Editor.Document.ContentEnd);
            var file = new FileStream(iniPathWin, FileMode.Create);
            try
            {
                var sw = new StreamWriter(file);
                sw.WriteLine("");
                range.Save(file, System.Windows.DataFormats.Text);
                MessageBox.Show("File " + iniPathWin + " saved!", "File Saved Successfully", MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Configuration file could not be saved! " + ex.ToString(), "File Save Information",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            finally
            {
                file.Close();
            }
            populateBlockingList();
            FixedIpList.Clear();
                var addresses = ConfigurationUtilities.GetUrlList(iniFileHandlerDacEth, Constants.str_FixedURL);
                foreach (var address in addresses)
                    FixedIpList.Add(address);

            BtnSaveIps.IsEnabled = false;
            BtnCancelIps.IsEnabled = false;
        }

        private void SaveDocumentButton_Click(object sender, RoutedEventArgs e)
        {
            saveDocument();
        }

        private void SaveIps()
        {
            // Stores the mode as CurrentConfig and records it in originalSection, so later
            // checkbox toggles are judged against what was just saved.
            if (CheckBoxAutoMode.IsChecked == true)
            {
                iniFileHandlerDacEth.Update(Constants.str_Default, Constants.str_CurrentConfig, Constants.str_LocalSegment);
                originalSection = Constants.str_LocalSegment;
            }
            else
            {
                iniFileHandlerDacEth.Update(Constants.str_Default, Constants.str_CurrentConfig, Constants.str_FixedURL);
                originalSection = Constants.str_FixedURL;
            }

            // Every URL entry in the fixed URL section is removed first, so the section afterwards
            // holds exactly the current list.
            ConfigurationUtilities.RemoveUrlList(iniFileHandlerDacEth, Constants.str_FixedURL);
            foreach (var ip in FixedIpList)
            {
                // Each address goes under the key from GetNextURLParam. When that key yields an
                // index, the matching ChannelNr, NoCheck and UseAnyway keys are set to -1, 1 and
                // 1; for a key URL2 with index 2 these are ChannelNr2, NoCheck2 and UseAnyway2.
                var urlParam = ConfigurationUtilities.GetNextURLParam(iniFileHandlerDacEth, Constants.str_FixedURL);
    
                iniFileHandlerDacEth.Update(Constants.str_FixedURL, urlParam, ip);

                var urlIndex = ConfigurationUtilities.GetURLParamIndex(urlParam);
                if (urlIndex != -1)
                {
                    iniFileHandlerDacEth.Update(Constants.str_FixedURL, "ChannelNr" + urlIndex, "-1");
                    iniFileHandlerDacEth.Update(Constants.str_FixedURL, "NoCheck" + urlIndex, "1");
                    iniFileHandlerDacEth.Update(Constants.str_FixedURL, "UseAnyway" + urlIndex, "1");
                }
            }

            WriteIniFile();
            loadDocumentToEditor();
            BtnSaveIps.IsEnabled = false;
            BtnCancelIps.IsEnabled = false;
        }

        private void ScanLocalSegment()
        {
            // For the scan, CurrentConfig is switched to the local segment and written to disk.
            // Once DoScan returns, the previous value is put back and written again, so the stored
            // mode is the same as before.
            var configToRestore = iniFileHandlerDacEth.Get(Constants.str_Default, Constants.str_CurrentConfig);
            iniFileHandlerDacEth.Update(Constants.str_Default, Constants.str_CurrentConfig, Constants.str_LocalSegment);
            WriteIniFile();
            // Clearing DataContext makes the list view rebind to scan.Devices after the scan.
            FoundIPListView.DataContext = null;

            scan.DoScan();

            FoundIPListView.DataContext = scan.Devices;
            iniFileHandlerDacEth.Update(Constants.str_Default, Constants.str_CurrentConfig, configToRestore);

            WriteIniFile();

            // An empty result shows a checklist of steps for bringing devices online.
            if (scan.Devices.Count == 0)
            {
                MessageBox.Show("Scan completed. Found 0 devices.\n\nNeed help getting everything online? " +
                                "These steps will help you get Ethernet devices online:\n\n" +
                                "Device Ethernet Configuration Checklist:\n\n" +
                                "1. Check that all cables are connected and devices are switched on.\n" +
                                "2. Check that Ethernet adapter lights are green.\n" +
                                "3. Please use static IP configuration on your PC network " +
                                    "card if Ethernet devices are configured with static IP addresses. (No DHCP service)\n" +
                                "4. In some profiles user must add IP addresses in configuration file " +
                                    "e.g. Fixed profile scans only input IP address locations.\n" +
                                "5. Disable your firewall.\n" +
                                "6. If you cannot disable your firewall use Configuration mode->Fixed. " +
                                    "Type manually IP addresses that you want to have connection with.\n",
                    "Device Configuration Checklist", MessageBoxButton.OK, MessageBoxImage.None);
            }
        }

        private void ScanNetwork_Click(object sender, RoutedEventArgs e)
        {
            // The scan runs on the UI thread, so the wait cursor shows for exactly its duration.
            Cursor = Cursors.Wait;

            ScanLocalSegment();

            Cursor = Cursors.Arrow;
        }

        private void SegmentListBox_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Right-button presses are marked handled, so they do not change the selection.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                e.Handled = true;
            }
        }

        private void SegmentListboxContextMenu_Loaded(object sender, RoutedEventArgs e)
        {
            var strings = Clipboard.GetText().Split('?');
        }

        private void SerialPortsListBox_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same as BlockedPortsListBox_PreviewMouseDown: a right-click keeps the current serial
            // port selection for the context menu.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                e.Handled = true;
            }
        }

        private void SerialPortsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears the other list's selection, and the block button follows whether any serial
            // port is selected.
            BlockedPortsListBox.UnselectAll();
            if (SerialPortsListBox.SelectedItems.Count > 0)
            {
                DisableCOMPortScanButton.IsEnabled = true;
            }
            else
            {
                DisableCOMPortScanButton.IsEnabled = false;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Dispose closes the same stream; closing a MemoryStream a second time has no effect.
            if (restoreFileMemoryStream != null)
            {
                restoreFileMemoryStream.Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The OPC tab is set up here, once the window is loaded and the constructor has
            // prepared the handlers and the aggregator.
            InitializeOpcServerConfigurationTab();
        }

        /// <summary>
        /// Regenerates dac_ETH.ini from the handler, section by section. URL entries are taken out
        /// of each section first, so the key loop writes only the other keys. They are then written
        /// as groups of URL, ChannelNr, NoCheck and UseAnyway numbered from 0, so two entries
        /// always come out as URL0 and URL1. WriteUrlParams then puts the entries back into the
        /// handler. Write errors are shown, and the method returns false.
        /// </summary>
        private bool WriteIniFile()
        {
            try
            {
                using (var writer = new StreamWriter(iniPathWin))
                {
                    foreach (var section in iniFileHandlerDacEth.GetSections())
                    {
                        var urlList = ConfigurationUtilities.RemoveUrlList(iniFileHandlerDacEth, section);

                        writer.WriteLine($"[{section}]");

                        foreach (var key in iniFileHandlerDacEth.GetKeys(section))
                        {
                            var value = iniFileHandlerDacEth.Get(section, key);

                            writer.WriteLine($"{key}={value}");
                        }

                        for (var i = 0; i < urlList.Count; i++)
                        {
                            writer.WriteLine($"URL{i}={urlList[i].Ip}");
                            writer.WriteLine($"ChannelNr{i}={urlList[i].ChannelNr}");
                            writer.WriteLine($"NoCheck{i}={urlList[i].NoCheck}");
                            writer.WriteLine($"UseAnyway{i}={urlList[i].UseAnyway}");
                        }

                        ConfigurationUtilities.WriteUrlParams(iniFileHandlerDacEth, urlList, section);
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Unable to write file " + iniPathWin, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }

        private List<string> GetIpAddresses()
        {
            var ipAddresses = new List<string>();
            var s1 = IpText1.Text.Trim();
            var s2 = IpText2.Text.Trim();
            var s3 = IpText3.Text.Trim();
            var s4 = IpText4.Text.Trim();
            var s5 = IpPort.Text.Trim();
            var neta = NetaPort.Text.Trim();
            if (string.IsNullOrWhiteSpace(s1) || string.IsNullOrWhiteSpace(s2) || string.IsNullOrWhiteSpace(s3) ||
                string.IsNullOrWhiteSpace(s4))
            {
                return ipAddresses;
            }

            switch (IpMode)
            {
                case IPMode.SingleIp:
                    ipAddresses.Add(s1 + "." + s2 + "." + s3 + "." + s4);
                    break;
                case IPMode.Neta:
                    if (!string.IsNullOrWhiteSpace(s5))
                    {
                        ipAddresses.Add("neta://" + s1 + "." + s2 + "." + s3 + "." + s4 + ":" + s5 + "/" + neta);
                    }

                    break;
                case IPMode.Range:
                    if (!string.IsNullOrWhiteSpace(s5))
                    {
                        // The range runs from the last octet to the end value, inclusive and in
                        // either direction: 1 to 3 gives .1, .2 and .3, while 5 to 3 gives .5, .4
                        // and .3. Values that do not convert give no addresses.
                        int index, max;
                        try
                        {
                            index = Convert.ToInt32(s4);
                            max = Convert.ToInt32(s5);
                        }
                        catch
                        {
                            break;
                        }

                        var finished = false;
                        while (!finished)
                        {
                            ipAddresses.Add(s1 + "." + s2 + "." + s3 + "." + index);
                            if (index == max)
                            {
                                break;
                            }

                            if (index < max)
                            {
                                index++;
                            }
                            else if (index > max)
                            {
                                index--;
                            }
                        }
                    }

                    break;
            }

            return ipAddresses;
        }

        private void IpAddressChanged(object sender, TextChangedEventArgs e)
        {
            // Add is re-evaluated on every text change in the entry fields.
            BtnAddIp.IsEnabled = IsIpAddressValid();
        }

        /// <summary>
        /// Tab leaves the address entry as a whole. Focus goes to the first enabled of Add, Save
        /// and Cancel, or else to the configure file tab. The key is marked handled so it does not
        /// step to the next field.
        /// </summary>
        private void IpPort_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Tab)
            {
                return;
            }

            if (BtnAddIp.IsEnabled)
            {
                BtnAddIp.Focus();
            }
            else if (BtnSaveIps.IsEnabled)
            {
                BtnSaveIps.Focus();
            }
            else if (BtnCancelIps.IsEnabled)
            {
                BtnCancelIps.Focus();
            }
            else
            {
                ConfigureFileTab.Focus();
            }

            e.Handled = true;
        }

        private void IpPort_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The bounds follow the mode: 0 to 255 for a range end and 0 to 65535 for the neta
            // port. Single mode has no check because the field is hidden.
            if (IpMode == IPMode.Range)
            {
                IpPort.Text = ConfigurationUtilities.CheckRanges(IpPort.Text, 0, 255);
            }
            else if (IpMode == IPMode.Neta)
            {
                IpPort.Text = ConfigurationUtilities.CheckRanges(IpPort.Text, 0, 65535);
            }
        }

        private void IpPort_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same mode-dependent bounds as on key up, applied again when focus leaves the field.
            if (IpMode == IPMode.Range)
            {
                IpPort.Text = ConfigurationUtilities.CheckRanges(IpPort.Text, 0, 255);
            }
            else if (IpMode == IPMode.Neta)
            {
                IpPort.Text = ConfigurationUtilities.CheckRanges(IpPort.Text, 0, 65535);
            }
        }

        /// <summary>
        /// Only digits are accepted. In neta mode, typing '/' jumps to the neta number as in the
        /// neta address form; the separator itself is never inserted.
        /// </summary>
        private void IpPort_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var input = e.Text;
            if (!string.IsNullOrEmpty(input))
            {
                for (var i = 0; i < input.Length; i++)
                {
                    if (input[i] < '0' || input[i] > '9')
                    {
                        if (input[i] == '/' && ipmode == IPMode.Neta)
                        {
                            NetaPort.Focus();
                        }
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Tab from the first octet follows the same route as IpPort_KeyDown.
        /// </summary>
        private void IpText1_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Tab)
            {
                return;
            }

            if (BtnAddIp.IsEnabled)
            {
                BtnAddIp.Focus();
            }
            else if (BtnSaveIps.IsEnabled)
            {
                BtnSaveIps.Focus();
            }
            else if (BtnCancelIps.IsEnabled)
            {
                BtnCancelIps.Focus();
            }
            else
            {
                ConfigureFileTab.Focus();
            }

            e.Handled = true;
        }

        private void IpText1_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var Num = 0;

            try
            {
                Num = Convert.ToInt32(IpText1.Text);
            }
            catch
            {
            }

            // The first octet is range-checked against 1 to 223 while typing only once it holds a
            // positive number. An empty field or a lone 0 is left alone until LostFocus checks it
            // unconditionally.
            if (Num > 0)
            {
                IpText1.Text = ConfigurationUtilities.CheckRanges(IpText1.Text, 1, 223);
            }
        }

        private void IpText1_LostFocus(object sender, RoutedEventArgs e)
        {
            IpText1.Text = ConfigurationUtilities.CheckRanges(IpText1.Text, 1, 223);
        }

        /// <summary>
        /// Digits only; a typed '.' moves on to the second octet instead of being inserted, so an
        /// address can be typed in the usual way.
        /// </summary>
        private void IpText1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var input = e.Text;
            if (!string.IsNullOrEmpty(input))
            {
                for (var i = 0; i < input.Length; i++)
                {
                    if (input[i] < '0' || input[i] > '9')
                    {
                        if (input[i] == '.')
                        {
                            IpText2.Focus();
                        }
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Tab from the second octet follows the same route as the other fields.
        /// </summary>
        private void IpText2_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Tab)
            {
                return;
            }

            if (BtnAddIp.IsEnabled)
            {
                BtnAddIp.Focus();
            }
            else if (BtnSaveIps.IsEnabled)
            {
                BtnSaveIps.Focus();
            }
            else if (BtnCancelIps.IsEnabled)
            {
                BtnCancelIps.Focus();
            }
            else
            {
                ConfigureFileTab.Focus();
            }

            e.Handled = true;
        }

        private void IpText2_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Octets 2 to 4 are range-checked against 0 to 255 after every key and again when
            // focus leaves them.
            IpText2.Text = ConfigurationUtilities.CheckRanges(IpText2.Text, 0, 255);
        }

        private void IpText2_LostFocus(object sender, RoutedEventArgs e)
        {
            IpText2.Text = ConfigurationUtilities.CheckRanges(IpText2.Text, 0, 255);
        }

        /// <summary>
        /// Digits only; '.' moves on to the third octet.
        /// </summary>
        private void IpText2_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var input = e.Text;
            if (!string.IsNullOrEmpty(input))
            {
                for (var i = 0; i < input.Length; i++)
                {
                    if (input[i] < '0' || input[i] > '9')
                    {
                        if (input[i] == '.')
                        {
                            IpText3.Focus();
                        }
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Tab from the third octet follows the same route as the other fields.
        /// </summary>
        private void IpText3_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Tab)
            {
                return;
            }

            if (BtnAddIp.IsEnabled)
            {
                BtnAddIp.Focus();
            }
            else if (BtnSaveIps.IsEnabled)
            {
                BtnSaveIps.Focus();
            }
            else if (BtnCancelIps.IsEnabled)
            {
                BtnCancelIps.Focus();
            }
            else
            {
                ConfigureFileTab.Focus();
            }

            e.Handled = true;
        }

        private void IpText3_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            IpText3.Text = ConfigurationUtilities.CheckRanges(IpText3.Text, 0, 255);
        }

        private void IpText3_LostFocus(object sender, RoutedEventArgs e)
        {
            IpText3.Text = ConfigurationUtilities.CheckRanges(IpText3.Text, 0, 255);
        }

        /// <summary>
        /// Digits only; '.' moves on to the last octet.
        /// </summary>
        private void IpText3_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var input = e.Text;
            if (!string.IsNullOrEmpty(input))
            {
                for (var i = 0; i < input.Length; i++)
                {
                    if (input[i] < '0' || input[i] > '9')
                    {
                        if (input[i] == '.')
                        {
                            IpText4.Focus();
                        }
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Tab from the last octet follows the same route as the other fields.
        /// </summary>
        private void IpText4_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Tab)
            {
                return;
            }

            if (BtnAddIp.IsEnabled)
            {
                BtnAddIp.Focus();
            }
            else if (BtnSaveIps.IsEnabled)
            {
                BtnSaveIps.Focus();
            }
            else if (BtnCancelIps.IsEnabled)
            {
                BtnCancelIps.Focus();
            }
            else
            {
                ConfigureFileTab.Focus();
            }

            e.Handled = true;
        }

        private void IpText4_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            IpText4.Text = ConfigurationUtilities.CheckRanges(IpText4.Text, 0, 255);
        }

        private void IpText4_LostFocus(object sender, RoutedEventArgs e)
        {
            IpText4.Text = ConfigurationUtilities.CheckRanges(IpText4.Text, 0, 255);
        }

        /// <summary>
        /// Digits only; '-' in range mode or ':' in neta mode moves to IpPort, matching the
        /// separator shown between the two fields.
        /// </summary>
        private void IpText4_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var input = e.Text;
            if (!string.IsNullOrEmpty(input))
            {
                for (var i = 0; i < input.Length; i++)
                {
                    if (input[i] < '0' || input[i] > '9')
                    {
                        if (input[i] == '-' && ipmode == IPMode.Range)
                        {
                            IpPort.Focus();
                        }

                        if (input[i] == ':' && ipmode == IPMode.Neta)
                        {
                            IpPort.Focus();
                        }

                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Tab from the neta number follows the same route as the other fields.
        /// </summary>
        private void NetaPort_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Tab)
            {
                return;
            }

            if (BtnAddIp.IsEnabled)
            {
                BtnAddIp.Focus();
            }
            else if (BtnSaveIps.IsEnabled)
            {
                BtnSaveIps.Focus();
            }
            else if (BtnCancelIps.IsEnabled)
            {
                BtnCancelIps.Focus();
            }
            else
            {
                ConfigureFileTab.Focus();
            }

            e.Handled = true;
        }

        private void NetaPort_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The neta number is range-checked against 1 to 2 while typing only when it holds
            // text, and unconditionally on LostFocus.
            if (NetaPort.Text.Length > 0)
            {
                NetaPort.Text = ConfigurationUtilities.CheckRanges(NetaPort.Text, 1, 2);
            }
        }

        private void NetaPort_LostFocus(object sender, RoutedEventArgs e)
        {
            NetaPort.Text = ConfigurationUtilities.CheckRanges(NetaPort.Text, 1, 2);
        }

        /// <summary>
        /// Only the characters 1 and 2 are accepted, matching the 1 to 2 range check.
        /// </summary>
        private void NetaPort_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var input = e.Text;
            if (!string.IsNullOrEmpty(input))
            {
                for (var i = 0; i < input.Length; i++)
                {
                    if (input[i] < '1' || input[i] > '2')
                    {
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Each radio button sets the mode and re-evaluates Add, since the required fields change
        /// with the mode.
        /// </summary>
        private void RadioIpRange_Checked(object sender, RoutedEventArgs e)
        {
            IpMode = IPMode.Range;
            BtnAddIp.IsEnabled = IsIpAddressValid();
        }

        private void RadioNeta_Checked(object sender, RoutedEventArgs e)
        {
            // Entering neta mode makes IpPort and NetaPort required for Add.
            IpMode = IPMode.Neta;
            BtnAddIp.IsEnabled = IsIpAddressValid();
        }

        private void RadioSingleIp_Checked(object sender, RoutedEventArgs e)
        {
            // Single mode needs only the four octets, so Add may become enabled even while IpPort
            // is empty.
            IpMode = IPMode.SingleIp;
            BtnAddIp.IsEnabled = IsIpAddressValid();
        }
    }
}
