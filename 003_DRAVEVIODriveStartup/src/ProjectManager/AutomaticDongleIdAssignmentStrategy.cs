/*
 * Assigns connected drives to project configurations by software version. Each configuration that
 * records a drive-type API version takes the first remaining channel whose software version
 * matches it. That channel's dongle id, OPC address and drive name are written into the
 * configuration. The channel is then removed from the working list, so no channel serves two
 * configurations. Once every configuration has been visited, the collected dongle ids are
 * published in a single event.
 */
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.ProjectManager
{
    /// <summary>
    /// The automatic dongle id assignment strategy.
    /// </summary>
    public class AutomaticDongleIdAssignmentStrategy : IDongleIdAssignmentStrategy
    {
        #region Constructor

        public AutomaticDongleIdAssignmentStrategy(DongleIdSetEvent dongleIdSetEvent)
        {
            this._dongleIdSetEvent = dongleIdSetEvent;
        }

        #endregion

        #region IDongleIdAssignmentStrategy Members

        /// <inheritdoc />
        public bool AssignDongles(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager, IProjectManagementService projectManagementService)
        {
            // The list is a private copy, so matched channels can be removed without touching the
            // caller's sequence. For example, with three configurations at version "2.1" and
            // channels A and B at "2.1", the first configuration gets A, the second gets B, and
            // the third gets nothing.
            List<IChannelInfo> chlist = channels.ToList();
            List<string> liAssignedDongles = new List<string>();

            foreach (IConfiguration config in configurationManager.GetAll())
            {
                string version = config[SaveLogicConst.CONFIG_DRIVETYPE_API_VERSION]?.Value;
                

                // Configurations without a version value are left untouched.
                if (!string.IsNullOrEmpty(version))
                {
                    // When no remaining drive has this version the configuration is skipped and
                    // keeps whatever dongle id it already holds.
                    var drive = chlist.FirstOrDefault(ch => ch.SoftwareVersion == version);
                    if (drive == null)
                    {
                        continue;
                    }
                    config.Set(SaveLogicConst.CONFIG_DONGLE_ID, drive.DongleId);
                    liAssignedDongles.Add(drive.DongleId);
                    ConfigurationHelper.StoreConfigurationOpcAddress(config, drive.BoardType, drive.ChannelNumber, drive.NodeNumber);
                    config.Set(SaveLogicConst.CONFIG_DRIVETYPE, drive.Name).Owner = (IWizardStep)null;
                    chlist.Remove(drive);
                }
            }
            // The event is published even when nothing matched, and then carries an empty array.
            _dongleIdSetEvent.Publish(new DongleIdSetEventArgument(liAssignedDongles.ToArray()));
            // The result is true whether or not any configuration received a dongle.
            return true;
        }

        /// <inheritdoc />
        public bool CanAssign(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager)
        {
            // No check is made here, so any input is reported as assignable.
            return true;
        }

        private readonly DongleIdSetEvent _dongleIdSetEvent;
        #endregion
    }
}
