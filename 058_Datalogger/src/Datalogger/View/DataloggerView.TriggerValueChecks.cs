/*
 * Code-behind helpers for the datalogger view that connect the logger selection, the signal list
 * and the trigger editor to DataloggerViewModel. The selected logger's serial-number text is
 * looked up in kT9uWbE6kK to get a numeric logger id. Adding a signal uses that id and the
 * logger's start time. Changing the trigger combo box reloads trigger properties and settings from
 * loggerConfContainer into the editor controls. Entered trigger values are checked against the
 * value range of the parameter that the packed signal number refers to. Helpers also set input
 * masks per trigger type and split a signal number into object id and sub-index.
 */
#pragma warning disable CS1591

namespace Datalogger.View
{
    using ActiproSoftware.Windows.Controls.Editors;
    using Core.Bluetooth;
    using Core.Lib.Interface;
    using Core.Lib.Localization;
    using Datalogger.ViewModel;
    public partial class DataloggerView : System.Windows.Controls.UserControl, Core.Lib.Interface.IView, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Walks kT9uWbE6kK.Values and returns the loggerId of the first entry whose
        /// loggerSerialNumber matches the selected item's text. It returns -1 when nothing is
        /// selected, the dictionary is null, or no entry matches, and callers treat any negative
        /// result as no logger.
        /// </summary>
        private int selectedLoggerId()
        {
            if( LoggerSelection.SelectedItem == null )
                return -1;
            if( kT9uWbE6kK == null )
                return -1;
            string selCANid = LoggerSelection.SelectedItem.ToString();
            foreach( var item in kT9uWbE6kK.Values )
            {
                // The third argument true makes the comparison case-insensitive, so "ab12" matches
                // "AB12".
                if( string.Compare(item.loggerSerialNumber, selCANid, true) == 0 )
                {
                    return (int)item.loggerId;
                }
            }
            return -1;
        }
        /// <summary>
        /// Does the same case-insensitive serial-number search on a caller-supplied string, but
        /// returns the dictionary key instead of the entry's loggerId field.
        /// </summary>
        private int getLocIdByCANid(string CANid)
        {
            if( kT9uWbE6kK == null )
                return -1;
            foreach( var loggerId in kT9uWbE6kK.Keys )
            {
                if( string.Compare(kT9uWbE6kK[loggerId].loggerSerialNumber, CANid, true) == 0 )
                {
                    return (int)loggerId;
                }
            }
            return -1;
        }
        /// <summary>
        /// Click handler that adds a signal for the selected logger and does nothing when no logger
        /// matches the selection.
        /// </summary>
        private void AddSignal(object sender, System.Windows.RoutedEventArgs e)
        {
            var viewModel = (DataloggerViewModel)this.DataContext;

            int loggerId = selectedLoggerId();
            if( loggerId >= 0 )
            {
                // use current time if no logger is selected
                System.DateTime time = System.DateTime.Now;

                // The returned id is used directly as the key into kT9uWbE6kK to read that
                // logger's status from the view model.
                int selectedId = selectedLoggerId();
                if( selectedId >= 0 )
                {
                    // use the start time of the selected datalogger
                    Core.Lib.BaseClass.DataloggerStatus status = viewModel.getDataloggerStatus(kT9uWbE6kK[(uint)selectedId].loggerId);
                    time = status.StartTime;
                }

                // The logger id is narrowed to ushort for the view model call.
                viewModel.addSignalGetByteArray(eCjuEiq4xP, (ushort)loggerId, time);
            }
        }
        private void SignalsList_PreviewKeyDown_1(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Delete selected item when key Delete is pressed during preview key down event
            if( e.Key == System.Windows.Input.Key.Delete )
            {
                // The bounds check also covers SelectedIndex being -1 when no row is selected.
                int i = SignalsList.SelectedIndex;
                if( i >= 0 && i < SignalsList.Items.Count )
                {
                    SignalsList.Items.RemoveAt(i);
                    // If the last row was removed, the selection moves to the new last row. For
                    // example, with 3 items and index 2 removed, the count becomes 2 and i becomes
                    // 1. Removing the only item gives -1, which clears the selection.
                    if( i == SignalsList.Items.Count )
                        i--;
                    SignalsList.SelectedIndex = i;
                }
            }
        }
        private void loggerTriggerChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var triggercb = sender as System.Windows.Controls.ComboBox;
            if( triggercb == null )
                return;

