/*
 * Reads diagnostic data from an ACSX80 drive over OPC: the status and times of a numbered data
 * logger, and the drive's event log one message at a time. Item addresses are built by formatting
 * templates with the drive's Channel and DriveNode. The event log read opens a temporary OPC
 * group, reads entry 0 and then the later entries up to a length read from the drive, and deletes
 * the group when done. ReadFaultAndEventLog merges the fault list from GetLogList with the event
 * log, sorts it by time, and clears the isReadLogCanceled flag that ReadEventLog checks between
 * entries.
 */
using System;
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.FaultLogger;
using log4net;
using OpcRcw.Da;

namespace Core.Modules.OpcServer.Wrapper
{
    /// <summary>
    /// Represents an ACSX80 drive.
    /// </summary>
    public partial class OpcDriveACSX80 : OpcDrive, IOpcDrive
    {
        /// <summary>
        /// Reads the logger status.
        /// </summary>
        /// <param name="loggerID">The logger id.</param>
        /// <param name="status">Status of the drive</param>
        /// <returns>
        /// 0 on success.
        /// </returns>
        public int ReadDataLoggerStatus(ushort loggerID, ref DataloggerStatus status)
        {
            try
            {
                // The order of these items matters, because the values from the single read below
                // are taken by index 0 to 4.
                string[] staticItems =
                {
                    @"A01_DO_T{0}_{1}_{2}_DS_Empty",
                    @"A01_DO_T{0}_{1}_{2}_DS_Inited",
                    @"A01_DO_T{0}_{1}_{2}_DS_Running",
                    @"A01_DO_T{0}_{1}_{2}_DS_Triggered",
                    @"A01_DO_T{0}_{1}_{2}_DS_TriggerType"
                };

                // The time items are read one by one as doubles that count seconds, not in the
                // batch read.
                string[] timeItems =
                {
                    @"A01_DO_T{0}_{1}_{2}_DS_StartTime",
                    @"A01_DO_T{0}_{1}_{2}_DS_StopTime",
                    @"A01_DO_T{0}_{1}_{2}_DS_TriggerTime"
                };

                object[] staticData;
                string[] staticItemValues = new string[staticItems.Length];
                for (uint i = 0; i < staticItems.Length; i++)
                {
                    // For example, Channel 1, DriveNode 2 and loggerID 3 give
                    // "A01_DO_T1_2_3_DS_Empty".
                    staticItemValues[i] = string.Format(staticItems[i], Channel, DriveNode, loggerID);
                }

                string[] items = new string[timeItems.Length];
                for (uint i = 0; i < timeItems.Length; i++)
                {
                    items[i] = string.Format(timeItems[i], Channel, DriveNode, loggerID);
                }

                // If a value is not of the cast type, the cast throws and the method returns -1,
                // with status possibly partly filled.
                staticData = (object[])server.ReadValues(staticItemValues, false);
                status.Empty = (bool)staticData[0];
                status.Inited = (bool)staticData[1];
                status.Running = (bool)staticData[2];
                status.Triggered = (bool)staticData[3];
                //trigger type is an enum value
                status.TriggeredBy = (uint)(Int32)staticData[4];

                // Times count seconds from 1 January 1980, so a value of 86400 gives 2 January
                // 1980; a time that reads as null stays at this base.
                DateTime baseTime = new DateTime(1980, 1, 1);
                status.StartTime = baseTime;
                status.StopTime = baseTime;
                status.TriggeringTime = baseTime;

                object timeData;

                // Only whether timeData is null is checked here; the return value of ReadValue is
                // not used.
                serverOpc.ReadValue(items[0], out timeData, OPC_COM_VARENUM.VT_R8);
                if (null != timeData)
                    status.StartTime = status.StartTime.AddSeconds((Double) timeData);

                serverOpc.ReadValue(items[1], out timeData, OPC_COM_VARENUM.VT_R8);
                if (null != timeData)
                    status.StopTime = status.StopTime.AddSeconds((Double) timeData);

                serverOpc.ReadValue(items[2], out timeData, OPC_COM_VARENUM.VT_R8);
                if (null != timeData)
                    status.TriggeringTime = status.TriggeringTime.AddSeconds((Double) timeData);
            }
            catch (Exception e)
            {
                // Any failure in the reads or casts ends here, so callers must check for -1 before
                // trusting status.
                Logger.Error($"ReadDataLoggerStatus failed. {e}");
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Reads the enum value.
        /// </summary>
        /// <param name="opcAddress">The OPC address.</param>
        /// <returns></returns>
        public override object ReadEnumValue(string opcAddress)
        {
            // If the read fails, 0 is returned.
            if (serverOpc.ReadValue(opcAddress, out var enumValue, OPC_COM_VARENUM.VT_UI4))
            {
                return Convert.ToUInt32(enumValue);
            }

            return 0;
        }

        /// <summary>
        /// Reads the event log.
        /// </summary>
        /// <returns>Read event log</returns>
        public IList<FaultLogMessage> ReadEventLog()
        {
            IList<FaultLogMessage> faultLog = new List<FaultLogMessage>();

            // create a group on the server
            string groupName = "EventLogGroup";
            int groupHandle;
            IOPCItemMgt group = groupMgr.CreateGroup(groupName, false, 0, out groupHandle);
            if (group == null)
            {
                Logger.Error("EventLog read failed as group could not be created.");
                return faultLog;
            }

            try
            {
                // get log length from drive
                string[] itemAddress =
                {
                    "EventLoggerMessage.Code",
                    "EventLoggerMessage.Date",
                    "EventLoggerMessage.Time",
                    "EventLoggerMessage.EventType",
                    "EventLoggerMessage.Unit1",
                    "EventLoggerMessage.Value1",
                    "EventLoggerMessage.Unit2",
                    "EventLoggerMessage.Value2",
                    "EventLoggerMessage.Unit3",
                    "EventLoggerMessage.Value3",
                    "EventLoggerMessage.Unit4",
                    "EventLoggerMessage.Unit5",
                    "EventLoggerMessage.Value4"
                };

                // 30 entries are read when the drive gives no log length or a value that cannot be
                // converted.
                int index = 30;
                var name = string.Format(@"A01_DO_T{0}_{1}_FaultLoggerNEW_LogLength", Channel, DriveNode);
                object nameValue = server.ReadValue(name);

                if (nameValue != null)
                {
                    try
                    {
                        // Convert.ToUInt16 throws for values outside 0 to 65535 or for text that
                        // is not a number, which leads to the fallback below.
                        index = Convert.ToUInt16(nameValue);
                    }
                    catch (Exception e)
                    {
                        Logger.Error($"EventLog read failed. {e}");
                        index = 30;
                    }
                }

                // pull out first message

                if (!ResponseFaultLog(group, @"EventLogger", itemAddress, 0, false, faultLog, CreateFaultLogMessage))
                {
                    Logger.Warn("Event Logger reading failed to initialize.");
                    return faultLog;
                }

                // The loop starts at 1 because entry 0 was read above, so a length of 30 reads
                // entries 0 to 29, and a length of 0 or 1 reads only entry 0.
                for (int i = 1; i < index; i++)
                {
                    // A cancel keeps the entries read so far; the flag is cleared only in
                    // ReadFaultAndEventLog.
                    if (isReadLogCanceled)
                    {
                        break;
                    }

                    if (
                        !ResponseFaultLog(group, @"EventLogger", itemAddress, i, true, faultLog, CreateFaultLogMessage))
                    {
                        // This return still runs the finally block, so the group is deleted.
                        Logger.Warn($"EventLog status not ok, messageId: {i} breaking");
                        return faultLog;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error($"EventLog read failed. {e}");
            }
            finally
            {
                // This runs on every path once the group exists, including the early returns, so
                // groups do not pile up on the server.
                groupMgr.DeleteGroup(groupHandle);
            }

            return faultLog;
        }

        /// <summary>
        /// Reads the complete fault and event log sorted by alarm time.
        /// </summary>
        /// <returns>
        /// Read fault and event log
        /// </returns>
        public IList<FaultLogMessage> ReadFaultAndEventLog()
        {
            var log = GetLogList();
            log.AddRange(ReadEventLog());
            // Sorts ascending by time; List.Sort is not stable, so entries with equal times may
            // change order.
            log.Sort((p1, p2) => p1.GetTime().CompareTo(p2.GetTime()));
            // Clears a cancel request so that the next read is not stopped at once.
            isReadLogCanceled = false;
            return log;
        }
    }
}
