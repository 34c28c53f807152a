/*
 * Click handlers behind the datalogger view turn control values into datalogger configuration and
 * trigger settings, and open dialogs for choosing a trigger signal and editing bitmask bits. Each
 * handler casts DataContext to DataloggerViewModel and works on its loggerConfContainer the same
 * way: get the current record, overwrite fields from the controls, then set it back. A signal is
 * identified by drive id times 256 plus parameter id; the configuration handler builds that value
 * and the bit editor splits it apart again. Both write handlers then push the change and send
 * DatalogCmd_GetDataloggerState, so the view model can learn the logger's state afterwards.
 */
using ActiproSoftware.Windows.Controls;
using Core.Bluetooth;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Modules.ParameterBrowser.ViewModel;
using Datalogger.ViewModel;
using Unity;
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
    public partial class DataloggerView
    {
        private void efDFGrwYt(object sender, RoutedEventArgs e)
        {
            // Lets the user pick a trigger signal, limiting the selection dialog to the drive
            // currently chosen in the view model.
            var viewModel = (DataloggerViewModel)DataContext;
            var selectionViewModel = xd8u7Rn9a3.Resolve<DriveParameterSelectionViewModel>();
            List<ParameterBaseDTO> patternsWithSelection = new List<ParameterBaseDTO>();
            IUiDrive drive = null;
            // There is no break, so if several drives match both the id and the PCB serial, the
            // last one is kept.
            foreach (var d in selectionViewModel.Drives)
            {
                if (viewModel.SelectedDrive != d.Id)
                    continue;
                else if (viewModel.SelectedPcb != d.PcbSn)
                    continue;
                drive = d;
            }
            // Replaces the shared selection view model's drive list with just the matching drive,
            // or with an empty list when none matched.
            selectionViewModel.Drives = new List<IUiDrive>();
            if (drive != null)
                selectionViewModel.Drives.Add(drive);
            selectionViewModel.CloseWindow(false);
            // Starts from an empty list and passes 1 and false to the dialog; only the first
            // returned entry is used below, and only when it is a ParameterDTO.
            patternsWithSelection = selectionViewModel.ShowParameterSelectionDialog((Window)this.Parent, patternsWithSelection, 1, false);
            if (patternsWithSelection != null && patternsWithSelection.Count > 0)
            {
                if (patternsWithSelection[0] is ParameterDTO parameter)
                {
                    TriggerSignal.Text = bbrkkX33l(parameter.DriveId, parameter.DataId);
                    d4J8cEVOp(parameter.DriveId, parameter.DataId);
                }
            }
            // Runs whether or not a parameter was chosen.
            mB8jweN5w();
        }

        private void mDBVc2ecW(object sender, RoutedEventArgs e)
        {
            try
            {
                var ViewModel = (DataloggerViewModel)DataContext;
                // A negative index means no datalogger is selected, and nothing is written.
                var ix = IShP4vjKQ();

                if (ix >= 0)
                {

                    DataloggerConfiguration config = new DataloggerConfiguration();
                    ViewModel.loggerConfContainer.getConf((uint)ix, ref config);

                    DataloggerProperties prop = new DataloggerProperties
                    {
                        TimeLevels = new List<uint>()
                    };
                    ViewModel.loggerConfContainer.getProps((uint)ix, ref prop);

                    // Stores the position of the chosen interval within TimeLevels, not the
                    // interval itself; if no level matches, SelectedTimeSlot keeps the value read
                    // from the container.
                    for (int i = 0; i < prop.TimeLevels.Count; i++)
                    {
                        if ((uint)SamplingIntervalSelection.SelectedItem == prop.TimeLevels[i])
                        {
                            config.SelectedTimeSlot = (uint)i;
                            break;
                        }
                    }

                    // The multiplier is truncated to 16 bits by the ushort cast.
                    config.SelectedMultiplier = (ushort)intervalMultiplier.Value;

                    // build singallist
                    config.SignalTable.Clear();
                    DataLoggerSignal singal = new DataLoggerSignal();
                    foreach (string item in SignalsList.Items)
                    {
                        singal.Type = 1;
                        singal.Id = 0;
                        // Each list entry starts with "drive.parameter" followed by a space. An
                        // entry with no space makes Substring throw, which the outer catch reports
                        // as an error.
                        var dataSet = item.Substring(0, item.IndexOf(' ')).Split('.');
                        uint DriveId = 0;
                        uint ParameterId = 0;
                        DriveId = Convert.ToUInt32(dataSet[0]);
                        ParameterId = Convert.ToUInt32(dataSet[1]);
                        // Encodes the signal id, for example "2.5 ..." gives 2 * 256 + 5 = 517.
                        singal.Id = DriveId * 256 + ParameterId;
                        config.SignalTable.Add(singal);
                    }

                    uint PostTrigger = 0;
                    // An empty or non-numeric post-trigger count falls back to 0 samples.
                    if (!string.IsNullOrEmpty((string)PostTriggerCount.Value))
                        try
                        {
                            PostTrigger = Convert.ToUInt32(PostTriggerCount.Value);
                        }
                        catch
                        {
                            PostTrigger = 0;
                        }
                    config.PostTriggerSamples = PostTrigger;

                    // The configuration must be stored in the container before
                    // DatalogSetConfiguration sends it for index ix.
                    ViewModel.loggerConfContainer.setConf((uint)ix, ref config);

                    ViewModel.DatalogSetConfiguration((uint)ix);
                    ViewModel.DatalogCommandSend((uint)ix, DataloggerCommand.DatalogCmd_GetDataloggerState);
                    // Stores the product of high-speed rate, downsampling and chosen interval, for
                    // example 1000 * 2 * 4 = 8000. It is uint arithmetic, so it wraps on overflow.
                    VPqut86Df0 =
                        (config.HighSpeedSampleRate * config.HighSpeedDownsampling *
                         (uint)SamplingIntervalSelection.SelectedItem);
                }
            }
            catch (Exception ex)
            {
                MessageBoxHandler.Instance.Error($"{loc.Translate(82)}\n{ErrorLogger.StringFromException(ex)}");
            }
        }

        private void uruU6AklS(object sender, RoutedEventArgs e)
        {
            var ViewModel = (DataloggerViewModel)DataContext;
            if (TriggerIndex.SelectedItem == null)
                return;

            var ix = IShP4vjKQ();
            if (ix >= 0)
            {
                // Trigger settings are rejected while this datalogger reports it is running.
                DataloggerStatus status = ViewModel.GetDataloggerStatus(kT9uWbE6kK[(uint)ix].dWfbt30g3v);
                if (status.Running)
                {
                    MessageBoxHandler.Instance.Error(loc.Translate(103));
                    return;
                }
            }

            var triggerIndex = (uint)TriggerIndex.SelectedItem;
            TriggerSettings triggerSettings = new TriggerSettings();

            // Stops silently if the container has no settings for this trigger index.
            if (!ViewModel.loggerConfContainer.getTriggerSettings(triggerIndex, ref triggerSettings))
                return;

            triggerSettings.TriggerType = (TriggerType)TriggerTypeSel.SelectedItem;
            // Saving always enables the trigger.
            triggerSettings.Enabled = 1;

            TriggerProperties triggerProperties = new TriggerProperties();
            ViewModel.loggerConfContainer.getTriggerProperties(triggerIndex, ref triggerProperties);
            triggerSettings.TriggerTimeLevel = (uint)TriggerTimelevel.SelectedItem;

            var signalIndex = cZAD2Q4Qv();
            // A negative result means no signal slot is selected.
            if (signalIndex < 0)
            {
                MessageBoxHandler.Instance.Error(loc.Translate(104));
                return;
            }
            triggerSettings.SignalIndex = (uint)signalIndex;

            var triggerType = triggerSettings.TriggerType;
            bool readLevels = false;

            if (triggerType == TriggerType.TT_LEVEL_ABOVE || triggerType == TriggerType.TT_LEVEL_BELOW)
            {
                var signal = iocBvLkRG();
                // The signal is unsigned, so this rejects only a zero id, meaning no signal was
                // chosen.
                if (signal <= 0)
                {
                    MessageBoxHandler.Instance.Error(loc.Translate(105));
                    return;
                }
                triggerSettings.TriggerSignal = signal;

                var level = (string)TriggerLevel.Value;
                // If the level text fails this check, the method returns without a message of its
                // own.
                if (!SFYMFc9LR(triggerSettings.TriggerSignal, triggerSettings.TriggerType, level))
                    return;
                triggerSettings.Scaled = 1;
                readLevels = true;
            }
            else if (triggerType == TriggerType.TT_TIME)
            {
                // no trigger level needed
                triggerSettings.TriggerLevel = 0;
            }
            else if (triggerType == TriggerType.TT_BITMASK)
            {
                readLevels = true;
            }

            // Level and hysteresis are parsed only for level and bitmask triggers. Time triggers
            // use level 0, and any other type keeps the stored values.
            if (readLevels)
            {
                try
                {
                    if (triggerSettings.TriggerType == TriggerType.TT_BITMASK)
                    {
                        // Bitmask values are read as hexadecimal, so "FF" becomes 255.
                        triggerSettings.TriggerLevel = Convert.ToUInt32((string)TriggerLevel.Value, 16);
                        triggerSettings.TriggerHysteresis = Convert.ToUInt32((string)TriggerHysteresis.Value, 16);
                    }
                    else
                    {
                        // Analog values follow the current culture, so under a comma-decimal
                        // culture "1,5" is read as 1.5.
                        triggerSettings.TriggerLevel = Convert.ToDouble(TriggerLevel.Value, CultureInfo.CurrentCulture);
                        triggerSettings.TriggerHysteresis = Convert.ToDouble(TriggerHysteresis.Value, CultureInfo.CurrentCulture);
                    }
                }
                catch
                {
                    MessageBoxHandler.Instance.Error(loc.Translate(101));
                    return;
                }
            }

            // Order matters: the container is updated first, then UpdateTriggerSettings sends it,
            // then the state is requested for the datalogger that owns this trigger.
            ViewModel.loggerConfContainer.setTriggerSettings(triggerIndex, ref triggerSettings);
            ViewModel.UpdateTriggerSettings(triggerIndex);
            ViewModel.DatalogCommandSend(triggerSettings.DataloggerIndex, DataloggerCommand.DatalogCmd_GetDataloggerState);
            IJWuvH92rZ(false);
        }

        private void DeBm2nS2T(object sender, RoutedEventArgs e)
        {
            // Opens a 32-bit editor for the hysteresis value and writes the result back as text.
            uint signal = 0, CurrVal = 0;

            if (TriggerTypeSel.SelectedItem == null)
                return;

            var triggerType = (TriggerType)TriggerTypeSel.SelectedItem;
            signal = iocBvLkRG();
            // This conversion runs outside the try block, so any exception it throws is not caught
            // here.
            CurrVal = mB7gxM8Gi(signal, triggerType, (string)TriggerHysteresis.Value);
            // Splits the encoded signal id: 517 gives drive 2 and parameter 5.
            var driveId = (int)signal / 256;
            var parameterId = (int)signal & 0xff;
            var eor7hUNmfH = (DataloggerViewModel)DataContext;

            try
            {
                List<string> bitNames = new List<string>();
                // Bit names come from the Bluetooth connection's parameters, or otherwise from the
                // drive that matches the selected PCB and drive.
                if (eor7hUNmfH.UseBluetooth)
                    bitNames = ((IDriveParameter)SZ3uaX9Zku.Connection.Parameters.GetParameter(driveId, parameterId).Data).BitNames;
                else
                    bitNames = ((IDriveParameter)eCjuEiq4xP.GetDrive(eor7hUNmfH.SelectedPcb, eor7hUNmfH.SelectedDrive).Parameters.GetParameter(driveId, parameterId).Data).BitNames;

                BitEditWindow.BitEditWnd BWnd = new BitEditWindow.BitEditWnd(loc, 32, CurrVal, bitNames)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = this.Parent as Window,
                    Title = this.loc.Translate(116)
                };

                bool? DlgResult = null;

                DlgResult = BWnd.ShowDialog();

                // Only an OK result changes the field; cancelling leaves the text as it was.
                if (DlgResult == true)
                    TriggerHysteresis.Text = P9koLw5xS(signal, triggerType, BWnd.Value);
            }
            catch
            {
                MessageBoxHandler.Instance.Error(loc.Translate(102));
            }
        }
    }
}
