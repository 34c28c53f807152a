/*
 * Bridges the server's write, default-restore, monitoring and language calls onto the Garrotro
 * communication wrapper held in providedGarrotroWrapper. Parameter operations follow one path: an
 * OPC address string is parsed into channel, node, group and parameter, a permission check runs,
 * the group is resolved to an element index and the parameter to an index within it, and those
 * indexes are passed to the wrapper call. Item polling is handed to the shared ItemValueUpdater,
 * which ShutDown stops after closing each connected drive's channel and before disconnecting the
 * wrapper. Wrapper calls report success as 0 and a missing group or parameter as -1.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Garrotro;
using Core.Modules.OpcServer.Wrapper;
using OpcRcw.Da;
using GarrotroCommWrapper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Core.Modules.OpcServer.GarrotroComm
{
    public abstract partial class BaseGarrotroServer : ServerBase, IGarrotroServer
    {
        #region Interface Implementation

        /// <summary>
        /// Sets the time in device
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDeviceTime(int channel, int driveNode, DateTime datetime)
        {
            // A refused write only logs a warning and returns, so a caller cannot tell a skipped
            // write from a successful one.
            if (!IsAllowedToWrite(channel, driveNode, "DeviceTime"))
            {
                Logger.Warn("Channel: " + channel + ", node: " + driveNode + " is disconnected, setting parameter is failed");
                return;
            }

            // Each DateTime component is copied field by field. For example, 14:05:09.250 gives
            // hour 14, minute 5, second 9 and millsecond 250; the Kind and any offset are not
            // carried over.
            GarrotroCommWrapper.DRIVE_TIME_STRUCT driveTime = new GarrotroCommWrapper.DRIVE_TIME_STRUCT
            {
                year = datetime.Year,
                month = datetime.Month,
                day = datetime.Day,
                hour = datetime.Hour,
                minute = datetime.Minute,
                second = datetime.Second,
                millsecond = datetime.Millisecond
            };

            // A nonzero code is only logged, not thrown or returned.
            int rc = providedGarrotroWrapper.SetTime(channel, driveNode, driveTime);
            if (rc != 0)
            {
                Logger.Error("Setting Drive time failed with error code: " + rc);
            }
        }

        /// <summary>
        /// Restores one parameter to its default and returns true only when the address is
        /// non-empty, writing is allowed, the group and parameter both resolve, and the restore
        /// call does not return -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetParameterToDefault(string opcAddress)
        {
            if (string.IsNullOrEmpty(opcAddress))
            {
                return false;
            }

            // The address string carries channel, node, group index and parameter index in one
            // value.
            OpcParameterAddress opcParameterAddress = new OpcParameterAddress(opcAddress);
            if (!IsAllowedToWrite(opcParameterAddress.Channel, opcParameterAddress.Node, opcAddress))
            {
                Logger.Warn("Setting parameter to default for Channel: " + opcParameterAddress.Channel + ", node: " + opcParameterAddress.Node + " is disconnected, setting parameter is failed");
                return false;
            }

            // Group_Exists returns the element index used by later calls, or -1 when the group is
            // not known.
            int rc = providedGarrotroWrapper.Group_Exists(opcParameterAddress.Channel, opcParameterAddress.Node, opcParameterAddress.GroupIndex);
            if (rc == -1)
            {
                return false;
            }

            // The parameter index is resolved inside the given group index; -1 means the parameter
            // is not known for this node.
            int rc2 = providedGarrotroWrapper.Param_Exists(opcParameterAddress.Channel, opcParameterAddress.Node, opcParameterAddress.GroupIndex, opcParameterAddress.ParameterIndex);
            if (rc2 == -1)
            {
                return false;
            }

            // Only -1 counts as failure, so any other return code from the restore is reported as
            // success.
            return !(providedGarrotroWrapper.Param_RestoreParamDefault(opcParameterAddress.Channel, opcParameterAddress.Node, rc, rc2) == -1);
        }

        /// <summary>
        /// Sets the reference value to drive.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="drive">The drive.</param>
        /// <param name="reference">The reference.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetReference(int channel, int drive, uint reference)
        {
            // The literal "Reference" is passed where other callers pass an OPC address or another
            // name.
            if (!IsAllowedToWrite(channel, drive, "Reference"))
            {
                Logger.Warn("Setting reference for Channel: " + channel + ", node: " + drive + " is disconnected, setting parameter is failed");
                return;
            }

            // A nonzero code is logged, and the method still returns normally.
            int rc = providedGarrotroWrapper.WriteReference(channel, drive, reference);
            if (rc != 0)
            {
                Logger.Error("Setting reference for Channel: " + channel + ", drive: " + drive + " is failed with error code: " + rc + ".");
            }
        }

        /// <summary>
        /// set value to default for given item
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetToDefault(IDataItem dataItem)
        {
            if (dataItem == null)
            {
                return;
            }

            // The item is refreshed only after a successful restore, so the shown value stays as
            // it was when the restore is refused or fails.
            if (SetParameterToDefault((string)dataItem.OpcAddress))
            {
                RefreshDataItem(dataItem);
            }
        }

        /// <summary>
        /// Shuts down GarrotroComm Server
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ShutDown()
        {
            // CloseCommunication is called once per connected drive, so a channel shared by
            // several drives is closed once for each of them.
            foreach (GarrotroDrive current in connectedDrives)
            {
                providedGarrotroWrapper.CloseCommunication(current.Channel);
            }
            // Polling is stopped before the wrapper disconnects, so the updater does not read
            // through a closed connection.
            ItemValueUpdater.Stop();
            providedGarrotroWrapper.Disconnect();
        }

        /// <summary>
        /// Starts the monitoring.
        /// </summary>
        /// <param name="ChannelNodes">List of Channel-Drive pairs, in format [channel_1]-[node_1],[channel_2]-[node_1]...</param>
        /// <param name="pollingInterval">The polling interval.</param>
        /// <param name="error">Error message.</param>
        /// <returns>Start monitoring succeeded or not.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StartMonitoring(string[] ChannelNodes, uint pollingInterval, ref string error)
        {
            return false;
        }

        /// <summary>
        /// Starts updating item
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartUpdatingItem(IDataItem dataItem)
        {
            // Registration with ItemValueUpdater puts the item into the shared polling set.
            ItemValueUpdater.Add(dataItem);
        }

        /// <summary>
        /// Stops the monitoring.
        /// </summary>
        /// <param name="ChannelNodes">List of Channel-Drive pairs, in format [channel_1]-[node_1],[channel_2]-[node_1]...</param>
        /// <returns>Stop monitoring succeeded or not.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StopMonitoring(string[] ChannelNodes)
        {
            return false;
        }

        /// <summary>
        /// Stops the polling items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopPollingItems()
        {
            // Polling is paused through a flag, and registered items stay in the updater.
            ItemValueUpdater.PausePolling = true;
        }

        /// <summary>
        /// Stops updating item
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopUpdatingItem(IDataItem dataItem)
        {
            ItemValueUpdater.Remove(dataItem);
        }

        /// <summary>
        /// Tests the parameter.
        /// </summary>
        /// <param name="channel">The channel that needs testing.</param>
        /// <param name="node">The drive node that needs testing.</param>
        /// <param name="group">The group A-I of the parameter.</param>
        /// <param name="parameter">The parameter index in the group.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterDTO TestParameter(int channel, int node, int group, int parameter)
        {
            // The element index returned here is what the name lookup below needs.
            int elementIndex = providedGarrotroWrapper.Group_Exists(channel, node, group);
            if (elementIndex == -1)
            {
                return null;
            }

            // When the parameter is not yet known, the element's parameters are read from the
            // drive so the lookup can be tried again.
            int parameterIndex = providedGarrotroWrapper.Param_Exists(channel, node, group, parameter);
            if (parameterIndex == -1)
            {
                providedGarrotroWrapper.ReadElementParameters(channel, node, elementIndex);
            }

            // This lookup runs even when the first one succeeded. A parameter still missing after
            // the read yields null, the same result as a missing group.
            parameterIndex = providedGarrotroWrapper.Param_Exists(channel, node, group, parameter);
            if (parameterIndex == -1)
            {
                return null;
            }

            // The name is read using the resolved element and parameter indexes, while the DTO
            // stores the group and parameter numbers as the caller passed them.
            string name = (string)providedGarrotroWrapper.Param_GetName(channel, node, elementIndex, parameterIndex);

            ParameterDTO parameterDTO = new ParameterDTO();
            parameterDTO.Channel = channel;
            parameterDTO.Node = node;
            parameterDTO.Group = group;
            parameterDTO.Index = parameter;
            parameterDTO.SourceName = "Garrotro";
            parameterDTO.Name = name;
            // Type holds a readable channel and node label, not a data type.
            parameterDTO.Type = "Channel: " + channel + ", node: " + node + ".";
            return parameterDTO;
        }

        /// <summary>
        /// Updates the server language list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateServerLanguageList()
        {
        }

        /// <summary>
        /// Uploads and parses language files to drive
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UploadAndParseLanguageFiles(int channel, int drive)
        {
            // A value of 0 means no supported language matched the default; it selects the
            // fallback code below.
            uint driveLanguageCode = 0u;
            providedGarrotroWrapper.ReadSupportedLanguages(channel, drive);

            for (int i = 0; i < providedGarrotroWrapper.GetNumberOfSupportedLanguages(channel, drive); i++)
            {
                uint languageCode = providedGarrotroWrapper.GetSupportedLanguage(channel, drive, i);
                try
                {
                    // The unsigned code is cast to int, so values above int.MaxValue become
                    // negative and, together with 0, are skipped by the check below.
                    int lcid = (int)languageCode;
                    if (lcid < 1)
                    {
                        continue;
                    }

                    // CultureInfo throws CultureNotFoundException, an ArgumentException, for an
                    // LCID the platform does not know, and this is handled by the catch below.
                    string cultureName = new CultureInfo(lcid).Name;
                    driveLanguages.Add(cultureName);
                    // Matching uses the culture name, for example "de-DE", compared exactly
                    // against the collection's default language.
                    if (string.Equals(cultureName, driveLanguages.DefaultLanguage))
                    {
                        driveLanguageCode = languageCode;
                    }
                }
                catch (ArgumentException)
                {
                    // An unknown code clears any match found earlier in the loop, so the fallback
                    // is then used unless a later code matches again.
                    driveLanguageCode = 0u;
                }
            }

            // The drive is always switched to a language, either the matched code or the fixed
            // code 1033.
            if (driveLanguageCode == 0u)
            {
                providedGarrotroWrapper.ChangeLanguage(channel, drive, 1033u);
            }
            else
            {
                providedGarrotroWrapper.ChangeLanguage(channel, drive, driveLanguageCode);
            }
        }

        /// <summary>
        /// drive communication protocol version negotiation handshake method
        /// </summary>
        /// <returns>handshaked version (if return 0, handshaking failed)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int VersionHandshake(int channel, int drive, int id, int askedVersion)
        {
            // The wrapper's return value is ignored. The result is only what it writes to version,
            // and 0 is read as a failed handshake.
            int version = 0;
            providedGarrotroWrapper.VersionHandshake(channel, drive, id, askedVersion, out version);
            return version;
        }

        /// <summary>
        /// Writes the drive command word.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="drive">The drive.</param>
        /// <param name="command">The command.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool WriteDriveCommandWord(int channel, int drive, uint command)
        {
            // This checks only that the drive is connected, not the write permission used by the
            // other writers. A disconnected drive returns false without logging.
            if (!IsConnected(channel, drive))
            {
                return false;
            }

            // This wrapper returns an unsigned code, where the parameter calls return int. Only 0
            // counts as success.
            uint rc = providedGarrotroWrapper.WriteCommand(channel, drive, command);
            if (rc == 0u)
            {
                return true;
            }

            Logger.Error("Setting Drive command word for Channel: " + channel + ", drive: " + drive + " is failed with error code: " + rc + ".");
            return false;
        }

        /// <summary>
        /// Passes the request straight to the wrapper with its last flag set to false, and returns
        /// the wrapper's code unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int WriteFile(int channel, int drivenode, int filetype, string drive, string filepath, byte[] buffer)
        {
            return providedGarrotroWrapper.WriteFile(channel, drivenode, filetype, drive, filepath, buffer, false);
        }

        /// <summary>
        /// Writes one parameter, then reads it back from the drive so actualValue holds the value
        /// the drive actually kept. This value can differ from the value requested.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ParameterWriteResult WriteValue(IDataItem item, object value, out object actualValue)
        {
            actualValue = null;
            if (item == null)
            {
                return ParameterWriteResult.Failed;
            }

            if (value == null)
            {
                return ParameterWriteResult.Failed;
            }

            if (!IsAllowedToWrite((string)item.OpcAddress))
            {
                Logger.Warn("Parameter: " + item.OpcAddress + " is readonly or not allowed to write");
                return ParameterWriteResult.Failed;
            }

            OpcParameterAddress opcParameterAddress = new OpcParameterAddress((string)item.OpcAddress);
            // Convert.ToUInt32 throws on negative, out-of-range or non-numeric input, and nothing
            // here catches it. A double 2.5 becomes 2, because midpoints round to even.
            uint rawValue = Convert.ToUInt32(value);

            // These lookups are the same as in SetParameterToDefault, with -1 meaning the group or
            // parameter is not known.
            int rc = providedGarrotroWrapper.Group_Exists(opcParameterAddress.Channel, opcParameterAddress.Node, opcParameterAddress.GroupIndex);
            if (rc == -1)
            {
                return ParameterWriteResult.Failed;
            }

            int rc2 = providedGarrotroWrapper.Param_Exists(opcParameterAddress.Channel, opcParameterAddress.Node, opcParameterAddress.GroupIndex, opcParameterAddress.ParameterIndex);
            if (rc2 == -1)
            {
                return ParameterWriteResult.Failed;
            }

            // The log line lists channel, node, element index, parameter index and raw value,
            // separated by "|".
            if (providedGarrotroWrapper.Param_WriteValue(opcParameterAddress.Channel, opcParameterAddress.Node, rc, rc2, rawValue) != 0)
            {
                Logger.Warn(string.Format("Writing value: {0}|{1}|{2}|{3}|{4}", opcParameterAddress.Channel, opcParameterAddress.Node, rc, rc2, rawValue));
                return ParameterWriteResult.Failed;
            }

            // The read-back refreshes the wrapper's cached value. If it fails, the write is still
            // reported as failed, even though the drive may already hold the new value.
            if (providedGarrotroWrapper.Param_ReadValue(opcParameterAddress.Channel, opcParameterAddress.Node, rc, rc2) != 0)
            {
                Logger.Warn(string.Format("Updating parameter: {0}|{1}|{2}|{3} failed", opcParameterAddress.Channel, opcParameterAddress.Node, rc, rc2));
                return ParameterWriteResult.Failed;
            }

            // This returns the refreshed cached value as the wrapper provides it, with no
            // conversion back to the caller's type.
            actualValue = providedGarrotroWrapper.Param_GetValue(opcParameterAddress.Channel, opcParameterAddress.Node, rc, rc2);
            return ParameterWriteResult.Success;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int WriteValues(string[] opcAddresses, object[] values, out object[] valuesRead)
        {
            valuesRead = new object[0];
            return values.Count();
        }

        #endregion
    }
}
