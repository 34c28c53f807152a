/*
 * Implements the read side of the server by forwarding to providedGarrotroWrapper and adapting its
 * ref buffers, status codes and indexes for callers. ReadValues checks each address in turn
 * (parsed, readable, drive connected) and hands the ones that pass to ReadValue, which sends
 * parameter addresses to ReadParameterAddress and all others to ReadUserAuthenticationData.
 * RefreshDataItem resolves a parameter address to group and parameter indexes, has the wrapper
 * read the value and attributes, then copies default, limits, value, name, display format and
 * status into the data item. File reads and authentication salts come back through arrays that the
 * wrapper fills by reference.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using OpcAddress = Core.Modules.OpcServer.Wrapper.OpcAddresses.OpcAddress;

using log4net;

namespace Core.Modules.OpcServer.GarrotroComm
{
    public abstract partial class BaseGarrotroServer : ServerBase, IGarrotroServer
    {
        #region Methods

        /// <summary>
        /// Reads into a 1,048,576-byte scratch buffer, then sizes the output to the byte count the
        /// wrapper reports. The copy length is the smaller of that count and the scratch length: a
        /// count of 300 yields a 300-byte array, while a count of 2,000,000 yields a 2,000,000-byte
        /// array with only the first 1,048,576 bytes copied. Returns the wrapper's status code, or
        /// -1 with a null buffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadFile(int channel, int drivenode, string drive, string filepath, out byte[] buffer)
        {
            var temp_buffer = new byte[1048576];

            var statusCode = providedGarrotroWrapper.ReadFile(channel, drivenode, drive, filepath, ref temp_buffer);

            // The wrapper gets temp_buffer by ref and may replace it; a null here counts as
            // failure whatever statusCode was.
            if (temp_buffer == null)
            {
                buffer = null;
                return -1;
            }

            uint number_of_bytes = 0;
            // The received count is fetched by a separate call for the same channel and node, so
            // it must come after ReadFile; statusCode is not checked before it.
            providedGarrotroWrapper.GetBytesReceived(channel, drivenode, out number_of_bytes);
            buffer = new byte[number_of_bytes];

            Array.Copy(temp_buffer, buffer, Math.Min(buffer.Length, temp_buffer.Length));

            return statusCode;
        }

        #region IGarrotroServer

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadFile(int channel, int drivenode, string drive, int filetype, string filepath, out byte[] buffer)
        {
            buffer = [];
            return -1;
        }

        /// <summary>
        /// Starts from an empty array that the wrapper fills by ref. A nonzero return code is only
        /// logged, so callers get whatever array the wrapper left, which may still be the empty
        /// one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override byte[] ReadUserAuthenticationLogOnDataEncryptionSalt(int channel, int driveNode)
        {
            
            byte[] data = new byte[0];

            int returnCode;

            returnCode = this.providedGarrotroWrapper.ReadUserAuthenticationLogOnDataEncryptionSalt(channel, driveNode, ref data);
            if (returnCode != 0)
            {
                Logger.Warn("IGarrotroServer->ReadMessageFromFX - Return Code : " + returnCode);
            }

            return data;
        }

        /// <summary>
        /// Same pattern as the log-on salt: the array goes to the wrapper by ref, and a nonzero
        /// code is logged but does not change the returned array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override byte[] ReadUserAuthenticationSharedSecretEncryptionSalt(int channel, int driveNode)
        {
            byte[] data = new byte[0];
            int returnCode;

            returnCode = this.providedGarrotroWrapper.ReadUserAuthenticationSharedSecretEncryptionSalt(channel, driveNode, ref data);
            if (returnCode != 0)
            {
                Logger.Warn("IGarrotroServer->ReadMessageFromFX - Return Code : " + returnCode);
            }

            return data;
        }

        #endregion


        /// <summary>
        /// Routes on the address shape only; permission and connection checks happen in ReadValues,
        /// not here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ReadValue(string opcAddress)
        {
            if (string.IsNullOrEmpty(opcAddress))
            {
                Logger.Error("Failed to read value. OPC Address is empty.");
                return null;
            }

            if (IsParameterAddress(opcAddress))
            {
                return ReadParameterAddress(opcAddress);
            }

            return ReadUserAuthenticationData(opcAddress);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ReadValue(string opcAddress, OPC_COM_VARENUM format)
        {
            return null;
        }

        /// <summary>
        /// itemType is not used; the single address is wrapped in an array so it passes through
        /// ReadValues' checks, and the first result or null is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ReadValue(string opcAddress, ItemType itemType)
        {
            object[] values;
            if (string.IsNullOrEmpty(opcAddress))
            {
                Logger.Error("Failed to read value. OPC Address is empty.");
                return null;
            }

            values = ReadValues(new[] { opcAddress });
            if (values != null && values.Length > 0)
                return values[0];

            return null;
        }

        /// <summary>
        /// The result always has one slot per input address, in the same order. A slot stays null
        /// when its address is empty, does not parse, is not readable, or names a disconnected
        /// drive. The cache flag is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object[] ReadValues(string[] opcAddresses, bool cache = false)
        {
            if (opcAddresses == null)
            {
                Logger.Error("Failed to read values. No OPC Addresses given.");
                return null;
            }

            var res = new object[opcAddresses.Length];
            for (var i = 0; i < opcAddresses.Length; i++)
            {
                res[i] = null;
                var s = opcAddresses[i];

                if (string.IsNullOrEmpty(s))
                {
                    Logger.Error(string.Format("Failed to read value at index {0}. OPC Address is empty.", i));
                    continue;
                }

                var a = new OpcAddress(0, 0, string.Empty);
                // Parse must succeed before Channel, Node and ItemName are used below.
                if (!a.Parse(s))
                {
                    Logger.Error(string.Format("Failed to read value at index {0}. OPC Address not recognized.", i));
                    continue;
                }

                if (!IsAllowedToRead(s))
                {
                    Logger.Warn("Failed to read value. Reading is not allowed.");
                    continue;
                }

                // Four item names are still read when the drive at this channel and node is not
                // connected. For example, "<Connected>" on an offline drive still reaches
                // ReadValue, while any other item leaves a null.
                if (!IsConnected(a.Channel, a.Node)
                    && !"<DeviceType>".Equals(a.ItemName)
                    && !"<DeviceName>".Equals(a.ItemName)
                    && !"<DriveState>".Equals(a.ItemName)
                    && !"<Connected>".Equals(a.ItemName))
                {
                    continue;
                }

                res[i] = ReadValue(s);
            }
            return res;
        }

        /// <summary>
        /// itemTypes is ignored, and the call runs with cache at its default of false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object[] ReadValues(string[] opcAddresses, ItemType[] itemTypes)
        {
            return ReadValues(opcAddresses);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReBrowseDrive(IDeviceDrive drive)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReBrowseGroups(int channel, int driveNode)
        {
            this.providedGarrotroWrapper.ReBrowseGroups(channel, driveNode);
        }

        /// <summary>
        /// Does nothing unless the user triggered it. Connected drives are cleared and rebuilt by
        /// GetDrives before any drive starts updating, and the item value updater is unsuspended
        /// last.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ReconnectDrives(bool userFired = false)
        {
            if (!userFired)
                return;

            ClearConnectedDrives();
            GetDrives();

            if (connectedDrives != null)
                foreach (var d in connectedDrives)
                    d.StartUpdating();

            ItemValueUpdater.Suspend(false);
        }

        /// <summary>
        /// Non-parameter addresses are just read through ReadValue. For parameter addresses,
        /// Group_Exists supplies the index used as driveIndex and Param_Exists supplies the
        /// parameter index. A -1 from either returns early, without changing the item or raising
        /// DataItemUpdated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshDataItem(IDataItem dataItem)
        {
            if (dataItem == null)
            {
                return;
            }

            var a = (string)dataItem.OpcAddress;

            if (!IsParameterAddress(a))
            {
                dataItem.UpdateValue(ReadValue(a));
                dataItem.DataItemUpdated();
                return;
            }

            var opcPrefix = new OpcParameterAddress(a);
            
            var iChannel = opcPrefix.Channel;
            var iDrive = opcPrefix.Node;

            var driveIndex = this.providedGarrotroWrapper.Group_Exists(iChannel, iDrive, opcPrefix.GroupIndex);

            if (driveIndex == -1)
            {
                return;
            }

            var parameterIndex = this.providedGarrotroWrapper.Param_Exists(iChannel, iDrive, opcPrefix.GroupIndex, opcPrefix.ParameterIndex);

            if (parameterIndex == -1)
            {
                return;
            }

            byte attributes = 17;

            // A failure of either wrapper read is only logged; the getters below still run and
            // copy whatever the wrapper currently holds.
            if (this.providedGarrotroWrapper.Param_ReadValue(iChannel, iDrive, driveIndex, parameterIndex) != 0)
            {
                Logger.Warn("Failed to refresh the parameter.");
            }

            if (this.providedGarrotroWrapper.Param_ReadInterfaces(iChannel, iDrive, driveIndex, parameterIndex, attributes) != 0)
            {
                Logger.Warn("Failed to read the parameter attributes.");
            }

            uint defaultValue = this.providedGarrotroWrapper.Param_GetDefaultValue(iChannel, iDrive, driveIndex, parameterIndex);

            // DataType is set first because the default, minimum, maximum and value conversions
            // below all use it. Both branches pass the same type to ConvertValue.
            dataItem.DataType = (ParameterNativeDataType)this.providedGarrotroWrapper.Param_GetDataType(iChannel, iDrive, driveIndex, parameterIndex);

            if (dataItem.DataType == ParameterNativeDataType.UTF8)
            {
                dataItem.DefaultValue = Core.Lib.Extensions.ExtensionMethods.ConvertValue(defaultValue, ParameterNativeDataType.UTF8);
            }
            else
            {
                dataItem.DefaultValue = Core.Lib.Extensions.ExtensionMethods.ConvertValue(defaultValue, dataItem.DataType);
            }

            dataItem.ValueMin = Core.Lib.Extensions.ExtensionMethods.ConvertValue(this.providedGarrotroWrapper.Param_GetMinimum(iChannel, iDrive, driveIndex, parameterIndex), dataItem.DataType);
            dataItem.ValueMax = Core.Lib.Extensions.ExtensionMethods.ConvertValue(this.providedGarrotroWrapper.Param_GetMaximum(iChannel, iDrive, driveIndex, parameterIndex), dataItem.DataType);

            // DirectValue is the name the wrapper gives for the current raw value, while Value
            // below is that raw value converted to DataType.
            string val = (string)this.providedGarrotroWrapper.Param_GetValueName(iChannel, iDrive, driveIndex, parameterIndex, this.providedGarrotroWrapper.Param_GetValue(iChannel, iDrive, driveIndex, parameterIndex));
            dataItem.DirectValue = val;

            dataItem.DisplayFormat = this.providedGarrotroWrapper.Param_GetDisplayFormat(iChannel, iDrive, driveIndex, parameterIndex);

            var value = Core.Lib.Extensions.ExtensionMethods.ConvertValue(this.providedGarrotroWrapper.Param_GetValue(iChannel, iDrive, driveIndex, parameterIndex), dataItem.DataType);
            dataItem.Value = value;

            // The data type is read from the wrapper a second time, after the value has been set.
            dataItem.DataType = (ParameterNativeDataType)this.providedGarrotroWrapper.Param_GetDataType(iChannel, iDrive, driveIndex, parameterIndex);

            dataItem.StatusWord = this.providedGarrotroWrapper.Param_GetStatusWord(iChannel, iDrive, driveIndex, parameterIndex);
            // Bit 0 of the status word decides the rights: StatusWord 0x0005 gives AccessRights 1,
            // and 0x0004 gives 3.
            dataItem.AccessRights = (dataItem.StatusWord & 1) != 0 ? 1 : 3;

            dataItem.DataItemUpdated();
        }

        /// <summary>
        /// Returns true only when the wrapper returns 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ResetFSOModule(int channel, int driveNode)
        {
            return providedGarrotroWrapper.SafetyManagement_ResetModule(channel, driveNode) == 0;
        }

        /// <summary>
        /// Only clears the pause flag; the updater's suspend state, which ReconnectDrives changes,
        /// is left as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResumePollingItems()
        {
            ItemValueUpdater.PausePolling = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool SendAuthenticationDataProcessCommand(int channel, int driveNode, ushort command) {
            // Returns true only when the wrapper returns 0.
            return this.providedGarrotroWrapper.SendAuthenticationDataProcessCommand(channel, driveNode, command) == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override AuthenticationOperationErrorCode? SendAuthenticationSharedSecretData(int channel, int driveNode, byte[] sharedSecret) {

            // Write permission is checked for the "<SharedSecret>" item on this channel and node;
            // a refusal returns null without contacting the drive.
            if(!this.IsAllowedToWrite(channel, driveNode,"<SharedSecret>")) {
                Logger.Warn($"Writing Shared Secret to Channel : {channel}/Node {driveNode} is not allowed. Writing to '{ServerType}' is allowed.");
                return null;
            }

            // Starts at the largest ushort value. The wrapper's result is cast to
            // AuthenticationOperationErrorCode only when the call returns 0; otherwise the method
            // returns null.
            var pReturnCode = (ushort)65535u;

            if (this.providedGarrotroWrapper.SendUserAuthenticationSharedSecretData(channel, driveNode, sharedSecret, ref pReturnCode) == 0) {
                return (AuthenticationOperationErrorCode)pReturnCode;
            }

            return null;
        }

        #region IGarrotroServer

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int SetDeviceName(int iChannel, int iDrive, string name)
        {

            // Permission is checked against the "<DriveName>" item; a refusal returns -1 without
            // sending anything.
            if(!this.IsAllowedToWrite(iChannel, iDrive, "<DriveName>"))
            {
                Logger.Warn($"Writing Name not allowed on Channel : {iChannel}/Node {iDrive}.");
                return -1;
            }
            
            // The name is sent as UTF-8 bytes in message 207 through WriteMessageSendLocal. A null
            // name makes GetBytes throw ArgumentNullException, and a nonzero wrapper status is
            // logged and returned unchanged.
            var value = Encoding.UTF8.GetBytes(name);
            var operationStatus = this.providedGarrotroWrapper.WriteMessageSendLocal(iChannel, iDrive, 207, value);
            if (operationStatus != 0)
            {
                Logger.Error($"WriteMessageSend Returned: {operationStatus}");
            }
            return operationStatus;
        }

        #endregion

        #endregion
    }
}
