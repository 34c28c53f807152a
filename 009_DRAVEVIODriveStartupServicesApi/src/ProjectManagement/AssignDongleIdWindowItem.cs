using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;

namespace DRAVEVIO.DriveStartup.Services.Api.ProjectManagement
{
    /// <summary>
    /// Carries the configuration, the selected channel and the software text used when assigning a
    /// hardware key to a connected device.
    /// </summary>
    public class AssignDongleIdWindowItem
    {
        /// <summary>
        /// Configuration
        /// </summary>
        public IConfiguration Configuration { get; set; }

        /// <summary>
        /// The selected item.
        /// </summary>
        public IChannelInfo SelectedItem { get; set; }

        /// <summary>
        /// The software.
        /// </summary>
        public string Software { get; set; }
    }
}
