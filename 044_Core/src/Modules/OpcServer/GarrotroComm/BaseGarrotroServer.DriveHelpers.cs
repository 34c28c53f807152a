/*
 * Wraps the vendor drive wrapper held in providedGarrotroWrapper for the server's drive handling.
 * It resets drive faults and communication, turns drive notifications into Notification events,
 * caches the active reference values and reads heartbeat and controller time. It builds
 * GarrotroDrive objects and the DataItem for each drive parameter, classifying each item from its
 * status word bits. StopWrapper shuts down in a fixed order: drive updates, the item value
 * updater, the wrapper itself, and finally the list of connected drives. It uses manualResetEvent
 * as a gate so that only one shutdown runs at a time.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using Core.Lib.Events;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Garrotro;
using Unity;
using Core.Modules.OpcServer.Wrapper;
using GarrotroCommWrapper;

#endregion

namespace Core.Modules.OpcServer.GarrotroComm
{
    public abstract partial class BaseGarrotroServer : ServerBase, IGarrotroServer
    {
        /// <summary>
        /// Looks up the connected drive on this channel and node and reads its FaultCode,
        /// discarding the value, before asking the wrapper to reset the fault. The wrapper's int
        /// result is returned unchanged, whether or not a matching drive was found.
        /// </summary>
        private int ResetDriveFault(int channel,
                                    int driveNode)
        {
            // FirstOrDefault gives null when no connected drive matches, so the FaultCode read is
            // skipped and the reset is still sent.
            GarrotroDrive drive = this.connectedDrives.FirstOrDefault(d => d.Channel == channel && d.DriveNode == driveNode);
            if (drive != null)
            {
                _ = drive.FaultCode;
            }
            return this.providedGarrotroWrapper.DriveFaultReset(channel,
                                                    driveNode);
        }

        private bool ResetDriveCommunication(int driveAddress,
                                             int nodeAddress)
        {
            // The last two arguments are passed as the constants true and 0U on every call.
            uint resetResult = this.providedGarrotroWrapper.CommDriveReset(driveAddress,
                                                       nodeAddress,
                                                       true,
                                                       0U);
            // A zero result from CommDriveReset counts as success and any other code as failure.
            return resetResult == 0U;
        }

        /// <summary>
        /// Raises a Notification event for the pending notification code of one drive. It does
        /// nothing when the heartbeat word is zero, so a drive with a zero heartbeat never produces
        /// a notification here.
        /// </summary>
        private void ProcessDriveErrors(int driveAddress,
                                        int nodeAddress)
        {
            if (!(this.ReadHeartBeatInfo(driveAddress,
                                        nodeAddress).Word != 0))
            {
                return;
            }

            // The list is local to this call, so duplicate checks only cover codes read in this
            // call, not notifications raised earlier.
            List<uint> driveErrors = new List<uint>();
            if (!(this.ReadHeartBeatInfo(driveAddress,
                                        nodeAddress).Word != 0))
            {
                Thread.Sleep(10);
            }

            // A zero code means nothing is pending, and no event is raised.
            uint notificationCode = this.ReadNotificationMessage(driveAddress,
                                        nodeAddress);
            if (notificationCode != 0U)
            {
                // One specific code is reported under a different code; every other nonzero code
                // is passed through unchanged.
                if (notificationCode == 50851U)
                {
                    notificationCode = 50867U;
                }
                if (driveErrors.Contains(notificationCode) == false)
                {
                    driveErrors.Add(notificationCode);
                }
            }

            // Each event carries the code, the channel and node it came from, and a drive name
            // taken from GetParameterList for that drive.
            foreach (uint driveError in driveErrors)
            {
                DriveNotificationEventArgs driveNotificationEventArgs = new DriveNotificationEventArgs();
                driveNotificationEventArgs.Notification = new DriveNotification(driveError);
                driveNotificationEventArgs.Channel = driveAddress;
                driveNotificationEventArgs.Node = nodeAddress;
                // The wrapper's return value is cast to string, so a non-string, non-null result
                // throws InvalidCastException here.
                driveNotificationEventArgs.DriveName = (string)this.providedGarrotroWrapper.GetParameterList(driveAddress,
                                                                                             nodeAddress);
                // The null-conditional call skips the event when no handler is attached.
                this.Notification?.Invoke(this, driveNotificationEventArgs);
            }
        }

        /// <summary>
        /// Reads the drive's active reference together with its min, max, scale and unit, and
        /// stores all five in cachedGarrotroReferenceValues. Only the reference is returned.
        /// </summary>
        private int ReadReferenceValue(int driveAddress,
                                       int nodeAddress)
        {
            uint reference = 0U;
            uint min = 0U;
            uint max = 0U;
            ushort scale = 0;
            ushort unit = 0;
            this.providedGarrotroWrapper.ReadActiveReference(driveAddress,
                                                 nodeAddress,
                                                 ref reference,
                                                 ref min,
                                                 ref max,
                                                 ref scale,
                                                 ref unit);
            // The five fields are written under locker so that code reading the cache under the
            // same lock never sees values from two different reads mixed together.
            lock (this.locker)
            {
                this.cachedGarrotroReferenceValues.Reference = reference;
                this.cachedGarrotroReferenceValues.Min = min;
                this.cachedGarrotroReferenceValues.Max = max;
                this.cachedGarrotroReferenceValues.Scale = scale;
                this.cachedGarrotroReferenceValues.Unit = unit;
            }
            // The uint is cast to int; in an unchecked context a value above int.MaxValue wraps to
            // a negative number, for example 4294967295 becomes -1.
            return (int)reference;
        }

        /// <summary>
        /// The caller's struct is passed by ref and filled in place by the wrapper's GetController
        /// call.
        /// </summary>
        private void ReadDriveTime(ref DRIVE_TIME_STRUCT time)
        {
            this.providedGarrotroWrapper.GetController(ref time);
        }

        /// <summary>
        /// Shuts down drive updates and the wrapper. manualResetEvent acts as a gate: set means no
        /// shutdown is running, and Reset marks one as in progress. A second caller therefore
        /// blocks in Wait until the first one reaches the finally block.
        /// </summary>
        private void StopWrapper()
        {
            // Without the event the method only logs and returns, so drives and the wrapper are
            // not stopped.
            if (this.manualResetEvent == null)
            {
                Logger.Error("stopping the server...");
                return;
            }

            if (!this.manualResetEvent.IsSet)
            {
                try
                {
                    // Blocks until any shutdown already in progress sets the event again. An
                    // exception from Wait is logged and the shutdown continues.
                    this.manualResetEvent.Wait();
                }
                catch (Exception ex)
                {
                    Logger.Warn("failed to dispose callback manual reset event: " + ex.Message);
                }
            }

            try
            {
                if (this.manualResetEvent == null)
                {
                    Logger.Error("typed callback manual reset event is null.");
                    return;
                }
                // Clearing the event before any work makes concurrent callers wait at the Wait
                // above.
                this.manualResetEvent.Reset();
                // Per-drive updates and the item value updater are stopped before the wrapper. The
                // pause after them gives their work time to wind down before the wrapper they call
                // into is stopped.
                if (this.connectedDrives != null)
                {
                    foreach (GarrotroDrive drive in this.connectedDrives)
                    {
                        drive.StopUpdating();
                    }
                    this.ItemValueUpdater?.Stop();
                    Thread.Sleep(1000);
                }
                // After the wrapper stops there is a further two-second pause, and only then is
                // the connected drive list cleared.
                this.providedGarrotroWrapper.Stop();
                Thread.Sleep(2000);
                this.ClearConnectedDrives();
            }
            catch (Exception e)
            {
                // Any exception from the stop sequence is logged as a warning and not rethrown, so
                // callers cannot tell whether the shutdown completed.
                Logger.Warn("failed to unregister event handlers...: " + e.Message);
            }
            finally
            {
                // Setting the event in finally reopens the gate even after a failure, so a later
                // StopWrapper call is not blocked forever.
                if (this.manualResetEvent != null)
                {
                    this.manualResetEvent.Set();
                }
            }
        }

        /// <summary>
        /// Builds a GarrotroDrive for one drive address and node, or returns null when the drive
        /// reports neither module info text nor module IDs.
        /// </summary>
        private GarrotroDrive CreateDrive(int driveAddress,
                                        int nodeAddress)
        {
            // This text is what the drive is initialized with. The two device info reads below
            // only decide whether a drive is created at all.
            string moduleInfoText = (string)this.providedGarrotroWrapper.GetParameterList(driveAddress,
                                                                              nodeAddress);
            this.GetDeviceInfoData(driveAddress,
                                   nodeAddress,
                                   DevInfoCode.eDI_MODULE_INFO_TEXT,
                                   out object moduleInfoData,
                                   out int responseLen);
            this.GetDeviceInfoData(driveAddress,
                                   nodeAddress,
                                   DevInfoCode.eDI_MODULE_INFO_IDS,
                                   out object moduleIdsData,
                                   out responseLen);

            // Null and empty results are treated alike. The drive is rejected only when both the
            // info text and the ID text are null or empty; either one alone is enough to go on.
            string infoText = moduleInfoData == null ? null : moduleInfoData.ToString();
            if (string.IsNullOrEmpty(infoText))
            {
                string moduleIdsText = moduleIdsData == null ? null : moduleIdsData.ToString();
                if (string.IsNullOrEmpty(moduleIdsText))
                {
                    return null;
                }
            }

            // The drive instance comes from the Unity container and is then initialized with this
            // server, its addresses and the NotifyUIDirectly setting.
            GarrotroDrive garrotroDrive = this.UnityContainer.Resolve<GarrotroDrive>();
            garrotroDrive.Initialize(this,
                             moduleInfoText,
                             driveAddress,
                             nodeAddress,
                             this.NotifyUIDirectly);
            return garrotroDrive;
        }

        private int GetActiveParameterCount(int driveAddress,
                                            int nodeAddress)
        {
            // The wrapper's count is cast to int.
            return (int)this.providedGarrotroWrapper.GetActiveParameterCount(driveAddress,
                                                                 nodeAddress);
        }

        /// <summary>
        /// Builds the DataItem for one parameter from many wrapper queries. It returns null when
        /// the status word is missing or has bit 0x20 set. Discrete list values are filled in when
        /// bit 0x04 is set, and min and max are read only when GetItemType returns the enum's
        /// default value.
        /// </summary>
        private DataItem CreateDataItem(int driveAddress,
                                        int nodeAddress,
                                        int channelAddress,
                                        int parameterAddress)
        {
            // The wrapper's parameter and group indexes, not the raw channel and parameter
            // addresses, make up the item name. For example, drive 1, node 2, group index 3 and
            // parameter index 15 give "1_2_3_15".
            int parameterNumber = this.providedGarrotroWrapper.Param_GetIndex(driveAddress,
                                                                            nodeAddress,
                                                                            channelAddress,
                                                                            parameterAddress);
            int channelNumber = this.providedGarrotroWrapper.Group_GetIndex(driveAddress,
                                                                        nodeAddress,
                                                                        channelAddress);
            string itemName = string.Format("{0}_{1}_{2}_{3}",
                                            driveAddress,
                                            nodeAddress,
                                            channelNumber,
                                            parameterNumber);

            DataItem newDataItem = new DataItem();
            newDataItem.Server = this;
            newDataItem.Index = (int)this.providedGarrotroWrapper.Param_GetIndex(driveAddress,
                                                                            nodeAddress,
                                                                            channelAddress,
                                                                            parameterAddress);
            // Index ends up as parameterNumber and Group as the group index.
            newDataItem.Index = parameterNumber;
            newDataItem.Group = channelNumber;
            DataItem dataItem = newDataItem;

            if (string.IsNullOrEmpty(dataItem.Name))
            {
                Logger.Error("SCI data item " + itemName + " has no valid name.");
            }

            // OpcAddress is built from the raw addresses, unlike the name and indexes above.
            dataItem.OpcAddress = OpcParameterAddress.CreateString(driveAddress, nodeAddress, channelAddress, parameterAddress);
            dataItem.Name = this.providedGarrotroWrapper.Param_GetName(driveAddress,
                                                                    nodeAddress,
                                                                    channelAddress,
                                                                    parameterAddress);
            dataItem.DataType = (ParameterNativeDataType)this.providedGarrotroWrapper.Param_GetDataType(driveAddress,
                                                                                                           nodeAddress,
                                                                                                           channelAddress,
                                                                                                           parameterAddress);
            dataItem.AccessRights = this.providedGarrotroWrapper.Param_GetDatainfo(driveAddress,
                                                                                  nodeAddress,
                                                                                  channelAddress,
                                                                                  parameterAddress);
            dataItem.StatusWord = this.providedGarrotroWrapper.Param_GetStatusWord(driveAddress,
                                                                                nodeAddress,
                                                                                channelAddress,
                                                                                parameterAddress);

            ushort? statusWord = dataItem.StatusWord;
            // A missing status word or one with bit 0x20 set drops the parameter. After this check
            // the status word is known to have a value.
            if (!statusWord.HasValue || (statusWord.Value & 0x20) != 0)
            {
                Logger.Error(string.Format("SCI Data item name could not be determined (returned parameterName:{0} is not valid), information about parameter {1}:{2}:{3}:",
                                           driveAddress.ToString(),
                                           nodeAddress.ToString(),
                                           channelAddress,
                                           parameterAddress));
                return null;
            }

            statusWord = dataItem.StatusWord;
            // A discrete value list is built only when bit 0x04 is set and Param_ReadDiscreteList
            // returns 0. Any nonzero return leaves DiscreteListValues as it was.
            if (statusWord.HasValue
                && (statusWord.Value & 0x04) != 0
                && this.providedGarrotroWrapper.Param_ReadDiscreteList(driveAddress,
                                                         nodeAddress,
                                                         channelAddress,
                                                         parameterAddress) == 0)
            {
                if (dataItem.ValueNames == null)
                {
                    dataItem.ValueNames = new List<ValueListItem>();
                }

                List<ValueListItem> discreteValues = new List<ValueListItem>();
                dataItem.DiscreteListValues = discreteValues;

                // The loop runs once per index from 0 to count minus 1. A count of zero or less
                // leaves the new list empty.
                int count = this.providedGarrotroWrapper.Param_GetLengthOfDiscreteList(driveAddress,
                                                                      nodeAddress,
                                                                      channelAddress,
                                                                      parameterAddress);
                for (int index = 0; index < count; index++)
                {
                    var discreteValue = this.providedGarrotroWrapper.Param_GetDiscreteListItem(driveAddress,
                                                                                  nodeAddress,
                                                                                  channelAddress,
                                                                                  parameterAddress,
                                                                                  index);
                    string valueText = Core.Lib.Extensions.ExtensionMethods.ConvertValue(discreteValue,
                                                                       dataItem.DataType).ToString();
                    // The display text comes from a ValueNames entry whose Value equals the raw
                    // list value. When no entry matches, or the match has an empty name, the value
                    // converted to the item's data type is shown instead.
                    ValueListItem valueName = dataItem.ValueNames.FirstOrDefault(item => Equals(item.Value, discreteValue));
                    string displayText = string.Empty;
                    if (valueName != null)
                    {
                        displayText = valueName.Name;
                    }
                    if (displayText.Length == 0)
                    {
                        displayText = valueText;
                    }

                    ValueListItem valueListItem = new ValueListItem();
                    valueListItem.Name = displayText;
                    valueListItem.Value = discreteValue;
                    discreteValues.Add(valueListItem);
                }
            }

            uint defaultValue = this.providedGarrotroWrapper.Param_GetDefaultValue(driveAddress,
                                                                           nodeAddress,
                                                                           channelAddress,
                                                                           parameterAddress);
            dataItem.DisplayFormat = this.providedGarrotroWrapper.Param_GetDisplayFormat(driveAddress,
                                                                        nodeAddress,
                                                                        channelAddress,
                                                                        parameterAddress);
            // For display formats 27 and 28 the default value is converted as Float, whatever
            // DataType says. All other formats use the item's own data type.
            if (dataItem.DisplayFormat == 27 || dataItem.DisplayFormat == 28)
            {
                dataItem.DefaultValue = Core.Lib.Extensions.ExtensionMethods.ConvertValue(defaultValue,
                                                                        ParameterNativeDataType.Float);
            }
            else
            {
                dataItem.DefaultValue = Core.Lib.Extensions.ExtensionMethods.ConvertValue(defaultValue,
                                                                        dataItem.DataType);
            }

            // The unit name from the wrapper is cast to string, so a non-string result throws
            // here.
            dataItem.Unit = (string)this.providedGarrotroWrapper.Param_GetUnitName(driveAddress,
                                                                                nodeAddress,
                                                                                channelAddress,
                                                                                parameterAddress);
            dataItem.DataInfo = this.providedGarrotroWrapper.Param_GetDatainfo(driveAddress,
                                                                            nodeAddress,
                                                                            channelAddress,
                                                                            parameterAddress);
            // The current value is read once here and converted with the item's data type.
            dataItem.Value = Core.Lib.Extensions.ExtensionMethods.ConvertValue(this.providedGarrotroWrapper.Param_GetValue(driveAddress,
                                                                                                      nodeAddress,
                                                                                                      channelAddress,
                                                                                                      parameterAddress),
                                                             dataItem.DataType);

            statusWord = dataItem.StatusWord;
            // The status word always has a value at this point, so AccessRights is 1 when bit 0x01
            // is set and 3 when it is clear. For example, 0x05 gives 1 and 0x04 gives 3.
            dataItem.AccessRights = !(statusWord.HasValue && (statusWord.Value & 0x01) == 0) ? 1 : 3;
            dataItem.Description = itemName;
            // The item type comes from the same status word, data type and display format gathered
            // above.
            dataItem.ItemType = GetItemType(dataItem.StatusWord,
                                            dataItem.DataType,
                                            dataItem.DisplayFormat);
            // Any item type other than the enum's default value returns here without a minimum or
            // maximum.
            if (dataItem.ItemType != default)
            {
                return dataItem;
            }

            // Minimum and maximum are converted with the item's data type, just like the value and
            // default.
            dataItem.ValueMin = Core.Lib.Extensions.ExtensionMethods.ConvertValue(this.providedGarrotroWrapper.Param_GetMinimum(driveAddress,
                                                                                                       nodeAddress,
                                                                                                       channelAddress,
                                                                                                       parameterAddress),
                                                           dataItem.DataType);
            dataItem.ValueMax = Core.Lib.Extensions.ExtensionMethods.ConvertValue(this.providedGarrotroWrapper.Param_GetMaximum(driveAddress,
                                                                                                       nodeAddress,
                                                                                                       channelAddress,
                                                                                                       parameterAddress),
                                                           dataItem.DataType);
            return dataItem;
        }

        /// <summary>
        /// Parameters with a discrete list are enumerations, texts have no range, the others
        /// are analog values with limits.
        /// </summary>
        private static ItemType GetItemType(ushort? statusWord, ParameterNativeDataType nativeDataType, int displayFormat)
        {
            // Bit 0x04 is the same flag CreateDataItem uses to decide whether to read the discrete
            // list, so items with a value list are classed as enumerated.
            if (statusWord.HasValue && (statusWord.Value & 0x04) != 0)
            {
                return ItemType.Enumerated;
            }

            // Without bit 0x04, UTF8 parameters become NoEnumerated and every other data type
            // becomes Analog. A null status word also falls through to this check.
            return nativeDataType == ParameterNativeDataType.UTF8 ? ItemType.NoEnumerated : ItemType.Analog;
        }

        private HeartBeatInfo ReadHeartBeatInfo(int driveAddress,
                                                int nodeAddress)
        {
            // A new HeartBeatInfo is made on each call. The single heartbeat byte from the wrapper
            // becomes its Word, and a zero Word is what ProcessDriveErrors treats as having
            // nothing to report.
            HeartBeatInfo heartBeatInfo = new HeartBeatInfo();
            byte heartBeat = 0;
            this.providedGarrotroWrapper.GetHeartBeatInfo(driveAddress,
                                              nodeAddress,
                                              ref heartBeat);
            heartBeatInfo.Word = heartBeat;
            return heartBeatInfo;
        }
    }
}
