/*
 * Code-behind for the trigger grid part of the datalogger view. It relabels the grid's controls
 * from the localizer, rebuilds the trigger list from the view model's logger configuration
 * container, turns enum values into display text, and handles the apply click and unload.
 * LinesLoadConfiguration reads the DataContext as a DataloggerViewModel. Unless it is only
 * refreshing, it first hands a field to the view model. It then clears the shared QRcu1WyXQK
 * collection and adds one TriggerConfigurationItem per trigger-type entry. Both string helpers and
 * the loader share the loc localizer.
 */
#pragma warning disable CA1416

using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Datalogger.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;


namespace Datalogger.View
{
    /// <summary>
    /// Interaction logic for DataloggerView.xaml
    /// </summary>
    public partial class DataloggerView : UserControl, IView
    {
        /// <summary>
        /// Re-reads every caption through loc.getLoc so the grid follows a language switch. Both
        /// apply buttons share the "applyconfiguration" key, and the three line headers add " 1", "
        /// 2" and " 3" to the same "line" text.
        /// </summary>
        private void LanguageChangeAction()
        {
            RefreshTriggerList.Content = loc.getLoc("refreshtriggerlist");
            DlogShowData.Content = loc.getLoc("showdata");
            LabelPostTrigger.Content = loc.getLoc("posttrigger");
            x6kunb0Mtj.Header = loc.getLoc("timelevel");
            labelTrigger.Content = loc.getLoc("trigger");
            labelTriggerType.Content = loc.getLoc("type");
            labelTriggersCaption.Content = loc.getLoc("triggers");
            rCNuGiYWWD.Header = loc.getLoc("signal");
            LabelLogger.Content = loc.getLoc("logger");
            TriggerConfigurationCaption.Content = loc.getLoc("triggerconfiguration");
            RNtuDjR9k7.Header = loc.getLoc("mode");
            ApplyConfig.Content = loc.getLoc("applyconfiguration");
            Configure_Trigger.Content = loc.getLoc("applyconfiguration");
            LabelSampleInt.Content = loc.getLoc("sampleint");
            TriggerTimelevelTxt.Content = loc.getLoc("timelevel");
            vCiuSw3V7N.Header = loc.getLoc("line") + " 1";
            nq9uNwGnrw.Header = loc.getLoc("line") + " 2";
            fDuuTOuEmc.Header = loc.getLoc("line") + " 3";
            DWBuRKcLny.Header = loc.getLoc("editcaption");
            HUbuIRgFZh.Header = loc.getLoc("editcaption");
            labelTriggerHyst.Content = loc.getLoc("hysteresis");
            labelTriggerLevel.Content = loc.getLoc("triggerlevel");
            labelTriggerSignal.Content = loc.getLoc("signal");
        }

