/*
 * Maps each board's monitored parameters onto a real-time monitoring datalogger, writes that
 * datalogger's configuration and reports the address each parameter should be read from.
 * ConfigureMonitorLogger walks the board identifiers and resolves each one to a drive through the
 * server taken from the container. It then fills the signal table through the signal factory and
 * picks a time level and multiplier from the datalogger's time levels. The signal capacity is read
 * once per call, from the first drive that reports dataloggers, and falls back to a constant.
 * Dispose clears the server and the manager, after which every board is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring;
using Unity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Monitoring
{
    /// <summary>
    /// Provides the services to configure a Dataloggers of a drive for the monitoring purpose.
    /// </summary>
    public class MonitorLoggerSignalsConfigurator : IMonitorLoggerSignalsConfigurator, IDisposable
    {
        /// <summary>
        /// The number of signals in a datalogger used when it can not be read from a drive.
        /// </summary>
        public const uint DefaultNumberOfSignalsByDataLogger = 26;

        private readonly IUnityContainer unityContainerDlgs;
        private IDataLoggersManager dataLoggersManagerDlgs;
        private readonly IDataLoggerSignalFactory dataLoggerSignalFactoryDlgs;
        private readonly IDSLoggerManager loggerManagerDlgs;
        private IServer serverDlgs;

        /// <summary>
        /// Instantiates a new instance of the <see cref="MonitorLoggerSignalsConfigurator"/> class
        /// </summary>
        public MonitorLoggerSignalsConfigurator(IUnityContainer unity, IDataLoggerSignalFactory dataLoggerSignalFactory, IDataLoggersManager dataLoggersManager, IDSLoggerManager loggerManager)
        {
            unityContainerDlgs = unity;
            dataLoggerSignalFactoryDlgs = dataLoggerSignalFactory;
            dataLoggersManagerDlgs = dataLoggersManager;
            loggerManagerDlgs = loggerManager;
            // The server is resolved only once, here; a null container leaves it null, so the
            // signal count falls back to the default and every board lookup fails.
            serverDlgs = unityContainerDlgs?.Resolve<IServer>();
        }

        /// <inheritdoc cref="IMonitorLoggerSignalsConfigurator"/>
        public bool ConfigureMonitorLogger(string[] channelNodes, ISignalsRegistrationManager signalsRegistrationManager, out Dictionary<string, string> parametersToRegisteredAddresses)
        {
            string[] boardsIdentifier;
            ushort dataloggerIndex;
            uint maxSignals;
            int index;
            string boardIdentifier;
            IDeviceDrive drive = null;

            // Assigned before the argument check so the out dictionary is never null, even when
            // false is returned.
            parametersToRegisteredAddresses = new Dictionary<string, string>();

            if (channelNodes == null || signalsRegistrationManager == null)
            {
                return false;
            }

            // One capacity applies to every board; it comes from whichever drive first reports
            // dataloggers, not from the drive being configured.
            maxSignals = GetAvailableNumberOfSignalsByDataLogger();
            boardsIdentifier = channelNodes;

            for (index = 0; index < boardsIdentifier.Length; index++)
            {
                boardIdentifier = boardsIdentifier[index];

                if (string.IsNullOrEmpty(boardIdentifier))
                {
                    continue;
                }

                // Identifiers that fail to parse or that match no drive give null, and that board
                // is skipped without changing the result.
                drive = GetActiveDrileDriverByIdentifier(boardIdentifier);

                if (drive == null)
                {
                    continue;
                }

                try
                {
                    DataloggerProperties dsLoggerProperties;
                    dsLoggerProperties = new DataloggerProperties();

                    // ushort.MaxValue marks that no suitable datalogger exists; it remains set
                    // when the drive has no datalogger, which sends the parameters to the fallback
                    // branch.
                    dataloggerIndex = ushort.MaxValue;

                    DataLogger dsLogger = (DataLogger)drive.GetDataLogger();
                    if (dsLogger != null)
                    {
                        dataloggerIndex = dataLoggersManagerDlgs.GetFirstDataloggerProperties(drive, out dsLoggerProperties, DataloggerType.RealTimeMonitoringType);
                    }

                    List<ParameterAddress> parameters = signalsRegistrationManager.GetParametersByBoard(boardIdentifier);
                    // Check if there is a suitable datalogger
                    if (dataloggerIndex != ushort.MaxValue)
                    {
                        // Prepare signal configuration for datalogger
                        DataloggerConfiguration cfg = new DataloggerConfiguration();

                        // Slots are bounded by both this datalogger's signal count and the shared
                        // capacity. Slots past the parameter list get the empty signal, and
                        // parameters past the last slot get no mapping. Example: 26 slots and 3
                        // parameters give 3 real signals and 23 empty ones.
                        for (int sIndex = 0; sIndex < dsLoggerProperties.NumberOfSignals && sIndex < maxSignals; sIndex++)
                        {
                            ParameterAddress param = sIndex < parameters.Count ? parameters[sIndex] : null;
                            DataLoggerSignal signal = dataLoggerSignalFactoryDlgs.CreateSignal(param);
                            if (param != null)
                            {
                                // Keyed by parameter form, so a form that appears twice in the
                                // list keeps only the address of its later slot.
                                parametersToRegisteredAddresses[parameters[sIndex].ParameterForm] = dataLoggerSignalFactoryDlgs.CreateSignalAddress(boardIdentifier, dataloggerIndex, sIndex);
                            }

                            cfg.SignalTable.Add(signal);
                        }

                        // The period depends on the parameter count, not on the slot count: each
                        // monitored parameter adds 1000 to the requested period.
                        Tuple<uint, uint> periodAndCoef = GetPeriodAndMuliplierFromDSLoggerProperties(dsLoggerProperties, parameters.Count);

                        cfg.TimeLevel = periodAndCoef.Item1;
                        cfg.Multiplier = (ushort)periodAndCoef.Item2;
                        cfg.Mode = 1;

                        dsLogger.WriteDataLoggerCommand(dataloggerIndex, DataloggerCommand.StopDataLogger);
                        dsLogger.WriteDataLoggerCommand(dataloggerIndex, DataloggerCommand.ClearDataLogger);
                        dsLogger.WriteDataLoggerConfiguration(dataloggerIndex, ref cfg);
                    }
                    else
                    {
                        foreach (ParameterAddress parameter in parameters)
                        {
                            // Without a usable datalogger, each parameter is mapped to its own
                            // form instead of to a datalogger signal address.
                            parametersToRegisteredAddresses[parameter.ParameterForm] = parameter.ParameterForm;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure on any board ends the whole call with false, and entries already
                    // added for earlier boards stay in the out dictionary.
                    loggerManagerDlgs.LogError(e);
                    return false;
                }
            }

            return true;
        }

        /// <inheritdoc cref="IMonitorLoggerSignalsConfigurator"/>
        public void Dispose()
        {
            // Afterwards, drive lookups throw inside GetActiveDrileDriverByIdentifier and come
            // back as null, so ConfigureMonitorLogger skips every board and returns true with an
            // empty mapping.
            dataLoggersManagerDlgs = null;
            serverDlgs = null;
        }

        /// <inheritdoc cref="IMonitorLoggerSignalsConfigurator"/>
        public uint GetAvailableNumberOfSignalsByDataLogger()
        {
            IList<IDeviceDrive> drives;
            IDeviceDrive drive;
            DataLogger dataLogger;
            DataloggerProperties dataLoggerProperties = default, tpDlgProperties = default;
            int index;

            // Each missing piece along the chain, from the server down to the datalogger, returns
            // the default of 26 instead of failing.
            if (serverDlgs == null)
            {
                return DefaultNumberOfSignalsByDataLogger;
            }

            drives = serverDlgs.GetDrives();
            if (drives == null)
            {
                return DefaultNumberOfSignalsByDataLogger;
            }

            drive = drives.FirstOrDefault(x => x.Properties.NumberOfDataloggers != 0);
            if (drive == null)
            {
                return DefaultNumberOfSignalsByDataLogger;
            }

            dataLogger = (DataLogger)drive.GetDataLogger();
            if (dataLogger == null)
            {
                return DefaultNumberOfSignalsByDataLogger;
            }

            // The properties are given a fresh TimeLevels list and then filled by ref; a return
            // value of -1 from the read means it failed.
            tpDlgProperties.TimeLevels = new List<uint>();
            dataLoggerProperties = tpDlgProperties;
            index = dataLogger.ReadDataLoggerProperties(dataLogger.LoggerId, ref dataLoggerProperties);
            if (index == -1)
            {
                return DefaultNumberOfSignalsByDataLogger;
            }

            return dataLoggerProperties.NumberOfSignals;
        }

        #region private
        /// <summary>
        /// Returns a pair of time level index and multiplier for a period of 1000 per monitored
        /// signal. It scans TimeLevels from the last index down, recording each level at or above
        /// the period until it reaches the first level below it. Example: levels 100, 1000, 10000
        /// with 2 signals give a period of 2000. Index 2 is above and index 1 (1000) is below, so
        /// the result is index 1 with multiplier 2000/1000 = 2. With 1 signal, 1000 matches
        /// exactly, giving index 1 and multiplier 1.
        /// </summary>
        private static Tuple<uint, uint> GetPeriodAndMuliplierFromDSLoggerProperties(DataloggerProperties dProperties, int signalsToMonitorCount)
        {
            uint milisecondPeriod = (uint)(signalsToMonitorCount * 1000); // to preserve accuracy
            uint coefficient = 0;
            uint belowCoefficient = 0;
            uint aboveCoefficient = 0;
            uint timeLevelAbove = 0;
            uint timeLevelBellow = 0;
            uint bestTimeLevel = 0;

            for (int i = dProperties.TimeLevels.Count - 1; i >= 0; i--)
            {
                if (milisecondPeriod <= dProperties.TimeLevels[i])
                {
                    timeLevelAbove = dProperties.TimeLevels[i];
                    aboveCoefficient = (uint)i;
                }

                if (milisecondPeriod > dProperties.TimeLevels[i])
                {
                    timeLevelBellow = dProperties.TimeLevels[i];
                    belowCoefficient = (uint)i;
                    break;
                }
            }

            // Exact parameters
            if (timeLevelAbove == milisecondPeriod && timeLevelBellow < milisecondPeriod)
            {
                bestTimeLevel = aboveCoefficient;
                coefficient = milisecondPeriod / timeLevelAbove;
                if (milisecondPeriod % timeLevelAbove != 0)
                {
                    coefficient = coefficient + 1;
                }
            }
            // Under the available parameter
            else if (timeLevelAbove > milisecondPeriod && timeLevelBellow < milisecondPeriod && timeLevelBellow != 0)
            {
                // The period falls between two levels: the lower level is chosen and the
                // multiplier is rounded up, so that level times multiplier covers the period.
                bestTimeLevel = belowCoefficient;
                coefficient = milisecondPeriod / timeLevelBellow;
                if (milisecondPeriod % timeLevelBellow != 0)
                {
                    coefficient = coefficient + 1;
                }
            }
            // Above Available then use fastest possible
            else if (timeLevelAbove == 0 && timeLevelBellow != 0)
            {
                // Reached when the last level is already below the period and the loop breaks at
                // once. Example: levels 100, 1000, 10000 with 20 signals give period 20000, index
                // 2 and multiplier 2.
                bestTimeLevel = (uint)(dProperties.TimeLevels.Count - 1);
                coefficient = milisecondPeriod / dProperties.TimeLevels[(int)bestTimeLevel];
                if (milisecondPeriod % dProperties.TimeLevels[(int)bestTimeLevel] != 0)
                {
                    coefficient = coefficient + 1;
                }
            }

            // An empty level list, or levels that are all above the period with none below, leaves
            // the result at (0, 0).
            return new Tuple<uint, uint>(bestTimeLevel, coefficient);
        }

        private IDeviceDrive GetActiveDrileDriverByIdentifier(string boardIdentifier)
        {
            try
            {
                // Parse failures, and lookups made while the server is null, both throw here; they
                // are logged and turned into null.
                OpcBoardIdentyfier identyfier = OpcBoardIdentyfier.Parse(boardIdentifier);
                return serverDlgs.GetDrive(identyfier.ChannelNumber, identyfier.NodeNumber);
            }
            catch (Exception ex)
            {
                loggerManagerDlgs.LogError(ex);
                return null;
            }
        }
        #endregion
    }
}
