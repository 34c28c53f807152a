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
            if (TriggerTypeSel.SelectedItem == null)
                return;

            selection = (Core.Lib.BaseClass.TriggerType)TriggerTypeSel.SelectedItem;
            command = SelectedTriggerCommand();
            send = ConstructTriggerValue(command, selection, (string)TriggerLevel.Value);
            // The command packs the register in the upper bits and the command id in the low byte,
            // e.g. 0x0312 (786) gives register 3 and command id 18.
            register = (int)command / 256;
            commandId = (int)command & 255;
            lvm = GetDataContext() as DataloggerViewModel;
            try
            {
                List<string> bitNames = new List<string>();

                if (lvm.UseBluetooth)
                {
                    bitNames = ((IDriveParameter)SZ3uaX9Zku.DeviceDrive.Configuration.GetParameter(register, commandId).Parameter).BitNames;
                }
                else
                {
                    bitNames = ((IDriveParameter)eCjuEiq4xP.GetDeviceDriveInterface(lvm.GetBundle(), lvm.ConnectedDevice).Configuration.GetParameter(register, commandId).Parameter).BitNames;
                }

                // The bit editor works on 32 bits, matching the uint width of the trigger value.
                dlg = new BitEditWindow.BitEditWnd(loc, 32, send, bitNames);
                dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                dlg.Owner = Window.GetWindow(this);
                dlg.Title = loc.GetString(958);
                result = dlg.ShowDialog();
                if (result == true)
                {
                    // Both level and hysteresis are filled from the same edited value.
                    TriggerLevel.Value = FormatTriggerLevel(command, selection, dlg.Value);
                    TriggerHysteresis.Value = FormatTriggerLevel(command, selection, dlg.Value);
                }
            }
            catch
            {
                MessageBox.Show(loc.GetString(1006));
            }
        }

        private void StopBtn_Click(object sender, RoutedEventArgs e)
        {
            DataloggerViewModel lvm = GetDataContext() as DataloggerViewModel;
            int cmd = SelectedLogger();

            // A negative value from SelectedLogger means nothing is selected, and no command is
            // sent.
            if (cmd >= 0)
            {
                lvm.SendDataloggerCommand((uint)cmd, DataloggerCommand.STOP);
                UpdateLoggerState();
                // GPS time sync is turned off only on stop; starting leaves it as it is.
                IsSyncGPSTime(false);
            }
        }

        private void StartBtn_Click(object sender, RoutedEventArgs e)
        {
            DataloggerViewModel lvm = GetDataContext() as DataloggerViewModel;
            int cmd = SelectedLogger();

            if (cmd >= 0)
            {
                lvm.SendDataloggerCommand((uint)cmd, DataloggerCommand.START);
                UpdateLoggerState();
            }
        }

        private void ReadFlashBtn_Click(object sender, RoutedEventArgs e)
        {
            DataloggerViewModel lvm = GetDataContext() as DataloggerViewModel;
            int selectedLoggerId = SelectedLogger();

            if (selectedLoggerId < 0)
                return;

            lvm.SendDataloggerCommand((uint)selectedLoggerId, DataloggerCommand.READ);

            ProgressDialog pd = null;
            // The progress dialog is only shown when VPqut86Df0 is above 1000000; below that the
            // read runs with no visible progress.
            if (VPqut86Df0 > 1000000)
            {
                pd = new ProgressDialog(false, (ILocalizationProvider)loc);
                pd.Title = loc.GetString(1086);
                pd.CloseVisibile = Visibility.Hidden;
                pd.BackButtonVisibile = Visibility.Visible;
                pd.Show();
            }

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(ReadFlashWorker_DoWork);

            // RunWorkerCompleted is raised on the UI thread when the worker was started from it,
            // so closing the dialog here is allowed.
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                delegate (object o, RunWorkerCompletedEventArgs args)
                {
                    // pd is null when no dialog was shown, so it is checked before closing.
                    if (pd != null)
                        pd.Close();
                });

            bw.RunWorkerAsync();
        }

        private int FindRtcLogger()
        {
            int e;
            DataloggerViewModel lvm;
            IDeviceDrive device;
            uint count;
            DataloggerProperties properties;
            DataloggerConfiguration configuration;
            int i;

            // -1 is returned when no RTC logger is found or the configuration count is zero.
            e = -1;
            lvm = GetDataContext() as DataloggerViewModel;
            if (lvm.UseBluetooth)
            {
                device = (IDeviceDrive)SZ3uaX9Zku.DeviceDrive;
            }
            else
            {
                device = eCjuEiq4xP.GetDeviceDriveInterface(lvm.GetBundle(), lvm.ConnectedDevice);
            }

            count = 0;
            count = device.Configuration.ConfigCount;
            properties = new DataloggerProperties();
            configuration = new DataloggerConfiguration();
            //find RTC
            for (i = 0; i < count; i++)
            {
                lvm.loggerConfContainer.getConfiguration((uint)i, ref properties, ref configuration);
                if (properties.LoggerType == DataloggerType.RTC)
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

            lvm = GetDataContext() as DataloggerViewModel;
            if (lvm == null)
                return;

            // The device is only read again when a reload is asked for or no configurations are
            // held yet.
            if (reload || lvm.loggerConfContainer == null)
            {
                pd = new ProgressDialog(false, (ILocalizationProvider)loc);
                pd.Title = loc.GetString(1142);
                pd.CloseVisibile = Visibility.Hidden;
                pd.BackButtonVisibile = Visibility.Visible;
                pd.Show();
                pd.Activate();

                BackgroundWorker bw = new BackgroundWorker();
                bw.WorkerReportsProgress = false;
                bw.DoWork += new DoWorkEventHandler(UpdateLoggersWorker_DoWork);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                    delegate (object o, RunWorkerCompletedEventArgs args)
                    {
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
            DataloggerListBoxItem selectionTemplate;
            uint i;
            string name;

            lvm = GetDataContext() as DataloggerViewModel;
            if (lvm.UseBluetooth)
            {
                lvm.SyncLoggerData(SZ3uaX9Zku);
            }
            else
            {
                lvm.SyncLoggerData(eCjuEiq4xP);
            }

            properties = new DataloggerProperties();
            // TimeLevels is set up before the configurations are read into properties by
            // reference.
            properties.TimeLevels = new List<uint>();
            configuration = new DataloggerConfiguration();
            selectionTemplate = new DataloggerListBoxItem();

            // Both the command lookup and the list box are cleared together so that list indexes
            // and dictionary entries stay in step.
            kT9uWbE6kK.Clear();
            LoggerSelection.Items.Clear();
            for (i = 0; i < lvm.loggerConfContainer.getNumOfConfigurations(); i++)
            {
                lvm.loggerConfContainer.getConfiguration(i, ref properties, ref configuration);
                name = TranslateLoggerType(properties.LoggerType);
                // Only the first configuration for a given command is kept; later duplicates with
                // the same command are skipped.
                if (!kT9uWbE6kK.ContainsKey(configuration.Command))
                {
                    // Only RTC loggers are listed in LoggerSelection; other logger types are read
                    // but not shown.
                    if (properties.LoggerType == DataloggerType.RTC)
                    {
                        // The same selectionTemplate instance is reused on every pass, so every
                        // dictionary entry added here refers to one object and holds the values of
                        // the last RTC logger added.
                        selectionTemplate.index = LoggerSelection.Items.Add(name);
                        selectionTemplate.Content = name;
                        selectionTemplate.dataloggerType = DataloggerType.RTC;
                        selectionTemplate.command = configuration.Command;
                        kT9uWbE6kK.Add(selectionTemplate.command, selectionTemplate);
                        // intervalMultiplier ends up showing the multiplier of the last RTC logger
                        // listed.
                        intervalMultiplier.Value = (int)configuration.IntervalMultiplier;
                    }
                }
            }
        }
    }

}
