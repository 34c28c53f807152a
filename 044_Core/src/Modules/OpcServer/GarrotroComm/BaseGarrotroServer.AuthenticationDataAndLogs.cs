/*
 * Reads drive data through providedGarrotroWrapper for OPC items whose address strings give a
 * channel, a node and an item name: user authentication and RADIUS settings, event and fault
 * logger contents, drive parameters, and command or active reference values. Every wrapper call
 * takes the channel and node, and a zero return is treated as success. Where the code does so, a
 * Read… or Event/FaultLogger_Read… call comes first and the matching Get… calls then fetch what it
 * loaded. Failures are returned as null, an empty list or false, and only some of them are logged.
 * The workers at the end run the drive status cycle and control ItemValueUpdater, which is shared
 * with the rest of the class.
 */
namespace Core.Modules.OpcServer.GarrotroComm
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using Core.Lib;
    using Core.Lib.BaseClass;
    using Core.Lib.Interface;
    using Core.Lib.Garrotro;
    using Core.Modules.OpcServer.Wrapper;
    using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using OpcAddress = Core.Modules.OpcServer.Wrapper.OpcAddresses.OpcAddress;
    using GarrotroCommWrapper;
    using static System.FormattableString;

    /// <summary>
    /// This class represents the opc server on Garrotro.
    /// </summary>
    public abstract partial class BaseGarrotroServer : ServerBase, IGarrotroServer, IRadiusAuthenticatedServer
    {
        /// <summary>
        /// Reads the value of a drive or user authentication node from an opc address string.
        /// </summary>
        /// <param name="unitAddressParameter">The opc address string.</param>
        /// <returns>The value, or null if it could not be read.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object ReadUserAuthenticationData(string unitAddressParameter)
        {
            // The address string is parsed into Channel, Node and ItemName, and each branch below
            // uses these three values.
            var authParameter = new Wrapper.OpcAddresses.OpcAddress(unitAddressParameter);

            if (authParameter == null)
            {
                this.Logger.Error(Invariant($"Opc address could not be converted: {unitAddressParameter}"));
                return null;
            }

            // Permission is checked on the parsed channel, node and item before any wrapper call
            // is made. A denied read is logged as an error and gives null, so a caller cannot tell
            // it apart from a failed read except through the log.
            if (!this.IsAllowedToRead(authParameter.Channel, authParameter.Node, authParameter.ItemName))
            {
                this.Logger.Error(Invariant($"Reading of {unitAddressParameter} is not allowed."));
                return null;
            }

            // The item name picks the branch. The checks run in order and the first tag that
            // matches returns, so each request makes at most one group of wrapper calls.
            if (authParameter.ItemName == OpcTag.COMMAND_REFERENCE)
            {
                // Command and active reference values are read by helper methods of the class, and
                // whatever those helpers return is passed straight back.
                return this.GetActualReferenceValues(authParameter.Channel, authParameter.Node);
            }

            if (authParameter.ItemName == OpcTag.ACTIVE_REFERENCE)
            {
                return this.GetActiveReferenceValues(authParameter.Channel, authParameter.Node);
            }

            if (authParameter.ItemName == OpcTag.CMD_REF_STATUS)
            {
                // ReadStatusAndReference is issued first, and GetCmdRefStatus then gives the value
                // that is returned. Its own return code is not looked at here.
                this.providedGarrotroWrapper.ReadStatusAndReference(authParameter.Channel, authParameter.Node);
                return this.GetCmdRefStatus(authParameter.Channel, authParameter.Node);
            }

            if (authParameter.ItemName == OpcTag.IS_CONNECTED)
            {
                // The connection state and drive status word also come from class helpers and are
                // returned as they are.
                return this.IsConnected(authParameter.Channel, authParameter.Node);
            }

            if (authParameter.ItemName == OpcTag.DRIVE_STATE)
            {
                return this.ReadDriveStatusWord(authParameter.Channel, authParameter.Node);
            }

            // The item name is built from the DEV_INFO tag and the numeric value of
            // DevInfoCode.AP_ENGINE_INTERFACE_VERSION, so only that device info code is served by
            // this branch.
            if (authParameter.ItemName == OpcTag.DEV_INFO + Convert.ToInt32(DevInfoCode.AP_ENGINE_INTERFACE_VERSION))
            {
                return this.GetAdaptiveProgramEngineInterfaceVersion(authParameter.Channel, authParameter.Node);
            }

            if (authParameter.ItemName == OpcTag.USER_AUTHENTICATION_FEATURE_VERSION)
            {
                // The starting value is never handed out. If the wrapper call fails, the branch
                // returns null, so a caller only ever sees a value the wrapper wrote.
                ushort featureVersion = ushort.MaxValue;
                var result = this.providedGarrotroWrapper.GetUserAuthenticationFeatureVersion(
                    authParameter.Channel,
                    authParameter.Node,
                    ref featureVersion);

                // A zero result returns the ushort boxed as object. The user authentication
                // branches below follow the same pattern, with their own getter and a starting
                // value of either 0 or ushort.MaxValue.
                if (result == 0)
                {
                    return featureVersion;
                }

                return null;
            }

            if (authParameter.ItemName == OpcTag.USER_AUTHENTICATION_FEATURE_ENABLED)
            {
                ushort authEnabledState = ushort.MaxValue;
                var result = this.providedGarrotroWrapper.GetUserAuthenticationFeatureEnabled(
                    authParameter.Channel,
                    authParameter.Node,
                    ref authEnabledState);

                if (result == 0)
                {
                    return authEnabledState;
                }

                return null;
            }

            if (authParameter.ItemName == OpcTag.USER_AUTHENTICATION_ENABLED)
            {
                ushort authState = ushort.MaxValue;
                var result = this.providedGarrotroWrapper.GetUserAuthenticationState(
                    authParameter.Channel,
                    authParameter.Node,
                    ref authState);

                if (result == 0)
                {
                    return authState;
                }

                return null;
            }

            if (authParameter.ItemName == OpcTag.USER_AUTHENTICATION_LOGON_DATA_ENCRYPTION_METHOD)
            {
                ushort encryptionMethod = 0;
                var result = this.providedGarrotroWrapper.GetUserAuthenticationLogOnDataEncryptionMethod(
                    authParameter.Channel,
                    authParameter.Node,
                    ref encryptionMethod);

                if (result == 0)
                {
                    return encryptionMethod;
                }

                return null;
            }

            if (authParameter.ItemName == OpcTag.USER_AUTHENTICATION_LOGON_DATA)
            {
                // The logon data item is not read as a plain number. It is delegated to the helper
                // that reads the logon data encryption salt.
                return this.ReadUserAuthenticationLogOnDataEncryptionSalt(authParameter.Channel, authParameter.Node);
            }

            if (authParameter.ItemName == OpcTag.USER_AUTHENTICATION_USER_ACCESS_LEVEL)
            {
                ushort userAccessLevel = 0;
                var result = this.providedGarrotroWrapper.GetUserAuthenticationUserAccessLevel(
                    authParameter.Channel,
                    authParameter.Node,
                    ref userAccessLevel);

                if (result == 0)
                {
                    return userAccessLevel;
                }

                return null;
            }

            if (authParameter.ItemName == OpcTag.USER_AUTHENTICATION_OPERATION_ERROR)
            {
                ushort operationErrorCode = ushort.MaxValue;
                var result = this.providedGarrotroWrapper.GetUserAuthenticationOperationErrorCode(
                    authParameter.Channel,
                    authParameter.Node,
                    ref operationErrorCode);

                if (result == 0)
                {
                    return operationErrorCode;
                }

                return null;
            }

            if (authParameter.ItemName == OpcTag.USER_AUTHENTICATION_SHARED_SECRET_ENCRYPTION_METHOD)
            {
                ushort encryptionMethod = 0;
                var result = this.providedGarrotroWrapper.GetUserAuthenticationSharedSecretEncryptionMethod(
                    authParameter.Channel,
                    authParameter.Node,
                    ref encryptionMethod);

                if (result == 0)
                {
                    return encryptionMethod;
                }

                return null;
            }

            if (authParameter.ItemName == OpcTag.USER_AUTHENTICATION_DIRECTORY_SERVER_IP)
            {
                uint directoryServerIp = 0;
                // The directory server IP is read with GetRadiusServerIPv4, the same call the
                // RADIUS_SERVER_IP branch uses, and it is returned as a uint. The cast to object
                // is what lets the conditional mix a uint with null.
                return this.providedGarrotroWrapper.GetRadiusServerIPv4(authParameter.Channel, authParameter.Node, ref directoryServerIp) == 0 ? (object)directoryServerIp : null;
            }

            if (authParameter.ItemName == OpcTag.USER_AUTHENTICATION_DP_STATE)
            {
                ushort dataProcessState = ushort.MaxValue;
                var result = this.providedGarrotroWrapper.GetAuthenticationDataProcessState(
                    authParameter.Channel,
                    authParameter.Node,
                    ref dataProcessState);

                if (result == 0)
                {
                    return dataProcessState;
                }

                return null;
            }

            if (authParameter.ItemName == OpcTag.USER_AUTHENTICATION_DP_TIMEOUT)
            {
                // The data process timeout is the only authentication value read as a uint. The
                // other authentication values in this method are ushorts, apart from the two IPv4
                // addresses.
                uint dataProcessTimeout = 0;
                var result = this.providedGarrotroWrapper.GetAuthenticationDataProcessTimeout(
                    authParameter.Channel,
                    authParameter.Node,
                    ref dataProcessTimeout);

                if (result == 0)
                {
                    return dataProcessTimeout;
                }

                return null;
            }

            if (authParameter.ItemName == OpcTag.RADIUS_SERVER_IP)
            {
                // The RADIUS address comes back as a single uint holding the IPv4 address. It is
                // passed on without being converted to text.
                uint radiusServerIP = 0;
                var result = this.providedGarrotroWrapper.GetRadiusServerIPv4(
                    authParameter.Channel,
                    authParameter.Node,
                    ref radiusServerIP);

                if (result == 0)
                {
                    return radiusServerIP;
                }

                return null;
            }

            if (authParameter.ItemName == OpcTag.RADIUS_SERVER_PORT)
            {
                ushort radiusServerPort = 0;
                var result = this.providedGarrotroWrapper.GetRadiusServerPort(
                    authParameter.Channel,
                    authParameter.Node,
                    ref radiusServerPort);

                if (result == 0)
                {
                    return radiusServerPort;
                }

                return null;
            }

            if (authParameter.ItemName == OpcTag.RADIUS_SERVER_COMM_TIMEOUT)
            {
                ushort radiusCommTimeout = 0;
                var result = this.providedGarrotroWrapper.GetRadiusServerCommTimeout(
                    authParameter.Channel,
                    authParameter.Node,
                    ref radiusCommTimeout);

                if (result == 0)
                {
                    return radiusCommTimeout;
                }

                return null;
            }

            if (authParameter.ItemName == OpcTag.RADIUS_SERVER_COMM_TRY_COUNT)
            {
                ushort radiusCommTryCount = 0;
                var result = this.providedGarrotroWrapper.GetRadiusServerCommTryCount(
                    authParameter.Channel,
                    authParameter.Node,
                    ref radiusCommTryCount);

                if (result == 0)
                {
                    return radiusCommTryCount;
                }

                return null;
            }

            // An item name that matches none of the tags gives null and is not logged.
            return null;
        }

        /// <summary>
        /// Reads the available Event Id's and corresponding data from the BaseGarrotroServer
        /// </summary>
        /// <param name="garrotroInterfaceId">The interface id of the unit.</param>
        /// <param name="garrotroDeviceId">The device id of the unit.</param>
        /// <returns>List, of representing available Event Id's and corresponding data</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<EventLoggerItem> GetEventLoggerItems(int garrotroInterfaceId, int garrotroDeviceId)
        {
            // The list collects entries from every event logger of the unit. If no logger could be
            // read in full, it comes back empty rather than null.
            var eventsContentList = new List<EventLoggerItem>();

            var deviceIndex = 0;
            // The logger count is read once, before the loop. Loggers are then addressed by index
            // from 0 up to one less than this count.
            var number = this.providedGarrotroWrapper.GetNumberOfEventLoggers(garrotroInterfaceId, garrotroDeviceId);

            // The do-while runs its body once before testing the bound, so index 0 is always
            // tried, even when the count is zero or negative.
            do
            {
                // A logger whose event number and latest index cannot be read is skipped, and the
                // loop moves on to the next index.
                if (this.providedGarrotroWrapper.EventLogger_ReadEventNumberAndLatestIndex(garrotroInterfaceId, garrotroDeviceId, deviceIndex) == 0)
                {
                    bool getInterfaceItemsSuccess = false;
                    bool readDataSucess = false;

                    if (providedGarrotroWrapper.EventLogger_ReadEventInterfaceItems(garrotroInterfaceId, garrotroDeviceId, deviceIndex) == 0)
                    {
                        getInterfaceItemsSuccess = true;
                    }

                    // The basic event data read is attempted even when the interface item read
                    // failed. Both flags must be true before any item is collected.
                    if (providedGarrotroWrapper.EventLogger_ReadBasicEventData(garrotroInterfaceId, garrotroDeviceId, deviceIndex, 0, 0, 0) == 0)
                    {
                        readDataSucess = true;
                    }

                    if (getInterfaceItemsSuccess)
                    {
                        if (readDataSucess)
                        {
                            // The number of data items is asked for again on every pass of the
                            // loop. Interface item i is paired with data item i of the same
                            // logger. For example, with three data items, indexes 0, 1 and 2 each
                            // add one EventLoggerItem.
                            for (int datItemsIndex = 0; datItemsIndex < providedGarrotroWrapper.EventLogger_GetNumberOfEventDataItems(garrotroInterfaceId, garrotroDeviceId, deviceIndex); datItemsIndex++)
                            {
                                var interfaceItem = providedGarrotroWrapper.EventLogger_GetEventInterfaceItem(garrotroInterfaceId, garrotroDeviceId, deviceIndex, datItemsIndex);
                                var dataItem = providedGarrotroWrapper.EventLogger_GetEventDataItem(garrotroInterfaceId, garrotroDeviceId, deviceIndex, datItemsIndex);
                                eventsContentList.Add(new EventLoggerItem(interfaceItem, dataItem));
                            }
                        }
                    }
                }

                // The index moves on whether or not this logger gave any items. With a count of 3,
                // loggers 0, 1 and 2 are visited, and a failure on one of them does not stop the
                // others.
                deviceIndex++;
            }
            while (deviceIndex < number);

            return eventsContentList;
        }

        /// <summary>
        /// Reads the available Fault Id's and corresponding data from the BaseGarrotroServer
        /// </summary>
        /// <param name="garrotroInterfaceId">The interface id of the unit.</param>
        /// <param name="garrotroDeviceId">The device id of the unit.</param>
        /// <returns>List, of representing available Fault Id's and corresponding data</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<FaultLoggerItem> GetFaultLogger(int garrotroInterfaceId, int garrotroDeviceId)
        {
            // There is a single fault logger per unit, so there is no logger index here. An empty
            // list means one of the three reads failed or there were no data items.
            var faultList = new List<FaultLoggerItem>();

            // The fault number and latest index must be read first. If that read fails, neither
            // the interface items nor the fault data are requested.
            if (this.providedGarrotroWrapper.FaultLogger_ReadFaultNumberAndLatestIndex(garrotroInterfaceId, garrotroDeviceId) == 0)
            {
                bool getInterfaceItemsSuccess = false;
                bool readDataSucess = false;

                if (providedGarrotroWrapper.FaultLogger_ReadFaultInterfaceItems(garrotroInterfaceId, garrotroDeviceId) == 0)
                {
                    getInterfaceItemsSuccess = true;
                }

                // The full fault data read is attempted even when the interface item read failed.
                // Both must succeed before anything is collected.
                if (providedGarrotroWrapper.FaultLogger_ReadFullFaultData(garrotroInterfaceId, garrotroDeviceId, 0, 0, 0) == 0)
                {
                    readDataSucess = true;
                }

                if (getInterfaceItemsSuccess)
                {
                    if (readDataSucess)
                    {
                        // Fault interface items and fault data items are paired by the same index,
                        // and the item count is asked for again on each pass.
                        for (int datItemsIndex = 0; datItemsIndex < providedGarrotroWrapper.FaultLogger_GetNumberOfFaultDataItems(garrotroInterfaceId, garrotroDeviceId); datItemsIndex++)
                        {
                            var interfaceItem = providedGarrotroWrapper.FaultLogger_GetFaultInterfaceItem(garrotroInterfaceId, garrotroDeviceId, datItemsIndex);
                            var dataItem = providedGarrotroWrapper.FaultLogger_GetFaultDataItem(garrotroInterfaceId, garrotroDeviceId, datItemsIndex);
                            faultList.Add(new FaultLoggerItem(interfaceItem, dataItem));
                        }
                    }
                }
            }

            return faultList;
        }

        /// <summary>
        /// Reads a parameter by address.
        /// </summary>
        /// <param name="unitAddressParameter">The address of the parameter.</param>
        /// <returns>The value of the parameter.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object ReadParameterAddress(string unitAddressParameter)
        {
            // Permission is checked on the raw address string, before it is parsed into an
            // OpcParameterAddress.
            if (!this.IsAllowedToRead(unitAddressParameter))
            {
                this.Logger.Error(Invariant($"Reading of parameter {unitAddressParameter} is not allowed."));
                return null;
            }

            var parameterAddress = new Wrapper.OpcParameterAddress(unitAddressParameter);

            // The group and parameter are resolved first. If either is unknown, null is returned
            // without a wrapper read being attempted.
            if (!this.TryGetParameterIds(parameterAddress, out int opcParameterIdCorb8Value, out int parameterIdCorb8Value))
            {
                return null;
            }

            // Param_ReadValue must return zero before the format and value getters are called. A
            // nonzero result gives null.
            var apiReturn = this.providedGarrotroWrapper.Param_ReadValue(
                parameterAddress.Channel,
                parameterAddress.Node,
                opcParameterIdCorb8Value,
                parameterIdCorb8Value);

            if (apiReturn != 0)
            {
                return null;
            }

            // The display format is cast to ParameterNativeDataType, and ConvertValue uses it to
            // turn the value from Param_GetValue into its typed result.
            var parameterDataFormatCorb8Value = this.providedGarrotroWrapper.Param_GetDisplayFormat(
                parameterAddress.Channel,
                parameterAddress.Node,
                opcParameterIdCorb8Value,
                parameterIdCorb8Value);

            return Core.Lib.Extensions.ExtensionMethods.ConvertValue(
                this.providedGarrotroWrapper.Param_GetValue(
                    parameterAddress.Channel,
                    parameterAddress.Node,
                    opcParameterIdCorb8Value,
                    parameterIdCorb8Value),
                (ParameterNativeDataType)parameterDataFormatCorb8Value);
        }

        /// <summary>
        /// Reads the command or active reference data of the addressed node into the data item.
        /// </summary>
        /// <param name="dataItem">The datamodel.</param>
        /// <returns>true if successful; false otherwise.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// The drive's index of the address's group and of the parameter in it, as the other
        /// parameter calls resolve them; false when either is unknown (-1).
        /// </summary>
        private bool TryGetParameterIds(Wrapper.OpcParameterAddress address, out int groupIndex, out int parameterIndex)
        {
            // Group_Exists gives -1 for a group the drive does not know. Any other value is used
            // as the group id in the later parameter calls.
            groupIndex = this.providedGarrotroWrapper.Group_Exists(address.Channel, address.Node, address.GroupIndex);
            // The parameter lookup is skipped when the group is unknown. It is passed the
            // address's own GroupIndex, not the resolved group id.
            parameterIndex = groupIndex == -1 ? -1 : this.providedGarrotroWrapper.Param_Exists(address.Channel, address.Node, address.GroupIndex, address.ParameterIndex);
            return groupIndex != -1 && parameterIndex != -1;
        }

        /// <summary>
        /// The data item's OpcAddress is cast to string, which throws if it holds another type. For
        /// any item name other than the two reference tags, the method returns false and leaves the
        /// item unchanged.
        /// </summary>
        private bool Internal_ReadParameters(IDataItem dataItem)
        {
            bool returnValue = false;

            string address = (string)dataItem.OpcAddress;

            var referenceAddress = new Wrapper.OpcAddresses.OpcAddress(address);

            if (referenceAddress.ItemName == OpcTag.COMMAND_REFERENCE)
            {
                // ReadCommandReference must succeed before the getters are used. Each getter then
                // returns one part of the command reference: value, minimum, maximum, unit id or
                // scaling.
                if (this.providedGarrotroWrapper.ReadCommandReference(referenceAddress.Channel, referenceAddress.Node) != 0)
                {
                    return false;
                }

                var referenceValue = this.providedGarrotroWrapper.GetCommandReferenceValue(referenceAddress.Channel, referenceAddress.Node);
                var referenceMinValue = this.providedGarrotroWrapper.GetCommandReferenceMinValue(referenceAddress.Channel, referenceAddress.Node);
                var referenceMaxValue = this.providedGarrotroWrapper.GetCommandReferenceMaxValue(referenceAddress.Channel, referenceAddress.Node);
                var unitId = this.providedGarrotroWrapper.GetCommandReferenceUnitId(referenceAddress.Channel, referenceAddress.Node);
                var scaling = this.providedGarrotroWrapper.GetCommandReferenceScaling(referenceAddress.Channel, referenceAddress.Node);
                // The unit id is turned into display text with GetUnitName, and that text becomes
                // the item's Unit.
                var unitText = this.providedGarrotroWrapper.GetUnitName(referenceAddress.Channel, referenceAddress.Node, unitId);

                // The value, limits, scaling and unit are written only after every read has
                // finished, so a failed read never leaves the item partly updated.
                dataItem.UpdateValue(referenceValue);
                dataItem.ValueMin = referenceMinValue;
                dataItem.ValueMax = referenceMaxValue;
                dataItem.DisplayFormat = scaling;
                dataItem.Unit = unitText;

                returnValue = true;
            }
            else if (referenceAddress.ItemName == OpcTag.ACTIVE_REFERENCE)
            {
                // One ReadActiveReference call fills all five values through ref arguments.
                // Maximum comes before minimum in its argument list, and the assignments below
                // follow that order.
                uint referenceValue = 0;
                uint referenceMaxValue = 0;
                uint referenceMinValue = 0;
                ushort scaling = 0;
                ushort unitId = 0;

                // A nonzero result means the read failed; the data item is then left unchanged.
                if (this.providedGarrotroWrapper.ReadActiveReference(
                    referenceAddress.Channel,
                    referenceAddress.Node,
                    ref referenceValue,
                    ref referenceMaxValue,
                    ref referenceMinValue,
                    ref scaling,
                    ref unitId) != 0)
                {
                    return false;
                }

                // The active reference unit id is resolved to text in the same way as in the
                // command branch.
                var unitText = this.providedGarrotroWrapper.GetUnitName(referenceAddress.Channel, referenceAddress.Node, unitId);

                dataItem.UpdateValue(referenceValue);
                dataItem.ValueMin = referenceMinValue;
                dataItem.ValueMax = referenceMaxValue;
                dataItem.DisplayFormat = scaling;
                dataItem.Unit = unitText;

                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Runs one cycle over all drives and waits for the worker time afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DriveIssueFire_Worker()
        {
            // The wait after each cycle is 1000 milliseconds.
            var defaultWorkerTime = 1000;

            // When connectedDrives is null, no drive is updated and the method returns at once,
            // without waiting.
            if (this.connectedDrives != null)
            {
                foreach (var unitDataModel in this.connectedDrives)
                {
                    // Each drive has its status updated first and its parameter lock status
                    // second.
                    unitDataModel.UpdateStatus();
                    unitDataModel.UpdateParameterSysLockedStatus();
                }

                Thread.Sleep(defaultWorkerTime);
            }
        }

        /// <summary>
        /// Requests a refresh of the reference status and waits up to ten seconds
        /// until the item value updater reports the refresh as done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReferenceRefreshWorker()
        {
            // Suspend(false) clears the suspension of the item value updater. The loop below then
            // watches IsSuspended to see when that has taken effect.
            this.ItemValueUpdater.Suspend(false);

            // IsSuspended is checked up to ten times, with one second between checks. For example,
            // if it is first false on the third check, the method has slept twice, about two
            // seconds in all. After ten checks the method returns either way and reports nothing.
            for (var counter = 0; counter < 10; counter++)
            {
                if (!this.ItemValueUpdater.IsSuspended)
                {
                    break;
                }

                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// The task which starts the optimized item value updater.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeOptimizedReferenceRefreshWorker()
        {
            // The item value updater is started with an argument of 10.
            this.ItemValueUpdater.Start(10);
        }
    }
}
