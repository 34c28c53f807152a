/*
 * Server operations on drives, addressed either by channel and drive node or by OPC-style address
 * strings. They cover drive lookup, value reads and writes, polling control, monitoring, file
 * listing and transfer, localized text, and FSO module login, message reading and reset. All of
 * this sits on top of the two authenticated-server contracts the interface extends. Several reads
 * return their data through out or ref parameters, and several writes return int codes. Results
 * therefore come from both the return value and those arguments.
 */
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Safety;

namespace Core.Lib.Interface
{
    public interface IServer : IRadiusAuthenticatedServer, IAuthenticatedServer
    {
        bool LimitedNumberOfDrives { get; }
        string ServerType { get; }

        bool AddItemsToMonitoring(string[] opcAddresses);
        bool ClearItemsFromMonitoring();
        int DirList(int channel, int drivenode, string filepath, out string[] folderItems);
        void Disconnect();
        bool DriveConnected(int channel, int drivenode);
        List<string> GetBitNames(int channel, int drivenode, int group, int parameter);
        IList<IDeviceDrive> GetCachedDrives();
        IDataItem GetDataItem(string opcAddress, bool single = false);
        /// <summary>
        /// values is neither out nor ref, so any results land in the array the caller passes in.
        /// The caller must allocate that array at a usable size beforehand.
        /// </summary>
        int GetDataItems(int channel, int drive, int size, ushort[] groupIndexes, uint[] values);
        string GetDefaultText(int channel, int node, uint key);
        void GetDeviceInfoData(int channel, int node, DevInfoCode code, out object value, out int displayFormat);
        IDeviceDrive GetDrive(int channel, int drivenode);
        IList<IDeviceDrive> GetDrives();
        /// <summary>
        /// samplesSets is passed by ref, so the implementation may fill the caller's list or
        /// replace it with another one.
        /// </summary>
        bool GetMonitoringSamples(ref MonitorSampleList samplesSets);
        IDriveParameterSource GetParameterSource(string driveName);
        IDriveParameterSource GetParameterSource(int channel, int driveNode);
        ParameterViewModel GetParameterViewModel(string driveAddress, int group, int index);
        ParameterViewModel GetParameterViewModelSingle(string driveAddress, int group, int index);
        PolledItemPropertyValues GetPolledItemPropertyValues(string opcAddress);
        /// <summary>
        /// In the GetText overloads, a uint key or a small integer constant binds to the uint form.
        /// A ulong key binds to the ulong form on the next line.
        /// </summary>
        string GetText(int channel, int node, uint key);
        string GetText(int channel, int node, ulong key);
        bool InitMonitoringBuffers(uint signals);
        bool IsConnected(int channel, int node);
        bool LoginToFSOModule(int channel, int driveNode, string password);
        bool MonitoringSamplesAvailable();
        int ReadFile(int channel, int drivenode, string drive, string filepath, out byte[] buffer);
        int ReadFile(int channel, int drivenode, string drive, int filetype, string filepath, out byte[] buffer);
        SapMsg ReadMessageFromFSOModule(int channel, int driveNode);
        object ReadValue(string opcAddress);
        object ReadValue(string opcAddress, ItemType itemType);
        object[] ReadValues(string[] opcAddresses, bool cache = false);
        object[] ReadValues(string[] opcAddresses, ItemType[] itemTypes);
        void ReconnectDrives(bool userFired = false);
        void RefreshDataItem(IDataItem dataItem);
        bool ResetFSOModule(int channel, int driveNode);
        void ResumePollingItems(int channel, int drivenode);
        void ResumePollingItems();
        bool SetParameterToDefault(string opcAddress);
        void SetToDefault(IDataItem dataItem);
        void ShutDown();
        /// <summary>
        /// Takes channel-node strings and a polling interval. Alongside the bool result, failure
        /// text can come back through the ref error argument, so the caller passes an initialized
        /// string.
        /// </summary>
        bool StartMonitoring(string[] ChannelNodes, uint pollingInterval, ref string error);
        void StartUpdatingItem(IDataItem dataItem);
        bool StopMonitoring(string[] ChannelNodes);
        /// <summary>
        /// Stopping and resuming polling each come in two forms: one for a single channel and drive
        /// node, and one that takes no arguments.
        /// </summary>
        void StopPollingItems(int channel, int drivenode);
        void StopPollingItems();
        void StopUpdatingItem(IDataItem dataItem);
        ParameterDTO TestParameter(int channel, int drive, int group, int index);
        void UpdateServerLanguageList();
        int WriteFile(int channel, int drivenode, int filetype, string drive, string filepath, byte[] buffer);
        /// <summary>
        /// Returns Success or Failed and also passes back a value through actualValue, so callers
        /// read both.
        /// </summary>
        ParameterWriteResult WriteValue(IDataItem dataItem, object value, out object actualValue);
        int WriteValues(string[] opcAddresses, object[] values, out object[] valuesRead);
    }
}
