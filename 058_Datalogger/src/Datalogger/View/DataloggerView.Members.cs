using Core.Lib.BaseClass;
using Core.Lib.Events;
using Datalogger.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;

namespace Datalogger.View
{
    // The view's members that its built pieces call and none declares, written from their callers and
    // from the view's other pieces (texts keys); the handlers wired to the controls.
    public partial class DataloggerView
    {
        /// <summary>
        /// Binds the local collections into the GUI (step 2 of the pattern in the class comment), wires
        /// the handlers (the layout is built in code, with no XAML to name them) and shows the texts.
        /// </summary>
        private void InitializeViewData()
        {
            TriggersList.ItemsSource = _trigConfsColl;
            TriggerIndex.ItemsSource = _triggerComboData;
            TriggerTypeSel.ItemsSource = _triggerTypeCombo;
            TriggerTimelevel.ItemsSource = _timelevelComboData;
            TriggerIndex.DisplayMemberPath = TriggerTypeSel.DisplayMemberPath = TriggerTimelevel.DisplayMemberPath = "name";
            DLogStart.Click += StartBtn_Click;
            DLogStop.Click += StopBtn_Click;
            DlogShowData.Click += ReadFlashBtn_Click;
            BitEditLevel.Click += GetCommandBtn_Click;
            LoggerSelection.SelectionChanged += (s, e) => { DataLoggerStatusUpdate(); updateDataloggerConfigInfo(); };
            Loaded += (s, e) => PopulateFromDevice();
            RefreshTriggerList.Click += (s, e) => RefreshTriggers();
            DLogTrigger.Click += (s, e) =>
            {
                // Fires the selected logger's trigger, then reads its state and the triggers again
                // once the logger has had time to record.
                int id = GetSelectedLoggerIndex();
                if (id < 0)
                    return;
                ((DataloggerViewModel)DataContext).WriteDataloggerCommand((uint)id, DataloggerCommand.Trigger);
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += OnDlogTrigger;
                bw.DoWork += DlTriggerProgress_DoWork;
                bw.RunWorkerAsync();
            };
            ApplyTexts();
        }

        private void Loc_LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            ApplyTexts();
        }

        private void ApplyTexts()
        {
            if (loc == null)
                return;
            foreach (var text in new (ContentControl Control, string Key)[]
            {
                (RefreshTriggerList, "refreshtriggerlist"), (DlogShowData, "showdata"), (LabelPostTrigger, "posttrigger"),
                (labelTrigger, "trigger"), (labelTriggerType, "type"), (labelTriggersCaption, "triggers"), (LabelLogger, "logger"),
                (TriggerConfigurationCaption, "triggerconfiguration"), (ApplyConfig, "applyconfiguration"),
                (Configure_Trigger, "applyconfiguration"), (LabelSampleInt, "sampleint"), (TriggerTimelevelTxt, "timelevel"),
                (labelTriggerHyst, "hysteresis"), (labelTriggerLevel, "triggerlevel"), (labelTriggerSignal, "signal"),
            })
                text.Control.Content = loc.GetTranslation(text.Key);
        }

        /// <summary>
        /// The selected logger's id, its key in the logger list and in the view model's container;
        /// -1 when none is selected.
        /// </summary>
        private int GetSelectedLoggerIndex()
        {
            foreach (var entry in _dictChannel)
                if (entry.Value.index == LoggerSelection.SelectedIndex)
                    return (int)entry.Key;
            return -1;
        }

        /// <summary>
        /// The signal the trigger reads, packed as group * 256 + index from the "group.index name"
        /// text the view shows for a signal; 0 when none is chosen.
        /// </summary>
        private uint SelectedTriggerCommand()
        {
            string[] parts = TriggerSignal.Text.Split(' ')[0].Split('.');
            uint group, index;
            return parts.Length == 2 && uint.TryParse(parts[0], out group) && uint.TryParse(parts[1], out index) ? group * 256 + index : 0;
        }

        // The level text as the bits the bit editor shows, and back.
        private uint ConstructTriggerValue(uint command, TriggerType type, string text)
        {
            uint value;
            return uint.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private string FormatTriggerLevel(uint command, TriggerType type, uint value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        // Whether the logger's time follows GPS time; nothing in the suite syncs it yet.
        private bool syncGpsTime;

        private void IsSyncGPSTime(bool sync)
        {
            syncGpsTime = sync;
        }

        // The logger type's caption in the logger list: its translation, else its name.
        private string TranslateLoggerType(DataloggerType type)
        {
            string translation = loc?.GetTranslation(type.ToString());
            return string.IsNullOrEmpty(translation) ? type.ToString() : translation;
        }

        // The workers hand the reads to the UI thread: the view model shows dialogs and the list is a control.
        private void UpdateLoggersWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Dispatcher.Invoke(new Action(UpdateLoggers));
        }

        // Reads the triggers' properties and settings from the drive again.
        private void RefreshTriggers()
        {
            DataloggerViewModel vm = (DataloggerViewModel)DataContext;
            if (vm.IsBluetoothDrive)
                vm.TriggerProperties(_bluetoothConnection);
            else
                vm.TriggerProperties(_server);
        }

        // Reads the selected logger's samples and shows them from its start time.
        private void ReadFlashWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                DataloggerViewModel vm = (DataloggerViewModel)DataContext;
                int id = GetSelectedLoggerIndex();
                vm.ShowDatalogger(_server, (ushort)id, vm.DataLoggerStatus((uint)id).StartTime);
            }));
        }
    }

    /// <summary>
    /// A logger's entry in the view's logger list (declared in DataloggerView.cs): its position in
    /// the list, caption, type and id, written from UpdateLoggers.
    /// </summary>
    public class DataloggerChannelData
    {
        public int index;
        public string Content;
        public DataloggerType dataloggerType;
        public uint command;
    }
}