            object loggerItem = triggercb.SelectedItem;
            if( loggerItem == null )
                return;

            var viewModel = (DataloggerViewModel)this.DataContext;
            var properties = new Core.Lib.BaseClass.TriggerProperties();
            // The selected item is unboxed as uint, so the combo box must hold uint values or this
            // cast throws.
            viewModel.loggerConfContainer.getTriggerProperties((uint)loggerItem, ref properties);

            TriggerTypeSel.IsEnabled = false;
            TriggerTimelevel.IsEnabled= false;
            TriggerSignal.IsEnabled = false;
            TriggerLevel.IsEnabled = false;
            TriggerHysteresis.IsEnabled = false;
            AddSignalButton.IsEnabled = false;
            fillTriggerTypes(properties);
            fillTimelevels(properties);
            var settings = new Core.Lib.BaseClass.TriggerSettings();
            viewModel.loggerConfContainer.getTriggerSettings((uint)loggerItem, ref settings);

            // A TimeLevel of 0 or one past the end of TimeLevels falls back to entry 0. For
            // example, TimeLevel 3 with two levels selects index 0. TimeLevels must therefore
            // contain at least one entry.
            if( settings.TimeLevel != 0u && settings.TimeLevel < properties.TimeLevels.LongLength )
                TriggerTimelevel.SelectedItem = properties.TimeLevels[(int)settings.TimeLevel];
            else
                TriggerTimelevel.SelectedItem = properties.TimeLevels[0];

            TriggerTypeSel.SelectedItem = settings.TriggerType;
            TriggerSignal.Text = string.Empty;
            TriggerLevel.Text = "";
            TriggerHysteresis.Text = "";
            TriggerSignal.Text = getSignalName(settings.Signalvalue);
            TriggerLevel.Text = formatTriggerValue(settings.Signalvalue, settings.TriggerType, settings.Level);
            TriggerHysteresis.Text = formatTriggerValue(settings.Signalvalue, settings.TriggerType, settings.Hysteresis);

