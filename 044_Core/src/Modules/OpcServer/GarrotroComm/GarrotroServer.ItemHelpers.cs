/*
 * Gathers the static one-line helpers that the partial GarrotroServer class calls instead of
 * touching GarrotroWrapper, DataItem, DTO, event-argument, drive or framework members directly.
 * Most take the target object as their first argument and pass the remaining arguments through
 * unchanged, returning the result as is. Together they cover channel opening, parameter metadata
 * and value access, command-reference values, notifications and faults, text lookup, drive start
 * and stop, clock access, file, data-logger and device-info writes, and small string and array
 * operations. None holds state or checks its arguments, so a null target raises
 * NullReferenceException at the call and wrapper status codes reach callers uninterpreted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core.Modules.OpcServer.Wrapper;
using OpcRcw.Da;
using System.Timers;
using System.Windows.Threading;
using System.ComponentModel;
using System.IO.Ports;
using Core.Modules.OpcServer.GarrotroComm;
using Microsoft.Practices.Prism;
using System.Management;
using Core.Lib.Interface;
using Core.Lib.BaseClass;
using GarrotroCommWrapper;
using System.Runtime.CompilerServices;
using System.Resources;
using Core.Lib.Utils;
using Core.Lib.Events;
using Core.Utils;

namespace Core.Modules.OpcServer.GarrotroComm
{
    public partial class GarrotroServer : ServerBase, IGarrotroServer
    {
        /// <summary>
        /// The integer from DCP_ChannelOpen is returned without being checked, so callers decide
        /// what counts as success.
        /// </summary>
        internal static int OpenChannel(GarrotroWrapper wrapper, int channel, int mode, bool flag, uint option)
        {
            return wrapper.DCP_ChannelOpen(channel, mode, flag, option);
        }

        internal static int GetParameterIndex(GarrotroWrapper wrapper, int channel, int node, int group, int parameter)
        {
            return wrapper.Param_GetIndex(channel, node, group, parameter);
        }

        internal static int GetGroupIndex(GarrotroWrapper wrapper, int channel, int node, int group)
        {
            return wrapper.Group_GetIndex(channel, node, group);
        }

        /// <summary>
        /// Binds the params-array overload of string.Format: "{0}-{1}" with { 3, 7 } gives "3-7",
        /// and a placeholder beyond the array's length, such as {2} here, throws FormatException.
        /// </summary>
        internal static string FormatString(string format, object[] args)
        {
            return string.Format(format, args);
        }

        internal static void SetItemServer(DataItem item, IServer server)
        {
            item.Server = server;
        }

        internal static string GetParameterName(GarrotroWrapper wrapper, int channel, int node, int group, int parameter)
        {
            return wrapper.Param_GetName(channel, node, group, parameter);
        }

        internal static void SetItemName(DataItem item, string name)
        {
            item.Name = name;
        }

        internal static void SetItemIndex(DataItem item, int value)
        {
            item.Index = value;
        }

        internal static void SetItemGroup(DataItem item, int value)
        {
            item.Group = value;
        }

        /// <summary>
        /// The ushort from Param_GetDatainfo fits SetItemDataInfo directly, with no conversion
        /// needed in between.
        /// </summary>
        internal static ushort GetParameterDataInfo(GarrotroWrapper wrapper, int channel, int node, int group, int parameter)
        {
            return wrapper.Param_GetDatainfo(channel, node, group, parameter);
        }

        internal static void SetItemDataInfo(DataItem item, ushort value)
        {
            item.DataInfo = value;
        }

        /// <summary>
        /// The raw uint returned here cannot go straight into SetItemDataType, which takes
        /// ParameterNativeDataType, so the caller has to cast it to that enum first.
        /// </summary>
        internal static uint GetParameterDataType(GarrotroWrapper wrapper, int channel, int node, int group, int parameter)
        {
            return wrapper.Param_GetDataType(channel, node, group, parameter);
        }

        internal static void SetItemDataType(DataItem item, ParameterNativeDataType value)
        {
            item.DataType = value;
        }

        internal static int GetParameterEdsDataType(GarrotroWrapper wrapper, int channel, int node, int group, int parameter)
        {
            return wrapper.Param_GetEDSDataType(channel, node, group, parameter);
        }

        internal static void SetItemEdsDataType(DataItem item, int value)
        {
            item.EDSDataType = value;
        }

        internal static int ReadDiscreteList(GarrotroWrapper wrapper, int channel, int node, int group, int parameter)
        {
            return wrapper.Param_ReadDiscreteList(channel, node, group, parameter);
        }

        internal static int GetDiscreteListLength(GarrotroWrapper wrapper, int channel, int node, int group, int parameter)
        {
            return wrapper.Param_GetLengthOfDiscreteList(channel, node, group, parameter);
        }

        /// <summary>
        /// The item index goes through unchecked, so any comparison with the count from
        /// GetDiscreteListLength happens in the caller or the wrapper.
        /// </summary>
        internal static uint GetDiscreteListItem(GarrotroWrapper wrapper, int channel, int node, int group, int parameter, int item)
        {
            return wrapper.Param_GetDiscreteListItem(channel, node, group, parameter, item);
        }

        internal static ParameterNativeDataType GetItemDataType(DataItem item)
        {
            return item.DataType;
        }

        internal static string GetValueListItemName(ValueListItem item)
        {
            return item.Name;
        }

        /// <summary>
        /// Reads Length on the instance, so a null string throws NullReferenceException rather than
        /// returning 0.
        /// </summary>
        internal static int GetStringLength(string text)
        {
            return text.Length;
        }

        internal static void SetItemDisplayFormat(DataItem item, int value)
        {
            item.DisplayFormat = value;
        }

        internal static int GetItemDisplayFormat(DataItem item)
        {
            return item.DisplayFormat;
        }

        internal static void SetItemDirectValue(DataItem item, object value)
        {
            item.DirectValue = value;
        }

        internal static void SetItemValueMin(DataItem item, object value)
        {
            item.ValueMin = value;
        }

        internal static void SetItemValueMax(DataItem item, object value)
        {
            item.ValueMax = value;
        }

        internal static void SetItemUnit(DataItem item, string unit)
        {
            item.Unit = unit;
        }

        internal static void SetItemUnitId(DataItem item, int value)
        {
            item.UnitID = value;
        }

        internal static void SetItemDefaultValue(DataItem item, object value)
        {
            item.DefaultValue = value;
        }

        internal static void SetItemIsAtDefaultValue(DataItem item, bool value)
        {
            item.IsAtDefaultValue = value;
        }

        internal static void SetItemOpcAddress(DataItem item, string address)
        {
            item.OpcAddress = address;
        }

        internal static void SetItemType(DataItem item, ItemType value)
        {
            item.ItemType = value;
        }

        internal static string GetOpcAddressItemName(OpcAddress address)
        {
            return address.ItemName;
        }

        internal static uint GetActualReference(GarrotroWrapper wrapper, int channel, int node)
        {
            return wrapper.GetCmdRefActualReference(channel, node);
        }

        internal static uint GetActualReferenceMax(GarrotroWrapper wrapper, int channel, int node)
        {
            return wrapper.GetCmdRefActualReferenceMax(channel, node);
        }

        internal static uint GetActualReferenceMin(GarrotroWrapper wrapper, int channel, int node)
        {
            return wrapper.GetCmdRefActualReferenceMin(channel, node);
        }

        internal static void SetPolledValue(PolledItemPropertyValues values, object value)
        {
            values.Value = value;
        }

        internal static void SetPolledMax(PolledItemPropertyValues values, object value)
        {
            values.Max = value;
        }

        internal static void SetPolledMin(PolledItemPropertyValues values, object value)
        {
            values.Min = value;
        }

        /// <summary>
        /// The ushort returned here widens implicitly to the uint that GetUnitName expects, so the
        /// unit can be passed on without a cast.
        /// </summary>
        internal static ushort GetActualReferenceUnit(GarrotroWrapper wrapper, int channel, int node)
        {
            return wrapper.GetCmdRefActualReferenceUnit(channel, node);
        }

        internal static ushort GetActualReferenceScale(GarrotroWrapper wrapper, int channel, int node)
        {
            return wrapper.GetCmdRefActualReferenceScale(channel, node);
        }

        internal static string GetUnitName(GarrotroWrapper wrapper, int channel, int node, uint unit)
        {
            return wrapper.GetUnitName(channel, node, unit);
        }

        internal static bool GetNotificationBit(HeartBeatInfo info)
        {
            return info.BIT_Notification;
        }

        internal static void SetNotificationCode(DriveNotification notification, uint code)
        {
            notification.Code = code;
        }

        internal static void SetNotificationArgsNotification(DriveNotificationEventArgs args, DriveNotification notification)
        {
            args.Notification = notification;
        }

        internal static void SetNotificationArgsChannel(DriveNotificationEventArgs args, int channel)
        {
            args.Channel = channel;
        }

        internal static void SetNotificationArgsNode(DriveNotificationEventArgs args, int node)
        {
            args.Node = node;
        }

        internal static string GetDriveName(GarrotroWrapper wrapper, int channel, int node)
        {
            return wrapper.Drive_GetName(channel, node);
        }

        internal static void SetNotificationArgsDriveName(DriveNotificationEventArgs args, string driveName)
        {
            args.DriveName = driveName;
        }

        internal static void RunInBackground(Action action)
        {
            ThreadUtil.ExecuteInBackground(action);
        }

        internal static int ClearNotification(GarrotroWrapper wrapper, int channel, int node, uint code)
        {
            return wrapper.ClearNotificationMessage(channel, node, code);
        }

        /// <summary>
        /// Pairs with WriteParameterValue, which accepts only a uint, so a typed value goes through
        /// ExtensionMethods.ConvertToUInt with its native data type before it is written.
        /// </summary>
        internal static uint ConvertValueToUInt(object value, ParameterNativeDataType dataType)
        {
            return ExtensionMethods.ConvertToUInt(value, dataType);
        }

        /// <summary>
        /// Returns the wrapper's status code as is; the separate writing status comes from
        /// GetParameterWritingStatus.
        /// </summary>
        internal static int WriteParameterValue(GarrotroWrapper wrapper, int channel, int node, int group, int parameter, uint value)
        {
            return wrapper.Param_WriteValue(channel, node, group, parameter, value);
        }

        internal static uint GetParameterWritingStatus(GarrotroWrapper wrapper, int channel, int node, int group, int parameter)
        {
            return wrapper.Param_GetWritingStatus(channel, node, group, parameter);
        }

        internal static object GetDriveParameterSource(IOpcDrive drive)
        {
            return drive.GetParameterSource();
        }

        internal static object GetParameterViewModel(IDriveParameterSource source, int group, int index)
        {
            return source.GetParameterViewModel(group, index);
        }

        internal static string ConcatStrings(string first, string second)
        {
            return string.Concat(first, second);
        }

        internal static int GetDriveChannel(GarrotroDrive drive)
        {
            return drive.Channel;
        }

        internal static int GetDriveNode(GarrotroDrive drive)
        {
            return drive.DriveNode;
        }

        internal static void StopUpdater(ItemValueUpdater updater)
        {
            updater.Stop();
        }

        internal static void DestroyWrapperChannels(GarrotroWrapper wrapper)
        {
            wrapper.DestroyChannels();
        }

        internal static int ReadFaultsAndWarnings(GarrotroWrapper wrapper, int channel, int node, int kind)
        {
            return wrapper.ReadFaultsAndWarnings(channel, node, kind);
        }

        internal static int GetBasicFaultItemCount(GarrotroWrapper wrapper, int channel, int node)
        {
            return wrapper.GetNumberOfBasicFaultItems(channel, node);
        }

        internal static uint GetBasicFaultCode(GarrotroWrapper wrapper, int channel, int node, int item)
        {
            return wrapper.GetBasicFaultCode(channel, node, item);
        }

        /// <summary>
        /// Takes a 32-bit text id, while GetTextItem further down takes a 64-bit one, so each
        /// caller picks the overload that matches the width of its id.
        /// </summary>
        internal static string GetTextItem32(GarrotroWrapper wrapper, int channel, int node, uint textId)
        {
            return wrapper.GetTextItem32(channel, node, textId);
        }

        /// <summary>
        /// Both arrays are the caller's own instances, not copies, so any element the wrapper
        /// stores into values is visible to the caller after the call.
        /// </summary>
        internal static int ReadParameterValues(GarrotroWrapper wrapper, int channel, int node, int count, ushort[] ids, uint[] values)
        {
            return wrapper.ReadParamValues(channel, node, count, ids, values);
        }

        internal static int BrowseGroupParameters(GarrotroWrapper wrapper, int channel, int node, int group)
        {
            return wrapper.Group_BrowseParameters(channel, node, group);
        }

        internal static void SetDtoChannel(ParameterBaseDTO dto, int channel)
        {
            dto.Channel = channel;
        }

        internal static void SetDtoNode(ParameterBaseDTO dto, int node)
        {
            dto.Node = node;
        }

        internal static void SetDtoGroup(ParameterDTO dto, int group)
        {
            dto.Group = group;
        }

        internal static void SetDtoIndex(ParameterDTO dto, int index)
        {
            dto.Index = index;
        }

        internal static void SetDtoType(ParameterDTO dto, string type)
        {
            dto.Type = type;
        }

        internal static void SetDtoName(ParameterDTO dto, string name)
        {
            dto.Name = name;
        }

        /// <summary>
        /// Null elements count as empty strings, so { "a", null, "b" } gives "ab", but a null array
        /// itself throws ArgumentNullException.
        /// </summary>
        internal static string ConcatStringArray(string[] values)
        {
            return string.Concat(values);
        }

        internal static void SetDtoSourceName(ParameterDTO dto, string sourceName)
        {
            dto.SourceName = sourceName;
        }

        /// <summary>
        /// Returns -1 when the character is absent, and a -1 passed on to GetSubstring as a start
        /// index throws ArgumentOutOfRangeException.
        /// </summary>
        internal static int IndexOfChar(string text, char value)
        {
            return text.IndexOf(value);
        }

        /// <summary>
        /// The length counts characters from startIndex, so for "ab:c" with start 0 and the colon's
        /// index 2 as length, the result is "ab"; a range past the end throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static string GetSubstring(string text, int startIndex, int length)
        {
            return text.Substring(startIndex, length);
        }

        /// <summary>
        /// Convert.ToInt32 uses the current culture and returns 0 for null, while "12" gives 12,
        /// "abc" throws FormatException and "99999999999" throws OverflowException.
        /// </summary>
        internal static int ParseInt(string text)
        {
            return Convert.ToInt32(text);
        }

        /// <summary>
        /// Finds the last occurrence, so in "a.b.c" it gives 3 where IndexOfChar gives 1.
        /// </summary>
        internal static int LastIndexOfChar(string text, char value)
        {
            return text.LastIndexOf(value);
        }

        internal static string GetTextItem(GarrotroWrapper wrapper, int channel, int node, ulong textId)
        {
            return wrapper.GetTextItem(channel, node, textId);
        }

        /// <summary>
        /// Reads the static property on every call instead of caching it, so a replaced instance is
        /// picked up by the next call.
        /// </summary>
        internal static IMonitorModuleInstance GetMonitorModuleInstance()
        {
            return InstanceContainer.MonitorModuleInstance;
        }

        /// <summary>
        /// Passes the bool from PauseDataReading straight back to the caller.
        /// </summary>
        internal static bool PauseMonitorDataReading(IMonitorModuleInstance instance, bool pause)
        {
            return instance.PauseDataReading(pause);
        }

        internal static void StopDriveUpdating(GarrotroDrive drive)
        {
            drive.StopUpdating();
        }

        internal static void ShutdownDrive(GarrotroDrive drive)
        {
            drive.Shutdown();
        }

        internal static void SuspendUpdater(ItemValueUpdater updater, bool suspend)
        {
            updater.Suspend(suspend);
        }

        /// <summary>
        /// List.Clear sets Count to 0 but keeps the capacity, so GetDriveCount reports 0 right
        /// after this call.
        /// </summary>
        internal static void ClearDrives(List<GarrotroDrive> drives)
        {
            drives.Clear();
        }

        internal static int GetDriveCount(List<GarrotroDrive> drives)
        {
            return drives.Count;
        }

        internal static void StartDriveUpdating(GarrotroDrive drive)
        {
            drive.StartUpdating();
        }

        internal static string GetDeviceInfoText(DeviceInfo info)
        {
            return info.GetDataAsString();
        }

        /// <summary>
        /// Only null and "" give true; a string of spaces such as " " gives false.
        /// </summary>
        internal static bool IsNullOrEmpty(string text)
        {
            return string.IsNullOrEmpty(text);
        }

        internal static int GetDriveTime(GarrotroWrapper wrapper, int channel, int node, DRIVE_TIME_STRUCT time)
        {
            return wrapper.GetTime(channel, node, time);
        }

        internal static int SetDriveTime(GarrotroWrapper wrapper, int channel, int node, DRIVE_TIME_STRUCT time)
        {
            return wrapper.SetTime(channel, node, time);
        }

        /// <summary>
        /// The value's static type is object, so this binds the single-argument overload, and an
        /// object[] passed here becomes {0} itself instead of being spread across placeholders.
        /// </summary>
        internal static string FormatValue(string format, object value)
        {
            return string.Format(format, value);
        }

        /// <summary>
        /// The index is the start position in the target: a 3-element source copied into a
        /// 5-element target at index 2 fills positions 2 to 4, while index 3 throws
        /// ArgumentException for lack of room.
        /// </summary>
        internal static void CopyArray(Array source, Array target, int index)
        {
            source.CopyTo(target, index);
        }

        internal static int WriteDriveFile(GarrotroWrapper wrapper, int channel, int node, int fileType, string path, string fileName, byte[] data, bool flag)
        {
            return wrapper.WriteFile(channel, node, fileType, path, fileName, data, flag);
        }

        internal static int WriteDataLoggerConfiguration(GarrotroWrapper wrapper, int channel, int node, ushort mode, ushort trigger, uint interval, ushort signalCount, uint samples, DLOG_SIGNAL[] signals)
        {
            return wrapper.WriteDataLoggerConfiguration(channel, node, mode, trigger, interval, signalCount, samples, signals);
        }

        internal static int WriteDataLoggerCommand(GarrotroWrapper wrapper, int channel, int node, ushort command, uint value)
        {
            return wrapper.WriteDataLoggerCommand(channel, node, command, value);
        }

        /// <summary>
        /// GetBytes on Encoding.UTF8 writes no byte-order mark, so the bytes hold only the text.
        /// </summary>
        internal static Encoding GetUtf8Encoding()
        {
            return Encoding.UTF8;
        }

        /// <summary>
        /// UTF-8 uses more than one byte for non-ASCII characters, so "é" becomes 2 bytes and the
        /// array can be longer than the string; a null string throws ArgumentNullException.
        /// </summary>
        internal static byte[] GetBytes(Encoding encoding, string text)
        {
            return encoding.GetBytes(text);
        }

        /// <summary>
        /// The byte array goes to the wrapper as is, so its length comes from the encoding step
        /// before it, not from the character count of the original text.
        /// </summary>
        internal static int WriteDeviceInfo(GarrotroWrapper wrapper, int channel, int node, ushort infoId, byte[] data)
        {
            return wrapper.WriteDeviceInfo(channel, node, infoId, data);
        }

        /// <summary>
        /// Passes the time value on and returns nothing, so the only outcome visible to the caller
        /// is whatever ConvertTicksToDate does with that argument.
        /// </summary>
        internal static void ConvertTicksToDate(GarrotroWrapper wrapper, DRIVE_TIME_STRUCT time)
        {
            wrapper.ConvertTicksToDate(time);
        }
    }
}
