/*
 * Keeps the Bluetooth link's status and device list and raises its events without reaching any
 * device. Init sets the starting status from whether Bluetooth is on. Scan and CloseCommunication
 * move the status and raise their events synchronously, then return completed tasks. Reads,
 * parameter tests and drive checks report failure or nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;

namespace Core.Bluetooth
{
    /// <summary>
    /// The tool's Bluetooth link to control panels. No Bluetooth radio is reached from here
    /// (BluetoothRadio.Default is none), so a scan finds no panel, nothing connects and no
    /// Bluetooth server is opened: reads through it fail.
    /// </summary>
    public class BluetoothConnection : IBluetoothConnection, IDisposable
    {
        private BluetoothConnectionStatus connectionStatus = BluetoothConnectionStatus.NotInitialized;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<BluetoothDeviceAuthenticationEndsEventArgs> AuthenticationEndedEvent;
        public event EventHandler<BluetoothDeviceAuthenticationStartsEventArgs> AuthenticationStartedEvent;
        public event EventHandler ConnectionClosedEventHandler;
        public event EventHandler<AuthenticationFailedEventArgs> FailedAuthenticationEventHandler;
        public event EventHandler ScanStartedEventHandler;
        public event EventHandler ScanStoppedEventHandler;
        public event EventHandler ActiveDriveRemovedEvent;

        public IDeviceDrive ActiveDrive { get; set; }

        public ObservableCollection<IBluetoothDrive> BluetoothDevices { get; set; } = new ObservableCollection<IBluetoothDrive>();

        public BluetoothConnectionStatus ConnectionStatus
        {
            get => connectionStatus;
            // Raises PropertyChanged on every set, even when the value does not change.
            private set
            {
                connectionStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ConnectionStatus)));
            }
        }

        /// <summary>
        /// -1 means no device is selected.
        /// </summary>
        public int SelectedBluetoothDeviceIndex => -1;

        /// <summary>None: no panel is connected over Bluetooth.</summary>
        public IServer ServerInstance => null;

        public Task CloseCommunication()
        {
            // The removal event fires only when a drive was active; the status change and the
            // closed event follow in every case.
            if (ActiveDrive != null)
            {
                ActiveDrive = null;
                ActiveDriveRemovedEvent?.Invoke(this, EventArgs.Empty);
            }

            ConnectionStatus = BluetoothConnectionStatus.NotConnected;
            ConnectionClosedEventHandler?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        /// <summary>
        /// No channel or node is ever reported as connected.
        /// </summary>
        public bool DriveConnected(int channel, int drivenode) => false;

        public Task Init()
        {
            // NotConnected when Bluetooth is on, Stopped when it is off.
            ConnectionStatus = BluetoothDeviceUtil.IsBluetoothConnectionOn() ? BluetoothConnectionStatus.NotConnected : BluetoothConnectionStatus.Stopped;
            return Task.CompletedTask;
        }

        /// <summary>Fails (-1) with no buffer: no panel is connected.</summary>
        public int ReadFile(int channel, int drivenode, string drive, string filepath, out byte[] buffer)
        {
            buffer = null;
            return -1;
        }

        public void RestartAuthenticationIfAnotherDeviceSelected(bool clearDeviceList)
        {
            // Only the device list is touched; no authentication is restarted.
            if (clearDeviceList)
                BluetoothDevices.Clear();
        }

        public Task Scan()
        {
            // The status passes through Scanning and then NotConnected within this one call, so
            // listeners see both changes, but no device is ever added to BluetoothDevices.
            ConnectionStatus = BluetoothConnectionStatus.Scanning;
            ScanStartedEventHandler?.Invoke(this, EventArgs.Empty);
            ConnectionStatus = BluetoothConnectionStatus.NotConnected;
            ScanStoppedEventHandler?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public ParameterDTO TestParameter(int channel, int node, int group, int parameter) => null;

        public void Dispose()
        {
            // Empties the device list; subscribers to the events stay attached.
            BluetoothDevices.Clear();
        }
    }
}
