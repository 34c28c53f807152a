/*
 * Wraps a scanned Bluetooth device record (ManagedBluetoothDeviceData) as a bindable list item.
 * Local name, MAC and RSSI are read from and written to the wrapped record, while connection,
 * selection, PIN and scan-panel state live in local fields. Most setters raise PropertyChanged so
 * a bound view refreshes, and values such as Name, FullName, Description and SignalStrength are
 * recomputed on every read. Child items sit in AttachedDevices, and
 * AttachedDevicePropertyChangedEventHandler, when subscribed to a child's PropertyChanged, turns
 * that child's selection changes into a HasAtLeastOneSelectedChild notification.
 */
namespace Core.Bluetooth
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Microsoft.Practices.Prism.Mvvm;

    using GarrotroCommWrapper;

    public class BluetoothDrive : IBluetoothDrive, System.ComponentModel.INotifyPropertyChanged
    {
        private string connectedStatusAssigned_;
        private bool isConnected_;
        private bool? isConnectEnabled_;
        private bool isPinCodeInputVisible_;
        private bool isSelected_;
        private ManagedBluetoothDeviceData managedBluetoothDeviceData_;
        private string pinCode_;
        private ScanPanelState currentScanPanelState_;

        private string unknownDeviceFullName;

        private string unknownDeviceName;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A null record throws ArgumentNullException, so every later member can use the wrapped
        /// record. The unknown-name fallbacks go through their setters, which raise PropertyChanged
        /// even though no handler can be attached yet.
        /// </summary>
        public BluetoothDrive(ManagedBluetoothDeviceData managedBluetoothDeviceData)
        {
            this.UnknownDeviceFullName = Common.Resources.Resources.UnknownAdapter;
            this.UnknownDeviceName = Common.Resources.Resources.Unknown;

            this.connectedStatusAssigned_ = Common.Resources.Resources.NotConnected;

            this.managedBluetoothDeviceData_ = managedBluetoothDeviceData ??
                                              throw new ArgumentNullException(nameof(managedBluetoothDeviceData));
            this.currentScanPanelState_ = ScanPanelState.Initial;
            this.AttachedDevices = new ObservableCollection<IBluetoothDrive>();
        }

        public ObservableCollection<IBluetoothDrive> AttachedDevices { get; }

        public string ConnectedStatus
        {
            get => this.connectedStatusAssigned_;
            set
            {
                this.connectedStatusAssigned_ = value;
                this.NotifyPropertyChanged(nameof(this.ConnectedStatus));
            }
        }

        /// <summary>
        /// Combines the full name and the formatted MAC as "fullname/MAC" (see DeviceAddress).
        /// </summary>
        public string Description => this.DeviceAddress;

        /// <summary>
        /// FullName is the second '/'-separated segment of the local name, so "Pump/Model X" gives
        /// "Model X", while "Pump" alone gives UnknownDeviceFullName.
        /// </summary>
        public string FullName => this.ExtractDeviceName(1, this.UnknownDeviceFullName);

        /// <summary>
        /// Computed on each read; bindings only learn of a change through
        /// AttachedDevicePropertyChangedEventHandler.
        /// </summary>
        public bool HasAtLeastOneSelectedChild => this.AttachedDevices.Any(x => x.IsSelected);

        public bool HasChildren => this.AttachedDevices?.Count > 0;

        public bool IsConnected
        {
            get => this.isConnected_;
            set
            {
                this.isConnected_ = value;
                this.NotifyPropertyChanged(nameof(this.IsConnected));
            }
        }

        public bool? IsConnectEnabled
        {
            get => this.isConnectEnabled_;
            set
            {
                this.isConnectEnabled_ = value;
                this.NotifyPropertyChanged(nameof(this.IsConnectEnabled));
            }
        }

        public bool IsPinCodeInputVisible
        {
            get => this.isPinCodeInputVisible_;
            set
            {
                this.isPinCodeInputVisible_ = value;
                this.NotifyPropertyChanged(nameof(this.IsPinCodeInputVisible));
            }
        }

        public bool IsSelected
        {
            get => this.isSelected_;
            set
            {
                this.isSelected_ = value;
                this.NotifyPropertyChanged(nameof(this.IsSelected));
            }
        }

        /// <summary>
        /// Writes go straight into the record and raise no PropertyChanged, so Name, FullName and
        /// Description bindings are not told of the change.
        /// </summary>
        public string LocalName
        {
            get => this.managedBluetoothDeviceData_.localName;
            set => this.managedBluetoothDeviceData_.localName = value;
        }

        public ulong MacAddress
        {
            get => this.managedBluetoothDeviceData_.MAC;
            set => this.managedBluetoothDeviceData_.MAC = value;
        }

        public string Name => this.GetName();

        public string PinCode
        {
            get => this.pinCode_;
            set
            {
                this.pinCode_ = value;
                this.NotifyPropertyChanged(nameof(this.PinCode));
            }
        }

        /// <summary>
        /// Only Rssi is notified here; SignalStrength is derived from it on read and gets no
        /// notification of its own.
        /// </summary>
        public int Rssi
        {
            get => this.managedBluetoothDeviceData_.RSSI;
            set
            {
                this.managedBluetoothDeviceData_.RSSI = value;
                this.NotifyPropertyChanged(nameof(this.Rssi));
            }
        }

        public int ScannedDeviceIndex { get; set; }

        public ScanPanelState ScanPanelState
        {
            get => this.currentScanPanelState_;
            set
            {
                this.currentScanPanelState_ = value;
                this.NotifyPropertyChanged(nameof(this.ScanPanelState));
            }
        }

        public byte SignalStrength => this.getSignalStrength();

        /// <summary>
        /// FullName falls back to this value, so both names are notified.
        /// </summary>
        public string UnknownDeviceFullName
        {
            get => this.unknownDeviceFullName;
            set
            {
                this.unknownDeviceFullName = value;
                this.NotifyPropertyChanged(nameof(this.FullName));
                this.NotifyPropertyChanged(nameof(this.UnknownDeviceFullName));
            }
        }

        public string UnknownDeviceName
        {
            get => this.unknownDeviceName;
            set
            {
                this.unknownDeviceName = value;
                this.NotifyPropertyChanged(nameof(this.UnknownDeviceName));
            }
        }

        /// <summary>
        /// Handler for a child's PropertyChanged; null args and every property other than
        /// IsSelected are ignored.
        /// </summary>
        public void AttachedDevicePropertyChangedEventHandler(object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e?.PropertyName == nameof(this.IsSelected))
            {
                this.NotifyPropertyChanged(nameof(this.HasAtLeastOneSelectedChild));
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling member's name when the argument is omitted.
        /// Copying the event to a local before invoking keeps the null check and the call on the
        /// same delegate even if the last subscriber is removed in between.
        /// </summary>
        protected void NotifyPropertyChanged(
            [System.Runtime.CompilerServices.CallerMemberName]
            string propertyName = null)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;

            handler?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private string DeviceAddress
        {
            get
            {
                string fullName = this.FullName;
                string macAddress = string.Empty;

                if (this.managedBluetoothDeviceData_ != null)
                {
                    // BitConverter.GetBytes on a ulong returns 8 bytes in the machine's byte
                    // order, so the length check passes and the first six are taken. On a
                    // little-endian machine these are the low bytes, least significant first: MAC
                    // 0x0000112233445566 becomes "66:55:44:33:22:11".
                    byte[] macAsBytes = BitConverter.GetBytes(this.managedBluetoothDeviceData_.MAC);
                    int? macLength = (macAsBytes != null) ? new int?(macAsBytes.Length) : null;
                    int minimumLength = 5;

                    if ((macLength.GetValueOrDefault() > minimumLength) && (macLength != null))
                    {
                        byte[] macBytes = BitConverter.GetBytes(this.managedBluetoothDeviceData_.MAC).Take(6).ToArray();

                        var tempMacAddress = new string[6];
                        for (var index = 0; index < 6; index++)
                        {
                            tempMacAddress[index] = macBytes[index]
                                .ToString("X2", System.Globalization.CultureInfo.InvariantCulture);
                        }

                        macAddress = string.Join(":", tempMacAddress);
                    }
                }

                // With the default fallback and that MAC, the result reads like "Model
                // X/66:55:44:33:22:11".
                return $"{fullName}/{macAddress}";
            }
        }

        /// <summary>
        /// Returns the segment at index of the local name split on '/', or the fallback when the
        /// local name is null or empty, has too few segments, or that segment is empty. For
        /// example, "Pump//" with index 1 yields the fallback.
        /// </summary>
        private string ExtractDeviceName(int index, string unknownDeviceName)
        {
            string deviceName = unknownDeviceName;

            if (!string.IsNullOrEmpty(this.managedBluetoothDeviceData_?.localName))
            {
                var firmwareName = this.LocalName.Split('/');

                if (firmwareName.Length > index && !string.IsNullOrEmpty(firmwareName[index]))
                {
                    deviceName = firmwareName[index];
                }
            }

            return deviceName;
        }

        /// <summary>
        /// Segment 0 of the local name, so "Pump/Model X" gives "Pump"; otherwise
        /// UnknownDeviceName.
        /// </summary>
        private string GetName()
        {
            return this.ExtractDeviceName(0, this.UnknownDeviceName);
        }

        /// <summary>
        /// Maps RSSI in dBm to 0 to 4 bars. -30 and above gives 4, down to -50 gives 3, down to -70
        /// gives 2, down to -90 gives 1, and anything lower gives 0. For example, -65 gives 2.
        /// </summary>
        private byte getSignalStrength()
        {
            int rssi = this.Rssi;

            if (rssi >= -30)
            {
                return 4;
            }

            if (rssi >= -50)
            {
                return 3;
            }

            if (rssi >= -70)
            {
                return 2;
            }

            if (rssi >= -90)
            {
                return 1;
            }

            return 0;
        }
    }
}
