/*
 * Describes a Bluetooth link to drives. Init and Scan fill BluetoothDevices, ConnectionStatus and
 * the events report progress through scanning, authentication and closing, and ActiveDrive holds
 * the drive in use. It raises PropertyChanged so that bound views follow the status and the device
 * list.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Threading.Tasks;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;

namespace Core.Bluetooth
{
    public interface IBluetoothConnection : INotifyPropertyChanged
    {
        IDeviceDrive ActiveDrive { get; set; }
        ObservableCollection<IBluetoothDrive> BluetoothDevices { get; set; }
        BluetoothConnectionStatus ConnectionStatus { get; }
        int SelectedBluetoothDeviceIndex { get; }
        IServer ServerInstance { get; }
        Task CloseCommunication();
        bool DriveConnected(int channel, int drivenode);
        Task Init();
        /// <summary>
        /// buffer is an out parameter, so every implementation must assign it on every return path,
        /// whatever int it returns.
        /// </summary>
        int ReadFile(int channel, int drivenode, string drive, string filepath, out byte[] buffer);
        void RestartAuthenticationIfAnotherDeviceSelected(bool clearDeviceList);
        Task Scan();
        /// <summary>
        /// Reads one parameter addressed by channel, node, group and index, and returns it as a
        /// ParameterDTO.
        /// </summary>
        ParameterDTO TestParameter(int channel, int node, int group, int parameter);
        event System.EventHandler<BluetoothDeviceAuthenticationEndsEventArgs> AuthenticationEndedEvent;
        event System.EventHandler<BluetoothDeviceAuthenticationStartsEventArgs> AuthenticationStartedEvent;
        event System.EventHandler ConnectionClosedEventHandler;
        event System.EventHandler<AuthenticationFailedEventArgs> FailedAuthenticationEventHandler;
        event System.EventHandler ScanStartedEventHandler;
        event System.EventHandler ScanStoppedEventHandler;
        event System.EventHandler ActiveDriveRemovedEvent;
    }


}
