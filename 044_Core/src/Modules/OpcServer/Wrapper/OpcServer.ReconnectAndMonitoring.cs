/*
 * Rebuilds the OPC server connection and its drives, offers single-register writes for resets,
 * authentication and default values, switches monitoring on and off, and merges the languages the
 * drives report. ReconnectDrives, ShutDown and the polling methods share the monitor module pause
 * and ItemValueUpdater suspension, which are set in opposite order when pausing and resuming.
 * Monitoring toggles the active flag of the callback's subscribe group, then starts or stops each
 * named drive's data logger. Drive access is guarded by _opcItemsRegisterLock, and during
 * reconnect also by _syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Runtime.InteropServices;

using OpcRcw.Da;

using Core.Lib.Interface;

using Core.Lib.BaseClass;
using OpcAddressFactory = Core.Modules.OpcServer.Wrapper.OpcAddresses.OpcAddressFactory;

namespace Core.Modules.OpcServer.Wrapper
{
    public partial class OpcServer : ServerBase, IOpcServer, IServer, IRadiusAuthenticatedServer, IAuthenticatedServer, IDisposable
    {
        /// <summary>
        /// Order matters: pause the monitor, shut down the drives, suspend the updater, release and
        /// recreate the OPC server, rebuild monitoring buffers, then resume the updater before the
        /// monitor.
        /// </summary>
        public void ReconnectDrives(bool userFired = false)
        {
            if (Application.Current != null)
            {
                SuspendMonitoring(true);
            }

            Thread.Sleep(1000);
            Logger.Info($"{nameof(ReconnectDrives)} started");

            // Both locks are held only for the drive shutdown and updater suspension; the release
            // and reinitialization below run after they are released.
            lock (_opcItemsRegisterLock)
            {
                lock (_syncRoot)
                {
                    if (_drives != null)
                    {
                        foreach (var iDrive in _drives)
                        {
                            iDrive.Shutdown();
                        }

                        Thread.Sleep(1000);
                        // Suspension follows the drive shutdown and the one-second wait, so the
                        // updater pauses after the drives have stopped.
                        ItemValueUpdater.Suspend(true);
                        // Waits at most about ten seconds for the updater to confirm the pause.
                        // After that the reconnect goes on whether or not IsSuspended was seen.
                        for (int i = 0; i < 10; i++)
                        {
                            if (ItemValueUpdater.IsSuspended)
                            {
                                break;
                            }

                            Thread.Sleep(1000);
                        }
                    }
                }
            }

            // Resources, groups and drivers are released before the server itself, with a
            // three-second pause before the server is released and a new one initialized.
            ReleaseOpcRessources();
            ClearGroups();
            ReleaseDrivers();
            Thread.Sleep(3000);
            ReleaseOpcServer();
            InitializeOpcServer();
            _commonGroupContainer.Clear();

            // With no drives after reinitialization, only the monitor is resumed; the updater
            // stays suspended because the Suspend(false) call below is never reached.
            var tempDrive = GetDrives();
            if (tempDrive == null || tempDrive.Count == 0)
            {
                if (Application.Current != null)
                {
                    SuspendMonitoring(false);
                }
                return;
            }

            // Takes the first drive that has a data logger. If none has one, the loop leaves the
            // last drive here. For drives A (no logger), B (logger), C, B is picked; for A and B
            // with no loggers, B is picked and the else branch runs.
            var controlModule = tempDrive[0];
            foreach (var drive in tempDrive)
            {
                controlModule = drive;
                if (drive.GetDataLogger() != null)
                {
                    break;
                }
            }

            // A null logger casts to null and falls through to the fixed count, but a logger of
            // another type makes this direct cast throw.
            var dataLogger = (DataLogger)controlModule.GetDataLogger();
            if (dataLogger != null)
            {
                var dataloggerProperties = new DataloggerProperties { TimeLevels = new List<uint>() };
                dataLogger.ReadDataLoggerProperties(dataLogger.LoggerId, ref dataloggerProperties);
                InitMonitoringBuffers(dataloggerProperties.NumberOfSignals);
            }
            else
            {
                // Without a data logger, the buffers are sized for a fixed count of 26 signals.
                InitMonitoringBuffers(26u);
            }

            ItemValueUpdater.Suspend(false);
            if (Application.Current != null)
            {
                SuspendMonitoring(false);
            }

            Logger.Info($"{nameof(ReconnectDrives)} finished");
        }

        /// <summary>
        /// Reloads the parameter values from the server first, then notifies the item so listeners
        /// see the new values.
        /// </summary>
        public void RefreshDataItem(IDataItem dataItem)
        {
            LoadParameterItemValues(dataItem);
            dataItem.DataItemUpdated();
        }

        /// <summary>
        /// Writes 1 to the user-level register of the given channel and drive node; WriteValueOnly
        /// returning 0 means success.
        /// </summary>
        public bool ResetFSOModule(int channel, int driveNode)
        {
            string itemID = OpcAddressFactory.OpcAddressRegisterUserLevel0(channel, driveNode);
            return WriteValueOnly(itemID, 1) == 0;
        }

        public void ResumePollingItems()
        {
            Logger.Info($"{nameof(ResumePollingItems)} started");

            SuspendMonitoring(false);
            ItemValueUpdater.Suspend(false);
        }

        public override bool SendAuthenticationDataProcessCommand(int channel, int driveNode, ushort command)
        {
            string itemID = OpcAddressFactory.OpcAddressRegisterAccessLevel_AUTHENTICATION_DATA_PROCESSING_COMMAND(channel, driveNode);
            return WriteValueOnly(itemID, command) == 0;
        }

        /// <summary>
        /// Null means the write itself failed; otherwise the error code read back from the drive is
        /// returned, which may also be null.
        /// </summary>
        public override AuthenticationOperationErrorCode? SendAuthenticationSharedSecretData(int channel, int driveNode, byte[] sharedSecret)
        {
            string itemId = Wrapper.OpcAddresses.OpcAddress.CreateString(channel, driveNode, ApplicationConst.OpcPathRegisterAccessLevel_SHARED_DATA);
            if (WriteValueOnly(itemId, sharedSecret) == 0)
            {
                return ReadUserAuthenticationOperationErrorCode(channel, driveNode);
            }
            Logger.Warn("SendAuthenticationSharedSecretData encountered error.");
            return null;
        }

        /// <summary>
        /// The permission check runs first so nothing is written for a read-only address; then true
        /// is written to the set-to-default address derived from the parameter's address.
        /// </summary>
        public bool SetParameterToDefault(string opcAddress)
        {
            if (!IsAllowedToWrite(opcAddress))
            {
                return false;
            }
            string actionOpcAddress = OpcAddressFactory.OpcAddressRegisterAccessLevel_SET_TO_DEFAULT(opcAddress);
            return WriteValues(new[] { actionOpcAddress }, new object[] { true }, out _) == 0;
        }

        public void SetToDefault(IDataItem dataItem)
        {
            // The refresh runs whether or not the reset write succeeded.
            SetParameterToDefault((dataItem != null) ? dataItem.OpcAddress : null);
            RefreshDataItem(dataItem);
        }

        /// <summary>
        /// Monitoring is paused and given 500 ms before the updater is stopped; Dispose runs before
        /// ReleaseDrivers.
        /// </summary>
        public void ShutDown()
        {
            if (Application.Current != null)
            {
                SuspendMonitoring(true);
                Thread.Sleep(500);
            }

            if (this.ItemValueUpdater != null)
            {
                this.ItemValueUpdater.Stop();
            }

            Dispose();
            ReleaseDrivers();
        }

        #region monitoring

        /// <summary>
        /// If there is no callback, error keeps its incoming value; otherwise it is cleared, and a
        /// drive may fill it in.
        /// </summary>
        public bool StartMonitoring(string[] ChannelNodes, uint pollingInterval, ref string error)
        {
            if (this._opcMonitoringCallback is null)
            {
                Logger.Error($"{nameof(StartMonitoring)} failed: no monitoring callback available");
                return false;
            }

            error = "";
            _opcMonitoringCallback.ClearSamplesetList();

            try
            {
                // SetState takes pointers, so the values are pinned. The first pointer is the
                // requested update rate and the third is the active flag, set to 1 here.
                // IntPtr.Zero leaves time bias, deadband, locale and client handle unchanged, and
                // the revised rate is discarded.
                GCHandle pollingIntervalHandle = GCHandle.Alloc(pollingInterval, GCHandleType.Pinned);
                GCHandle activateHandle = GCHandle.Alloc(1, GCHandleType.Pinned);

                IntPtr pollingIntervalPtr = pollingIntervalHandle.AddrOfPinnedObject();
                IntPtr activatePtr = activateHandle.AddrOfPinnedObject();

                ((IOPCGroupStateMgt)_opcMonitoringCallback.OPC_subscribeGroup).SetState(pollingIntervalPtr, out _, activatePtr, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                pollingIntervalHandle.Free();
                activateHandle.Free();
            }
            catch (Exception ex)
            {
                Logger.Error($"{nameof(StartMonitoring)} failed with error: {ex.ToString() }");
                return false;
            }

            // Empty entries and unknown nodes are skipped. A null result from StartDatalogger
            // counts as success; the first false returns at once, so later drives are not started.
            foreach (string channelNodes in ChannelNodes)
            {
                var driveNode = channelNodes;
                if (string.IsNullOrEmpty(driveNode))
                {
                    continue;
                }

                IOpcDrive drive = this.GetDrive(driveNode);

                if (drive is null)
                {
                    continue;
                }

                bool? retValue = drive.StartDatalogger(ref error);

                if (retValue == false)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// The group is deactivated first; after that the data loggers are stopped and the result
        /// is true, whatever the drives do.
        /// </summary>
        public bool StopMonitoring(string[] ChannelNodes)
        {
            if (this._opcMonitoringCallback is null)
            {
                Logger.Error($"{nameof(StopMonitoring)} failed: no monitoring callback available");
                return false;
            }

            try
            {
                //  deactivation of the group using the group interface
                GCHandle activateHandle = GCHandle.Alloc(0, GCHandleType.Pinned);

                IntPtr activatePtr = activateHandle.AddrOfPinnedObject();
                ((IOPCGroupStateMgt)_opcMonitoringCallback.OPC_subscribeGroup).SetState(IntPtr.Zero, out _, activatePtr, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                activateHandle.Free();
            }
            catch (Exception ex)
            {
                Logger.Error($"{nameof(StopMonitoring)} failed with error: {ex.ToString() }");
                return false;
            }

            foreach (string channelNodes in ChannelNodes)
            {
                var driveNode = channelNodes;
                if (string.IsNullOrEmpty(driveNode))
                {
                    continue;
                }

                IOpcDrive drive = this.GetDrive(driveNode);
                if (drive is null)
                {
                    continue;
                }
                drive.StopDatalogger();
            }

            return true;
        }

        /// <summary>
        /// Pauses or resumes the monitor's data reading.
        /// </summary>
        private void SuspendMonitoring(bool suspend)
        {
            // Does nothing when no monitor module instance exists.
            Core.Utils.InstanceContainer.MonitorModuleInstance?.PauseDataReading(suspend);
        }

        /// <summary>
        /// The updater refreshes the item until it is removed with StopUpdatingItem.
        /// </summary>
        public void StartUpdatingItem(IDataItem dataItem)
        {
            this.ItemValueUpdater.Add(dataItem);
        }

        /// <summary>
        /// Mirrors ResumePollingItems: the monitor is paused before the updater, while resuming
        /// runs the monitor first.
        /// </summary>
        public void StopPollingItems()
        {
            Logger.Info($"{nameof(StopPollingItems)} started");

            SuspendMonitoring(true);
            ItemValueUpdater.Suspend(true);
        }

        public void StopUpdatingItem(IDataItem dataItem)
        {
            this.ItemValueUpdater.Remove(dataItem);
        }

        /// <summary>
        /// Builds the intersection of the language lists of connected drives, keeping the order of
        /// the first list. For A = [en, de, fr, en] and B = [de, en], the result is [en, de];
        /// Distinct drops the repeated entry from the first list. Drives that are disconnected, or
        /// whose list is null or empty, are ignored.
        /// </summary>
        public void UpdateServerLanguageList()
        {
            lock (_opcItemsRegisterLock)
            {
                if (_drives is null)
                {
                    return;
                }

                List<List<string>> languageSets = new List<List<string>>();
                foreach (var drive in _drives)
                {
                    if (!drive.IsConnected)
                    {
                        continue;
                    }

                    var languageList = drive.GetLanguages();
                    if (languageList is null)
                    {
                        continue;
                    }

                    if (languageList.Count == 0)
                    {
                        continue;
                    }

                    languageSets.Add(languageList);
                }

                if (languageSets.Count == 0)
                {
                    return;
                }

                IEnumerable<string> activeOpcServerAuthoringLanguageList =
                    languageSets.First().Distinct().Where(x => languageSets.All(l => l.Contains(x)));

                string[] languages = activeOpcServerAuthoringLanguageList.ToArray();
                foreach (var lang in languages)
                {
                    // Languages are trimmed only for the check and the add; the intersection
                    // compares untrimmed strings. Entries are only ever added, never removed.
                    if (!Core.Utils.InstanceContainer.Localization.ClientApplicationLanguages.Contains(lang.Trim())) Core.Utils.InstanceContainer.Localization.ClientApplicationLanguages.Add(lang.Trim());
                }
            }
        }
    }
}
