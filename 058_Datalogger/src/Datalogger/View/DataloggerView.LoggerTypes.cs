/*
 * Fills the datalogger view's trigger and logger-type controls from the view model's configuration
 * container, and keeps them in step with user actions. InitializeTriggers picks the online or
 * offline parameter source, lists the configurations whose first logger type is Trigger, and shows
 * the settings of the first one. LoggerType_SelectionChanged loads the configuration behind the
 * chosen logger type, enables or disables the signal-source controls and lists each logged
 * signal's value range. Signal ids pack a parameter id and a subindex as id * 256 + index, and
 * both handlers split them the same way before asking the parameter source. Most handlers end in
 * RefreshSignalList or UpdateTriggerControls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Datalogger.ViewModel;
using Core.Lib.Interface;
using ActiproSoftware.Windows.Controls.Editors;
using System.Windows.Input;
using Core.Lib.BaseClass;
using System.Windows.Threading;
using System.Globalization;
using System.Resources;
using Core.Lib.Events;

namespace Datalogger.View
{
    /// <summary>
    /// Interaction logic for DataloggerView.xaml
    /// </summary>
    public partial class DataloggerView : UserControl, IView
    {
        /// <summary>
        /// Requires DataContext to be a DataloggerViewModel, because the cast below throws for any
        /// other type.
        /// </summary>
        private void InitializeTriggers()
        {
            DataloggerViewModel datalogger;
            TriggerProperties properties;
            TriggerSettings settings;
            int triggerCounter;
            uint configIndex;
            uint triggerNr;
            int typeIndex;
            TriggerData t;
            string triggerName;

            // The parameter source is chosen first so that the range lookups later in this method
            // use the same online or offline source.
            datalogger = (DataloggerViewModel)this.DataContext;
            if (datalogger.IsOnline)
                datalogger.ParameterSource = this.onlineParameterSource;
            else
                datalogger.ParameterSource = this.offlineParameterSource;

            // These two objects are reused for every configuration, and the container overwrites
            // their contents through the ref arguments.
            properties = new TriggerProperties();
            settings = new TriggerSettings();

            // Reset trigger list
            this.triggerList.Clear();

            // Get amount of trigger
            triggerCounter = datalogger.loggerConfContainer.getTriggerNumber();
            // With no trigger configurations the method returns before any ItemsSource is set,
            // leaving triggerList empty.
            if (triggerCounter < 1)
                return;

            // Get Trigger properties
            for (configIndex = 0; configIndex < triggerCounter; configIndex++)
            {
                datalogger.loggerConfContainer.getTriggerProperties(configIndex, ref properties);
                datalogger.loggerConfContainer.getTriggerSettings(configIndex, ref settings);
                // Only configurations whose first DataloggerTypes entry is Trigger are listed, so
                // that array must hold at least one element.
                if (properties.DataloggerTypes[0] == DataloggerType.Trigger)
                {
                    t = new TriggerData();
                    triggerName = this.loc.GetString("Trigger");
                    t.Index = configIndex;
                    // The name is the localized trigger text followed by the configuration index
                    // in invariant digits, so index 2 gives that text plus "2".
                    t.Name = triggerName + configIndex.ToString(CultureInfo.InvariantCulture);
                    t.Type = settings.TriggerType;
                    this.triggerList.Add(t);
                }
            }

            this.UpdateTriggerControls(true);
            this.TriggersList.ItemsSource = this.triggers;
            this.TriggerIndex.ItemsSource = this.triggerList;

            // Show the first trigger
            if (this.triggerList.Count == 0)
                return;
            // Index holds the configuration index, not the list position; if configurations 0 and
            // 1 are not triggers, the first entry can carry index 2.
            triggerNr = this.triggerList[0].Index;
            // The settings are read again because the loop left them holding the values of the
            // last configuration it visited.
            datalogger.loggerConfContainer.getTriggerSettings(triggerNr, ref settings);
            datalogger.loggerConfContainer.getTriggerProperties(triggerNr, ref properties);
            this.TriggerIndex.SelectedValue = triggerNr;
            this.FillTimelevels(properties);
            this.FillTriggerTypes(properties);

            // A TimelevelIndex of 0 or one beyond the list selects the first level; with 3 levels
            // and index 5, TimeLevels[0] is used. TimeLevels must not be empty.
            if (settings.TimelevelIndex != 0 && settings.TimelevelIndex < properties.TimeLevels.Count)
                this.TriggerTimelevel.SelectedValue = properties.TimeLevels[(int)settings.TimelevelIndex];
            else
                this.TriggerTimelevel.SelectedValue = properties.TimeLevels[0];

            // typeIndex ends at the position of the first combo item whose Type equals the stored
            // trigger type.
            typeIndex = 0;
            foreach (TriggerComboType item in this.TriggerTypeSel.Items)
            {
                if (item.Type == settings.TriggerType)
                    break;
                typeIndex++;
            }
            this.TriggerTypeSel.SelectedIndex = typeIndex;

            this.UpdateTriggerTypeControls(settings.TriggerType);
            this.UpdateTriggerSignal(settings.SignalIndex);
            // Level and hysteresis are formatted from the signal and the trigger type, so both
            // must be known before these texts are built.
            this.TriggerLevel.Text = this.FormatTriggerValue(settings.SignalIndex, settings.TriggerType, settings.Level);
            this.TriggerHysteresis.Text = this.FormatTriggerValue(settings.SignalIndex, settings.TriggerType, settings.Hysteresis);
            this.TriggerSignal.Text = this.GetSignalRangeText(settings.SignalIndex);
        }

        private void FillTimelevels(TriggerProperties newTriggerProp)
        {
            // The shared collection is cleared and refilled, and then bound again as the combo
            // box's item source.
            this.timelevelItems.Clear();
            foreach (uint tmp in newTriggerProp.TimeLevels)
            {
                TimelevelComboData timelevelComboData = new TimelevelComboData();
                // The display name is the number formatted with the current culture.
                timelevelComboData.Name = tmp.ToString();
                timelevelComboData.Value = tmp;
                this.timelevelItems.Add(timelevelComboData);
            }
            this.TriggerTimelevel.ItemsSource = this.timelevelItems;
        }

        private void FillTriggerTypes(TriggerProperties newTriggerProp)
        {
            this.triggerTypeItems.Clear();
            foreach (TriggerType triggerType in newTriggerProp.TriggerTypes)
            {
                TriggerComboType triggerComboType = new TriggerComboType();
                // The text comes from GetTriggerTypeText, so refilling after a language change
                // gives translated names.
                triggerComboType.Name = this.GetTriggerTypeText(triggerType);
                triggerComboType.Type = triggerType;
                this.triggerTypeItems.Add(triggerComboType);
            }
            this.TriggerTypeSel.ItemsSource = this.triggerTypeItems;
        }

        private void OnUpdateButtonClick(object sender, RoutedEventArgs e)
        {
            this.RefreshSignalList();
        }

        /// <summary>
        /// Enables/Disables the view elements which matter for the selection of a specific signal source
        /// </summary>
        /// <param name="isActive">True: enables elements; False: disables elements</param>
        private void SetSignalSourceElementsEnabled(bool isActive)
        {
            this.AddParameterButton.IsEnabled = isActive;
            this.SamplingIntervalSelection.IsEnabled = isActive;
            this.PostTriggerCount.IsEnabled = isActive;
            this.SignalsList.IsEnabled = isActive;
        }

        private void LoggerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string signalSource;
            ComboBox loggerType;
            int index;
            LoggerTypeEntry entry;
            DataloggerProperties properties;
            DataloggerConfiguration dataloggerConfiguration;
            DataloggerViewModel dataloggerViewModel;
            int selectedIndex;
            int i;
            int signalId;
            int signalIndex;
            ParameterDTO parameterDTO;
            string strVal;

            signalSource = "";
            loggerType = sender as ComboBox;
            if (loggerType == null)
                return;
            if (loggerType.SelectedItem == null)
                return;
            signalSource = loggerType.SelectedItem.ToString();
            // The list is cleared before the lookup, so an unknown logger type or a mismatched
            // configuration leaves it empty.
            this.SignalsList.Items.Clear();

            // find selected logger in logger table
            index = this.FindLoggerTypeIndex(signalSource);
            if (index < 0)
                return;

            entry = this.loggerTypeTable[index];
            properties = default(DataloggerProperties);
            // TimeLevels gets a list before the call, because default(DataloggerProperties) leaves
            // it null.
            properties.TimeLevels = new List<uint>();
            dataloggerConfiguration = new DataloggerConfiguration();
            dataloggerViewModel = (DataloggerViewModel)this.DataContext;
            dataloggerViewModel.loggerConfContainer.getConfiguration(entry.ConfigurationIndex, ref properties, ref dataloggerConfiguration);
            // If the configuration at the table's index reports another logger type, nothing else
            // is shown.
            if (properties.LoggerType != entry.LoggerType)
                return;

            // Enable/Disable Configuration-Elements
            if (properties.LoggerType == DataloggerType.AnalogOut || properties.LoggerType == DataloggerType.UUT)
                this.SetSignalSourceElementsEnabled(false);
            else
                this.SetSignalSourceElementsEnabled(true);

            // Gets the Timelevels and displays them
            this.SamplingIntervalSelection.Items.Clear();
            selectedIndex = 0;
            // selectedIndex becomes TimelevelIndex when it is in range and stays 0 otherwise; with
            // 4 levels, index 2 selects 2 and index 7 selects 0.
            for (i = 0; i < properties.TimeLevels.Count; i++)
            {
                this.SamplingIntervalSelection.Items.Add(properties.TimeLevels[i]);
                if (i == dataloggerConfiguration.TimelevelIndex)
                    selectedIndex = i;
            }
            this.SamplingIntervalSelection.SelectedIndex = selectedIndex;
            this.PostTriggerCount.Text = dataloggerConfiguration.PostTriggerCount.ToString();
            this.UpdateControlStates();

            // A wait cursor is shown while each signal's parameter is fetched, and it is cleared
            // after the refresh below.
            Mouse.OverrideCursor = Cursors.Wait;
            foreach (DataLoggerSignal current in dataloggerConfiguration.SignalTable)
            {
                // The id is split into parameter id and subindex; for example 4611 gives 4611 /
                // 256 = 18 and 4611 & 255 = 3.
                signalId = (int)(current.Id / 256u);
                signalIndex = (int)current.Id & 255;
                if (dataloggerViewModel.IsOnline)
                    parameterDTO = (ParameterDTO)this.onlineParameterSource.GetParameter(dataloggerViewModel.NodeId, dataloggerViewModel.UutNumber, signalId, signalIndex);
                else
                    parameterDTO = (ParameterDTO)this.offlineParameterSource.GetParameter(dataloggerViewModel.NodeId, dataloggerViewModel.UutNumber, signalId, signalIndex);
                // Signals whose parameter cannot be found are skipped, so the list can be shorter
                // than the signal table.
                if (parameterDTO != null)
                {
                    // The unit follows the maximum with no space, so a minimum of 0, a maximum of
                    // 100 and unit "V" give "0...100V".
                    strVal = string.Format("{0}...{1}{2}", parameterDTO.MinimumValue, parameterDTO.MaximumValue, parameterDTO.Unit);
                    this.SignalsList.Items.Add(strVal);
                }
            }
            this.RefreshSignalList();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Changes the languages and refills the comboboxes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            // The language is applied first so that the combo boxes are refilled with texts in the
            // new language.
            this.ApplyLanguage();
            this.FillComboBoxes(true);
            this.RefreshSignalList();
            this.UpdateTriggerControls(true);
        }

        private string GetSignalRangeText(uint value)
        {
            // This uses the same id * 256 + index split as LoggerType_SelectionChanged.
            int num = (int)value / 256;
            int num2 = (int)value & 255;
            return this.GetParameterRangeText(num, num2);
        }

        private string GetParameterRangeText(int signalId, int signalIndex)
        {
            string result = "";
            DataloggerViewModel dataloggerViewModel = (DataloggerViewModel)this.DataContext;
            ParameterDTO parameterDTO;

            // A signal id of 0 gives an empty range text without asking any parameter source.
            if (signalId == 0)
                return result;

            if (dataloggerViewModel.IsOnline)
                parameterDTO = (ParameterDTO)this.onlineParameterSource.GetParameter(dataloggerViewModel.NodeId, dataloggerViewModel.UutNumber, signalId, signalIndex);
            else
                parameterDTO = (ParameterDTO)this.offlineParameterSource.GetParameter(dataloggerViewModel.NodeId, dataloggerViewModel.UutNumber, signalId, signalIndex);

            // When no parameter is found the result stays empty.
            if (parameterDTO != null)
                result = string.Format("{0}...{1}{2}", parameterDTO.MinimumValue, parameterDTO.MaximumValue, parameterDTO.Unit);
            return result;
        }

        private void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            DataloggerViewModel dataloggerViewModel = (DataloggerViewModel)this.DataContext;
        }

        private void OnResetButtonClick(object sender, RoutedEventArgs e)
        {
            // Reset passes false, while initialization and language change pass true, and then
            // recomputes the control states.
            this.UpdateTriggerControls(false);
            this.UpdateControlStates();
        }

        private void OnSettingSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any change in a setting selection rebuilds the signal list.
            this.RefreshSignalList();
        }
    }
}
