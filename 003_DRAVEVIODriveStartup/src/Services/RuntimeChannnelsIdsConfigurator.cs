/*
 * Copies the USB dongle chosen for each configured device in its identify-on-bus step onto that
 * device as a mapped channel name, taken from the connectivity service's channel list. AssignIds
 * does nothing unless a project is present and a device is connected. It also stops when no
 * configuration item holds an identify-on-bus entry. For each item, the stored value is split into
 * dongle IDs, and each ID is matched against the connected channels by DongleId. A matching
 * channel's name is written under the mapped-channel key.
 */
using System;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Services
{
    public class RuntimeChannnelsIdsConfigurator
    {
        private readonly IConfigurationManager _configurationManager;
        private readonly IDriveConnectivityService _connectivityService;
        private readonly IDSLoggerManager _loggerManager;
        private readonly IProjectManagementService _projectManagementService;

        public RuntimeChannnelsIdsConfigurator(IDriveConnectivityService connectivityService, IProjectManagementService projectManagementService, IConfigurationManager configurationManager, IDSLoggerManager loggerManager)
        {
            _connectivityService = connectivityService;
            _projectManagementService = projectManagementService;
            _configurationManager = configurationManager;
            _loggerManager = loggerManager;
        }

        public void AssignIds()
        {
            _loggerManager.DebugLog("Assigning runtime channel ids");

            // Both conditions must hold; otherwise no item is changed, and only the debug line
            // above is logged.
            if (!_projectManagementService.IsProjectPresent || !_connectivityService.IsConnectedToDevice)
                return;

            // All over an empty sequence is true, so an empty configuration set also returns here.
            if (_configurationManager.GetAll().All(item =>
                item[Constants.CfgKeys.DefaultConfigurationKeys.IdentifyOnBusStepId] == null))
                return;

            foreach (var item in _configurationManager.GetAll())
            {
                var configItem = (ConfigurationItem) item[Constants.CfgKeys.DefaultConfigurationKeys.IdentifyOnBusStepId];
                if (configItem == null)
                {
                    _loggerManager.DebugLog("Did not find identify on bus configuration for device at node ID " + item.Identyfier);
                    continue;
                }

                var dongle = (string) configItem.Value;
                // Splitting on the suffix turns "A (USB dongle)B (USB dongle)" into "A" and "B". A
                // value without the suffix stays one entry.
                var dongles = dongle.Split(new[] {" (USB dongle)"}, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < dongles.Length; i ++)
                {
                    var d = dongles[i];
                    var channelInfo = _connectivityService.Channels.FirstOrDefault(x => Equals(x.DongleId, d));
                    if (channelInfo == null)
                    {
                        _loggerManager.DebugLog("Null reference when trying to get the dongle ID for {0} for the device at node ID {1}",
                            d, item.Identyfier);
                        continue;
                    }
                    // The same key is written for every matching entry, so with several matches
                    // the last one's channel name is kept. The Owner of the returned entry is then
                    // cleared.
                    item.Set(Constants.CfgKeys.GeneralDeviceKeysEnum.XML_MAPPED_CHANNEL_KEY, channelInfo.Name).Owner = null;
                }
                // Logged once per item after the loop, with the full stored value, whether or not
                // any entry matched.
                _loggerManager.DebugLog("Setting mapped channel id for {0} for device on node ID {1}", dongle, item.Identyfier);
            }
        }
    }
}
