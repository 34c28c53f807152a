/*
 * Passes drive, device-info, clock, file and data-logger requests on to vjnyWttHDh and mostly
 * hands its integer result straight back, where the checks here treat 0 as success.
 * ReconnectDrives is the only multi-step sequence. It stops and disconnects every drive in
 * n2ByP4OWq7, pauses ItemValueUpdater and calls RenewGCS. It then rebuilds the list through
 * GetDrives and reconnects before resuming updates. BusyIndicator is raised around that sequence,
 * and WriteDataLoggerCommand records in ejAyzPF3W7 whether the last command sent was 2. Several
 * members return fixed values without calling vjnyWttHDh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.OpcServer.Wrapper;
using GarrotroCommWrapper;
using IServer = Core.Lib.Interface.IServer;

namespace Core.Modules.OpcServer.GarrotroComm
{
    public partial class GarrotroServer : ServerBase, IGarrotroServer
    {
        public void ReconnectDrives(bool userFired = false)
        {
            // The default argument makes a plain ReconnectDrives() call return at once; only
            // callers passing true run the teardown and rebuild below.
            if (!userFired)
                return;

            // BusyIndicator is optional; it is null-checked both here and at the end, so a missing
            // indicator skips only the busy signalling, not the reconnect.
            if (BusyIndicator != null)
                BusyIndicator.SetBusy(true);

            // This wait and the two-second wait after RenewGCS block the calling thread, so a
            // reconnect takes at least three seconds before any drive call returns.
            Thread.Sleep(1000);

            foreach (var oneGarrotroDrive in n2ByP4OWq7)
            {
                // Polling is stopped before each drive disconnects, so the teardown order per
                // drive is StopPolling then Disconnect.
                oneGarrotroDrive.StopPolling();
                oneGarrotroDrive.Disconnect();
            }

            // The updater is resumed only inside the branch below, so if the rebuilt list is empty
            // the updater stays paused after this method returns.
            ItemValueUpdater.SetPaused(true);

            vjnyWttHDh.RenewGCS();
            Thread.Sleep(2000);

            // The list is emptied first so that the count check below sees only what GetDrives
            // leaves in it, not the drives just disconnected.
            n2ByP4OWq7.Clear();
            GetDrives();

            if (n2ByP4OWq7 != null && n2ByP4OWq7.Count != 0)
            {
                foreach (var oneGarrotroDrive in n2ByP4OWq7)
                {
                    oneGarrotroDrive.Connect();
                }

                ItemValueUpdater.SetPaused(false);
            }

            if (BusyIndicator != null)
                BusyIndicator.SetBusy(false);
        }

        public void GetDeviceInfoData(int channel, int node, DevInfoCode code, out object value, out int displayFormat)
        {
            // These defaults are what the caller gets on any failure: value null and displayFormat
            // -1 if either ReadHardwareInfo call returns nonzero or the DeviceInfo is not valid.
            value = null;
            displayFormat = -1;

            var deviceInfo = new DeviceInfo();
            var hwInfoTable = new ushort[1];

            // The requested code travels as a one-element table in the first call; the second call
            // then fills deviceInfo with the result.
            hwInfoTable[0] = (ushort)code;

            var result = vjnyWttHDh.ReadHardwareInfo(channel, node, 1, hwInfoTable);
            if (result != 0)
                return;

            result = vjnyWttHDh.ReadHardwareInfo(channel, node, 0, deviceInfo);
            if (result != 0)
                return;

            if (!deviceInfo.IsValid)
                return;

            // A text value wins over the numeric one; NumericValue is used only when TextValue is
            // null.
            if (deviceInfo.TextValue != null)
                value = deviceInfo.TextValue;
            else
                value = deviceInfo.NumericValue;

            displayFormat = deviceInfo.DataFormat;

            // The low bits carry 83 and the hardware version is shifted into bits 24 and up; for
            // hardwareVersion 2 this gives 83 | 33554432 = 33554515.
            var hw = 83ul | ((ulong)deviceInfo.hardwareVersion << 24);

            // The direct cast throws InvalidCastException if GetDeviceInfo returns a non-string
            // object; a non-empty string replaces value, while displayFormat keeps the DataFormat
            // read above.
            var info = (string)vjnyWttHDh.GetDeviceInfo(channel, node, hw);
            if (string.IsNullOrEmpty(info))
                return;

            value = info;
        }

        public uint GetDeviceTimeSource(int channel, int driveNode)
        {
            ushort timesource = 0;
            var returnvalue = vjnyWttHDh.ReadTimeSource(channel, driveNode, ref timesource);
            // A failed read returns 0, so callers cannot tell a failure from a device that reports
            // time source 0.
            if (returnvalue != 0)
            {
                return 0;
            }

            return timesource;
        }

        public DateTime GetDeviceTime(int channel, int driveNode)
        {
            var time = new DRIVE_TIME_STRUCT();
            if (vjnyWttHDh.TimeBcdToU32(channel, driveNode, time) != 0)
            {
                // On failure the caller gets default(DateTime), which equals DateTime.MinValue.
                return new DateTime();
            }

            // The DateTime constructor throws ArgumentOutOfRangeException if the device fields are
            // out of range, for example month 0 or second 60.
            return new DateTime(time.year, time.month, time.day, time.hour, time.minute, time.second, time.millsecond);
        }

        public void SetDeviceTime(int channel, int driveNode, DateTime datetime)
        {
            var time = new DRIVE_TIME_STRUCT
                           {
                               year = datetime.Year,
                               month = datetime.Month,
                               day = datetime.Day,
                               hour = datetime.Hour,
                               minute = datetime.Minute,
                               second = datetime.Second,
                               millsecond = datetime.Millisecond
                           };

            // A nonzero result is only logged; the method returns nothing, so callers get no sign
            // that the clock was not set.
            var returnvalue = vjnyWttHDh.TimeU32ToBcd(channel, driveNode, time);
            if (returnvalue != 0)
            {
                YHZylid1si.Log(String.Format("Settting devicetime return value {0}", returnvalue));
            }
        }

        /// <summary>
        /// Set values
        /// </summary>
        /// <param name="opcAddresses"></param>
        /// <param name="type"></param>
        /// <param name="values"></param>
        /// <param name="valuesRead"></param>
        /// <returns></returns>
        public override int WriteValues(string[] opcAddresses, ItemType type, object[] values, out object[] valuesRead)
        {
            valuesRead = new object[] { };
            return values.Count();
        }

        /// <summary>
        /// Get the bitsnames
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="drivenode"></param>
        /// <param name="group"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public List<string> GetBitNames(int channel, int drivenode, int group, int parameter)
        {
            // The list always holds 32 names, one per bit index 0 to 31 in order, so list index
            // equals bit number.
            var numberOfBits = new List<string>();

            for (uint i = 0; i < 32; i++)
            {
                // Group and parameter are converted with ConvertToUInt using the Integer native
                // type before being passed with the bit index.
                numberOfBits.Add(vjnyWttHDh.GetParameterBitName(channel, drivenode,
                                                                    group.ConvertToUInt(
                                                                        ParameterNativeDataType.Integer),
                                                                    parameter.ConvertToUInt(
                                                                        ParameterNativeDataType.Integer), i));
            }


            return numberOfBits;
        }

        /// <summary>
        /// Read File via OPC
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="drivenode"></param>
        /// <param name="drive"></param>
        /// <param name="filepath"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public int ReadFile(int channel, int drivenode, string drive, string filepath, out byte[] buffer)
        {
            // 1048576 is 1024 × 1024, the fixed size of the receive table handed to vjnyWttHDh.
            const uint _1MByte = 1048576;
            uint bytesreceived = 0;

            var filebuffertable = new byte[_1MByte];

            // The table is passed by ref, so the call may replace it; a null table afterwards
            // yields buffer null and -1, otherwise ReadFile's own return value is passed back.
            var returnvalue = vjnyWttHDh.ReadFile(channel, drivenode, drive, filepath, ref filebuffertable);
            if (filebuffertable != null)
            {
                // The output length comes from this separate byte count, not from the length of
                // the receive table.
                vjnyWttHDh.GetBytesReceived(channel, drivenode, ref bytesreceived);

                buffer = new byte[bytesreceived];

                filebuffertable.CopyTo(buffer, 0);
            }
            else
            {
                buffer = null;
                return -1;
            }

            return returnvalue;
        }

        public int DirList(int channel, int drivenode, string filepath, out string[] folderItems)
        {
            folderItems = null;
            return 1;
        }

        public int WriteFile(int channel, int drivenode, int filetype, string drive, string filepath, byte[] buffer)
        {
            return vjnyWttHDh.WriteFile(channel, drivenode, filetype, drive, filepath, buffer, false);
        }

        /// <summary>
        /// Read operations for the safety logger / data logger
        /// </summary>
        /// <param name="iChannel"></param>
        /// <param name="iDrive"></param>
        /// <param name="loggerTypeTable"></param>
        /// <param name="triggerAssociationTable"></param>
        /// <returns></returns>
        public int ReadDataLoggerSysInfo(int iChannel, int iDrive, ref ushort[] loggerTypeTable, ref ushort[] triggerAssociationTable)
        {
            int returnValue = 0;

            // The logger type and trigger association arrays are passed by ref, so whatever
            // vjnyWttHDh assigns to them reaches the caller unchanged.
            returnValue = vjnyWttHDh.ReadDataLoggerSysInfo(iChannel, iDrive, ref loggerTypeTable,
                                                               ref triggerAssociationTable);

            return returnValue;
        }

        public int ReadDataLoggerProperties(int iChannel, int iDrive, ushort loggerID, ref uint bufferSize,
                                            ref ushort numberOfSignals, ref uint[] timeLevel)
        {
            int returnvalue = 0;

            returnvalue = vjnyWttHDh.ReadDataLoggerProperties(iChannel, iDrive, loggerID, ref bufferSize,
                                                          ref numberOfSignals, ref timeLevel);

            return returnvalue;
        }

        public int ReadDataLoggerConfiguration(int iChannel, int iDrive, ushort loggerID, ref ushort mode, ref uint interval,
                                               ref ushort multiplier, ref uint postTriggerCount,
                                               ref DataLoggerSignal[] signalTable, ref uint numberOfSampleSets)
        {
            // The local table starts null and is filled by the call; its length then decides the
            // size of signalTable.
            DLOG_SIGNAL[] dlogSignalTable = null;
            var returnvalue = vjnyWttHDh.ReadDataLoggerConfiguration(iChannel, iDrive, loggerID, ref mode, ref interval,
                                                                 ref multiplier, ref postTriggerCount,
                                                                 ref dlogSignalTable, ref numberOfSampleSets);

            // Array.Resize creates the array if signalTable is null and otherwise keeps existing
            // elements up to the new length before the id, type and dataformat fields are
            // overwritten per index.
            Array.Resize(ref signalTable, dlogSignalTable.Count());

            for (var i = 0; i < dlogSignalTable.Count(); i++)
            {
                signalTable[i].id = dlogSignalTable[i].id;
                signalTable[i].type = dlogSignalTable[i].type;
                signalTable[i].dataformat = dlogSignalTable[i].dataformat;
            }

            return returnvalue;
        }

        public int WriteDataLoggerConfiguration(int iChannel, int iDrive, ushort loggerID, ushort mode, uint interval,
                                                ushort multiplier, uint postTriggerCount, DataLoggerSignal[] signalTable)
        {
            DLOG_SIGNAL[] dlogSignalTable;
            int returnValue = 0;

            // One DLOG_SIGNAL is built per input signal in the same order, so index i in the table
            // sent matches index i in signalTable.
            dlogSignalTable = new DLOG_SIGNAL[signalTable.Count()];

            for (var i = 0; i < dlogSignalTable.Count(); i++)
            {
                dlogSignalTable[i] = new DLOG_SIGNAL();

                dlogSignalTable[i].id = signalTable[i].id;
                // The type is narrowed to ushort when copied into the table that is sent.
                dlogSignalTable[i].type = (ushort)signalTable[i].type;
                dlogSignalTable[i].dataformat = signalTable[i].dataformat;
            }

            returnValue = vjnyWttHDh.WriteDataLoggerConfiguration(iChannel, iDrive, loggerID, mode, interval,
                                                                  multiplier, postTriggerCount, dlogSignalTable);

            return returnValue;
        }

        public int ReadDataLoggerStatus(int iChannel, int iDrive, ushort loggerID, ref uint status)
        {
            int returnValue = 0;

            returnValue = vjnyWttHDh.ReadDataLoggerStatus(iChannel, iDrive, loggerID, ref status);

            return returnValue;
        }

        public int WriteDataLoggerCommand(int iChannel, int iDrive, ushort loggerID, uint command)
        {
            int returnValue = 0;

            // ejAyzPF3W7 becomes true only for command 2 and false for every other command; it is
            // set before the command is sent, so it changes even when the write fails.
            if (command == 2)
            {
                ejAyzPF3W7 = true;
            }
            else
            {
                ejAyzPF3W7 = false;
            }

            returnValue = vjnyWttHDh.WriteDataLoggerCommand(iChannel, iDrive, loggerID, command);

            return returnValue;
        }

        public int ReadDataLoggerSamples(int iChannel, int iDrive, ushort loggerID, ushort type,
                                               uint samplesToRead, ref uint sizeOfSampleset, ref uint sequenceNumber,
                                               ref byte[] samplesetData)
        {
            int returnvalue = 0;

            return returnvalue;
        }

        /// <summary>
        /// Monitoring implemntations
        /// </summary>
        /// <param name="signals"></param>
        /// <returns></returns>
        public bool InitMonitoringBuffers(uint signals)
        {
            return false;
        }

        public bool MonitoringSamplesAvailable()
        {
            return false;
        }

        public bool GetMonitoringSamples(ref MonitorSampleList samplesSets)
        {
            return false;
        }

        #region Not in use

        /// <summary>
        /// Set the Drivename
        /// </summary>
        /// <param name="iChannel"></param>
        /// <param name="iDrive"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public int SetDeviceName(int iChannel, int iDrive, string name)
        {
            int returnvalue = 0;

            // Encoding.ASCII replaces each character outside the ASCII range with '?', so such
            // names are not written as given.
            var bufferToWrite = Encoding.ASCII.GetBytes(name);

            returnvalue = vjnyWttHDh.WriteParameterData(0, 0, 207, bufferToWrite);

            return returnvalue;
        }

        #endregion

        #region IOpcClass Members

        public bool StartMonitoring(string[] ChannelNodes, uint pollingInterval, ref string error)
        {
            return false;
        }

        public bool StopMonitoring(string[] ChannelNodes)
        {
            return false;
        }

        public bool AddItemsToMonitoring(string[] opcAddresses)
        {
            return false;
        }

        public bool ClearItemsFromMonitoring()
        {
            return false;
        }

        #endregion

        private void time_source(ref DRIVE_TIME_STRUCT time)
        {
            vjnyWttHDh.TimeSourceU32ToBcd(time);
        }

        private string getdeviceinfo(int channel, int node, uint hardwareCode)
        {
            // Same cast as in GetDeviceInfoData; a non-string result from GetDeviceInfo throws
            // InvalidCastException.
            return (string) vjnyWttHDh.GetDeviceInfo(channel, node, hardwareCode);
        }

        #region Converter functions

        public void UpdateServerLanguageList()
        {
        }

        #endregion
    }
}
