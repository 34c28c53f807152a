using Core.Lib.BaseClass;
using Core.Lib.Events;
using Datalogger.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;

namespace Datalogger.View
{
    // The view's members that DataloggerView.cs calls and no built piece declares, written from their
    // callers and from the view's other pieces (texts keys, the logging duration).
    public partial class DataloggerView
    {
        /// <summary>
        /// Binds the local collections into the GUI (step 2 of the pattern in the class comment) and
        /// shows the texts.
        /// </summary>
        private void InitializeViewData()
        {
            TriggersList.ItemsSource = _trigConfsColl;
            TriggerIndex.ItemsSource = _triggerComboData;
            TriggerTypeSel.ItemsSource = _triggerTypeCombo;
            TriggerTimelevel.ItemsSource = _timelevelComboData;
            TriggerIndex.DisplayMemberPath = TriggerTypeSel.DisplayMemberPath = TriggerTimelevel.DisplayMemberPath = "name";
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
        /// The selected logger slot's position in the list, which is its key in the view model's
        /// container; -1 when none is selected.
        /// </summary>
        private int GetSelectedLoggerIndex()
        {
            return LoggerSelection.SelectedIndex;
        }

        /// <summary>
        /// Shows how long the selected logger can record: buffer size times the multiplier, 4 bytes a
        /// value, shared by the signals, times the sampling interval in microseconds.
        /// </summary>
        private void UpdateSignalsInfo()
        {
            int loggerIndex = GetSelectedLoggerIndex();
            DataloggerViewModel vm = DataContext as DataloggerViewModel;
            if (loggerIndex < 0 || vm?.loggerConfContainer == null)
                return;

            DataloggerProperties props = new DataloggerProperties { TimeLevels = new List<uint>() };
            vm.loggerConfContainer.getProps((uint)loggerIndex, ref props);
            double logDuration = 0;
            try
            {
                long? totalBufferSize = props.BufferSize * intervalMultiplier.Value;
                logDuration = totalBufferSize.Value / 4d / SignalsList.Items.Count * int.Parse(SamplingIntervalSelection.SelectedItem.ToString(), CultureInfo.InvariantCulture) / 1000000;
            }
            catch
            {
                logDuration = 0;
            }
            LoggerPropsText.Text = string.Format(CultureInfo.InvariantCulture, "{0} {1}", loc?.GetTranslation("MonSignalsView.DataLoggingSpec"), Math.Round(logDuration * 1000) / 1000);
        }
    }

    /// <summary>
    /// A logger channel's entry in the view's channel table (declared in DataloggerView.cs; no built
    /// piece reads its members).
    /// </summary>
    public class DataloggerChannelData
    {
    }
}
