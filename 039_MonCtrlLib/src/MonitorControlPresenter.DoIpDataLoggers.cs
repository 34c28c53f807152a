/*
 * Turns the model's monitored signals into sampling configurations for data loggers on the OPC
 * server, and stops active monitoring once the user confirms. SetupDataLoggers groups signals by a
 * server and logger key, encodes each signal as a typed identifier and builds a display name for
 * it. It then registers the signal names and refreshes the network. For each logger it reads the
 * logger's time levels, picks a level and multiplier that cover the target period, and writes the
 * configuration. The resulting period is written back to the model's property grid when the
 * default period is in use. SuspendMonitoring asks Yes/No and returns at once when monitoring is
 * idle.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Does nothing unless the model is connected and has at least one signal. A signal with
        /// neither Did nor Rid gets no table entry and leaves a null at its position in the refresh
        /// buffer.
        /// </summary>
        private void SetupDataLoggers()
        {
            string[] buffer;
            int i = 0;

            List<int> MonitoredModuleIds;
            List<int> MonitoredDataLoggerIds;
            Dictionary<string, uint> CurrentNumberOfSignals = null;
            Dictionary<string, DataloggerConfiguration> DataLoggerConfigSet = null;
            string key = "";

            DataLoggerSignal[] dataLoggerUsedSignals;
            string[] signalNames;
            uint samplingPeriod;
            uint signalIndex;

            DataLogger dataLogger;

            if (!_model.IsConnected)
            {
                return;
            }

            if (_model.Signals.Count == 0)
            {
                return;
            }

            // Holds one display name per signal, indexed like _model.Signals; positions skipped
            // below stay null when the buffer is passed to RefreshSignals.
            buffer = new string[_model.Signals.Count];

            MonitoredModuleIds = new List<int>();
            MonitoredDataLoggerIds = new List<int>();
            DataLoggerConfigSet = new Dictionary<string, DataloggerConfiguration>();
            CurrentNumberOfSignals = new Dictionary<string, uint>();
            key = "";
            dataLogger = null;

            // Creates one configuration and one zero counter per distinct ServerId_DataLoggerId
            // key; later signals with the same key only add to the id lists. Did is checked first,
            // so a signal that has both Did and Rid uses its Did.
            foreach (var signal in _model.Signals)
            {
                DataloggerConfiguration di;

                if (signal.Did != null)
                {
                    if (!MonitoredModuleIds.Contains(signal.Did.ServerId))
                    {
                        MonitoredModuleIds.Add(signal.Did.ServerId);
                    }

                    if (!MonitoredDataLoggerIds.Contains(signal.Did.DataLoggerId))
                    {
                        MonitoredDataLoggerIds.Add(signal.Did.DataLoggerId);
                    }

                    // Server 5 and logger 2 give the key "5_2"; the configuration loop further
                    // down splits this format at the first underscore to recover both numbers.
                    key = $"{signal.Did.ServerId}_{signal.Did.DataLoggerId}";

                    if (DataLoggerConfigSet.ContainsKey(key))
                        continue;

                    // Initializes a new Signals List
                    di = new DataloggerConfiguration();

                    // Adds new item to the Dictionaries
                    DataLoggerConfigSet.Add(key, di);
                    CurrentNumberOfSignals.Add(key, 0);
                }
                else if (signal.Rid != null)
                {
                    if (!MonitoredModuleIds.Contains(signal.Rid.ServerId))
                    {
                        MonitoredModuleIds.Add(signal.Rid.ServerId);
                    }

                    if (!MonitoredDataLoggerIds.Contains(signal.Rid.DataLoggerId))
                    {
                        MonitoredDataLoggerIds.Add(signal.Rid.DataLoggerId);
                    }

                    key = $"{signal.Rid.ServerId}_{signal.Rid.DataLoggerId}";

                    if (DataLoggerConfigSet.ContainsKey(key))
                        continue;

                    // Initializes a new Signals List
                    di = new DataloggerConfiguration();

                    // Adds new item to the Dictionaries
                    DataLoggerConfigSet.Add(key, di);
                    CurrentNumberOfSignals.Add(key, 0);
                }
            }

            //Setting DataLoggers UsedSignals Array
            dataLoggerUsedSignals = new DataLoggerSignal[_model.SignalCount];

            // Second pass: encodes each signal, adds it to the table for its key and builds its
            // display name.
            for (i = 0; i < _model.Signals.Count; i++)
            {
                dataLoggerUsedSignals[i] = new DataLoggerSignal();

                if (_model.Signals[i].Did != null)
                {
                    dataLoggerUsedSignals[i].Type = 1;
                    // The data identifier is shifted above the low byte, which holds the instance
                    // type; identifier 18 with instance 3 gives 18*256+3 = 4611.
                    dataLoggerUsedSignals[i].Id = (uint)(256 * _model.Signals[i].DoipDataIdentifier + _model.Signals[i].DoipInstanceType);
                    dataLoggerUsedSignals[i].DataFormat = 8;
                }
                else if (_model.Signals[i].Rid != null)
                {
                    dataLoggerUsedSignals[i].Type = 2;
                    // The module address goes into the top byte, above the parameter id; address 2
                    // with parameter 7 gives 0x02000007.
                    dataLoggerUsedSignals[i].Id = (_model.Signals[i].Rid.ModuleAddress << 24) + _model.Signals[i].Rid.ParameterId;
                    dataLoggerUsedSignals[i].DataFormat = 8;
                }
                else
                {
                    continue;
                }

                // This key is built from the gateway address and the classification type, so the
                // signal joins a table only when that pair matches a key collected in the first
                // pass.
                key = $"{_model.Signals[i].DoipSignalGatewayAddress}_{_model.Signals[i].DoipSignalClassificationType}";

                if (DataLoggerConfigSet.ContainsKey(key))
                {
                    DataLoggerConfigSet[key].SignalTable.Add(dataLoggerUsedSignals[i]);
                }

                if (!CurrentNumberOfSignals.ContainsKey(key))
                    continue;

                // The counter holds how many signals have already been named under this key, so
                // the indexes under one key run 0, 1, 2 in signal order.
                signalIndex = CurrentNumberOfSignals[key];

                buffer[i] = $"{_model.Signals[i].DoipSignalGatewayAddress}_{_model.Signals[i].DoipSignalClassificationType}";

                dataLogger = (DataLogger)OPCServer.CreateUserObject(_model.Signals[i].DoipSignalGatewayAddress, _model.Signals[i].DoipSignalClassificationType)?.Instance;

                // If the logger object exists and already has signals configured, the name ends in
                // the running index, for example "5_2_0" and then "5_2_1". Otherwise a Did
                // signal's name ends in its identifier and instance, and a Rid signal's name is
                // followed directly by its Rid name with no separator.
                if (dataLogger != null && OPCServer.CreateUserObject(_model.Signals[i].DoipSignalGatewayAddress, _model.Signals[i].DoipSignalClassificationType).Configuration.NumberOfSignals > 0)
                {
                    buffer[i] += "_" + signalIndex.ToString("D");
                }
                else if (_model.Signals[i].Did != null)
                {
                    buffer[i] += $"_{_model.Signals[i].DoipDataIdentifier}_{_model.Signals[i].DoipInstanceType}";
                }
                else if (_model.Signals[i].Rid != null)
                {
                    buffer[i] += _model.Signals[i].Rid.Name;
                }

                signalIndex++;
                CurrentNumberOfSignals[key] = signalIndex;
            }

            // These names carry no index suffix, so signals that share a key produce duplicate
            // entries.
            signalNames = new string[_model.Signals.Count];

            for (i = 0; i < _model.Signals.Count; i++)
            {
                signalNames[i] = $"{_model.Signals[i].DoipSignalGatewayAddress}_{_model.Signals[i].DoipSignalClassificationType}";
            }

            // Network Refresh and wait for 10ms
            OPCServer.AddSignals(signalNames);
            Thread.Sleep(10);
            OPCServer.RefreshNetwork();

            // Starts at 10000; each logger configured below replaces it with that logger's level
            // time multiplied by its multiplier.
            samplingPeriod = 10000;

            foreach (KeyValuePair<string, DataloggerConfiguration> KeyValue in DataLoggerConfigSet)
            {
                DataloggerProperties dataloggerProperties = new DataloggerProperties
                {
                    TimeLevels = new List<uint>()
                };
                key = "";
                key = KeyValue.Key;
                int serverId = 0;
                int dataLoggerId = 0;

                // A key without an underscore makes Substring throw, and a non-numeric part makes
                // Convert throw; in either case that logger is skipped.
                try
                {
                    serverId = Convert.ToInt32(key.Substring(0, key.IndexOf('_')));
                    dataLoggerId = Convert.ToInt32(key.Substring(key.IndexOf('_') + 1));
                }
                catch
                {
                    continue;
                }

                dataLogger = (DataLogger)OPCServer.CreateUserObject(serverId, dataLoggerId)?.Instance;
                // A logger whose object is null, or whose properties read returns -1, is left
                // unconfigured.
                if (dataLogger != null && dataLogger.ReadDataLoggerProperties(_model.LoggerId, ref dataloggerProperties) != -1)
                {
                    var dataloggerConfiguration = DataLoggerConfigSet[key];

                    // Pads the table with Type 0 entries from its current length up to the
                    // logger's NumberOfSignals, capped at the model's SignalCount; 2 used signals
                    // and 5 logger slots add 3 empty entries.
                    for (int i2 = dataloggerConfiguration.SignalTable.Count; i2 < dataloggerProperties.NumberOfSignals && i2 < _model.SignalCount; i2++)
                    {
                        dataLoggerUsedSignals[i2] = new DataLoggerSignal {Type = 0, Id = 0, DataFormat = 0};
                        dataloggerConfiguration.SignalTable.Add(dataLoggerUsedSignals[i2]);
                    }

                    uint currentNumberOfUserSignals = 0;

                    // The target period comes from the grid when the default is off; otherwise it
                    // is 1000 per signal, so 3 signals give 3000.
                    if (!_model.DataLoggerPropertyGridControl.UseDefaultSamplingPeriod)
                    {
                        currentNumberOfUserSignals = (uint)_model.DataLoggerPropertyGridControl.SamplingPeriod;
                    }
                    else
                    {
                        currentNumberOfUserSignals = (uint)(_model.Signals.Count * 1000);
                    }

                    uint lowerLevelId = 0;
                    uint levelTime = 0;
                    uint deltaLevelTimeLower = 0;
                    uint deltaLevelTimeUpper = 0;
                    uint periodMultiplier = 0;
                    uint levelId = 0;

                    // Scans the levels from the last index down. Each level at or above the target
                    // becomes the upper candidate, and the first level below the target becomes
                    // the lower one and ends the scan. With levels 100, 1000 and 10000 and a
                    // target of 3000, upper is 10000 at index 2 and lower is 1000 at index 1.
                    for (int i2 = dataloggerProperties.TimeLevels.Count - 1; i2 >= 0; i2--)
                    {
                        if (currentNumberOfUserSignals <= dataloggerProperties.TimeLevels[i2])
                        {
                            deltaLevelTimeUpper = dataloggerProperties.TimeLevels[i2];
                            levelTime = (uint) i2;
                        }

                        if (currentNumberOfUserSignals > dataloggerProperties.TimeLevels[i2])
                        {
                            deltaLevelTimeLower = dataloggerProperties.TimeLevels[i2];
                            lowerLevelId = (uint) i2;
                            break;
                        }
                    }

                    // If the target exactly equals a level, or lies below the smallest level, that
                    // upper level is used with multiplier 1.
                    if ((deltaLevelTimeUpper == currentNumberOfUserSignals || (deltaLevelTimeLower == 0 && deltaLevelTimeUpper != 0)) && deltaLevelTimeLower < currentNumberOfUserSignals)
                    {
                        levelId = levelTime;
                        // Division rounded up: a target of 50 with levels 100, 1000 and 10000
                        // leaves lower at 0, so level 0 is used; 50/100 is 0 and the remainder
                        // raises it to 1, giving 100. A target of exactly 1000 gives level 1 with
                        // multiplier 1.
                        periodMultiplier = currentNumberOfUserSignals / deltaLevelTimeUpper;

                        if ((currentNumberOfUserSignals % deltaLevelTimeUpper) != 0)
                        {
                            periodMultiplier++;
                        }
                    }
                    else if (deltaLevelTimeUpper > currentNumberOfUserSignals && deltaLevelTimeLower < currentNumberOfUserSignals)
                    {
                        // A target between two levels uses the lower level, with the multiplier
                        // rounded up; a target of 2500 with a lower level of 1000 gives 2, plus 1
                        // for the remainder, so 3 x 1000 = 3000.
                        levelId = lowerLevelId;
                        periodMultiplier = currentNumberOfUserSignals / deltaLevelTimeLower;

                        if ((currentNumberOfUserSignals % deltaLevelTimeLower) != 0)
                        {
                            periodMultiplier++;
                        }
                    }
                    else if (deltaLevelTimeUpper == 0 && deltaLevelTimeLower != 0)
                    {
                        // A target above every level finds no upper level, so the last level is
                        // used; a target of 20000 with a last level of 10000 gives multiplier 2.
                        levelId = (uint)(dataloggerProperties.TimeLevels.Count - 1);
                        periodMultiplier = currentNumberOfUserSignals / dataloggerProperties.TimeLevels[(int)levelId];

                        if ((currentNumberOfUserSignals % dataloggerProperties.TimeLevels[(int)levelId]) != 0)
                            periodMultiplier++;
                    }

                    // When no branch matched, as with a target of 0, level 0 and multiplier 0 are
                    // written. The multiplier keeps only its low 16 bits when cast.
                    dataloggerConfiguration.SignalSelectLevelTimeId = levelId;
                    dataloggerConfiguration.SignalLevelTimeMultiplier = (ushort)periodMultiplier;
                    dataloggerConfiguration.SignalSamplingMethod = 1;

                    // Both branches store the same product, so after the loop samplingPeriod holds
                    // the value of the last logger configured.
                    if (dataloggerProperties.TimeLevels[(int)levelId] * periodMultiplier < samplingPeriod)
                    {
                        samplingPeriod = dataloggerProperties.TimeLevels[(int)levelId] * periodMultiplier;
                    }
                    else if (dataloggerProperties.TimeLevels[(int)levelId] * periodMultiplier >= samplingPeriod)
                    {
                        samplingPeriod = dataloggerProperties.TimeLevels[(int)levelId] * periodMultiplier;
                    }

                    // Under the model's LoggerId, the logger is stopped and then put into
                    // configure mode before the new configuration is written.
                    dataLogger.ConfigureDataLogger(_model.LoggerId, DataloggerCommand.DataloggerCommandStop);
                    dataLogger.ConfigureDataLogger(_model.LoggerId, DataloggerCommand.DataloggerCommandConfigure);
                    dataLogger.WriteDataLoggerConfiguration(_model.LoggerId, ref dataloggerConfiguration);
                }
            }

            // The computed period is written back only when the default is in use, so a period the
            // user has set is not overwritten here.
            if (_model.DataLoggerPropertyGridControl.UseDefaultSamplingPeriod)
            {
                _model.DataLoggerPropertyGridControl.SamplingPeriod = (int)samplingPeriod;
            }

            // Signals configured must be refreshed to display
            OPCServer.RefreshSignals(buffer);
        }

        /// <summary>
        /// Returns Yes at once when idle; otherwise asks the user and returns any answer other than
        /// Yes without changing any state.
        /// </summary>
        private MessageBoxResult SuspendMonitoring()
        {
            // nothing to suspend while monitoring is idle
            if (_model.MonitorState == MonitorState.idle) return MessageBoxResult.Yes;
            // ask user if monitoring should be suspended.
            _messageWindowService.ShowDialog(
                DialogType.Dialog,
                new DialogConfiguration("MonitoringActive", "SuspendOperation", new Guid("FCF33F80-20B7-4FB6-BE88-70248DB2E9F6"), MessageBoxButton.YesNo));
            // test return status
            if (_messageWindowService.MessageBoxResult != MessageBoxResult.Yes) return _messageWindowService.MessageBoxResult;

            // These calls run only after a Yes and in this order, before the mode is set to
            // OnLineData and the state is set back to idle.
            GRPhIDKvPw();
            Emnh2tFCPG();
            CuLhL0U0j2();

            _model.MonitorMode = MonitorMode.OnLineData;

            qZLW4EGDlO();

            _model.MonitorState = MonitorState.idle;

            ReadClick2Xml(true);

            // The result is read from the dialog service again after the calls above, not kept
            // from the earlier check.
            return _messageWindowService.MessageBoxResult;
        }
    }
}
