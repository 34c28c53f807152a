/*
 * Edits OPC server settings that live in two INI files, the registry and a COM server
 * registration, and shows them in a WPF view whose view model exposes ValueChangesMade and
 * IsValid. Initialize and Cancel call InitOPCServerTab, which loads every setting into the
 * controls and copies each one into a private snapshot field. IsOPCConfigChanged then compares the
 * controls against those snapshots. Timing boxes are filtered on each keystroke, checked on every
 * change or paste, and painted pink when invalid; that colour is what IsValidUserInput reads to
 * set IsValid. Saving runs each Save step in turn, and each step writes only the data it owns and
 * then refreshes its own snapshot.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Core.Lib.Extensions;
using Core.Lib.IniParsing;
using Core.Lib.Utils;
using Core.Lib.Wpf;
using System.Windows.Media;
using System.Windows.Input;
using Core.Controls;
using System.IO;
using Microsoft.Win32;

namespace EthernetScannerTool
{
    /// <summary>
    /// Interaction logic for OpcServerConfigurationView.xaml
    /// </summary>
    public partial class OpcServerConfigurationView : UserControl
    {
        /// <summary>
        /// INI key for the FENA timing line "low,high,monitor"; it is used in both the local
        /// segment section and the fixed URL section.
        /// </summary>
        private const string Fena_acs = "FENA_ACS_Timeouts";
        /// <summary>
        /// Defaults that the LostFocus handlers write into a box left empty. Heartbeat 0 lies
        /// inside its 0–200 range, and the other three lie inside 1–99999.
        /// </summary>
        private const string HeartBeatDefault = "0";
        private const string HighPrioDefault = "2000";
        /// <summary>
        /// INI key for the single heartbeat value, used in both the local segment and fixed URL
        /// sections.
        /// </summary>
        private const string LiveHeartBeat = "LiveHeartBeat_timeout";
        private const string LowPrioDefault = "10000";
        private const string MonitorDefault = "500";
        /// <summary>
        /// INI key for the NETA timing line "low,high,monitor", used in the same two sections as
        /// the FENA key.
        /// </summary>
        private const string Neta = "NETA_Timeouts";
        /// <summary>
        /// The pink brush also carries validity: IsValidUserInput compares Background against this
        /// same instance, so a box counts as invalid only while CheckTimingLimit has painted it
        /// with this brush.
        /// </summary>
        private static readonly SolidColorBrush InvalidValueBrush = Brushes.LightPink;
        private static readonly SolidColorBrush ValidValueBrush = Brushes.White;
        /// <summary>
        /// Assigned by Initialize after the first load. Every PreviewTextInput handler dereferences
        /// it, so Initialize must run before the user can type.
        /// </summary>
        private ICharChecker charChecker;
        /// <summary>
        /// Checkbox states as last loaded or saved. The Save methods compare the checkboxes against
        /// these to skip unchanged settings, and IsOPCConfigChanged uses them to detect edits.
        /// </summary>
        private bool COM_enabled;
        private bool DDCS_enabled;
        private bool Ethernet_enabled;
        /// <summary>
        /// Timing snapshots as last loaded or saved. InitOPCServerTab, updateTimingSettings and the
        /// SetEmpty helpers set them, and IsOPCConfigChanged compares each box against its own
        /// field.
        /// </summary>
        private string FenaFixedHeartBeat;
        private string FenaFixedHighPrio;
        private string FenaFixedLowPrio;
        private string FenaFixedMonitor;
        private string FenaLocalHeartBeat;
        private string FenaLocalHighPrio;
        private string FenaLocalLowPrio;
        private string FenaLocalMonitor;
        /// <summary>
        /// Both handlers come from Initialize and are used by every load and save, so no loading or
        /// saving may happen before Initialize.
        /// </summary>
        private IIniFileHandler iniFileHandlerDacEth;
        private IIniFileHandler iniFileHandlerDriveDa;
        /// <summary>
        /// Folder path cached after the first registry read. updateLanguageFileLocation consults
        /// the registry only while this is null or empty, and SaveLanguageFileFolder updates it
        /// after writing.
        /// </summary>
        private string LanguageFileLocation;
        private string NetaFixedHighPrio;
        private string NetaFixedLowPrio;
        private string NetaFixedMonitor;
        private string NetaLocalHighPrio;
        private string NetaLocalLowPrio;
        private string NetaLocalMonitor;

        /// <summary>
        /// Only builds the XAML tree. Nothing is loaded until Initialize supplies the INI handlers.
        /// </summary>
        public OpcServerConfigurationView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Validates one timing box and paints it white only when the result is both in range and
        /// correctly formatted, and pink otherwise. The result's OriginalValue is then written back
        /// into the box. pastedValue is forwarded as the silent-mode flag. The default range
        /// 1–99999 matches every box except the heartbeats.
        /// </summary>
        public static void CheckTimingLimit(TextBox textBox, bool pastedValue = false, int minValue = 1, int maxValue = 99999)
        {
            var result = ValidateAndConvertTimeLimit(pastedValue, textBox.Text, minValue, maxValue);

            textBox.Background = result.IsInRange && result.IsCorrectFormat ? ValidValueBrush : InvalidValueBrush;
            textBox.Text = result.OriginalValue;
        }

        /// <summary>
        /// Runs the integer validator over the text for the minValue to maxValue range, lets
        /// ValueValidatorMessage report on the result using isSilentMode as given, and returns the
        /// validator's result unchanged. Typing passes false and pasting passes true.
        /// </summary>
        public static ValueValidatorResult ValidateAndConvertTimeLimit(bool isSilentMode, string text, int minValue, int maxValue)
        {
            var intValueValidator = new IntegerValueValidator(minValue, minValue, maxValue);
            var validatorResult = intValueValidator.Validate(text);

            var valueValidatorMessage = new ValueValidatorMessage();
            valueValidatorMessage.ValidationMessage(validatorResult, minValue, maxValue, isSilentMode);
            return validatorResult;
        }

        /// <summary>
        /// Stores the INI handlers and loads all settings. It then forces ValueChangesMade to false
        /// and IsValid to true, so the freshly loaded state counts as clean even if a loaded value
        /// turned a box pink.
        /// </summary>
        public void Initialize(IIniFileHandler dacEth, IIniFileHandler driveDa, ICharChecker characterChecker)
        {
            this.iniFileHandlerDacEth = dacEth;
            this.iniFileHandlerDriveDa = driveDa;
            this.InitOPCServerTab();
            (this.DataContext as OpcServerConfigurationViewModel).ValueChangesMade = false;
            (this.DataContext as OpcServerConfigurationViewModel).IsValid = true;
            this.charChecker = characterChecker;
        }

        /// <summary>
        /// Runs all six save steps in a fixed order and does not stop at the first failure. A
        /// refused DDCS change therefore does not keep the COM, Ethernet, folder, server or timing
        /// changes from being written. Returns false when any step returned false. SaveTiming
        /// writes its values whether or not they changed.
        /// </summary>
        public bool SaveOPCConfig()
        {
            var result = true;
            if (!this.SaveDDCS_state()) result = false;
            if (!this.SaveCOMorETHstate(CommunicationTarget.COMport)) result = false;
            if (!this.SaveCOMorETHstate(CommunicationTarget.EthPort)) result = false;
            if (!this.SaveLanguageFileFolder()) result = false;
            if (!this.SaveForceExeServer()) result = false;
            if (!this.SaveTiming()) result = false;
            return result;
        }

        /// <summary>
        /// Reads the default value of the InprocServer32 subkey under a fixed CLSID key in
        /// HKEY_CLASSES_ROOT. Returns an empty string when that subkey is absent or when any
        /// registry access throws. This covers a missing CLSID key: OpenSubKey then returns null
        /// and the following call throws inside the try.
        /// </summary>
        private static string GetLocalServerFullName()
        {
            try
            {
                using (var key = Registry.ClassesRoot.OpenSubKey(@"CLSID\{F6213BB3-21C9-48D7-8953-691E29114BAD}"))
                {
                    string[] subKeyNames = key.GetSubKeyNames();

                    foreach (var subKey in subKeyNames)
                    {
                        if (subKey == "InprocServer32")
                        {
                            var localServerKey = key.OpenSubKey("InprocServer32");
                            // The empty name selects the key's default value; a value that is not
                            // a string becomes null through the as cast.
                            return localServerKey.GetValue("") as string;
                        }
                    }
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// Returns false only when the CLSID key exists and has an InprocServer32 subkey. It
        /// returns true when that subkey is absent, when the key is missing, or when any exception
        /// occurs. Callers read this live from the registry each time rather than from a snapshot.
        /// </summary>
        private static bool IsExeServerForced()
        {
            try
            {
                using (var key = Registry.ClassesRoot.OpenSubKey(@"CLSID\{F6213BB3-21C9-48D7-8953-691E29114BAD}"))
                {
                    string[] subKeyNames = key.GetSubKeyNames();

                    foreach (var subKey in subKeyNames)
                    {
                        if (subKey == "InprocServer32") return false;
                    }
                }
            }
            catch { }
            return true;
        }

        /// <summary>
        /// Records the given path under InprocServerFullName in the default section of dac_ETH and
        /// saves the file straight away. The result is the return value of Update.
        /// </summary>
        private bool AddInProcServerToIni(string value)
        {
            bool result = this.iniFileHandlerDacEth.Update(Constants.str_Default, "InprocServerFullName", value, true);
            this.iniFileHandlerDacEth.Save();
            return result;
        }

        /// <summary>
        /// Only an OK result changes the text block and re-evaluates the flags; cancelling the
        /// picker leaves everything as it was.
        /// </summary>
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog { ShowNewFolderButton = true };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.TextBlockLanguageFileLocation.Text = dialog.SelectedPath;
                this.EnableSaveConfig();
            }
        }

        /// <summary>
        /// Discards edits by reloading everything from the INI files and the registry, then marks
        /// the view clean and valid.
        /// </summary>
        private void ButtonCancelServerConfig_Click(object sender, RoutedEventArgs e)
        {
            this.InitOPCServerTab();
            (this.DataContext as OpcServerConfigurationViewModel).ValueChangesMade = false;
            (this.DataContext as OpcServerConfigurationViewModel).IsValid = true;
        }

        /// <summary>
        /// When a save fails, the tab is reloaded so the controls show what is actually stored,
        /// including the steps that did succeed. In both cases the view is then marked clean and
        /// valid.
        /// </summary>
        private void ButtonSaveServerConfig_Click(object sender, RoutedEventArgs e)
        {
            if (!this.SaveOPCConfig())
            {
                this.InitOPCServerTab();
            }
            (this.DataContext as OpcServerConfigurationViewModel).ValueChangesMade = false;
            (this.DataContext as OpcServerConfigurationViewModel).IsValid = true;
        }

        /// <summary>
        /// The four checkbox handlers only re-evaluate the flags; nothing is written until Save.
        /// </summary>
        private void CheckBoxCOMenabled_Click(object sender, RoutedEventArgs e)
        {
            this.EnableSaveConfig();
        }

        private void CheckBoxDDCSenabled_Click(object sender, RoutedEventArgs e)
        {
            this.EnableSaveConfig();
        }

        private void CheckBoxEthernetEnabled_Click(object sender, RoutedEventArgs e)
        {
            this.EnableSaveConfig();
        }

        private void CheckBoxForceExeServer_Click(object sender, RoutedEventArgs e)
        {
            this.EnableSaveConfig();
        }

        /// <summary>
        /// Clearing IsValid is how an invalid text box blocks saving through the view model.
        /// </summary>
        private void DisableSaveConfig()
        {
            (this.DataContext as OpcServerConfigurationViewModel).IsValid = false;
        }

        /// <summary>
        /// Recomputes ValueChangesMade from the snapshots, sets IsValid to true, and lowers it
        /// again if any timing box is pink. Every edit handler and the end of InitOPCServerTab call
        /// this, so the flags follow the controls after each edit.
        /// </summary>
        private void EnableSaveConfig()
        {
            (this.DataContext as OpcServerConfigurationViewModel).ValueChangesMade = this.IsOPCConfigChanged();
            (this.DataContext as OpcServerConfigurationViewModel).IsValid = true;

            if (!this.IsValidUserInput())
            {
                this.DisableSaveConfig();
            }
        }

        /// <summary>
        /// The update methods load the checkboxes, folder, server state and timing values first;
        /// the timing snapshot and the paste hooks follow.
        /// </summary>
        private void InitOPCServerTab()
        {
            this.updateDDCS_enabled();
            this.updateCOMandEthEnabled();
            this.updateLanguageFileLocation();
            this.updateForceExeServer();
            this.updateTimingSettings();

            // The snapshot is taken from the text boxes rather than from the INI values.
            // updateTimingSettings leaves a group untouched when its entry has fewer than three
            // parts, so copying the boxes keeps the baseline equal to what is on screen.
            this.FenaLocalLowPrio = this.TextBoxFenaLocalLowPrio.Text;
            this.FenaLocalHighPrio = this.TextBoxFenaLocalHighPrio.Text;
            this.FenaLocalMonitor = this.TextBoxFenaLocalMonitor.Text;
            this.FenaLocalHeartBeat = this.TextBoxFenaLocalHeartBeat.Text;

            this.FenaFixedLowPrio = this.TextBoxFenaFixedLowPrio.Text;
            this.FenaFixedHighPrio = this.TextBoxFenaFixedHighPrio.Text;
            this.FenaFixedMonitor = this.TextBoxFenaFixedMonitor.Text;
            this.FenaFixedHeartBeat = this.TextBoxFenaFixedHeartBeat.Text;

            this.NetaLocalLowPrio = this.TextBoxNetaLocalLowPrio.Text;
            this.NetaLocalHighPrio = this.TextBoxNetaLocalHighPrio.Text;
            this.NetaLocalMonitor = this.TextBoxNetaLocalMonitor.Text;

            this.NetaFixedLowPrio = this.TextBoxNetaFixedLowPrio.Text;
            this.NetaFixedHighPrio = this.TextBoxNetaFixedHighPrio.Text;
            this.NetaFixedMonitor = this.TextBoxNetaFixedMonitor.Text;

            // Hooks OnPaste onto each of the fourteen timing boxes, so pasted text gets the same
            // range check as typed text.
            DataObject.AddPastingHandler(TextBoxFenaLocalLowPrio, this.OnPaste);
            DataObject.AddPastingHandler(TextBoxFenaLocalHighPrio, this.OnPaste);
            DataObject.AddPastingHandler(TextBoxFenaLocalMonitor, this.OnPaste);
            DataObject.AddPastingHandler(TextBoxFenaLocalHeartBeat, this.OnPaste);

            DataObject.AddPastingHandler(TextBoxFenaFixedLowPrio, this.OnPaste);
            DataObject.AddPastingHandler(TextBoxFenaFixedHighPrio, this.OnPaste);
            DataObject.AddPastingHandler(TextBoxFenaFixedMonitor, this.OnPaste);
            DataObject.AddPastingHandler(TextBoxFenaFixedHeartBeat, this.OnPaste);

            DataObject.AddPastingHandler(TextBoxNetaLocalLowPrio, this.OnPaste);
            DataObject.AddPastingHandler(TextBoxNetaLocalHighPrio, this.OnPaste);
            DataObject.AddPastingHandler(TextBoxNetaLocalMonitor, this.OnPaste);

            DataObject.AddPastingHandler(TextBoxNetaFixedLowPrio, this.OnPaste);
            DataObject.AddPastingHandler(TextBoxNetaFixedHighPrio, this.OnPaste);
            DataObject.AddPastingHandler(TextBoxNetaFixedMonitor, this.OnPaste);

            // Final re-evaluation, now that the snapshots have been taken, so the flags reflect
            // the freshly loaded state.
            this.EnableSaveConfig();
        }

        /// <summary>
        /// Registers the in-process server by running regsvr32 in silent mode with the runas verb,
        /// then waits for it to exit. The path comes from InprocServerFullName in dac_ETH.
        /// RemoveLocalServer stores that path already wrapped in quotes, so it is appended to the
        /// arguments as it stands.
        /// </summary>
        private bool InstallLocalServer()
        {
            string value = this.iniFileHandlerDacEth.Get(Constants.str_Default, "InprocServerFullName");
            // With no stored path there is nothing to register, so the user is told to install
            // manually and the step fails.
            if (string.IsNullOrEmpty(value))
            {
                System.Windows.MessageBox.Show("Key 'InprocServerFullName' missing from dac_ETH.ini. \nLocal server must be installed manually.", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return false;
            }

            try
            {
                Process process = new Process();
                process.StartInfo.FileName = "regsvr32.exe";
                process.StartInfo.Arguments = "/s " + value;
                process.StartInfo.Verb = "runas";
                process.Start();
                process.WaitForExit();

                return true;
            }
            catch { }

            // Reached only when creating, starting or waiting on the process threw.
            System.Windows.MessageBox.Show("Be sure to have administrator privileges", "Installing local server failed", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            return false;
        }

        /// <summary>
        /// Returns true at the first control that differs from its snapshot. The checkbox
        /// comparisons are between bool and bool?, so an indeterminate (null) checkbox counts as
        /// changed. The force-exe state is compared against a fresh registry read rather than
        /// against a snapshot.
        /// </summary>
        private bool IsOPCConfigChanged()
        {
            if (this.DDCS_enabled != this.CheckBoxDDCSenabled.IsChecked) return true;
            if (this.COM_enabled != this.CheckBoxCOMenabled.IsChecked) return true;
            if (this.Ethernet_enabled != this.CheckBoxEthernetEnabled.IsChecked) return true;
            if (this.LanguageFileLocation != this.TextBlockLanguageFileLocation.Text) return true;
            if (IsExeServerForced() != this.CheckBoxForceExeServer.IsChecked) return true;

            if (this.TextBoxFenaLocalLowPrio.Text != this.FenaLocalLowPrio) return true;
            if (this.TextBoxFenaLocalHighPrio.Text != this.FenaLocalHighPrio) return true;
            if (this.TextBoxFenaLocalHeartBeat.Text != this.FenaLocalHeartBeat) return true;
            if (this.TextBoxFenaLocalMonitor.Text != this.FenaLocalMonitor) return true;

            if (this.TextBoxFenaFixedLowPrio.Text != this.FenaFixedLowPrio) return true;
            if (this.TextBoxFenaFixedHighPrio.Text != this.FenaFixedHighPrio) return true;
            if (this.TextBoxFenaFixedMonitor.Text != this.FenaFixedMonitor) return true;
            if (this.TextBoxFenaFixedHeartBeat.Text != this.FenaFixedHeartBeat) return true;

            if (this.TextBoxNetaLocalLowPrio.Text != this.NetaLocalLowPrio) return true;
            if (this.TextBoxNetaLocalHighPrio.Text != this.NetaLocalHighPrio) return true;
            if (this.TextBoxNetaLocalMonitor.Text != this.NetaLocalMonitor) return true;

            if (this.TextBoxNetaFixedLowPrio.Text != this.NetaFixedLowPrio) return true;
            if (this.TextBoxNetaFixedHighPrio.Text != this.NetaFixedHighPrio) return true;
            if (this.TextBoxNetaFixedMonitor.Text != this.NetaFixedMonitor) return true;

            return false;
        }

        /// <summary>
        /// Scans every TextBox under the TextBoxesNeta and TextBoxesFena containers and returns
        /// false if any of them has the invalid brush as its background. A box painted white or
        /// never validated counts as valid.
        /// </summary>
        private bool IsValidUserInput()
        {
            var textBoxValid = true;
            new[] { this.TextBoxesNeta, this.TextBoxesFena }
                .ToList().ForEach(x =>
                {
                    if (WpfTreeStructureExplorer.GetAllChildrenOfType<TextBox>(x)
                        .Any((TextBox c) => c.Background == InvalidValueBrush))
                    {
                        textBoxValid = false;
                    }
                });

            return textBoxValid;
        }

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            var dataObject = e.SourceDataObject;

            // Ignores pastes that carry no text or only empty text; the true argument also accepts
            // formats that can be converted to text.
            if (!dataObject.GetDataPresent(DataFormats.Text, true)) return;
            if (string.IsNullOrEmpty(dataObject.GetData(DataFormats.Text) as string)) return;

            var textBox = sender as TextBox;
            if (textBox == null) return;

            // The check runs after the pasted text has been inserted into the box.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
            // Dispatches on the control name to the same check the typed path uses: heartbeat
            // boxes accept 0–200 and all others accept 1–99999. Pasting passes true as the
            // silent-mode flag, and a name that is not listed leaves the box unchecked.
            switch (textBox.Name)
            {
                case "TextBoxFenaLocalLowPrio":
                    CheckTimingLimit(this.TextBoxFenaLocalLowPrio, true, 1, 99999);
                    this.EnableSaveConfig();
                    break;

                case "TextBoxFenaLocalHighPrio":
                    CheckTimingLimit(this.TextBoxFenaLocalHighPrio, true, 1, 99999);
                    this.EnableSaveConfig();
                    break;

                case "TextBoxFenaLocalMonitor":
                    CheckTimingLimit(this.TextBoxFenaLocalMonitor, true, 1, 99999);
                    this.EnableSaveConfig();
                    break;

                case "TextBoxFenaLocalHeartBeat":
                    CheckTimingLimit(this.TextBoxFenaLocalHeartBeat, true, 0, 200);
                    this.EnableSaveConfig();
                    break;

                case "TextBoxNetaLocalLowPrio":
                    CheckTimingLimit(this.TextBoxNetaLocalLowPrio, true, 1, 99999);
                    this.EnableSaveConfig();
                    break;

                case "TextBoxNetaLocalHighPrio":
                    CheckTimingLimit(this.TextBoxNetaLocalHighPrio, true, 1, 99999);
                    this.EnableSaveConfig();
                    break;

                case "TextBoxNetaLocalMonitor":
                    CheckTimingLimit(this.TextBoxNetaLocalMonitor, true, 1, 99999);
                    this.EnableSaveConfig();
                    break;

                case "TextBoxFenaFixedLowPrio":
                    CheckTimingLimit(this.TextBoxFenaFixedLowPrio, true, 1, 99999);
                    this.EnableSaveConfig();
                    break;

                case "TextBoxFenaFixedHighPrio":
                    CheckTimingLimit(this.TextBoxFenaFixedHighPrio, true, 1, 99999);
                    this.EnableSaveConfig();
                    break;

                case "TextBoxFenaFixedMonitor":
                    CheckTimingLimit(this.TextBoxFenaFixedMonitor, true, 1, 99999);
                    this.EnableSaveConfig();
                    break;

                case "TextBoxFenaFixedHeartBeat":
                    CheckTimingLimit(this.TextBoxFenaFixedHeartBeat, true, 0, 200);
                    this.EnableSaveConfig();
                    break;

                case "TextBoxNetaFixedLowPrio":
                    CheckTimingLimit(this.TextBoxNetaFixedLowPrio, true, 1, 99999);
                    this.EnableSaveConfig();
                    break;

                case "TextBoxNetaFixedHighPrio":
                    CheckTimingLimit(this.TextBoxNetaFixedHighPrio, true, 1, 99999);
                    this.EnableSaveConfig();
                    break;

                case "TextBoxNetaFixedMonitor":
                    CheckTimingLimit(this.TextBoxNetaFixedMonitor, true, 1, 99999);
                    this.EnableSaveConfig();
                    break;
            }
            }));
        }

        /// <summary>
        /// Looks up the registered in-process server path, unregisters it with regsvr32 /u /s under
        /// runas, and waits for regsvr32 to exit. It then stores the quoted path in dac_ETH so that
        /// InstallLocalServer can register the same file later. Any exception shows a message and
        /// returns false.
        /// </summary>
        private bool RemoveLocalServer()
        {
            try
            {
                // The quotes keep a path that contains spaces as one regsvr32 argument, and the
                // quoted form is also what AddInProcServerToIni writes to the INI file.
                string path = "\"" + OpcServerConfigurationView.GetLocalServerFullName() + "\"";

                Process process = new Process();
                process.StartInfo.FileName = "regsvr32.exe";
                process.StartInfo.Arguments = "/u" + " /s " + path;
                process.StartInfo.Verb = "runas";
                process.Start();
                process.WaitForExit();

                return AddInProcServerToIni(path);
            }
            catch { }

            System.Windows.MessageBox.Show("Be sure to have administrator privileges", "Uninstalling local server failed", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            return false;
        }

        /// <summary>
        /// Writes one communication switch to dac_ETH, but only when its checkbox differs from the
        /// snapshot, and updates the snapshot first. The two keys have opposite polarity: COM is
        /// stored as DisableComCommunication, so checked writes 0, while Ethernet is
        /// EnableEthCommunication, so checked writes 1. An unknown target returns false.
        /// </summary>
        private bool SaveCOMorETHstate(CommunicationTarget target)
        {
            if (target == CommunicationTarget.COMport && (this.COM_enabled == this.CheckBoxCOMenabled.IsChecked))
                return true;

            if (target == CommunicationTarget.EthPort && (this.Ethernet_enabled == this.CheckBoxEthernetEnabled.IsChecked))
                return true;

            string key = string.Empty;
            string value = string.Empty;

            if (target == CommunicationTarget.COMport)
            {
                key = "DisableComCommunication";
                if (this.CheckBoxCOMenabled.IsChecked == true)
                {
                    this.COM_enabled = true;
                    value = "0";
                }
                else
                {
                    this.COM_enabled = false;
                    value = "1";
                }
            }
            else if (target == CommunicationTarget.EthPort)
            {
                key = "EnableEthCommunication";
                if (this.CheckBoxEthernetEnabled.IsChecked == true)
                {
                    this.Ethernet_enabled = true;
                    value = "1";
                }
                else
                {
                    this.Ethernet_enabled = false;
                    value = "0";
                }
            }
            else
            {
                return false;
            }

            // UpdateAllSections receives only the key and value, with no section name.
            // updateCOMandEthEnabled reads them back from the section named by
            // Default/CurrentConfig. The file is saved straight away.
            iniFileHandlerDacEth.UpdateAllSections(key, value);
            iniFileHandlerDacEth.Save();
            return true;
        }

        /// <summary>
        /// Writes Servers/Count in DriveDA as 2 when DDCS is checked and 1 when it is not;
        /// updateDDCS_enabled reads any value above 1 back as checked. An unchanged state succeeds
        /// without touching the file.
        /// </summary>
        private bool SaveDDCS_state()
        {
            if (this.DDCS_enabled == this.CheckBoxDDCSenabled.IsChecked) return true;

            int value = 0;

            // The count is written only when the first server entry has the expected name.
            // Otherwise the user is asked to correct DriveDA.ini, the step fails, and the snapshot
            // keeps its old value, so the setting still reads as changed.
            if (iniFileHandlerDriveDa.Get("Servers.0", "Name") != "DRAVEVIO.DriveDA")
            {
                System.Windows.MessageBox.Show("Servers.0 must be DRAVEVIO.DriveDA.\nFix DriveDA.ini", "Invalid server configuration", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return false;
            }

            if (this.CheckBoxDDCSenabled.IsChecked == true)
            {
                this.DDCS_enabled = true;
                value = 2;
            }
            else
            {
                this.DDCS_enabled = false;
                value = 1;
            }

            iniFileHandlerDriveDa.Update("Servers", "Count", value.ToString(), true);
            iniFileHandlerDriveDa.Save();
            return true;
        }

        /// <summary>
        /// Acts only when the checkbox differs from the registry. Checked (EXE forced) removes the
        /// in-process registration and unchecked installs it. The checkbox is then reset from the
        /// registry, so a registration that did not take effect shows up as the unchanged state.
        /// </summary>
        private bool SaveForceExeServer()
        {
            if (IsExeServerForced() == this.CheckBoxForceExeServer.IsChecked) return true;

            var result = false;
            if (this.CheckBoxForceExeServer.IsChecked == true)
            {
                result = this.RemoveLocalServer();
            }
            else
            {
                result = this.InstallLocalServer();
            }
            this.updateForceExeServer();
            return result;
        }

        /// <summary>
        /// Writes the folder to the TemporaryFilePath registry value only when it differs from the
        /// cached path, then updates the cache. It always reports success.
        /// </summary>
        private bool SaveLanguageFileFolder()
        {
            if (LanguageFileLocation != this.TextBlockLanguageFileLocation.Text)
            {
                RegistryUtils.WriteToRegister("TemporaryFilePath", this.TextBlockLanguageFileLocation.Text);
                this.LanguageFileLocation = this.TextBlockLanguageFileLocation.Text;
            }
            return true;
        }

        /// <summary>
        /// Writes all six timing entries and saves the file once. Each FENA and NETA group is
        /// composed from its low, high and monitor boxes, in that order, into one line under the
        /// local segment or fixed URL section. updateTimingSettings later splits the line on commas
        /// and maps parts 0, 1 and 2 back to low, high and monitor, so the two orders must match.
        /// The heartbeats go under LiveHeartBeat_timeout as one-item lists.
        /// </summary>
        private bool SaveTiming()
        {
            var values = string.Empty;
            values = CommaSeparatedLineHandler.Compose(new List<string>
            {
                this.TextBoxFenaLocalLowPrio.Text,
                this.TextBoxFenaLocalHighPrio.Text,
                this.TextBoxFenaLocalMonitor.Text
            });

            iniFileHandlerDacEth.Update(Constants.str_LocalSegment, Fena_acs, values, true);

            values = CommaSeparatedLineHandler.Compose(new List<string>
            {
                TextBoxNetaLocalLowPrio.Text,
                TextBoxNetaLocalHighPrio.Text,
                TextBoxNetaLocalMonitor.Text
            });

            iniFileHandlerDacEth.Update(Constants.str_LocalSegment, Neta, values, true);

            values = CommaSeparatedLineHandler.Compose(new List<string>
            {
                TextBoxFenaFixedLowPrio.Text,
                TextBoxFenaFixedHighPrio.Text,
                TextBoxFenaFixedMonitor.Text
            });

            iniFileHandlerDacEth.Update(Constants.str_FixedURL, Fena_acs, values, true);

            values = CommaSeparatedLineHandler.Compose(new List<string>
            {
                TextBoxNetaFixedLowPrio.Text,
                TextBoxNetaFixedHighPrio.Text,
                TextBoxNetaFixedMonitor.Text
            });

            iniFileHandlerDacEth.Update(Constants.str_FixedURL, Neta, values, true);

            values = CommaSeparatedLineHandler.Compose(new List<string>
            {
                TextBoxFenaFixedHeartBeat.Text
            });

            iniFileHandlerDacEth.Update(Constants.str_FixedURL, OpcServerConfigurationView.LiveHeartBeat, values, true);

            values = CommaSeparatedLineHandler.Compose(new List<string>
            {
                TextBoxFenaLocalHeartBeat.Text
            });

            iniFileHandlerDacEth.Update(Constants.str_LocalSegment, OpcServerConfigurationView.LiveHeartBeat, values, true);

            iniFileHandlerDacEth.Save();
            // Re-reading sets the snapshots to the saved values, so IsOPCConfigChanged then
            // reports no change for the timing boxes.
            this.updateTimingSettings();
            return true;
        }

        /// <summary>
        /// Used when a timing entry is absent from the INI. It clears the three boxes and their
        /// snapshots together, so the empty state does not count as an edit. The heartbeat boxes
        /// are cleared separately in updateTimingSettings.
        /// </summary>
        private void SetEmptyTextBoxFenaFixed()
        {
            this.TextBoxFenaFixedLowPrio.Text = string.Empty;
            this.TextBoxFenaFixedHighPrio.Text = string.Empty;
            this.TextBoxFenaFixedMonitor.Text = string.Empty;

            this.FenaFixedLowPrio = string.Empty;
            this.FenaFixedHighPrio = string.Empty;
            this.FenaFixedMonitor = string.Empty;
        }

        private void SetEmptyTextBoxFenaLocal()
        {
            this.TextBoxFenaLocalLowPrio.Text = string.Empty;
            this.TextBoxFenaLocalHighPrio.Text = string.Empty;
            this.TextBoxFenaLocalMonitor.Text = string.Empty;

            this.FenaLocalLowPrio = string.Empty;
            this.FenaLocalHighPrio = string.Empty;
            this.FenaLocalMonitor = string.Empty;
        }

        private void SetEmptyTextBoxNetaFixed()
        {
            this.TextBoxNetaFixedLowPrio.Text = string.Empty;
            this.TextBoxNetaFixedHighPrio.Text = string.Empty;
            this.TextBoxNetaFixedMonitor.Text = string.Empty;

            this.NetaFixedLowPrio = string.Empty;
            this.NetaFixedHighPrio = string.Empty;
            this.NetaFixedMonitor = string.Empty;
        }

        private void SetEmptyTextBoxNetaLocal()
        {
            this.TextBoxNetaLocalLowPrio.Text = string.Empty;
            this.TextBoxNetaLocalHighPrio.Text = string.Empty;
            this.TextBoxNetaLocalMonitor.Text = string.Empty;

            this.NetaLocalLowPrio = string.Empty;
            this.NetaLocalHighPrio = string.Empty;
            this.NetaLocalMonitor = string.Empty;
        }

        /// <summary>
        /// Marks the event handled, which drops the keystroke before the text changes, whenever the
        /// char checker does not accept it as numeric. The same pattern repeats on every timing
        /// box.
        /// </summary>
        private void TextBoxFenaFixedHearBeat_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        /// <summary>
        /// A heartbeat box left empty gets the default 0 when it loses focus. The other LostFocus
        /// handlers do the same with 2000, 10000 and 500.
        /// </summary>
        private void TextBoxFenaFixedHeartBeat_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                (sender as TextBox).Text = HeartBeatDefault;
            }
        }

        private void TextBoxFenaFixedHighPrio_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                (sender as TextBox).Text = HighPrioDefault;
            }
        }

        private void TextBoxFenaFixedHighPrio_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        /// <summary>
        /// TextChanged also fires when code sets Text, so loading values runs this check too,
        /// followed by a flag refresh.
        /// </summary>
        private void TextBoxFenaFixedHighPrio_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckTimingLimit(this.TextBoxFenaFixedHighPrio, false, 1, 99999);
            this.EnableSaveConfig();
        }

        private void TextBoxFenaFixedLowPrio_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                (sender as TextBox).Text = LowPrioDefault;
            }
        }

        private void TextBoxFenaFixedLowPrio_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        private void TextBoxFenaFixedLowPrio_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckTimingLimit(this.TextBoxFenaFixedLowPrio, false, 1, 99999);
            this.EnableSaveConfig();
        }

        private void TextBoxFenaFixedMonitor_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                (sender as TextBox).Text = MonitorDefault;
            }
        }

        private void TextBoxFenaFixedMonitor_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        private void TextBoxFenaFixedMonitor_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckTimingLimit(this.TextBoxFenaFixedMonitor, false, 1, 99999);
            this.EnableSaveConfig();
        }

        private void TextBoxFenaLocalHearBeat_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        private void TextBoxFenaLocalHighPrio_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        private void TextBoxFenaLocalHighPrio_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckTimingLimit(this.TextBoxFenaLocalHighPrio, false, 1, 99999);
            this.EnableSaveConfig();
        }

        private void TextBoxFenaLocalLowPrio_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        private void TextBoxFenaLocalLowPrio_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckTimingLimit(this.TextBoxFenaLocalLowPrio, false, 1, 99999);
            this.EnableSaveConfig();
        }

        private void TextBoxFenaLocalMonitor_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        private void TextBoxFenaLocalMonitor_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckTimingLimit(this.TextBoxFenaLocalMonitor, false, 1, 99999);
            this.EnableSaveConfig();
        }

        private void TextBoxNetaFixedHighPrio_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        private void TextBoxNetaFixedHighPrio_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckTimingLimit(this.TextBoxNetaFixedHighPrio, false, 1, 99999);
            this.EnableSaveConfig();
        }

        private void TextBoxNetaFixedLowPrio_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        private void TextBoxNetaFixedLowPrio_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckTimingLimit(this.TextBoxNetaFixedLowPrio, false, 1, 99999);
            this.EnableSaveConfig();
        }

        private void TextBoxNetaFixedMonitor_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        private void TextBoxNetaFixedMonitor_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckTimingLimit(this.TextBoxNetaFixedMonitor, false, 1, 99999);
            this.EnableSaveConfig();
        }

        private void TextBoxNetaLocalHighPrio_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        private void TextBoxNetaLocalHighPrio_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckTimingLimit(this.TextBoxNetaLocalHighPrio, false, 1, 99999);
            this.EnableSaveConfig();
        }

        private void TextBoxNetaLocalLowPrio_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        private void TextBoxNetaLocalLowPrio_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckTimingLimit(this.TextBoxNetaLocalLowPrio, false, 1, 99999);
            this.EnableSaveConfig();
        }

        private void TextBoxNetaLocalMonitor_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.charChecker.IsNumericChange(e);
        }

        private void TextBoxNetaLocalMonitor_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckTimingLimit(this.TextBoxNetaLocalMonitor, false, 1, 99999);
            this.EnableSaveConfig();
        }

        /// <summary>
        /// Reads the section named by Default/CurrentConfig and sets the COM and Ethernet
        /// checkboxes and their snapshots from it. If that name is empty, nothing is loaded.
        /// </summary>
        private void updateCOMandEthEnabled()
        {
            string currentConfiguration = this.iniFileHandlerDacEth.Get("Default", "CurrentConfig");
            if (string.IsNullOrEmpty(currentConfiguration)) return; // current configuration not found return

            string keyComEnabled = this.iniFileHandlerDacEth.Get(currentConfiguration, "DisableComCommunication");
            string keyEthEnabled = this.iniFileHandlerDacEth.Get(currentConfiguration, "EnableEthCommunication");

            int outNumber = 0;

            // COM enable
            try
            {
                // Convert.ToInt32 returns 0 for a null string, so a missing key reads as 0, which
                // means COM enabled and Ethernet disabled. A non-numeric value throws, shows a
                // message and returns, so after a bad COM value the Ethernet setting is not read
                // either.
                outNumber = Convert.ToInt32(keyComEnabled);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "COM enable error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return;
            }

            // The COM polarity is inverted: 0 means not disabled, so the box is checked; any other
            // number, such as 1, unchecks it.
            if (outNumber == 0)
            {
                this.CheckBoxCOMenabled.IsChecked = true;
                this.COM_enabled = true;
            }
            else
            {
                this.CheckBoxCOMenabled.IsChecked = false;
                this.COM_enabled = false;
            }

            // Eth enable
            try
            {
                outNumber = Convert.ToInt32(keyEthEnabled);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Ethernet enable error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return;
            }

            // For Ethernet, 0 unchecks the box and any non-zero value, such as 1, checks it.
            if (outNumber == 0)
            {
                this.CheckBoxEthernetEnabled.IsChecked = false;
                this.Ethernet_enabled = false;
            }
            else
            {
                this.CheckBoxEthernetEnabled.IsChecked = true;
                this.Ethernet_enabled = true;
            }
        }

        /// <summary>
        /// DDCS counts as enabled when DriveDA lists more than one server, so Count 2 checks the
        /// box and 1 or 0 clears it. An empty or missing value leaves both the checkbox and the
        /// snapshot untouched, and a non-numeric value shows an error.
        /// </summary>
        private void updateDDCS_enabled()
        {
            var value = this.iniFileHandlerDriveDa.Get("Servers", "Count");
            if (string.IsNullOrEmpty(value)) return;

            int outNumber = 0;

            try
            {
                outNumber = Convert.ToInt32(value);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "DDCS enable error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return;
            }

            this.CheckBoxDDCSenabled.IsChecked = outNumber > 1;
            // IsChecked was just set from a bool, so Value cannot be null here.
            this.DDCS_enabled = this.CheckBoxDDCSenabled.IsChecked.Value;
        }

        private void updateForceExeServer()
        {
            CheckBoxForceExeServer.IsChecked = OpcServerConfigurationView.IsExeServerForced();
        }

        /// <summary>
        /// Resolves the folder only while nothing is cached. An empty registry value gives a fixed
        /// subfolder of the user's Documents folder. A registry path that no longer exists is
        /// replaced in the registry by that default. Otherwise the registry path is used. Later
        /// calls, such as those from Cancel, keep the cached path.
        /// </summary>
        private void updateLanguageFileLocation()
        {
            if (string.IsNullOrEmpty(this.LanguageFileLocation))
            {
                string value = RegistryUtils.ReadFromRegister("TemporaryFilePath");
                string defaultPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Driveware\\Composer";
                if (string.IsNullOrEmpty(value))
                {
                    this.LanguageFileLocation = defaultPath;
                }
                else if (!Directory.Exists(value))
                {
                    RegistryUtils.WriteToRegister("TemporaryFilePath", defaultPath);
                    this.LanguageFileLocation = defaultPath;
                }
                else
                {
                    this.LanguageFileLocation = value;
                }
            }
            // EnableSaveConfig runs here while the timing snapshots still hold the previous load;
            // InitOPCServerTab re-evaluates once more at the end.
            this.TextBlockLanguageFileLocation.Text = this.LanguageFileLocation;
            this.EnableSaveConfig();
        }

        /// <summary>
        /// Loads each timing entry. A non-empty value is split on commas and must have at least
        /// three parts to fill the low, high and monitor boxes and snapshots; for example,
        /// "10000,2000,500" gives low 10000, high 2000 and monitor 500. Fewer than three parts
        /// leave the group as it was, and an empty or absent entry clears it.
        /// </summary>
        private void updateTimingSettings()
        {
            var value = string.Empty;

            value = iniFileHandlerDacEth.Get(Constants.str_LocalSegment, OpcServerConfigurationView.Fena_acs);
            if (!string.IsNullOrEmpty(value))
            {
                var words = value.Split(',');
                if (words.Length >= 3)
                {
                    this.TextBoxFenaLocalLowPrio.Text = words[0];
                    this.TextBoxFenaLocalHighPrio.Text = words[1];
                    this.TextBoxFenaLocalMonitor.Text = words[2];

                    this.FenaLocalLowPrio = words[0];
                    this.FenaLocalHighPrio = words[1];
                    this.FenaLocalMonitor = words[2];
                }
            }
            else
            {
                this.SetEmptyTextBoxFenaLocal();
            }

            value = iniFileHandlerDacEth.Get(Constants.str_LocalSegment, OpcServerConfigurationView.Neta);
            if (!string.IsNullOrEmpty(value))
            {
                var words = value.Split(',');
                if (words.Length >= 3)
                {
                    this.TextBoxNetaLocalLowPrio.Text = words[0];
                    this.TextBoxNetaLocalHighPrio.Text = words[1];
                    this.TextBoxNetaLocalMonitor.Text = words[2];

                    this.NetaLocalLowPrio = words[0];
                    this.NetaLocalHighPrio = words[1];
                    this.NetaLocalMonitor = words[2];
                }
            }
            else
            {
                this.SetEmptyTextBoxNetaLocal();
            }

            value = iniFileHandlerDacEth.Get(Constants.str_FixedURL, OpcServerConfigurationView.Fena_acs);
            if (!string.IsNullOrEmpty(value))
            {
                var words = value.Split(',');
                if (words.Length >= 3)
                {
                    this.TextBoxFenaFixedLowPrio.Text = words[0];
                    this.TextBoxFenaFixedHighPrio.Text = words[1];
                    this.TextBoxFenaFixedMonitor.Text = words[2];

                    this.FenaFixedLowPrio = words[0];
                    this.FenaFixedHighPrio = words[1];
                    this.FenaFixedMonitor = words[2];
                }
            }
            else
            {
                this.SetEmptyTextBoxFenaFixed();
            }

            value = iniFileHandlerDacEth.Get(Constants.str_FixedURL, OpcServerConfigurationView.Neta);
            if (!string.IsNullOrEmpty(value))
            {
                var words = value.Split(',');
                if (words.Length >= 3)
                {
                    this.TextBoxNetaFixedLowPrio.Text = words[0];
                    this.TextBoxNetaFixedHighPrio.Text = words[1];
                    this.TextBoxNetaFixedMonitor.Text = words[2];

                    this.NetaFixedLowPrio = words[0];
                    this.NetaFixedHighPrio = words[1];
                    this.NetaFixedMonitor = words[2];
                }
            }
            else
            {
                this.SetEmptyTextBoxNetaFixed();
            }
            // Heartbeats are single values. Split returns at least one part for non-empty text, so
            // the first part is used; for example, "100,5" shows 100.
            value = iniFileHandlerDacEth.Get(Constants.str_FixedURL, OpcServerConfigurationView.LiveHeartBeat);
            if (!string.IsNullOrEmpty(value))
            {
                var words = value.Split(',');
                if (words.Length >= 1)
                {
                    this.TextBoxFenaFixedHeartBeat.Text = words[0];
                    this.FenaFixedHeartBeat = words[0];
                }
            }
            else
            {
                this.TextBoxFenaFixedHeartBeat.Text = string.Empty;
                this.FenaFixedHeartBeat = string.Empty;
            }

            value = iniFileHandlerDacEth.Get(Constants.str_LocalSegment, OpcServerConfigurationView.LiveHeartBeat);
            if (!string.IsNullOrEmpty(value))
            {
                var words = value.Split(',');
                if (words.Length >= 1)
                {
                    this.TextBoxFenaLocalHeartBeat.Text = words[0];
                    this.FenaLocalHeartBeat = words[0];
                }
            }
            else
            {
                this.TextBoxFenaLocalHeartBeat.Text = string.Empty;
                this.FenaLocalHeartBeat = string.Empty;
            }
        }
    }
}