            TriggerTypeSel.IsEnabled = true;
            TriggerTimelevel.IsEnabled = true;
            TriggerSignal.IsEnabled = true;
            TriggerLevel.IsEnabled = true;
            TriggerHysteresis.IsEnabled = true;
            AddSignalButton.IsEnabled = true;
            // Runs only after all trigger controls have been filled and re-enabled.
            setTriggerType(settings.TriggerType);
        }
        /// <summary>
        /// Returns true only when value parses and lies within the parameter's value range; it does
        /// not store the value. A signal of 0 or a parameter that cannot be found gives false.
        /// </summary>
        private bool convertTriggerValue(uint signal, Core.Lib.BaseClass.TriggerType triggerType, string value)
        {
            bool success = false;
            if( signal == 0u )
                return success;

            var viewModel = (DataloggerViewModel)this.DataContext;
            // The upper bits hold the object id and the low byte holds the sub-index. For example,
            // 0x1234 (4660) gives id 4660/256 = 18 (0x12) and idx 0x34 (52).
            int id = (int)signal / 256;
            int idx = (int)signal & 0xff;
            Core.Lib.BaseClass.ParameterDTO data;
            // A Bluetooth connection reads the parameter from SZ3uaX9Zku; otherwise eCjuEiq4xP is
            // asked using the active node and logger.
            if( viewModel.IsBluetoothConnection )
                data = SZ3uaX9Zku.getParameter(viewModel.ActiveNode, viewModel.ActiveLogger, id, idx);
            else
                data = eCjuEiq4xP.getParameter(viewModel.ActiveNode, viewModel.ActiveLogger, id, idx);
            if( data == null )
                return success;

            double valParsed;
            if( triggerType == Core.Lib.BaseClass.TriggerType.Hex )
            {
                uint valAsUint;
                try
                {
                    // The first two characters are dropped before the hex parse, so "0x1F" becomes
                    // "1F", which is 31. A string shorter than two characters or invalid hex
                    // throws, is caught, and returns false without showing a message.
                    value = value.Substring(2);
                    valAsUint = uint.Parse(value, System.Globalization.NumberStyles.HexNumber);
                }
                catch
                {
                    return success;
                }
                valParsed = valAsUint;
            }
            else if( !double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo, out valParsed) )
            {
                System.Windows.MessageBox.Show(this.loc.GetLocalizationString("TRANS_WRONG_FORMAT"));
                return success;
            }

            // A null bound means that side of the range is not checked.
            double? minValue;
            double? maxValue;
            if( viewModel.IsBluetoothConnection )
            {
                minValue = SZ3uaX9Zku.EcuFile.ObjectDictionary.getObject(id, idx).ValueRange.Minimum;
                maxValue = SZ3uaX9Zku.EcuFile.ObjectDictionary.getObject(id, idx).ValueRange.Maximum;
            }
            else
            {
                minValue = eCjuEiq4xP.getEcuFile(viewModel.ActiveNode, viewModel.ActiveLogger).ObjectDictionary.getObject(id, idx).ValueRange.Minimum;
                maxValue = eCjuEiq4xP.getEcuFile(viewModel.ActiveNode, viewModel.ActiveLogger).ObjectDictionary.getObject(id, idx).ValueRange.Maximum;
            }

            // Shows a message containing the violated minimum and rejects the value. Hex triggers
            // display the bound cast to uint.
            if( minValue.HasValue && valParsed < minValue.Value )
            {
                string displayErr = "";
                if( triggerType == Core.Lib.BaseClass.TriggerType.Hex )
                    displayErr = "" + ((uint)minValue.Value).ToString("");
                else
                    displayErr = minValue.ToString();
                System.Windows.MessageBox.Show(this.loc.GetLocalizationString("").Replace("{0}", displayErr));
                return false;
            }
            if( maxValue.HasValue && valParsed > maxValue.Value )
            {
                string displayErr = "";
                if( triggerType == Core.Lib.BaseClass.TriggerType.Hex )
                    displayErr = "" + ((uint)maxValue.Value).ToString("");
                else
                    displayErr = maxValue.ToString();
                System.Windows.MessageBox.Show(this.loc.GetLocalizationString("").Replace("{0}", displayErr));
                return false;
            }

            success = true;
            return success;
        }
        /// <summary>
        /// The parameter is a TriggerType. Double and Float share one level mask, and trigger types
        /// not listed in the switch get empty masks for both fields.
        /// </summary>
        private void SetTriggerProperties(Core.Lib.BaseClass.TriggerType timelevel)
        {
            string levelMask = "";
            string hysteresisMask = "";
            switch( timelevel )
            {
                case Core.Lib.BaseClass.TriggerType.Double:
                case Core.Lib.BaseClass.TriggerType.Float:
                    levelMask = "-999999.00000";
                    hysteresisMask = "";
                    break;
                case Core.Lib.BaseClass.TriggerType.Hex:
                    levelMask = "";
                    hysteresisMask = levelMask;
                    break;
            }
            TriggerLevel.Mask = levelMask;
            TriggerHysteresis.Mask = hysteresisMask;
        }
        /// <summary>
        /// Splits the signal with the same id/index packing as convertTriggerValue, then selects
        /// that object.
        /// </summary>
        private void selectSignal(uint signal)
        {
            int id = (int)signal / 256;
            int index = (int)signal & 0xff;
            selectObject(id, index);
        }
    }
}
#pragma warning restore CS1591
