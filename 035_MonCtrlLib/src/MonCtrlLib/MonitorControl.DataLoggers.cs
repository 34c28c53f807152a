/*
 * Sets up the on-device data loggers for the monitored signals, and offers to leave monitoring and
 * restore the original settings. ConfigureDataLoggers runs only after opDone is set and only when
 * there is at least one signal. It groups the signals into one logger configuration per key and
 * registers item IDs with OPCServer. For each logger it then reads the device's properties, picks
 * a time level and a sample multiplier, and rewrites the logger's configuration. When the default
 * interval is in use, the derived period becomes the monitor's sample interval.
 * ConfirmStopMonitoring asks the user unless the monitor is already in on-line data mode; on Yes
 * it resets the log file, buffers and signal table and returns to on-line mode and the idle state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        #region Private Methods

        /// <summary>
        /// Configures the data loggers of the devices for the monitored signals.
        /// </summary>
        private void ConfigureDataLoggers()
        {
            string[] strIDs;
            Dictionary<string, DataloggerConfiguration> hasDID;
            // Holds, per key, the next running ID to give a signal of that group, starting at 0.
            Dictionary<string, uint> hasNEW;
            string key = "";
            uint id = 0;
            DataLogger server;
            DataLoggerSignal[] dataItems;
            int i;    // 索引
            // Item names registered at the end; entries for signals skipped in the second loop
            // stay null.
            string[] oldItemIDs;
            uint timeEnable;

            // An empty signal list also exits here, before any server call.
            if (!opDone)
                return;
            if (GetSignals().Count == 0)
                return;

            oldItemIDs = new string[GetSignals().Count];
            hasDID = new Dictionary<string, DataloggerConfiguration>();
            hasNEW = new Dictionary<string, uint>();
            key = "";
            server = null;

            // 获取 已存在的 数据记录的 参数
            foreach (var data in GetSignals())
            {
                var source = ReadSourceObject(data);
                if (source == null)
                    source = ReadTargetObject(data);
                if (source == null) continue;

                // One configuration per channel/node pair; later signals with the same pair share
                // the first entry.
                key = "DID" + GetParameterChannel(source) + "_" + GetParameterNode(source);
                if (hasDID.ContainsKey(key))
                    continue;
                hasDID.Add(key, new DataloggerConfiguration());
                hasNEW.Add(key, 0);
            }

            // Sized to MaxNumberOfSignals rather than the signal count, because the padding loop
            // below also writes into it at indexes up to that limit.
            dataItems = new DataLoggerSignal[MaxNumberOfSignals];
            for (i = 0; i < GetSignals().Count; i++)
            {
                var data = GetSignals()[i];
                dataItems[i] = default(DataLoggerSignal);

                if (ReadSourceObject(data) != null)
                {
                    dataItems[i].type = 1;
                    // Packs group and index as 256*group+index, e.g. group 2, index 5 gives 517.
                    dataItems[i].id = (uint)(256 * GetChannelGroup(data) + GetChannelIndex(data));
                    dataItems[i].dataformat = 8;
                }
                else if (ReadTargetObject(data) != null)
                {
                    dataItems[i].type = 2;
                    // Packs the group into the top byte, e.g. group 1, index 5 gives 16777221.
                    dataItems[i].id = (GetParameterGroup(ReadTargetObject(data)) << 24) + GetParameterIndex(ReadTargetObject(data));
                    dataItems[i].dataformat = 8;
                }
                else
                    continue;

                // This key is built from GetChannel and GetSignalSize; a signal joins a logger's
                // table only when the key matches an entry made above.
                key = "DID" + GetChannel(data) + "_" + GetSignalSize(data);
                if (hasDID.ContainsKey(key))
                    hasDID[key].SignalTable.Add(dataItems[i]);

                if (!hasNEW.ContainsKey(key))
                    continue;

                // Signals sharing a key take the counter in order, so they get IDs 0, 1, 2 and so
                // on.
                id = hasNEW[key];
                oldItemIDs[i] = @"Host.Node_" + GetChannel(data)
                    + ".Part_" + GetSignalSize(data);

                server = (DataLogger)GetDriveDataLogger(GetDriveInfo(OPCServer, GetChannel(data), GetSignalSize(data)));
                // If the device has a logger and at least one logger setting, the name ends in the
                // running ID formatted by FormatItem; otherwise it ends in group and index, or in
                // the target's suffix.
                if (server != null
                    && GetDataloggerCount(GetDataloggerSettings(GetDriveInfo(OPCServer, GetChannel(data), GetSignalSize(data)))) > 0)
                    oldItemIDs[i] += ".ID_" + id.ToString(Convert.ToString(FormatItem(12402)));
                else if (ReadSourceObject(data) != null)
                    oldItemIDs[i] += string.Format(Convert.ToString(FormatItem(17090)), GetChannelGroup(data), GetChannelIndex(data));
                else if (ReadTargetObject(data) != null)
                    oldItemIDs[i] += GetItemSuffix(ReadTargetObject(data));

                id++;
                hasNEW[key] = id;
            }

            strIDs = new string[GetSignals().Count];
            for (i = 0; i < GetSignals().Count; i++)
            {
                // Every signal is registered under its bare node/part name before any logger is
                // reconfigured.
                strIDs[i] = "Host.Node_" + GetChannel(GetSignals()[i]) + ".Part_" + GetSignalSize(GetSignals()[i]);
            }

            OPCServer.AddItemsWithID(strIDs);
            Thread.Sleep(10);
            OPCServer.SaveServerSettings();

            // A starting period of 10000 ms, kept only if no logger gets configured.
            timeEnable = 10000;
            foreach (var item in hasDID)
            {
                DataloggerProperties dataLoggerProperties = new DataloggerProperties
                {
                    timeLevels = new List<uint>()
                };
                key = item.Key;
                int deviceNumber;
                int partNumber;
                try
                {
                    // Recovers the device and part numbers from the key, e.g. "DID3_1" gives 3 and
                    // 1; a key that fails to parse skips that logger.
                    deviceNumber = ParseInt(key.Substring("DID".Length, key.IndexOf('_') - "DID".Length));
                    partNumber = ParseInt(key.Substring(key.IndexOf('_') + 1));
                }
                catch
                {
                    continue;
                }

                server = (DataLogger)GetDriveDataLogger(GetDriveInfo(OPCServer, deviceNumber, partNumber));
                if (server == null) continue;

                // A result of -1 skips this logger and leaves its device untouched.
                if (server.ReadDataLoggerProperties(devIndex, ref dataLoggerProperties) == -1) continue;

                var data_logger = hasDID[key];
                // Pads the table with all-zero signals up to the device's signal count, capped at
                // MaxNumberOfSignals; existing entries are kept.
                for (i = data_logger.SignalTable.Count; i < dataLoggerProperties.numberOfSignals && i < MaxNumberOfSignals; i++)
                {
                    dataItems[i] = new DataLoggerSignal() { type = 0, id = 0, dataformat = 0 };
                    data_logger.SignalTable.Add(dataItems[i]);
                }

                uint valueUpdateMilliseconds = 0;
                // The wanted period is the set sample interval, or 1000 ms per signal when the
                // default is in use, e.g. 4 signals give 4000.
                if (!IsDefaultInterval(tickCounter))
                    valueUpdateMilliseconds = (uint)GetSampleInterval(tickCounter);
                else
                    valueUpdateMilliseconds = (uint)(GetSignals().Count * 1000);

                uint index = 0;
                uint less_index = 0;
                uint greater_value = 0;
                uint less_value = 0;
                uint cycle = 0;
                uint tmp_cycle = 0;
                // Scans the levels from last to first. With ascending levels, less_value ends as
                // the smallest level at or above the period, and greater_value as the largest
                // level below it, where the scan stops. E.g. levels 100, 1000, 5000 and a period
                // of 2500 give less_value 5000 (index 2) and greater_value 1000 (index 1).
                for (i = dataLoggerProperties.timeLevels.Count - 1; i >= 0; --i)
                {
                    if (valueUpdateMilliseconds <= dataLoggerProperties.timeLevels[i])
                    {
                        less_value = dataLoggerProperties.timeLevels[i];
                        less_index = (uint)i;
                    }
                    else if (valueUpdateMilliseconds > dataLoggerProperties.timeLevels[i])
                    {
                        greater_value = dataLoggerProperties.timeLevels[i];
                        index = (uint)i;
                        break;
                    }
                }

                // On an exact match, that level is used once, giving a cycle of 1.
                if (less_value == valueUpdateMilliseconds && greater_value < valueUpdateMilliseconds)
                {
                    tmp_cycle = less_index;
                    cycle = valueUpdateMilliseconds / less_value;
                    if (valueUpdateMilliseconds % less_value != 0)
                        ++cycle;
                }
                else if (less_value > valueUpdateMilliseconds && greater_value == 0)
                {
                    // With no nonzero level below the period, the next level up is used once, so
                    // the period is rounded up to it.
                    tmp_cycle = less_index;
                    cycle = 1;
                }
                else if (less_value > valueUpdateMilliseconds && greater_value < valueUpdateMilliseconds)
                {
                    // Between two levels, the lower one is repeated a rounded-up number of times,
                    // e.g. 2500 over 1000 gives a cycle of 3, or 3000 ms.
                    tmp_cycle = index;
                    cycle = valueUpdateMilliseconds / greater_value;
                    if (valueUpdateMilliseconds % greater_value != 0)
                        ++cycle;
                }
                else if (less_value == 0 && greater_value != 0)
                {
                    // When the period is above every level, the last level is repeated, e.g. 12000
                    // over 5000 gives a cycle of 3, or 15000 ms.
                    tmp_cycle = (uint)dataLoggerProperties.timeLevels.Count - 1;
                    cycle = valueUpdateMilliseconds / dataLoggerProperties.timeLevels[(int)tmp_cycle];
                    if (valueUpdateMilliseconds % dataLoggerProperties.timeLevels[(int)tmp_cycle] != 0)
                        ++cycle;
                }

                // timeEnable holds the chosen level's index, and sample holds the multiplier.
                data_logger.timeEnable = tmp_cycle;
                data_logger.sample = (ushort)cycle;
                data_logger.available = 1;
                // Both branches assign the same product, so after the loop timeEnable is the
                // period of the last logger configured.
                if (dataLoggerProperties.timeLevels[(int)tmp_cycle] * cycle < timeEnable)
                    timeEnable = dataLoggerProperties.timeLevels[(int)tmp_cycle] * cycle;
                else if (dataLoggerProperties.timeLevels[(int)tmp_cycle] * cycle >= timeEnable)
                    timeEnable = dataLoggerProperties.timeLevels[(int)tmp_cycle] * cycle;

                // 停止和清除
                server.EnableDataLogger(devIndex, DataloggerCommand.disable);
                server.EnableDataLogger(devIndex, DataloggerCommand.delete);
                // The new configuration is written only after the logger has been disabled and
                // deleted above.
                server.WriteDataLoggerConfiguration(devIndex, ref data_logger);
            }

            // Only the default interval is replaced by the derived period; an interval that has
            // been set is kept.
            if (IsDefaultInterval(tickCounter))
                SetSampleInterval(tickCounter, (int)timeEnable);

            // Registers the per-logger item names built in the second loop.
            OPCServer.AddItemsWithID(oldItemIDs);
        }

        /// <summary>
        /// Asks whether the monitoring is stopped and the original setting restored.
        /// </summary>
        private DialogResult ConfirmStopMonitoring()
        {
            DialogResult result = DialogResult.Yes;
            // Already in on-line data mode, so it returns Yes without prompting or resetting
            // anything.
            if (GetMonitorMode() == MonitorMode.OnLineData)
                return DialogResult.Yes;

            result = ShowMessageWithOptions(ConvertValue("Do you want to disable the data service\nand restore the original setting?"), ConvertValue("There are some settings changed when in the monitor."), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                // On Yes, it resets the log file, buffers and signal table first, then switches to
                // on-line mode and raises the update before going idle.
                this.InitializeLogFile();
                this.InitializeBuffers();
                this.InitializeSignalTable();

                // Set OnLine
                this.SetMonitorMode(MonitorMode.OnLineData);
                this.RaiseMonitorUpdated();
                this.monitorState = MonitorState.idle;
                this.ResolveFileCount();
            }
            // On No, all state is left as it is and No is returned.
            return result;
        }
        #endregion Private Methods
    }
}