        /// <summary>
        /// With refreshOnly false, the view's settings go to the view model before the list is
        /// re-read; with true, the list is only rebuilt from the current container state.
        /// </summary>
        private void LinesLoadConfiguration(bool refreshOnly)
        {
            uint index;
            string timeLevel;
            TriggerProperties properties;
            bool isTriggered;
            TriggerSettings settings;
            List<uint> triggeredTriggers;
            string triggerLabel;
            // The explicit cast throws InvalidCastException if DataContext holds any other type.
            DataloggerViewModel vm = (DataloggerViewModel)DataContext;
            if (!refreshOnly)
            {
                // Which field is passed, and to which view model method, depends on the connection
                // type: a Bluetooth link gets SetEditableSettings, any other connection gets
                // SetConnection.
                if (vm.IsBluetoothConnection)
                {
                    vm.SetEditableSettings(SZ3uaX9Zku);
                }
                else
                {
                    vm.SetConnection(eCjuEiq4xP);
                }
            }

            // The collection is emptied first, so each call rebuilds every row and leaves no stale
            // entries behind.
            QRcu1WyXQK.Clear();
            // A single properties instance and a single settings instance are reused and refilled
            // by ref for each index instead of being allocated per trigger.
            properties = new TriggerProperties();
            settings = new TriggerSettings();
            triggeredTriggers = vm.GetTriggeredTriggers();

            // The bound is read from the container again on each pass, and index is the
            // container's own entry index.
            for (index = 0; index < vm.loggerConfContainer.getNumberOfTriggers(); index++)
            {
                vm.loggerConfContainer.getTriggerProperties(index, ref properties);
                vm.loggerConfContainer.getTriggerSettings(index, ref settings);
                // Only entries whose first logger type is TRIGGER become rows. Skipped indexes
                // still advance the counter, so row ids can have gaps: if entries 0 and 2 are
                // triggers and 1 is not, the ids end in 0 and 2.
                if (properties.DataloggerTypes[0] != DataloggerType.TRIGGER)
                {
                    continue;
                }

                // Starts empty because only periodic, event-config and event on/off triggers show
                // a time level; every other type keeps the blank cell.
                timeLevel = "";
                TriggerType triggerType;
                triggerType = settings.TriggerType;
                if (triggerType == TriggerType.TRIGGER_PERIODIC || triggerType == TriggerType.TRIGGER_EVENT_CONFIG || triggerType == TriggerType.TRIGGER_EVENT_ONOFF)
                {
                    if (refreshOnly)
                    {
                        // The bounds check leaves the cell blank instead of throwing. With three
                        // time levels, TimeLevelIndex 2 shows the third value, while 3 gives an
                        // empty string.
                        if (settings.TimeLevelIndex < properties.TimeLevels.Count)
                        {
                            // Invariant culture keeps the number format, such as the decimal
                            // separator, independent of the user's locale.
                            timeLevel = properties.TimeLevels[(int)settings.TimeLevelIndex].ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    else if (settings.TimeLevelIndex < properties.TimeLevels.Count)
                    {
                        timeLevel = properties.TimeLevels[(int)settings.TimeLevelIndex].ToString(CultureInfo.InvariantCulture);
                    }
                }

                // A linear search through the view model's list of triggered indexes, which are
                // matched against the container index and not the row position.
                isTriggered = false;
                foreach (uint triggered in triggeredTriggers)
                {
                    if (triggered == index)
                    {
                        isTriggered = true;
                        break;
                    }
                }
                // The localized "normal" text prefixes the index to form ItemId. Level and
                // hysteresis both go through P9koLw5xS with the same signal and type but different
                // level indexes (1 and 2). Because of the filter above, ItemRecording always
                // resolves to the "triggering" text here.
                triggerLabel = (string)loc.getLoc("normal");

                // configuration items for UI
                QRcu1WyXQK.Add(new TriggerConfigurationItem
                {
                    ItemId = triggerLabel + index.ToString(CultureInfo.InvariantCulture),
                    ItemType = GetTriggerTypeString(settings.TriggerType),
                    ItemSignal = QS2eet8fP(settings.SignalIndex),
                    ItemTimeLevel = timeLevel,
                    ItemLevel = P9koLw5xS(settings.SignalIndex, settings.TriggerType, settings.TriggerLevel1Index),
                    ItemHysteres = P9koLw5xS(settings.SignalIndex, settings.TriggerType, settings.TriggerLevel2Index),
                    ItemRecording = GetRecordingString(properties.DataloggerTypes[0]),
                    ItemIsTriggered = isTriggered
                });
            }
        }
        /// <summary>
        /// Maps a logger type to its localized label; a value outside the five listed cases yields
        /// an empty string.
        /// </summary>
        private string GetRecordingString(DataloggerType type)
        {
            string text;
            switch (type)
            {
                case DataloggerType.DATALOGGER:
                    text = (string)loc.getLoc("recording");
                    break;
                case DataloggerType.TRIGGER:
                    text = (string)loc.getLoc("triggering");
                    break;
                case DataloggerType.RECORDER:
                    text = (string)loc.getLoc("tracking");
                    break;
                case DataloggerType.EVENTLOGGER:
                    text = (string)loc.getLoc("eventlogging");
                    break;
                case DataloggerType.STATISTICS:
                    text = (string)loc.getLoc("statistics");
                    break;
                default:
                    text = "";
                    break;
            }

            return text;
        }
        /// <summary>
        /// Maps a trigger type to its display text. The four toggle variants return fixed English
        /// strings, not localized ones, so they do not change with the language. Any unlisted value
        /// yields an empty string.
        /// </summary>
        private string GetTriggerTypeString(TriggerType type)
        {
            string text;
            switch (type)
            {
                case TriggerType.TRIGGER_ALWAYS:
                    text = (string)loc.getLoc("always");
                    break;
                case TriggerType.TRIGGER_NEVER:
                    text = (string)loc.getLoc("never");
                    break;
                case TriggerType.TRIGGER_LEVELHIGH_CONFIG:
                    text = (string)loc.getLoc("levelhigh");
                    break;
                case TriggerType.TRIGGER_LEVELLOW_CONFIG:
                    text = (string)loc.getLoc("levellow");
                    break;
                case TriggerType.TRIGGER_LEVELHIGH_TOGGLE:
                    text = "Level high toggle";
                    break;
                case TriggerType.TRIGGER_LEVELLOW_TOGGLE:
                    text = "Level low toggle";
                    break;
                case TriggerType.TRIGGER_LEVELRISING_TOGGLE:
                    text = "Level rising toggle";
                    break;
                case TriggerType.TRIGGER_LEVELFALLING_TOGGLE:
                    text = "Level falling toggle";
                    break;
                case TriggerType.TRIGGER_EVENT_CONFIG:
                    text = (string)loc.getLoc("eventEvent");
                    break;
                case TriggerType.TRIGGER_PERIODIC:
                    text = (string)loc.getLoc("periodic");
                    break;
                case TriggerType.TRIGGER_EVENT_ONOFF:
                    text = (string)loc.getLoc("event On/Off");
                    break;
                case TriggerType.TRIGGER_LEVELRISING_CONFIG:
                    text = (string)loc.getLoc("levelrising");
                    break;
                case TriggerType.TRIGGER_LEVELFALLING_CONFIG:
                    text = (string)loc.getLoc("levelfalling");
                    break;
                case TriggerType.TRIGGER_LEVELHIGH_ONOFF:
                    text = (string)loc.getLoc("levelhighonoff");
                    break;
                case TriggerType.TRIGGER_LEVELLOW_ONOFF:
                    text = (string)loc.getLoc("levellowonoff");
                    break;
                case TriggerType.TRIGGER_LEVELRISING_ONOFF:
                    text = (string)loc.getLoc("levelrisingonoff");
                    break;
                case TriggerType.TRIGGER_LEVELFALLING_ONOFF:
                    text = (string)loc.getLoc("levelfallingonoff");
                    break;
                case TriggerType.TRIGGER_EVENT_TOGGLE:
                    text = (string)loc.getLoc("eventtoggle");
                    break;
                case TriggerType.TRIGGER_PERIODIC_ONOFF:
                    text = (string)loc.getLoc("periodiconoff");
                    break;
                default:
                    text = "";
                    break;
            }
            return text;
        }
        /// <summary>
        /// Passes false to O35G1Hjqm; the sender and event arguments are not used.
        /// </summary>
        private void Configure_Trigger_Click(object sender, RoutedEventArgs e)
        {
            O35G1Hjqm(false);
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Detaches the stored handler only when one was assigned, so the ActivityChanged event
            // no longer holds this view's handler once the view is unloaded.
            if (GEmuh4BQDR != null)
                ActivityChanged -= GEmuh4BQDR;
        }

    }
}
