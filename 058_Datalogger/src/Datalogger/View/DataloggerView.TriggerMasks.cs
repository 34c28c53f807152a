/*
 * Configures the trigger level and hysteresis input masks from the data type of the selected
 * trigger signal, and converts trigger values between their stored unsigned form and the text
 * shown in the view. A trigger signal is packed as channel * 256 + parameter, so the low byte is
 * the parameter and the rest is the channel. Every lookup checks the view model's IsConnected
 * flag: disconnected code reads parameters and drives through eCjuEiq4xP, connected code through
 * SZ3uaX9Zku. Numeric text is scaled by 10 to the power of the parameter's format Scale when it is
 * turned into trigger data.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Globalization;
using Core.Lib.Interface;
using Datalogger.ViewModel;
using Core.Bluetooth;
using Core.Lib;
using Core.Lib.Localization;
using Core.Lib.BaseClass;

namespace Datalogger.View
{
    /// <summary>
    /// Interaction logic for DataloggerView.xaml
    /// </summary>
    public partial class DataloggerView : UserControl, IView
    {
        /// <summary>
        /// Returns true only when a mask could be chosen for the parameter's data type. The
        /// DoubleWord trigger type returns true early and leaves both masks unchanged. Channel 0
        /// returns false, also without touching the masks.
        /// </summary>
        private bool SetTriggerHysteresis(int channel, int parameter)
        {
            bool retVal = false;
            // Both masks start at the OFF value, so any unmatched data type or a missing parameter
            // ends with both fields using the OFF mask and a false result.
            string strVal = "LFO_DATALOGGER_UINT8_OFF";
            string hystVal = "LFO_DATALOGGER_UINT8_OFF";

            if (TriggerTypeSel.SelectedItem != null && (TriggerType)TriggerTypeSel.SelectedItem == TriggerType.DoubleWord)
            {
                // The DoubleWord path hands the selected type to YN1fCw3xL and skips the parameter
                // lookup entirely.
                YN1fCw3xL((TriggerType)TriggerTypeSel.SelectedItem);
                return true;
            }

            var vm = (DataloggerViewModel)DataContext;

            if (channel == 0)
            {
                return retVal;
            }

            ParameterDTO param = null;
            if (!vm.IsConnected)
            {
                param = eCjuEiq4xP.LoadConfigParameter(vm.DriveName, vm.DriveType, channel, parameter);
            }
            else
            {
                param = SZ3uaX9Zku.GetParameter(vm.DriveName, vm.DriveType, channel, parameter);
            }

            if (param != null)
            {
                IDeviceDrive drive;

                if (!vm.IsConnected)
                {
                    drive = eCjuEiq4xP.GetDrives(vm.DriveName, vm.DriveType);
                }
                else
                {
                    drive = SZ3uaX9Zku.Drive;
                }

                // The data type is read from the drive's own parameter list rather than from the
                // returned ParameterDTO.
                DriveParameterType paramType = drive.Parameters.GetParameter(channel, parameter).DataType;
                switch (paramType)
                {
                    case DriveParameterType.DP_INT8:
                    case DriveParameterType.DP_INT16:
                        strVal = "LFO_DATALOGGER_INT8_DEF";
                        // Only the signed types get a hysteresis mask that differs from the level
                        // mask. Every other matched type reuses the level mask for hysteresis.
                        hystVal = "LFO_DATALOGGER_INT8_HYST";
                        retVal = true;
                        break;
                    case DriveParameterType.DP_UINT8:
                    case DriveParameterType.DP_BITFIELD:
                        strVal = "LFO_DATALOGGER_UINT8_DEF";
                        hystVal = strVal;
                        retVal = true;
                        break;
                    case DriveParameterType.DP_DOUBLE:
                        strVal = "LFO_DATALOGGER_DOUBLE_DEF";
                        hystVal = strVal;
                        retVal = true;
                        break;
                }
            }

            TriggerLevel.Mask = strVal;
            TriggerHysteresis.Mask = hystVal;
            return retVal;
        }

        /// <summary>
        /// Produces the text for the trigger level field. A triggerData of 0 means no signal and
        /// yields "0". For a found parameter, DoubleWord gives upper-case hex with a "0x" prefix,
        /// for example a scale of 255 gives "0xFF". Int and Double give a culture-formatted number,
        /// and any other type keeps "0".
        /// </summary>
        private string ConvertTriggerLevelToString(uint triggerData, TriggerType hystType, double scale)
        {
            string strVal = "0";

            if (triggerData == 0)
            {
                return strVal;
            }

            var vm = (DataloggerViewModel)DataContext;
            ParameterDTO param = null;
            // The channel and parameter are unpacked from triggerData, for example 773 gives
            // channel 3 and parameter 5.
            int channel = (int)triggerData / 256;
            int parameter = (int)triggerData & 0xFF;

            if (!vm.IsConnected)
            {
                param = eCjuEiq4xP.LoadConfigParameter(vm.DriveName, vm.DriveType, channel, parameter);
            }
            else
            {
                param = SZ3uaX9Zku.GetParameter(vm.DriveName, vm.DriveType, channel, parameter);
            }

            if (param == null)
                strVal = scale.ToString();
            else if (hystType == TriggerType.DoubleWord)
                strVal = "0x" + Convert.ToUInt32(scale).ToString("X");
            else if (hystType == TriggerType.Int || hystType == TriggerType.Double)
                strVal = scale.ToString(CultureInfo.CurrentCulture);

            return strVal;
        }

        /// <summary>
        /// Parses the text as plain decimal first and keeps that as the fallback result. The
        /// fallback is returned when currentVal is 0, when the parameter is not found, or when the
        /// typed parse fails.
        /// </summary>
        private uint convertStringToTriggerData(uint currentVal, TriggerType type, string strVal)
        {
            uint retVal;

            try
            {
                retVal = Convert.ToUInt32(strVal);
            }
            catch
            {
                retVal = 0;
            }

            if (currentVal == 0)
            {
                return retVal;
            }

            var vm = (DataloggerViewModel)DataContext;
            ParameterDTO param = null;
            int channel = (int)currentVal / 256;
            int parameter = (int)currentVal & 0xFF;

            if (!vm.IsConnected)
            {
                param = eCjuEiq4xP.LoadConfigParameter(vm.DriveName, vm.DriveType, channel, parameter);
            }
            else
            {
                param = SZ3uaX9Zku.GetParameter(vm.DriveName, vm.DriveType, channel, parameter);
            }

            if (param == null)
            {
                return retVal;
            }

            IDeviceDrive drive;

            if (!vm.IsConnected)
            {
                drive = eCjuEiq4xP.GetDrives(vm.DriveName, vm.DriveType);
            }
            else
            {
                drive = SZ3uaX9Zku.Drive;
            }

            // Scale is the decimal exponent applied to the parsed value. For example, "1.5" with a
            // scale of 2 becomes 150.
            int scale = drive.Parameters.GetParameter(channel, parameter).Format.Scale;

            double res;

            if (type == TriggerType.DoubleWord)
            {
                uint result;
                try
                {
                    // The first two characters are dropped as the "0x" prefix before the hex
                    // parse. For example, "0x1F" parses to 31, which is then scaled like any other
                    // value.
                    strVal = strVal.Substring(2);
                    result = uint.Parse(strVal, NumberStyles.HexNumber);
                }
                catch
                {
                    return retVal;
                }
                res = result;
            }
            else if (!double.TryParse(strVal, NumberStyles.Float, CultureInfo.CurrentCulture, out res))
            {
                return retVal;
            }

            res *= Math.Pow(10, scale);

            try
            {
                retVal = (uint)(res);
            }
            catch
            {
                retVal = 0;
            }

            return retVal;
        }

        private void TriggerSelChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;

            if (cb == null)
                return;

            var item = cb.SelectedItem;

            if (item == null)
                return;

            // The selected trigger type is passed first to iSmc5itDR and then to YN1fCw3xL, in
            // that order.
            iSmc5itDR((TriggerType)item);
            YN1fCw3xL((TriggerType)item);
        }

        private void TriggerTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Calculates index of the selected signal.
        /// </summary>
        private uint CalculateTriggerSignalIndex()
        {
            // A result of 0 means no valid signal, as for empty text or text without a dot.
            uint signalIndex = 0;
            string[] texts;
            uint newChannel = 0;
            uint newParameter;
            string text;

            if (string.IsNullOrEmpty(TriggerSignal.Text))
            {
                return signalIndex;
            }

            if (!TriggerSignal.Text.Contains("."))
            {
                return signalIndex;
            }

            text = TriggerSignal.Text;
            // The signal text must start with "channel.parameter", optionally followed by a space;
            // anything before the first space (or the whole text) is split on dots.
            texts = (text.IndexOf(' ') < 0 ? text : text.Substring(0, text.IndexOf(' '))).Split('.');
            newParameter = 0;

            // Fewer than two parts happens only when every dot comes after the first space. For
            // example, "3 x.y" reduces to "3", and the user is asked to pick a parameter.
            if (texts.Length >= 2)
            {
                newChannel = Convert.ToUInt32(texts[0]);
                newParameter = Convert.ToUInt32(texts[1]);
                // For example, "3.5 Speed" becomes "3.5", which packs to 3 * 256 + 5 = 773.
                signalIndex = newChannel * 256 + newParameter;
                return signalIndex;
            }

            MessageBox.Show(loc.GetValue("LFO_DATALOGGER_SELECT_PAR"));
            return signalIndex;
        }
    }
}
