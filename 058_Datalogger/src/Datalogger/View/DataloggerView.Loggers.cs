/*
 * Drives the data logger controls of this view: choosing a trigger value bit by bit, sending
 * start, stop and read commands to the selected logger, and filling the logger list from the
 * drive's configurations. The drive is reached through the Bluetooth connection when the view
 * model reports a Bluetooth drive, otherwise through the server using the view model's channel and
 * node. Flash reads and configuration loads run on a BackgroundWorker, with a ProgressDialog that
 * is closed in the worker's completion handler. UpdateLoggers clears and refills _dictChannel and
 * LoggerSelection together, so the index stored in each dictionary entry matches its position in
 * the list.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.UserControls.Dialogs;
using Datalogger.ViewModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Datalogger.View
{
    public partial class DataloggerView : UserControl, IView
    {
        /// <summary>
        /// Opens a 32-bit editor seeded with the current trigger value and writes the chosen value
        /// back into the trigger fields.
        /// </summary>
        private void GetCommandBtn_Click(object sender, RoutedEventArgs e)
        {
            uint command;
            uint send;
            Core.Lib.BaseClass.TriggerType selection;
            int register;
            int commandId;
            DataloggerViewModel lvm;
            BitEditWindow.BitEditWnd dlg;
            bool? result;

            command = 0;
            send = 0;
            // Without a selected trigger type there is nothing to cast at the next step, so the
            // click is ignored.
            if (TriggerTypeSel.SelectedItem == null)
                return;

            selection = ((TriggerComboType)TriggerTypeSel.SelectedItem).ID;
            command = SelectedTriggerCommand();
            send = ConstructTriggerValue(command, selection, (string)TriggerLevel.Value);
            // The command packs the register in its upper bits and the command id in its low byte;
            // for example, 4660 (0x1234) gives register 18 and commandId 52.
            register = (int)command / 256;
            commandId = (int)command & 255;
            lvm = DataContext as DataloggerViewModel;
            try
            {
                List<string> bitNames = new List<string>();

                // Bit names come from the same source as the drive, so the dialog labels match the
                // connected device.
                if (lvm.IsBluetoothDrive)
                {
                    bitNames = _bluetoothConnection.ServerInstance.GetBitNames(lvm.Channel, lvm.Node, register, commandId);
                }
                else
                {
                    bitNames = _server.GetBitNames(lvm.Channel, lvm.Node, register, commandId);
                }

                // The constructed trigger value is the dialog's starting value and bitNames labels
                // its bits.
                dlg = new BitEditWindow.BitEditWnd(loc, 32, send, bitNames);
                dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // An owner is required for CenterOwner to place the dialog over the window that
                // hosts this control.
                dlg.Owner = Window.GetWindow(this);
                dlg.Title = loc.GetTranslation((string)DataloggerModule.GetString(958));
                result = dlg.ShowDialog();
                // Only an OK result updates the fields; cancel or close (false or null) leaves
                // them as they were.
                if (result == true)
                {
                    TriggerLevel.Value = FormatTriggerLevel(command, selection, dlg.SelectionValue);
                    // Hysteresis receives the same formatted value as the level.
                    TriggerHysteresis.Value = FormatTriggerLevel(command, selection, dlg.SelectionValue);
                }
            }
            catch
            {
                // Any exception in the lookup or the dialog, including a DataContext that is not a
                // DataloggerViewModel, ends here with a translated message.
                MessageBox.Show(loc.GetTranslation((string)DataloggerModule.GetString(1006)));
            }
        }

        private void StopBtn_Click(object sender, RoutedEventArgs e)
        {
            DataloggerViewModel lvm = DataContext as DataloggerViewModel;
            int cmd = GetSelectedLoggerIndex();

            // A negative index means no logger is chosen, so no command is sent and the status is
            // not refreshed.
            if (cmd >= 0)
            {
                lvm.WriteDataloggerCommand((uint)cmd, DataloggerCommand.Stop);
                DataLoggerStatusUpdate();
                // Stopping also turns GPS time sync off; starting does not change it.
                IsSyncGPSTime(false);
            }
        }

        private void StartBtn_Click(object sender, RoutedEventArgs e)
        {
            DataloggerViewModel lvm = DataContext as DataloggerViewModel;
            int cmd = GetSelectedLoggerIndex();

            if (cmd >= 0)
            {
                lvm.WriteDataloggerCommand((uint)cmd, DataloggerCommand.Start);
                DataLoggerStatusUpdate();
            }
        }

        private void ReadFlashBtn_Click(object sender, RoutedEventArgs e)
        {
            DataloggerViewModel lvm = DataContext as DataloggerViewModel;
            int selectedLoggerId = GetSelectedLoggerIndex();

            if (selectedLoggerId < 0)
                return;

            // The Read command is sent before the worker starts, so the worker runs after the
            // device has been told to read.
            lvm.WriteDataloggerCommand((uint)selectedLoggerId, DataloggerCommand.Read);

            ProgressDialog pd = null;
            // The progress dialog is only shown when TimeLevel is above 1000000; below that the
            // read runs with no visible progress.
            if (TimeLevel > 1000000)
            {
                pd = new ProgressDialog(false, loc);
                pd.DialogTitle = loc.GetTranslation((string)DataloggerModule.GetString(1086));
                pd.DisableCloseButton = true;
                pd.CancelButtonVisibility = Visibility.Visible;
                pd.CreateCustomWindow();
            }

            BackgroundWorker bw = new BackgroundWorker();
            // ReadFlashWorker_DoWork does the read off the UI thread, keeping the view responsive.
            bw.DoWork += new DoWorkEventHandler(ReadFlashWorker_DoWork);

            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                delegate (object o, RunWorkerCompletedEventArgs args)
                {
                    // pd exists only when the progress dialog was created above, so the null check
                    // covers short reads.
                    if (pd != null)
                        pd.Close();
                });

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Returns the position of the first configuration whose type is DataLogger.
        /// </summary>
        private int FindRtcLogger()
        {
            int e;
            DataloggerViewModel lvm;
            IDeviceDrive device;
            uint count;
            DataloggerProperties properties;
            DataloggerConfiguration configuration;
            int i;

            // -1 is returned when no data logger is found or the configuration count is zero.
            e = -1;
            lvm = DataContext as DataloggerViewModel;
            if (lvm.IsBluetoothDrive)
            {
                device = _bluetoothConnection.ActiveDrive;
            }
            else
            {
                device = _server.GetDrive(lvm.Channel, lvm.Node);
            }

            count = 0;
            // The loop bound comes from the drive's reported logger count rather than from the
            // container's own count.
            count = device.Properties.NumberOfDataloggers;
            properties = new DataloggerProperties();
            configuration = new DataloggerConfiguration();
            //find the data logger
            for (i = 0; i < count; i++)
            {
                // The same properties and configuration objects are filled by ref on each pass and
                // are not reallocated.
                lvm.loggerConfContainer.getConfiguration((uint)i, ref properties, ref configuration);
                if (properties.LoggerType == DataloggerType.DataLogger)
                {
                    e = i;
                    break;
                }
            }
            return e;
        }

        private void PopulateFromDevice(bool reload = false)
        {
            DataloggerViewModel lvm;
            ProgressDialog pd;

            lvm = DataContext as DataloggerViewModel;
            if (lvm == null)
                return;

            // Loading happens only when asked for or when no configuration container exists yet;
            // otherwise the current list stays as it is.
            if (reload || lvm.loggerConfContainer == null)
            {
                pd = new ProgressDialog(false, loc);
                pd.DialogTitle = loc.GetTranslation((string)DataloggerModule.GetString(1142));
                pd.DisableCloseButton = true;
                pd.CancelButtonVisibility = Visibility.Visible;
                pd.CreateCustomWindow();

                BackgroundWorker bw = new BackgroundWorker();
                bw.WorkerReportsProgress = false;
                bw.DoWork += new DoWorkEventHandler(UpdateLoggersWorker_DoWork);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                    delegate (object o, RunWorkerCompletedEventArgs args)
                    {
                        // RunWorkerCompleted also fires when DoWork throws, so the dialog closes
                        // in that case too.
                        pd.Close();
                    });

                bw.RunWorkerAsync();
            }
        }

        private void UpdateLoggers()
        {
            DataloggerViewModel lvm;
            DataloggerProperties properties;
            DataloggerConfiguration configuration;
            DataloggerChannelData selectionTemplate;
            uint i;
            string name;

            lvm = DataContext as DataloggerViewModel;
            if (lvm.IsBluetoothDrive)
            {
                // Called before the loop below reads lvm.loggerConfContainer, using the connection
                // that matches the drive type.
                lvm.DataloggerProperties(_bluetoothConnection);
            }
            else
            {
                lvm.DataloggerProperties(_server);
            }

            properties = new DataloggerProperties();
            properties.TimeLevels = new List<uint>();
            configuration = new DataloggerConfiguration();

            // Both are cleared together so that dictionary entries and list items stay aligned.
            _dictChannel.Clear();
            LoggerSelection.Items.Clear();
            for (i = 0; i < lvm.loggerConfContainer.numLoggerConfigurations(); i++)
            {
                lvm.loggerConfContainer.getConfiguration(i, ref properties, ref configuration);
                name = TranslateLoggerType(properties.LoggerType);
                // When configurations repeat a LoggerID, the first DataLogger with that id is kept
                // and later ones are skipped; for ids 1, 1, 2 the list gets two items with indices
                // 0 and 1.
                if (!_dictChannel.ContainsKey(configuration.LoggerID))
                {
                    // Only data loggers are listed in LoggerSelection; other logger types are read
                    // but not shown.
                    if (properties.LoggerType == DataloggerType.DataLogger)
                    {
                        // A new entry for each logger listed, so each keeps its own list index.
                        selectionTemplate = new DataloggerChannelData();
                        // Items.Add returns the new item's position, which is stored as the
                        // entry's index.
                        selectionTemplate.index = LoggerSelection.Items.Add(name);
                        selectionTemplate.Content = name;
                        selectionTemplate.dataloggerType = DataloggerType.DataLogger;
                        // The LoggerID serves as both the command value and the dictionary key.
                        selectionTemplate.command = configuration.LoggerID;
                        _dictChannel.Add(selectionTemplate.command, selectionTemplate);
                        // intervalMultiplier ends up showing the multiplier of the last data logger
                        // listed.
                        intervalMultiplier.Value = configuration.Multiplier;
                    }
                }
            }
        }
    }

}
