using System;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using Core.Lib.Interface;
using Core.Lib.UserControls.NotificationBoxServices;
using Core.UserControls.NotificationBoxServices;
using Core.Lib.UserControls.MessageWindowServices;

namespace Core.Bluetooth
{
    /// <summary>
    /// The <see cref="BluetoothDeviceUtil"/> class.
    /// </summary>
    public static class BluetoothDeviceUtil
    {
        /// <summary>
        /// Change pin code input visibility.
        /// </summary>
        /// <param name="drive">Target drive.</param>
        /// <param name="bluetoothDevices">Available devices.</param>
        /// <param name="clearPinCode">If true clear pinCode when hiding</param>
        /// <param name="localizationProvider">Localization provider.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangePinCodeInputVisibility(
            IBluetoothDrive drive,
            Collection<IBluetoothDrive> bluetoothDevices,
            bool clearPinCode,
            ILocalizationProvider localizationProvider)
        {
            // Throws before the loop, so no drive is changed. A null drive is allowed; then no
            // drive toggles and only connected drives stay visible.
            if (bluetoothDevices == null)
            {
                throw new ArgumentNullException(nameof(bluetoothDevices));
            }

            foreach (var item in bluetoothDevices)
            {
                // Toggles the PIN entry only for the chosen drive; every other drive is hidden
                // unless it is connected. A connected drive always keeps its input visible, even
                // when it is the one chosen.
                item.IsPinCodeInputVisible = (item == drive && !item.IsPinCodeInputVisible) || item.IsConnected;
                if (clearPinCode && !item.IsConnected)
                {
                    // When the provider is null the translation is null, so a status is never
                    // equal to it and the PIN is cleared for every drive that is not connected.
                    if (!string.Equals(item.ConnectedStatus, localizationProvider?.GetTranslation("Disconnected"), StringComparison.OrdinalIgnoreCase))
                    {
                        // A drive whose status matches the "Disconnected" text, ignoring case,
                        // keeps its PIN.
                        item.PinCode = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Method to check bluetooth connectivity status and show warning if disabled
        /// </summary>
        /// <param name="notificationBoxViewModel">Notification box view model, parameter can be null</param>
        /// <param name="bluetoothCommunicationDisabledWarning">Warning to display if communication is disabled</param>
        /// <param name="bluetoothEnabled">Flag indicates is communication enabled</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckBluetoothConnectivityStatusAndShowWarning(INotificationBoxViewModel notificationBoxViewModel, string bluetoothCommunicationDisabledWarning, bool bluetoothEnabled)
        {
            bool isBluetoothConnectionOn = IsBluetoothConnectionOn();
            // Runs before the return so the warning always matches the radio state that was just
            // read.
            ShowBluetoothDisabledWarning(notificationBoxViewModel, bluetoothCommunicationDisabledWarning, bluetoothEnabled, isBluetoothConnectionOn);
            return isBluetoothConnectionOn;
        }

        /// <summary>
        /// Method to check bluetooth connection status
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsBluetoothConnectionOn()
        {
            // The radio handle is disposed at the end of the method, so the result is a one-time
            // reading and not a live state.
            using var bluetoothRadio = BluetoothRadio.Default;
            // No radio present counts as off, the same as a radio that is powered off.
            var result = bluetoothRadio != null && bluetoothRadio.Mode != RadioMode.PowerOff;

            return result;
        }

        /// <summary>
        /// Method to show warning if Communication is off
        /// </summary>
        /// <param name="notificationBoxViewModel">Notification box view model, parameter can be null</param>
        /// <param name="bluetoothCommunicationDisabledWarning">Warning to display if communication is disabled</param>
        /// <param name="bluetoothEnabled">Flag indicates is communication enabled</param>
        /// <param name="isBluetoothConnectionOn">Flag indicates is bluetooth radio switched on</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowBluetoothDisabledWarning(INotificationBoxViewModel notificationBoxViewModel, string bluetoothCommunicationDisabledWarning, bool bluetoothEnabled, bool isBluetoothConnectionOn)
        {
            if (notificationBoxViewModel == null)
            {
                return;
            }

            // The warning is shown only when communication is turned on in the tool but the radio
            // is off.
            if (bluetoothEnabled && isBluetoothConnectionOn == false)
            {
                notificationBoxViewModel.AddMessage(new NotificationBoxMessage(bluetoothCommunicationDisabledWarning, MessageType.Error, DialogType.YesNo), true);
            }
            else
            {
                // Removes every error message in the box, not only the radio warning.
                notificationBoxViewModel.RemoveMessages(MessageType.Error);
            }
        }
    }
}
