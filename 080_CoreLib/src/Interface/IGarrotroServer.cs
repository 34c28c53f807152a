/*
 * Server contract for Garrotro drives, addressed throughout by channel and drive node. It reads
 * and writes command and status words, reference values and device time, and reads fault and alarm
 * codes and texts, groups, parameter items and event and fault logs. It also manages adaptive
 * program blocks. It extends the generic server contract and the RADIUS-authenticated server
 * contract, and raises Notification.
 */
namespace Core.Lib.Interface {
    using System;
    using System.Collections.Generic;

    using Core.Lib.BaseClass;
    using Core.Lib.Events;

    public interface IGarrotroServer : IServer, IRadiusAuthenticatedServer {
        #region Events

        event EventHandler<DriveNotificationEventArgs> Notification;

        #endregion Events

        #region Public Methods and Operators

        /// <summary>
        /// Request data goes in as a size plus an array; the response counts and arrays come back
        /// through ref parameters, alongside an int result.
        /// </summary>
        int AdaptiveProgBlockConnections(int iChannel, int iDrive, ushort type, uint blockID, ushort datasize, ushort[] data, ref ushort RespInputCount, ref ushort[] RespInputs, ref ushort RespOutputCount, ref ushort[] RespOutputs);

        int AdaptiveProgManagement(int iChannel, int iDrive, ushort command, ushort datasize, ushort[] data, ref ushort respCommand, ref ushort[] RespData);

        GarrotroReferenceValues GetActiveReferenceValues(int channel, int driveNode);

        GarrotroReferenceValues GetActualReferenceValues(int channel, int driveNode);

        uint GetAdaptiveProgramEngineInterfaceVersion(int channel, int driveNode);

        /// <summary>
        /// Codes come back as a list, and the text methods take a base code to look up one message.
        /// </summary>
        List<int> GetAlarmCode(int channel, int driveNode);

        string GetAlarmText(int channel, int driveNode, int baseCode);

        GarrotroReferenceValues GetCachedGetActiveReferenceValues();

        DateTime GetDeviceTime(int channel, int driveNode);
        uint GetDeviceTimeSource(int channel, int driveNode);

        List<int> GetFaultCode(int channel, int driveNode);

        string GetFaultText(int channel, int driveNode, int baseCode);

        IList<GarrotroGroup> GetGroups(int channel, int driveNode);

        MemoryChipsetType GetMemoryChipsetType(int channel, int drive);

        IList<IDataItem> GetParameterItems(int channel, int drive, int groupIndex);

        /// <summary>
        /// Nullable, so an unknown lock state stays distinct from false.
        /// </summary>
        bool? IsParameterSystemLocked(int channel, int node);

        bool OpenCommandChannel(int channel, int drive);

        /// <summary>
        /// Command and status words are read as a nullable uint, and writing a command word returns
        /// a bool.
        /// </summary>
        uint? ReadDriveCommandWord(int channel, int drive);

        uint? ReadDriveStatusWord(int channel, int drive);

        List<FaultLogMessage> ReadEventLog(string driveName, int channel, int node);

        List<FaultLogMessage> ReadFaultLog(string driveName, int channel, int node);

        void ReBrowseGroups(int channel, int driveNode);

        int SetDeviceName(int iChannel, int iDrive, string name);

        void SetDeviceTime(int channel, int driveNode, DateTime datetime);

        void SetReference(int channel, int drive, uint reference);

        void UploadAndParseLanguageFiles(int channel, int drive);

        int VersionHandshake(int channel, int drive, int id, int askedVersion);

        bool WriteDriveCommandWord(int channel, int drive, uint command);

        #endregion Public Methods and Operators
    }
}
