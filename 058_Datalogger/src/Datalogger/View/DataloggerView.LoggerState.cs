/*
 * Turns the selected data logger's settings and status into display text and sets which of this
 * view's controls are enabled or visible. Both update methods read the selected logger's index,
 * map it through _dictChannel to a command, and ask the DataloggerViewModel held in DataContext
 * for its properties, configuration, status or trigger settings. If no logger is selected, both
 * return early and leave the display as it was. updateDataloggerConfigInfo also stores TimeLevel
 * from the configuration. GetSignalName formats a packed signal address, and ShowTriggerFields
 * sets up the trigger input controls for a chosen TriggerType.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Datalogger.ViewModel;
using Core.Bluetooth;
using Core.Lib.BaseClass;
using Core.Lib.Localization;
using Core.Lib.Interface;

namespace Datalogger.View
{
    public partial class DataloggerView : UserControl, IView
    {
        // Builds a readable name for a signal address
        private string GetSignalName(uint signalAddr)
        {
            // Address 0 means no signal, so it is shown as a dash without looking up any
            // parameter.
            if (signalAddr == 0)
            {
                return "-";
            }

            var vm = this.DataContext as DataloggerViewModel;
            // The address packs group and index: the bits above the low 8 hold the group and the
            // low 8 bits hold the index. For example, 786 (0x312) gives group 3 and index 18.
            int group = (int)signalAddr / 256;
            int index = (int)signalAddr & 255;
            ParameterDTO parameter;

            // Parameters are looked up over Bluetooth or through the server, depending on the view
            // model's IsBluetoothDrive flag.
            if (vm.IsBluetoothDrive)
            {
                parameter = _bluetoothConnection.TestParameter(vm.Channel, vm.Node, group, index);
            }
            else
            {
                parameter = _server.TestParameter(vm.Channel, vm.Node, group, index);
            }

            // When no parameter is found, the name is built from the raw address alone, so 786
            // becomes "Signal 3.18".
            if (parameter == null)
            {
                string signalName = "Signal ";
                return string.Concat(signalName, (signalAddr / 256).ToString(), ".", (signalAddr & 255).ToString());
            }

            // A found parameter is shown as group.index followed by its name, for example "3.18"
            // and then the name.
            return string.Format("{0}.{1} {2}", parameter.Group, parameter.Index, parameter.Name);
        }

        private void updateDataloggerConfigInfo()
        {
            var vm = this.DataContext as DataloggerViewModel;
            string loggerProps = "";
            DataloggerProperties dLogProps = new DataloggerProperties();
            DataloggerConfiguration dLogConf = new DataloggerConfiguration();
            // A negative index means no logger is selected, so the displayed text and TimeLevel
            // keep their previous values.
            int dLoggerIndex = GetSelectedLoggerIndex();

            if (dLoggerIndex < 0)
            {
                return;
            }

            // Both dLogProps and dLogConf are filled by reference from the command of the selected
            // channel.
            vm.loggerConfContainer.getConfiguration(_dictChannel[(uint)dLoggerIndex].command, ref dLogProps, ref dLogConf);

            double logDuration = 0;
            try
            {
                // The estimated duration takes the buffer size times the multiplier, divides by 4
                // and by the number of signals, multiplies by the sampling interval, and divides
                // by 1000000. For example, 4000 × 2 = 8000, then 8000 / 4 = 2000, then 2000 / 2
                // signals = 1000, then 1000 × 100 = 100000, then 100000 / 1000000 = 0.1.
                long? totalBufferSize = dLogProps.BufferSize * this.intervalMultiplier.Value;
                logDuration = totalBufferSize.Value / 4d / this.SignalsList.Items.Count * int.Parse(this.SamplingIntervalSelection.SelectedItem.ToString(), CultureInfo.InvariantCulture) / 1000000;
            }
            catch
            {
                // Any exception here, such as a missing interval selection or interval text that
                // cannot be parsed, shows a duration of 0.
                logDuration = 0;
            }
            var msg = loc.GetTranslation("MonSignalsView.DataLoggingSpec");
            // The duration is rounded to three decimals and always formatted with a dot, so
            // 0.12345 is shown as 0.123.
            loggerProps = string.Format(CultureInfo.InvariantCulture, "{0} {1}", msg, Math.Round(logDuration * 1000) / 1000);

            LoggerPropsText.Text = loggerProps;

            // A fresh list is assigned before getProps so that TimeLevels is not null when its
            // Count is checked below.
            dLogProps.TimeLevels = new List<uint>();
            vm.loggerConfContainer.getProps((uint)dLoggerIndex, ref dLogProps);

            // TimeLevel indexes TimeLevels, so it must be below the count or the indexing would
            // throw.
            if (dLogProps.TimeLevels.Count <= dLogConf.TimeLevel)
            {
                TimeLevel = 1000000; // Fallback if info is invalid
                return;
            }
            else
            {
                // TimeLevel is the product of the multiplier, the bytes per sample and the
                // selected time level entry. For example, 2 × 4 × 125 = 1000.
                TimeLevel = dLogConf.Multiplier * dLogConf.BytesPerSample * dLogProps.TimeLevels[(int)dLogConf.TimeLevel];
            }
        }

        // Function which gets called when timestamps arrived
        private void DataLoggerStatusUpdate() 
        {
            var vm = this.DataContext as DataloggerViewModel;
            DataloggerStatus dLogStatus;
            TriggerSettings dLogTrigger = new TriggerSettings();
            string loggerInfo = "";

            int dLoggerIndex = GetSelectedLoggerIndex();
            if (dLoggerIndex < 0)
            {
                return;
            }
            // The status is fetched fresh on each call, using the command of the currently
            // selected logger.
            dLogStatus = vm.DataLoggerStatus(_dictChannel[(uint)dLoggerIndex].command);

            //
            //  Modify GUI depending on data.
            //
            if (dLogStatus.Running)
            {
                // While the logger runs, starting it, showing data and applying a configuration
                // are blocked, and only stopping and manual triggering are allowed. When it is
                // stopped, each of these is reversed.
                this.DLogStart.IsEnabled = false;
                this.DLogStop.IsEnabled = true;
                this.DLogTrigger.IsEnabled = true;
                this.DlogShowData.IsEnabled = false;
                this.ApplyConfig.IsEnabled = false;
            }
            else
            {
                this.DLogStart.IsEnabled = true;
                this.DLogStop.IsEnabled = false;
                this.DLogTrigger.IsEnabled = false;
                this.DlogShowData.IsEnabled = true;
                this.ApplyConfig.IsEnabled = true;
            }

            if (dLogStatus.Running)
            {
                // Each status line is appended with a trailing newline, so the lines stack in
                // LoggerInfoText.
                loggerInfo = $"{loggerInfo}{loc.GetTranslation("MonSignalsView.Running")}\n";
            }
            else
            {
                loggerInfo = $"{loggerInfo}{loc.GetTranslation("MonSignalsView.Stopped")}\n";
            }

            if (dLogStatus.Triggered)
            {
                // By default the trigger source is shown as its number, but it is replaced by the
                // trigger type name when settings exist for that source.
                string triggeredBy = dLogStatus.TriggeredBy.ToString(CultureInfo.InvariantCulture);

                if (vm.loggerConfContainer.getTriggerSettings(dLogStatus.TriggeredBy, ref dLogTrigger))
                {
                    triggeredBy = dLogTrigger.Type.ToString();
                }
                loggerInfo = $"{loggerInfo}{string.Format(loc.GetTranslation("MonSignalsView.TriggeredBy"), triggeredBy)}\n";

                // A start time equal to midnight on 1 January 1980 is shown as "Invalid". Any
                // other start time uses the "u" pattern, yyyy-MM-dd HH:mm:ssZ.
                if (dLogStatus.StartTime.CompareTo(new DateTime(1980, 1, 1)) != 0)
                {
                    loggerInfo = $"{loggerInfo}{string.Format(loc.GetTranslation("MonSignalsView.StartTime"), dLogStatus.StartTime.ToString("u", System.Globalization.CultureInfo.InvariantCulture))}\n";
                }
                else
                {
                    loggerInfo = $"{loggerInfo}{string.Format(loc.GetTranslation("MonSignalsView.StartTime"), "Invalid")}\n";
                }
                if (dLogStatus.StopTime.CompareTo(new DateTime(1980, 1, 1)) != 0)
                {
                    // The stop time is the last line, so no newline follows it.
                    loggerInfo = $"{loggerInfo}{string.Format(loc.GetTranslation("MonSignalsView.StopTime"), dLogStatus.StopTime.ToString("u", System.Globalization.CultureInfo.InvariantCulture))}";
                }
                else
                {
                    loggerInfo = $"{loggerInfo}{string.Format(loc.GetTranslation("MonSignalsView.StopTime"), "Invalid")}";
                }
            }
            // When the logger has not triggered, only the running or stopped line is shown.
            this.LoggerInfoText.Text = loggerInfo;
        }

        private void ShowTriggerFields(TriggerType element) 
        {
            // Trigger types not listed here leave every control in its previous state.
            switch (element)
            {
                // no trigger input needed
                case TriggerType.Event:
                case TriggerType.AndEvent:
                case TriggerType.ON:
                case TriggerType.OFF:
                    // These trigger types need no signal, level, hysteresis or time level, so
                    // those inputs are disabled, the bit editors and time level controls are
                    // hidden, and the labels are cleared.
                    this.TriggerSignal.IsEnabled = false;
                    this.TriggerLevel.IsEnabled = false;
                    this.TriggerHysteresis.IsEnabled = false;
                    this.AddSignalButton.IsEnabled = false;
                    this.labelTriggerLevel.Content = "";
                    this.labelTriggerHyst.Content = "";
                    this.BitEditLevel.IsEnabled = false;
                    this.BitEditHysteresis.IsEnabled = false;
                    this.BitEditLevel.Visibility = Visibility.Hidden;
                    this.BitEditHysteresis.Visibility = Visibility.Hidden;
                    this.TriggerTimelevel.IsEnabled = false;
                    this.TriggerTimelevel.Visibility = Visibility.Hidden;
                    this.TriggerTimelevelTxt.Visibility = Visibility.Hidden;
                    break;

                // signal trigger with level and hysteresis
                case TriggerType.BelowLevel:
                case TriggerType.AboveLevel:
                    // Level triggers take a signal and numeric level and hysteresis values, so the
                    // bit editors stay hidden while the time level controls are shown.
                    this.TriggerSignal.IsEnabled = true;
                    this.TriggerLevel.IsEnabled = true;
                    this.TriggerHysteresis.IsEnabled = true;
                    this.labelTriggerLevel.Content = loc.GetTranslation("MonSignalsView.TriggerLevel");
                    this.labelTriggerHyst.Content = loc.GetTranslation("MonSignalsView.TriggerHyst");
                    this.AddSignalButton.IsEnabled = true;
                    this.BitEditLevel.IsEnabled = false;
                    this.BitEditHysteresis.IsEnabled = false;
                    this.BitEditLevel.Visibility = Visibility.Hidden;
                    this.BitEditHysteresis.Visibility = Visibility.Hidden;
                    this.TriggerTimelevel.IsEnabled = true;
                    this.TriggerTimelevel.Visibility = Visibility.Visible;
                    this.TriggerTimelevelTxt.Visibility = Visibility.Visible;
                    break;

                // bit mask trigger
                case TriggerType.AndMaskPattern:
                    // The mask trigger reuses the level and hysteresis fields as a bit mask and a
                    // change mask, relabels them, and shows the bit editors for entering them.
                    this.TriggerSignal.IsEnabled = true;
                    this.TriggerLevel.IsEnabled = true;
                    this.TriggerHysteresis.IsEnabled = true;
                    this.labelTriggerLevel.Content = loc.GetTranslation("MonSignalsView.TriggerBitMask");
                    this.labelTriggerHyst.Content = loc.GetTranslation("MonSignalsView.TriggerChangeMask");
                    this.AddSignalButton.IsEnabled = true;
                    this.BitEditLevel.IsEnabled = true;
                    this.BitEditHysteresis.IsEnabled = true;
                    this.BitEditLevel.Visibility = Visibility.Visible;
                    this.BitEditHysteresis.Visibility = Visibility.Visible;
                    this.TriggerTimelevel.IsEnabled = true;
                    this.TriggerTimelevel.Visibility = Visibility.Visible;
                    this.TriggerTimelevelTxt.Visibility = Visibility.Visible;
                    break;
            }
        }
    }
}
